namespace A
{
	/// <summary>
	/// The input reference of FDE (YL): the reference handed to FDE.AM, or the base and animated
	/// texts read from the element's attribute.
	/// </summary>
	internal sealed class GIE : MFE
	{
		private string baseValue;

		private string animatedValue;

		public GIE(LBE reference) : this(reference.F, reference.F)
		{
		}

		public GIE(string baseValue, string animatedValue)
		{
			this.baseValue = baseValue;
			this.animatedValue = animatedValue;
		}
	}
}
