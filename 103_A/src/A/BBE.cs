namespace A
{
	/// <summary>
	/// A length of an SVG element (NDE keeps one): the CSS value it was read from, for the named
	/// property of its owner. UB converts it to another unit; em and ex count the initial font size
	/// of 16 pixels, and a percentage reads back only as a percentage (NDE resolves it against the
	/// viewport).
	/// </summary>
	internal sealed class BBE : ZAE
	{
		private const double FontSize = 16.0;

		private string propertyName;

		private LSD owner;

		public BBE(ZAE value, string propertyName, LSD owner) : base(value.EB, value.IsReadOnly)
		{
			this.propertyName = propertyName;
			this.owner = owner;
			this.JC(value.SB);
			this.TB(value.T);
		}

		private static double Pixels(VIE unitType)
		{
			if (unitType == VIE.D)
			{
				return FontSize;
			}
			if (unitType == VIE.E)
			{
				return FontSize / 2.0;
			}
			return ABE.Pixels(unitType);
		}

		public override double UB(VIE unitType)
		{
			if (unitType == this.SB)
			{
				return this.T;
			}
			double value = this.T * Pixels(this.SB) / Pixels(unitType);
			if (double.IsNaN(value))
			{
				throw new SharpVectors.Dom.DomException(CBE.O);
			}
			return value;
		}
	}
}
