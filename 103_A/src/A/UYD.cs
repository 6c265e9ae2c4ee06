namespace A
{
	/// <summary>
	/// An animated length of the SVG DOM, read from its element's attribute (or the default text
	/// when the attribute is absent). Nothing animates it, so B and C are the same length.
	/// </summary>
	internal sealed class UYD : TYD
	{
		private NDE value;

		public UYD(LSD owner, string name, KDE direction, string defaultValue)
		{
			this.value = new NDE(owner, name, LDE.B, direction, defaultValue);
		}

		public MDE B
		{
			get
			{
				return this.value;
			}
		}

		public MDE C
		{
			get
			{
				return this.value;
			}
		}
	}
}
