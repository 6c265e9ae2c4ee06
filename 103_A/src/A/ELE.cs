using System.Windows;

namespace A
{
	/// <summary>
	/// Where a text element places its text (XZD.W): F the start point, G the shift along y, and E
	/// whether the element gives positions of its own (x or y lists of more than one value, which
	/// J steps through as text is drawn).
	/// </summary>
	internal sealed class ELE
	{
		private double[] xs;

		private double[] ys;

		private int index;

		public ELE(Point start, double shift, double[] xs, double[] ys)
		{
			this.F = start;
			this.G = shift;
			this.xs = xs;
			this.ys = ys;
		}

		public bool E
		{
			get
			{
				return this.xs.Length > 1 || this.ys.Length > 1;
			}
		}

		public Point F { get; private set; }

		public double G { get; private set; }

		/// <summary>
		/// Takes the positions of the characters of the text; the next character's position, when
		/// the lists give one, becomes the start point.
		/// </summary>
		public void J(string text)
		{
			this.index += text.Length;
			Point next = this.F;
			if (this.index < this.xs.Length)
			{
				next.X = this.xs[this.index];
			}
			if (this.index < this.ys.Length)
			{
				next.Y = this.ys[this.index];
			}
			this.F = next;
		}
	}
}
