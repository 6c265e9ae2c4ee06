/*
 * Converts PDF fixed-point page coordinates into double coordinates through 3×3 affine matrices in
 * row-vector form, where a point (x, y, 1) is multiplied on the left and the translation sits in
 * row 2. The constructor builds B from the page's crop box and rotation, then multiplies any extra
 * matrices in front of it. D sends each point through contentMatrix first and B second. The static
 * helpers build, combine, apply and invert matrices in the same layout, and S returns the
 * contentMatrix-then-B product as one matrix.
 */
using System;
using System.Drawing.Drawing2D;
namespace A
{
	internal class PageCoordinateTransform
	{
		private double[,] contentMatrix;
		public double[,] B;
		private ImageGear.Formats.PDF.ImGearPDFPage page;
		public PageCoordinateTransform(ImageGear.Formats.PDF.ImGearPDFPage page, ImageGear.Formats.PDF.ImGearPDFFixedMatrix[] matrices, ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix)
		{
			this.contentMatrix = PageCoordinateTransform.K(matrix);
			if (this.contentMatrix == null)
			{
				this.contentMatrix = this.Identity();
			}
			this.page = page;
			if (this.page != null)
			{
				this.InitializePageMatrix();
			}
			else
			{
				this.B = this.Identity();
			}
			// With no page, B starts as the identity when this runs.
			this.ApplyMatrices(matrices);
		}
		/// <summary>
		/// Converts the fixed-point pair to doubles, applies contentMatrix (or the identity when
		/// ignoreContentMatrix is set) and then B. InitializePageMatrix calls it while B is only
		/// partly built, to find where the crop corners land.
		/// </summary>
		public ImageGear.Core.ImGearDoublePoint D(ImageGear.Formats.PDF.ImGearPDFFixedPoint point, bool ignoreContentMatrix = false)
		{
			var imGearDoublePoint = new ImageGear.Core.ImGearDoublePoint(ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(point.H), ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(point.V));
			ImageGear.Core.ImGearDoublePoint imGearDoublePoint2 = this.Transform(imGearDoublePoint, ignoreContentMatrix ? this.Identity() : this.contentMatrix);
			ImageGear.Core.ImGearDoublePoint result = this.Transform(imGearDoublePoint2, this.B);
			return result;
		}
		/// <summary>
		/// Walks the list from last to first and puts each matrix in front of B, so B ends as
		/// K(m0)·K(m1)·…·B: a point passes through matrices[0] first, the rest in order, and the
		/// page matrix last.
		/// </summary>
		private void ApplyMatrices(ImageGear.Formats.PDF.ImGearPDFFixedMatrix[] matrices)
		{
			for (int i = matrices.Length - 1; i >= 0; i--)
			{
				double[,] a = PageCoordinateTransform.K(matrices[i]);
				this.B = this.Multiply(a, this.B);
			}
		}
		private double[,] Identity()
		{
			var array = new double[3, 3];
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					array[i, j] = 0.0;
				}
			}
			array[0, 0] = array[1, 1] = array[2, 2] = 1.0;
			return array;
		}
		/// <summary>
		/// Translate, Scale and Rotate multiply their new matrix on the right, so with row vectors
		/// the new step is applied after everything already in matrix.
		/// </summary>
		private double[,] Translate(double[,] matrix, double dx, double dy)
		{
			double[,] array = this.Identity();
			array[2, 0] = dx;
			array[2, 1] = dy;
			return this.Multiply(matrix, array);
		}
		private double[,] Scale(double[,] matrix, double scaleX, double scaleY)
		{
			double[,] array = this.Identity();
			array[0, 0] = scaleX;
			array[1, 1] = scaleY;
			return this.Multiply(matrix, array);
		}
		/// <summary>
		/// Only the three listed rotations change the matrix, and any other value leaves the
		/// identity. Rotate_90 maps (x, y) to (−y, x), Rotate_270 maps it to (y, −x), and
		/// Rotate_180 maps it to (−x, −y).
		/// </summary>
		private double[,] Rotate(double[,] matrix, ImageGear.Core.ImGearRotationValues rotation)
		{
			double[,] array = this.Identity();
			switch (rotation)
			{
			case ImageGear.Core.ImGearRotationValues.Rotate_180:
				array[0, 0] = array[1, 1] = -1.0;
				break;
			case ImageGear.Core.ImGearRotationValues.Rotate_270:
				array[0, 0] = array[1, 1] = 0.0;
				array[0, 1] = -1.0;
				array[1, 0] = 1.0;
				break;
			case ImageGear.Core.ImGearRotationValues.Rotate_90:
				array[0, 0] = array[1, 1] = 0.0;
				array[0, 1] = 1.0;
				array[1, 0] = -1.0;
				break;
			}
			return this.Multiply(matrix, array);
		}
		private double[,] Multiply(double[,] first, double[,] second)
		{
			double[,] array = first;
			double[,] array2 = second;
			var array3 = new double[3, 3];
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					array3[i, j] = 0.0;
					for (int k = 0; k < 3; k++)
					{
						array3[i, j] += array[i, k] * array2[k, j];
					}
				}
			}
			return array3;
		}
		/// <summary>
		/// Places A, B, C and D as the linear part and H and V as the translation row, in the
		/// layout Transform expects. A null input gives null, and the constructor then falls back
		/// to the identity.
		/// </summary>
		public static double[,] K(ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix)
		{
			if (matrix == null)
			{
				return null;
			}
			var array = new double[3, 3];
			array[0, 0] = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(matrix.A);
			array[0, 1] = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(matrix.B);
			array[1, 0] = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(matrix.C);
			array[1, 1] = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(matrix.D);
			array[2, 0] = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(matrix.H);
			array[2, 1] = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(matrix.V);
			array[2, 2] = 1.0;
			return array;
		}
		/// <summary>
		/// Flips y so the top of the crop box becomes y = 0 and y grows downward, moves Left to x =
		/// 0, applies the page rotation, and finally shifts so the smallest mapped corner lands at
		/// the origin. For a 612×792 box at the origin with Rotate_90, num is 792. (0, 792) maps to
		/// (0, 0) and (612, 0) maps to (−792, 612), and the closing shift of (792, 0) moves them to
		/// (792, 0) and (0, 612).
		/// </summary>
		private void InitializePageMatrix()
		{
			// With Top = 100 and Bottom = −50, num becomes 150; any offset left over is removed by
			// the min-corner shift at the end.
			double num = Math.Abs(this.page.CropRectangle.Top);
			if (this.page.CropRectangle.Bottom < 0)
			{
				num -= (double)this.page.CropRectangle.Bottom;
			}
			this.B = this.Identity();
			this.B = this.Translate(this.B, 0.0, -num);
			this.B = this.Scale(this.B, 1.0, -1.0);
			this.B = this.Translate(this.B, (double)(-(double)this.page.CropRectangle.Left), 0.0);
			this.B = this.Rotate(this.B, this.page.Rotation);
			var imGearPDFFixedPoint = new ImageGear.Formats.PDF.ImGearPDFFixedPoint(ImageGear.Formats.PDF.ImGearPDF.IntToFixed(this.page.CropRectangle.Left), ImageGear.Formats.PDF.ImGearPDF.IntToFixed(this.page.CropRectangle.Top));
			var imGearPDFFixedPoint2 = new ImageGear.Formats.PDF.ImGearPDFFixedPoint(ImageGear.Formats.PDF.ImGearPDF.IntToFixed(this.page.CropRectangle.Right), ImageGear.Formats.PDF.ImGearPDF.IntToFixed(this.page.CropRectangle.Bottom));
			// The corners are mapped with ignoreContentMatrix set, so only the partly built B
			// decides the shift.
			ImageGear.Core.ImGearDoublePoint imGearDoublePoint = this.D(imGearPDFFixedPoint, true);
			ImageGear.Core.ImGearDoublePoint imGearDoublePoint2 = this.D(imGearPDFFixedPoint2, true);
			double num2 = Math.Min(imGearDoublePoint.X, imGearDoublePoint2.X);
			double num3 = Math.Min(imGearDoublePoint.Y, imGearDoublePoint2.Y);
			this.B = this.Translate(this.B, -num2, -num3);
		}
		private ImageGear.Core.ImGearDoublePoint Transform(ImageGear.Core.ImGearDoublePoint point, double[,] matrix)
		{
			return new ImageGear.Core.ImGearDoublePoint
			{
				X = matrix[0, 0] * point.X + matrix[1, 0] * point.Y + matrix[2, 0],
				Y = matrix[0, 1] * point.X + matrix[1, 1] * point.Y + matrix[2, 1]
			};
		}
		/// <summary>
		/// With append set, the result is scale·matrix, so points are scaled before matrix acts;
		/// without it, matrix·scale, so scaling comes last. O follows the same rule for a
		/// translation.
		/// </summary>
		public static double[,] N(double[,] matrix, double scaleX, double scaleY, bool append)
		{
			var array = new double[3, 3];
			array[0, 0] = scaleX;
			array[1, 1] = scaleY;
			array[2, 2] = 1.0;
			if (!append)
			{
				return PageCoordinateTransform.Q(array, matrix);
			}
			return PageCoordinateTransform.Q(matrix, array);
		}
		public static double[,] O(double[,] matrix, double dx, double dy, bool append)
		{
			var array = new double[3, 3];
			array[0, 0] = 1.0;
			array[1, 1] = 1.0;
			array[2, 2] = 1.0;
			array[2, 0] = dx;
			array[2, 1] = dy;
			if (!append)
			{
				return PageCoordinateTransform.Q(array, matrix);
			}
			return PageCoordinateTransform.Q(matrix, array);
		}
		public static ImageGear.Core.ImGearDoublePoint P(double[,] matrix, ImageGear.Core.ImGearDoublePoint point)
		{
			return new ImageGear.Core.ImGearDoublePoint
			{
				X = matrix[0, 0] * point.X + matrix[1, 0] * point.Y + matrix[2, 0],
				Y = matrix[0, 1] * point.X + matrix[1, 1] * point.Y + matrix[2, 1]
			};
		}
		/// <summary>
		/// The new x is held in num until y is computed, because y's formula still needs the
		/// original x.
		/// </summary>
		public static void P(double[,] matrix, ref double x, ref double y)
		{
			double num = matrix[0, 0] * x + matrix[1, 0] * y + matrix[2, 0];
			y = matrix[0, 1] * x + matrix[1, 1] * y + matrix[2, 1];
			x = num;
		}
		/// <summary>
		/// Fills result[j, i] with the sum over k of second[j, k]·first[k, i], which is the product
		/// second·first; with row vectors, second acts first.
		/// </summary>
		public static double[,] Q(double[,] first, double[,] second)
		{
			var array = new double[3, 3];
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					array[j, i] = first[0, i] * second[j, 0] + first[1, i] * second[j, 1] + first[2, i] * second[j, 2];
				}
			}
			return array;
		}
		/// <summary>
		/// Goes through System.Drawing's Matrix, whose six elements follow the same order as this
		/// layout. Values pass through float, so precision drops, and a singular matrix gives null.
		/// </summary>
		public static double[,] R(double[,] matrix)
		{
			using (var inverse = new Matrix((float)matrix[0, 0], (float)matrix[0, 1], (float)matrix[1, 0], (float)matrix[1, 1], (float)matrix[2, 0], (float)matrix[2, 1]))
			{
				var array = new double[3, 3];
				if (inverse.IsInvertible)
				{
					inverse.Invert();
					array[0, 0] = (double)inverse.Elements[0];
					array[0, 1] = (double)inverse.Elements[1];
					array[1, 0] = (double)inverse.Elements[2];
					array[1, 1] = (double)inverse.Elements[3];
					array[2, 0] = (double)inverse.Elements[4];
					array[2, 1] = (double)inverse.Elements[5];
					array[2, 2] = 1.0;
					return array;
				}
				return null;
			}
		}
		/// <summary>
		/// Q(B, contentMatrix) is contentMatrix·B, the same order D uses. With B null, Array.Copy
		/// treats the 3×3 array as nine elements in row order and copies contentMatrix.
		/// </summary>
		public double[,] S()
		{
			double[,] array = null;
			if (this.B == null)
			{
				array = new double[3, 3];
				Array.Copy(this.contentMatrix, 0, array, 0, 9);
				return array;
			}
			return PageCoordinateTransform.Q(this.B, this.contentMatrix);
		}
	}
}
