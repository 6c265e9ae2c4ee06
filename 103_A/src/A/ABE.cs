using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// A CSS number, percentage or length of the SVG engine, read from its text: a number and a unit
	/// (px, cm, mm, in, pt, pc, em, ex or %). UB converts between the absolute units at 96 pixels to
	/// the inch; em and ex, and percentages, read back only in their own unit (BBE resolves them
	/// against the element).
	/// </summary>
	internal class ABE : ZAE
	{
		private static readonly Regex Pattern = new Regex(@"^\s*(?<n>" + NVD.B + @")\s*(?<u>px|cm|mm|in|pt|pc|em|ex|%)?\s*$", RegexOptions.IgnoreCase);

		private static readonly string[] Units = { "", "%", "em", "ex", "px", "cm", "mm", "in", "pt", "pc" };

		public ABE(string text, bool readOnly) : base(text, readOnly)
		{
			this.AC(text);
		}

		protected override void AC(string text)
		{
			Match match = Pattern.Match(text ?? string.Empty);
			if (!match.Success)
			{
				throw new SharpVectors.Dom.DomException(CBE.L, text);
			}
			int index = System.Array.IndexOf(Units, match.Groups["u"].Value.ToLowerInvariant());
			this.JC((VIE)(index + (int)VIE.B));
			this.TB(match.Groups["n"].Value);
		}

		internal static string UnitText(VIE unitType)
		{
			int index = (int)unitType - (int)VIE.B;
			return (index > 0 && index < Units.Length) ? Units[index] : string.Empty;
		}

		/// <summary>
		/// Pixels in one unit, or NaN for a unit that is not absolute.
		/// </summary>
		protected virtual double Pixels(VIE unitType)
		{
			return UnitPixels(unitType);
		}

		private static double UnitPixels(VIE unitType)
		{
			switch (unitType)
			{
			case VIE.B:
			case VIE.F:
				return 1.0;
			case VIE.G:
				return 96.0 / 2.54;
			case VIE.H:
				return 96.0 / 25.4;
			case VIE.I:
				return 96.0;
			case VIE.J:
				return 96.0 / 72.0;
			case VIE.K:
				return 16.0;
			}
			return double.NaN;
		}

		/// <summary>
		/// The value in user units (pixels); a value in a unit that is not absolute keeps its
		/// number.
		/// </summary>
		internal double UserUnits
		{
			get
			{
				double pixels = UnitPixels(this.SB);
				return double.IsNaN(pixels) ? this.T : this.T * pixels;
			}
		}

		public override double UB(VIE unitType)
		{
			if (unitType == this.SB)
			{
				return this.T;
			}
			double value = this.T * this.Pixels(this.SB) / this.Pixels(unitType);
			if (double.IsNaN(value))
			{
				throw new SharpVectors.Dom.DomException(CBE.O);
			}
			return value;
		}
	}
}
