/*
 * A mutable axis-aligned rectangle stored as origin plus size, with Right and Bottom worked out on
 * each read; Union and Intersect change this box in place, while Clone gives a separate copy.
 */
using System;
using System.Globalization;
using System.Windows;

namespace A
{
	internal class BoundingBox : ICloneable
	{
		private double x;

		private double y;

		private double width;

		private double height;

		public double X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}

		public double Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		public double Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public double Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		public double Right => X + Width;

		public double Bottom => Y + Height;

		/// <summary>
		/// Empty only when both Width and Height are zero; a 0 by 5 box is not empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (Width == 0.0)
				{
					return Height == 0.0;
				}
				return false;
			}
		}

		public BoundingBox()
			: this(0.0, 0.0, 0.0, 0.0)
		{
		}

		public BoundingBox(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public void Set(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public void SetRect(Rect rect)
		{
			X = rect.X;
			Y = rect.Y;
			Width = rect.Width;
			Height = rect.Height;
		}

		public void Offset(double dx, double dy)
		{
			X += dx;
			Y += dy;
		}

		/// <summary>
		/// Right and Bottom are read before X and Y change, because they depend on them; e.g.
		/// (0,0,10,10) united with (5,5,10,10) gives right 15 and bottom 15, then X=0, Y=0, size 15
		/// by 15.
		/// </summary>
		public void Union(BoundingBox other)
		{
			double right = Math.Max(Right, other.Right);
			double bottom = Math.Max(Bottom, other.Bottom);
			X = Math.Min(X, other.X);
			Y = Math.Min(Y, other.Y);
			Width = right - X;
			Height = bottom - Y;
		}

		/// <summary>
		/// Strict comparisons, so boxes that only share an edge do not count as intersecting.
		/// </summary>
		public bool IntersectsWith(BoundingBox other)
		{
			if (other.X < Right && X < other.Right && other.Y < Bottom)
			{
				return Y < other.Bottom;
			}
			return false;
		}

		/// <summary>
		/// Uses &gt;= where IntersectsWith uses &lt;, so boxes that only touch succeed with a zero
		/// width or height; with no overlap it returns false and leaves this box unchanged.
		/// </summary>
		public bool Intersect(BoundingBox other)
		{
			double left = Math.Max(X, other.X);
			double right = Math.Min(Right, other.Right);
			double top = Math.Max(Y, other.Y);
			double bottom = Math.Min(Bottom, other.Bottom);
			if (right >= left && bottom >= top)
			{
				X = left;
				Y = top;
				Width = right - left;
				Height = bottom - top;
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			// InvariantCulture keeps the number format the same whatever the current culture is.
			return string.Format(CultureInfo.InvariantCulture, WLD.B(24549), new object[4] { X, Y, Width, Height });
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		public BoundingBox Clone()
		{
			return new BoundingBox(X, Y, Width, Height);
		}
	}
}
