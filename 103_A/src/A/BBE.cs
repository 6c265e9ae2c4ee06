namespace A
{
	/// <summary>
	/// A length of an SVG element (NDE keeps one): the CSS value it was read from, for the named
	/// property of its owner. Besides the absolute units it converts em and ex, which count the
	/// initial font size of 16 pixels; a percentage reads back only as a percentage (NDE resolves it
	/// against the viewport).
	/// </summary>
	internal sealed class BBE : ABE
	{
		private const double FontSize = 16.0;

		private string propertyName;

		private LSD owner;

		public BBE(ZAE value, string propertyName, LSD owner) : base(value.EB, value.IsReadOnly)
		{
			this.propertyName = propertyName;
			this.owner = owner;
		}

		protected override double Pixels(VIE unitType)
		{
			if (unitType == VIE.D)
			{
				return FontSize;
			}
			if (unitType == VIE.E)
			{
				return FontSize / 2.0;
			}
			return base.Pixels(unitType);
		}
	}
}
