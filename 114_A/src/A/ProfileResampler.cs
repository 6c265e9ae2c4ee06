/*
 * Linearly resamples a profile to count values, at least two, with both ends aligned to the
 * source's ends.
 */
namespace A
{
	internal class ProfileResampler
	{
		public float[] Values;

		public ProfileResampler(int count, float[] source)
		{
			if (count < 2)
			{
				count = 2;
			}
			Values = new float[count];
			float step = (float)((source.Length - 1f) / (count - 1f));
			float position = 0f;
			int outIndex = 0;
			int sourceIndex = 0;
			while (sourceIndex < source.Length - 1)
			{
				// The tolerance lets a position that lands at 1 after rounding still take the next
				// sample. For example, [0, 10, 20] at count 5 steps by 0.5 and yields 0, 5, 10,
				// 15, 20.
				while (position < 1.0000009)
				{
					if (outIndex >= count)
					{
						break;
					}
					Values[outIndex] = source[sourceIndex] * (1f - position) + source[sourceIndex + 1] * position;
					position += step;
					outIndex++;
				}
				position -= 1f;
				sourceIndex++;
			}
			// A one-value source yields that value followed by zeros.
			if (outIndex < count)
			{
				Values[outIndex] = source[sourceIndex];
			}
		}
	}
}
