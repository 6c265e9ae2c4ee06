using System;

namespace A
{
	/// <summary>
	/// Three doubles A, B, C (a colour's channels: red, green, blue or lightness and the two
	/// opponent axes) with the whole-vector steps the sepia table takes.
	/// </summary>
	internal class RH
	{
		public double A;

		public double B;

		public double C;

		/// <summary>Divides each by d.</summary>
		public void F(double d)
		{
			A /= d;
			B /= d;
			C /= d;
		}

		/// <summary>Multiplies each by m.</summary>
		public void G(double m)
		{
			A *= m;
			B *= m;
			C *= m;
		}

		/// <summary>Keeps each within min and max.</summary>
		public void H(double min, double max)
		{
			A = Math.Min(Math.Max(A, min), max);
			B = Math.Min(Math.Max(B, min), max);
			C = Math.Min(Math.Max(C, min), max);
		}

		/// <summary>Adds a, b, c.</summary>
		public void I(double a, double b, double c)
		{
			A += a;
			B += b;
			C += c;
		}

		/// <summary>Subtracts a, b, c.</summary>
		public void J(double a, double b, double c)
		{
			A -= a;
			B -= b;
			C -= c;
		}

		/// <summary>Multiplies by a, b, c.</summary>
		public void K(double a, double b, double c)
		{
			A *= a;
			B *= b;
			C *= c;
		}

		/// <summary>Divides by a, b, c.</summary>
		public void L(double a, double b, double c)
		{
			A /= a;
			B /= b;
			C /= c;
		}
	}
}
