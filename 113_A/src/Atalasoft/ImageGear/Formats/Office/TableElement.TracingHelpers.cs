/*
 * A mutable rectangle in doubles with union, overlap and intersection helpers. Right and Bottom
 * are computed from X, Y, Width and Height rather than stored.
 */
using System.Globalization;
using A;

namespace Atalasoft.ImageGear.Formats.Office
{
	internal class DoubleRect : System.ICloneable
	{
		public DoubleRect()
			: this(0, 0, 0, 0)
		{
		}

		public DoubleRect(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }

		public double Right
		{
			get { return X + Width; }
		}

		public double Bottom
		{
			get { return Y + Height; }
		}

		public bool IsEmpty
		{
			// A rectangle 0 wide and 5 tall is not empty here; only both sizes being zero counts.
			get { return (Width == 0 && Height == 0); }
		}

		public void Set(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public void Set(System.Windows.Rect r)
		{
			X = r.X;
			Y = r.Y;
			Width = r.Width;
			Height = r.Height;
		}

		public void Offset(double x, double y)
		{
			X += x;
			Y += y;
		}

		/// <summary>
		/// Grows to the bounding box of both rectangles even when one is empty: (2,2,0,0) united
		/// with (5,5,1,1) gives (2,2,4,4).
		/// </summary>
		public void Union(DoubleRect union)
		{
			double x = System.Math.Min(X, union.X);
			double y = System.Math.Min(Y, union.Y);
			double r = System.Math.Max(Right, union.Right);
			double b = System.Math.Max(Bottom, union.Bottom);

			X = x;
			Y = y;
			Width = r - x;
			Height = b - y;
		}

		public bool IsOver(DoubleRect other)
		{
			// Comparisons are strict, so rectangles that only touch along an edge are not over
			// each other.
			return (other.X < Right && X < other.Right && other.Y < Bottom && Y < other.Bottom);
		}

		/// <summary>
		/// Changes this instance only on success: (0,0,4,4) with (2,2,4,4) becomes (2,2,2,2).
		/// Rectangles that touch at an edge succeed with zero width or height, unlike IsOver.
		/// </summary>
		public bool Intersect(DoubleRect r2)
		{
			double l = System.Math.Max(X, r2.X);
			double u = System.Math.Min(Right, r2.Right);
			double w = System.Math.Max(Y, r2.Y);
			double d = System.Math.Min(Bottom, r2.Bottom);
			if (u >= l && d >= w)
			{
				X = l;
				Y = w;
				Width = u - l;
				Height = d - w;
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, WLD.B(24549), X, Y, Width, Height);
		}

		object System.ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Clone self.
		/// </summary>
		/// <returns>The cloned instance.</returns>
		public DoubleRect Clone()
		{
			// Returns a new instance with the same four values, so later changes to either
			// rectangle do not affect the other.
			return new DoubleRect(X, Y, Width, Height);
		}
	}
}
