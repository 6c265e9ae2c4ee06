/*
 * Turns an int array of PDF path elements into a text path string. Each element is a type code
 * followed by fixed-point coordinate pairs. H reads the elements in order, maps every point
 * through the shared PageCoordinateTransform, and appends command tokens and numbers to Output.
 * Lines and curves are written as offsets from the current point and move-tos as absolute points.
 * For lines and the first two curve kinds, the token is left out when the previous element had the
 * same type. position, currentPoint and subpathStart carry state from one element to the next, and
 * AppendQuadrilateral writes into the same Output.
 */
using System.Text;
using System.Globalization;
namespace A
{
	internal class PathDataBuilder
	{
		private int[] elements;
		private int position;
		private ImageGear.Core.ImGearDoublePoint[] points = new ImageGear.Core.ImGearDoublePoint[3];
		private ImageGear.Core.ImGearDoublePoint currentPoint;
		private ImageGear.Core.ImGearDoublePoint subpathStart;
		internal StringBuilder Output;
		private PageCoordinateTransform transform;
		public PathDataBuilder(int[] elements, PageCoordinateTransform transform)
		{
			this.elements = elements;
			this.transform = transform;
			this.Output = new StringBuilder(1024);
		}
		/// <summary>
		/// Each pass reads one type code and lets its case consume that element's coordinates,
		/// stopping when position reaches the array end. The previous type starts as CLOSE_PATH, so
		/// a leading line or curve writes its token. The returned string is all of Output,
		/// including anything appended earlier.
		/// </summary>
		public string H()
		{
			this.currentPoint.X = 0.0;
			this.currentPoint.Y = 0.0;
			ImageGear.Formats.PDF.ImGearPDEPathElementType imGearPDEPathElementType = ImageGear.Formats.PDF.ImGearPDEPathElementType.CLOSE_PATH;
			do
			{
				int[] a = this.elements;
				int num;
				this.position = (num = this.position) + 1;
				ImageGear.Formats.PDF.ImGearPDEPathElementType imGearPDEPathElementType2 = (ImageGear.Formats.PDF.ImGearPDEPathElementType)a[num];
				switch (imGearPDEPathElementType2)
				{
				case ImageGear.Formats.PDF.ImGearPDEPathElementType.CLOSE_PATH:
					this.Output.Append(JRD.B(21117));
					this.currentPoint = this.subpathStart;
					break;
				case ImageGear.Formats.PDF.ImGearPDEPathElementType.CURVE_TO:
					if (imGearPDEPathElementType != ImageGear.Formats.PDF.ImGearPDEPathElementType.CURVE_TO)
					{
						this.Output.Append(JRD.B(21122));
					}
					// The origin is captured before ReadPoints moves currentPoint to the last
					// point read, so all three offsets are measured from the curve's start point.
					this.WriteRelativePoints(3, this.currentPoint);
					break;
				case ImageGear.Formats.PDF.ImGearPDEPathElementType.CURVE_TO_V:
					if (imGearPDEPathElementType != ImageGear.Formats.PDF.ImGearPDEPathElementType.CURVE_TO_V)
					{
						this.Output.Append(JRD.B(21122));
					}
					// The first control point is written as a zero offset, because for this kind
					// it coincides with the current point.
					this.AppendOffset(this.currentPoint, this.currentPoint);
					this.WriteRelativePoints(2, this.currentPoint);
					break;
				case ImageGear.Formats.PDF.ImGearPDEPathElementType.CURVE_TO_Y:
					// Written with absolute coordinates and no repeat-omission: the two points
					// read, then the end point a second time, so the second control point and the
					// end point coincide.
					this.Output.Append(JRD.B(21125));
					this.WriteAbsolutePoints(2);
					this.AppendPoint(this.currentPoint);
					break;
				case ImageGear.Formats.PDF.ImGearPDEPathElementType.LINE_TO:
					if (imGearPDEPathElementType != ImageGear.Formats.PDF.ImGearPDEPathElementType.LINE_TO)
					{
						this.Output.Append(JRD.B(21128));
					}
					this.WriteRelativePoints(1, this.currentPoint);
					break;
				case ImageGear.Formats.PDF.ImGearPDEPathElementType.MOVE_TO:
					this.Output.Append(JRD.B(21131));
					this.WriteAbsolutePoints(1);
					this.subpathStart = this.currentPoint;
					break;
				case ImageGear.Formats.PDF.ImGearPDEPathElementType.RECT:
					// The element holds x, y, width and height. The outline is a move to
					// points[0], then single-number steps along X, along Y and back along X, then
					// a closing token. For mapped corners (10, 20) and (110, 70), the numbers
					// written are 10, 20, 100, 50 and −100, and the current point ends at (10,
					// 20).
					this.ReadRectangle();
					this.subpathStart = this.points[0];
					this.currentPoint = this.points[0];
					this.Output.Append(JRD.B(21131));
					this.AppendPoint(this.currentPoint);
					this.Output.Append(JRD.B(21134));
					this.AppendNumber(this.points[1].X - this.currentPoint.X);
					this.currentPoint.X = this.points[1].X;
					this.Output.Append(JRD.B(21137));
					this.AppendNumber(this.points[1].Y - this.currentPoint.Y);
					this.currentPoint.Y = this.points[1].Y;
					this.Output.Append(JRD.B(21134));
					this.AppendNumber(this.points[0].X - this.currentPoint.X);
					this.currentPoint.X = this.points[0].X;
					this.Output.Append(JRD.B(21140));
					this.currentPoint = this.subpathStart;
					this.currentPoint = this.points[0];
					break;
				}
				imGearPDEPathElementType = imGearPDEPathElementType2;
			} while (this.position < this.elements.GetLength(0));
			return this.Output.ToString();
		}
		private void WriteRelativePoints(int count, ImageGear.Core.ImGearDoublePoint origin)
		{
			this.ReadPoints(count);
			this.AppendRelativePoints(count, origin);
		}
		private void WriteAbsolutePoints(int count)
		{
			this.ReadPoints(count);
			this.AppendAbsolutePoints(count);
		}
		/// <summary>
		/// Each point consumes two ints, H then V, and is mapped with the content matrix included.
		/// points has room for three, the most any element reads.
		/// </summary>
		private void ReadPoints(int count)
		{
			var imGearPDFFixedPoint = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
			for (int i = 0; i < count; i++)
			{
				ImageGear.Formats.PDF.ImGearPDFFixedPoint imGearPDFFixedPoint2 = imGearPDFFixedPoint;
				int[] array = this.elements;
				int num;
				this.position = (num = this.position) + 1;
				imGearPDFFixedPoint2.H = array[num];
				ImageGear.Formats.PDF.ImGearPDFFixedPoint imGearPDFFixedPoint3 = imGearPDFFixedPoint;
				int[] array2 = this.elements;
				int num2;
				this.position = (num2 = this.position) + 1;
				imGearPDFFixedPoint3.V = array2[num2];
				this.points[i] = this.transform.D(imGearPDFFixedPoint, false);
			}
			this.currentPoint = this.points[count - 1];
		}
		private void ReadRectangle()
		{
			var imGearPDFFixedPoint = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
			ImageGear.Formats.PDF.ImGearPDFFixedPoint imGearPDFFixedPoint2 = imGearPDFFixedPoint;
			int[] array = this.elements;
			int num;
			this.position = (num = this.position) + 1;
			imGearPDFFixedPoint2.H = array[num];
			ImageGear.Formats.PDF.ImGearPDFFixedPoint imGearPDFFixedPoint3 = imGearPDFFixedPoint;
			int[] array2 = this.elements;
			int num2;
			this.position = (num2 = this.position) + 1;
			imGearPDFFixedPoint3.V = array2[num2];
			this.points[0] = this.transform.D(imGearPDFFixedPoint, false);
			var imGearPDFFixedPoint4 = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
			ImageGear.Formats.PDF.ImGearPDFFixedPoint imGearPDFFixedPoint5 = imGearPDFFixedPoint4;
			// Width and height are added in fixed-point units before mapping, so the far corner
			// passes through the full transform like the first.
			int h = imGearPDFFixedPoint.H;
			int[] array3 = this.elements;
			int num3;
			this.position = (num3 = this.position) + 1;
			imGearPDFFixedPoint5.H = h + array3[num3];
			ImageGear.Formats.PDF.ImGearPDFFixedPoint imGearPDFFixedPoint6 = imGearPDFFixedPoint4;
			int v = imGearPDFFixedPoint.V;
			int[] array4 = this.elements;
			int num4;
			this.position = (num4 = this.position) + 1;
			imGearPDFFixedPoint6.V = v + array4[num4];
			this.points[1] = this.transform.D(imGearPDFFixedPoint4, false);
		}
		private void AppendRelativePoints(int count, ImageGear.Core.ImGearDoublePoint origin)
		{
			for (int i = 0; i < count; i++)
			{
				this.AppendOffset(this.points[i], origin);
			}
		}
		private void AppendAbsolutePoints(int count)
		{
			for (int i = 0; i < count; i++)
			{
				this.AppendPoint(this.points[i]);
			}
		}
		private void AppendPoint(ImageGear.Core.ImGearDoublePoint point)
		{
			this.AppendNumber(point.X);
			this.AppendNumber(point.Y);
		}
		/// <summary>
		/// The invariant culture keeps the decimal separator independent of the machine's locale,
		/// and a separator token follows every number.
		/// </summary>
		private void AppendNumber(double value)
		{
			StringBuilder stringBuilder = this.Output.AppendFormat(value.ToString(JRD.B(21143), CultureInfo.InvariantCulture), new object[0]);
			stringBuilder.Append(JRD.B(1493));
		}
		private void AppendOffset(ImageGear.Core.ImGearDoublePoint point, ImageGear.Core.ImGearDoublePoint origin)
		{
			this.AppendNumber(point.X - origin.X);
			this.AppendNumber(point.Y - origin.Y);
		}
		/// <summary>
		/// Visits fourth before third, so corners given as first/second along one edge and
		/// third/fourth along the opposite edge in the same direction trace the outline without
		/// crossing.
		/// </summary>
		internal void AppendQuadrilateral(ImageGear.Core.ImGearDoublePoint first, ImageGear.Core.ImGearDoublePoint second, ImageGear.Core.ImGearDoublePoint third, ImageGear.Core.ImGearDoublePoint fourth)
		{
			this.Output.Append(JRD.B(21131));
			this.AppendPoint(first);
			this.Output.Append(JRD.B(21148));
			this.AppendPoint(second);
			this.Output.Append(JRD.B(21148));
			this.AppendPoint(fourth);
			this.Output.Append(JRD.B(21148));
			this.AppendPoint(third);
			this.Output.Append(JRD.B(21148));
			this.AppendPoint(first);
			this.Output.Append(JRD.B(21117));
		}
	}
}
