namespace A
{
	/* NO LOC */
	/*	Create a new wave array of a different size by linear interpolation of
		the given array. */
	internal class UYE
	{
		public float[ ] A;

		/// <summary>
		/// Resamples source to length points by linear interpolation; a length below 2 becomes 2.
		/// For a source of 3 values and length 5, step is 0.5. The 1.000001 tolerance keeps float
		/// drift from dropping the sample at each source point. source must hold at least 2 values.
		/// </summary>
		public UYE(int length, float[ ] source)
		{
			if (length < 2)
				length = 2;

			this.A = new float[length];
			float step = (float)((source.Length - 1.0f)/(length - 1.0f));
			float fraction = 0;
			int target = 0;
			int index;
			for (index = 0; index < source.Length - 1; ++index)
			{
				while (fraction < 1.000001f && target < length)
				{
					this.A[target] = (source[index] * (1.0f - fraction)) + (source[index + 1] * fraction);
					fraction += step;
					++target;
				}
				fraction -= 1;
			}
			if (target < length)
				this.A[target] = source[index];
		}
	}
}
