using System;

namespace A
{
	/// <summary>
	/// An affine matrix of the SVG engine, [I K M; J L N; 0 0 1], mapping (x, y) to
	/// (I x + K y + M, J x + L y + N). Its operations return a new matrix: P multiplies by another
	/// one (applied first), Q inverts, R translates, S and T scale, U and V rotate, W and X flip, Y
	/// and Z skew; O tells whether it is the identity.
	/// </summary>
	internal sealed class VJE : THE
	{
		public VJE(double i, double j, double k, double l, double m, double n)
		{
			this.I = i;
			this.J = j;
			this.K = k;
			this.L = l;
			this.M = m;
			this.N = n;
		}

		public double I { get; set; }

		public double J { get; set; }

		public double K { get; set; }

		public double L { get; set; }

		public double M { get; set; }

		public double N { get; set; }

		public bool O
		{
			get
			{
				return this.I == 1 && this.J == 0 && this.K == 0 && this.L == 1 && this.M == 0 && this.N == 0;
			}
		}

		public VJE Multiply(THE other)
		{
			return new VJE(this.I * other.I + this.K * other.J, this.J * other.I + this.L * other.J, this.I * other.K + this.K * other.L, this.J * other.K + this.L * other.L, this.I * other.M + this.K * other.N + this.M, this.J * other.M + this.L * other.N + this.N);
		}

		public THE P(THE A)
		{
			return this.Multiply(A);
		}

		/// <summary>
		/// A matrix that cannot be inverted throws.
		/// </summary>
		public THE Q()
		{
			double determinant = this.I * this.L - this.J * this.K;
			if (determinant == 0)
			{
				throw new SharpVectors.Dom.Svg.SvgException(WIE.B, "matrix not invertible");
			}
			return new VJE(this.L / determinant, -this.J / determinant, -this.K / determinant, this.I / determinant, (this.K * this.N - this.L * this.M) / determinant, (this.J * this.M - this.I * this.N) / determinant);
		}

		public THE R(double A, double B)
		{
			return this.Multiply(new VJE(1, 0, 0, 1, A, B));
		}

		public THE S(double A)
		{
			return this.Multiply(new VJE(A, 0, 0, A, 0, 0));
		}

		public THE T(double A, double B)
		{
			return this.Multiply(new VJE(A, 0, 0, B, 0, 0));
		}

		public THE U(double A)
		{
			double angle = A * Math.PI / 180.0;
			return this.Multiply(new VJE(Math.Cos(angle), Math.Sin(angle), -Math.Sin(angle), Math.Cos(angle), 0, 0));
		}

		public THE V(double A, double B)
		{
			return this.U(Math.Atan2(B, A) * 180.0 / Math.PI);
		}

		public THE W()
		{
			return this.Multiply(new VJE(-1, 0, 0, 1, 0, 0));
		}

		public THE X()
		{
			return this.Multiply(new VJE(1, 0, 0, -1, 0, 0));
		}

		public THE Y(double A)
		{
			return this.Multiply(new VJE(1, 0, Math.Tan(A * Math.PI / 180.0), 1, 0, 0));
		}

		public THE Z(double A)
		{
			return this.Multiply(new VJE(1, Math.Tan(A * Math.PI / 180.0), 0, 1, 0, 0));
		}
	}
}
