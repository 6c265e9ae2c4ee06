/*
 * Holds an angle with an optional unit and converts it between units. The number and unit come
 * either separately or from one text that AC splits with a regular expression. SetUnit accepts
 * only the four listed units. UB reduces the stored value to degrees in [0, 360) and converts that
 * to the requested unit, and EB formats the result in the stored unit.
 */
using System.Text.RegularExpressions;
using SharpVectors.Dom;

namespace A
{
	internal sealed class AngleValue : ZAE
	{
		public AngleValue(string value, string unit, bool readOnly) : base(value + unit, readOnly)
		{
			this.SetUnit(unit);
			this.TB(value);
		}

		public AngleValue(string text, bool readOnly) : base(text, readOnly)
		{
			this.AC(text);
		}

		public AngleValue(double value, string unit, bool readOnly) : base(value + unit, readOnly)
		{
			this.SetUnit(unit);
			this.TB(value);
		}

		protected override void AC(string text)
		{
			Match match = new Regex(NVD.E).Match(text);
			if (match.Success)
			{
				this.SetUnit(match.Groups[YOE.B(14261)].Value);
				this.TB(match.Groups[YOE.B(14238)].Value);
				return;
			}
			throw new DomException(CBE.L, YOE.B(28455) + text);
		}

		private void SetUnit(string unit)
		{
			string text = unit;
			// An empty unit maps to VIE.B, which UB treats the same as VIE.L. Any unit other than
			// the four compared here throws a DomException.
			if (text == "")
			{
				this.JC(VIE.B);
			}
			else if (text == YOE.B(14064))
			{
				this.JC(VIE.L);
			}
			else if (text == YOE.B(14071))
			{
				this.JC(VIE.M);
			}
			else if (text == YOE.B(14078))
			{
				this.JC(VIE.N);
			}
			else
			{
				throw new DomException(CBE.L, YOE.B(28510));
			}
		}

		private double GetDegrees()
		{
			double num;
			if (this.SB == VIE.M)
			{
				// VIE.M is scaled by 180/π, so a value of π becomes 180 degrees.
				num = this.T * 180.0 / 3.1415926535897931;
			}
			else if (this.SB == VIE.N)
			{
				// VIE.N is scaled by 90/100, so 100 becomes 90 degrees.
				num = this.T * 90.0 / 100.0;
			}
			else
			{
				num = this.T;
			}
			// The % operator keeps the sign, so -90 stays -90 and the loop lifts it to 270. A
			// value of 450 becomes 90.
			num %= 360.0;
			while (num < 0.0)
			{
				num += 360.0;
			}
			return num;
		}

		public override double UB(VIE unitType)
		{
			double num = double.NaN;
			switch (unitType)
			{
			case VIE.B:
			case VIE.L:
				num = this.GetDegrees();
				break;
			case VIE.M:
				num = this.GetDegrees() * 3.1415926535897931 / 180.0;
				break;
			case VIE.N:
				num = this.GetDegrees() * 100.0 / 90.0;
				break;
			}
			// NaN remains either for a unit type outside the four cases or for a NaN value, which
			// passes through the modulo and the loop unchanged. Both cases throw.
			if (double.IsNaN(num))
			{
				throw new DomException(CBE.O);
			}
			return num;
		}

		public override string EB
		{
			get
			{
				return this.UB(this.SB).ToString(WWD.B) + this.HC;
			}
		}
	}
}
