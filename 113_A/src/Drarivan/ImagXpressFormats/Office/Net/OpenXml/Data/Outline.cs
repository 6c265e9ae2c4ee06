/*
 * Holds a shape's outline settings (width, dash preset, cap and the head and tail end types) and
 * turns them into drawing data. The public constructor sets defaults and then passes the OpenXml
 * line properties to Set. GetDashPattern turns the dash preset into lengths scaled by Width.
 * GetHeadGeometry and GetTailGeometry build an end decoration: GetCutLine places three points
 * around the tip, and Get uses them for an open or closed path, or makes an ellipse at the tip
 * instead. Point2DUtils supplies the vector math on two-element double arrays.
 */
using System;
using System.Linq;

using WShapes = System.Windows.Shapes;
using WVisual = System.Windows.Media.Visual;
using WMedia = System.Windows.Media;
using WPoint = System.Windows.Point;

using DocumentFormat.OpenXml.Drawing;
using Drarivan.ImagXpressFormats.Office.Net.OpenXml.Data.Geometry;

namespace Drarivan.ImagXpressFormats.Office.Net.OpenXml.Data
{
	/// <summary>
	/// Define a outline properties of a shape.
	/// </summary>
	internal partial class Outline : AbstractLineFillProperty
	{
		private const int _inch2pt_mul_10 = 2381;//12700 / 5.333
		private double _width;
		private LineCapValues _cap;
		private PresetLineDashValues _dash;
		private LineEndValues _headEndType;
		private LineEndValues _tailEndType;

		#region constructor and property

		public Outline(DocumentFormat.OpenXml.Drawing.LinePropertiesType lineProp)
		{
			// The defaults are assigned before Set runs, so any attribute that lineProp lacks
			// keeps these values.
			this.Width = Utils.EMU2PT(9525);
			this.Dash = PresetLineDashValues.Solid;
			this.Cap = LineCapValues.Flat;
			this.HeadEndType = LineEndValues.None;
			this.TailEndType = LineEndValues.None;

			this.Set(lineProp);
		}

		private Outline(Outline source) : base(source)
		{
			this.Width = source.Width;
			this.Dash = source.Dash;
			this.Cap = source.Cap;
			this.HeadEndType = source.HeadEndType;
			this.TailEndType = source.TailEndType;
		}

		public double Width
		{
			get { return _width; }
			set { this._width = value; }
		}
		public LineCapValues Cap
		{
			get { return _cap; }
			private set { _cap = value; }
		}
		public PresetLineDashValues Dash
		{
			get { return _dash; }
			private set { _dash = value; }
		}
		public LineEndValues HeadEndType
		{
			get { return _headEndType; }
			private set { _headEndType = value; }
		}
		public LineEndValues TailEndType
		{
			get { return _tailEndType; }
			private set { _tailEndType = value; }
		}

		#endregion

		public Outline Clone()
		{
			return new Outline(this);
		}

		/// <summary>
		/// Lengths are in units of the line width, so Dash with Width 2 gives { 8, 6 }. Solid and
		/// every preset not listed give null. Each call builds a new array, which matters because
		/// ScaleDashPattern multiplies it in place.
		/// </summary>
		public double[] GetDashPattern()
		{
			double[] pattern;

			switch(this.Dash)
			{
				case PresetLineDashValues.Dash:
					pattern = new double[] { 4.0, 3.0 };
					break;
				case PresetLineDashValues.DashDot:
					pattern = new double[] { 4.0, 3.0, 1.0, 3.0 };
					break;
				case PresetLineDashValues.Dot:
					pattern = new double[] { 1.0, 3.0 };
					break;
				case PresetLineDashValues.LargeDash:
					pattern = new double[] { 8.0, 3.0 };
					break;
				case PresetLineDashValues.LargeDashDot:
					pattern = new double[] { 8.0, 3.0, 1.0, 3.0 };
					break;
				case PresetLineDashValues.LargeDashDotDot:
					pattern = new double[] { 8.0, 3.0, 1.0, 3.0, 1.0, 3.0 };
					break;
				case PresetLineDashValues.SystemDash:
					pattern = new double[] { 3.0, 1.0 };
					break;
				case PresetLineDashValues.SystemDashDot:
					pattern = new double[] { 3.0, 1.0, 1.0, 1.0 };
					break;
				case PresetLineDashValues.SystemDashDotDot:
					pattern = new double[] { 3.0, 1.0, 1.0, 1.0, 1.0, 1.0 };
					break;
				case PresetLineDashValues.SystemDot:
					pattern = new double[] { 1.0, 1.0 };
					break;
				default:
					pattern = null;
					break;
			}//end switch

			return this.ScaleDashPattern(pattern);
		}//end GetDashPattern

		/// <summary>
		/// Calling this twice restores the original head and tail types.
		/// </summary>
		public void SwapEndType()
		{
			LineEndValues lvTempEndType;

			lvTempEndType = HeadEndType;
			HeadEndType = TailEndType;
			TailEndType = lvTempEndType;
		}

		public GeometryBase GetHeadGeometry(WPoint startPoint, WPoint endPoint, double endWidth, ShapeInfo info, WMedia.Transform trans)
		{
			// The pair is reversed so the decoration's tip sits on startPoint. GetTailGeometry
			// keeps the order, so its tip sits on endPoint.
			Tuples.Pair<WPoint, WPoint> old_line = new Tuples.Pair<WPoint, WPoint>(endPoint, startPoint);
			return this.Get(old_line,
				HeadEndType,
				endWidth, info, trans);
		}//end GetHeadGeometry
		public GeometryBase GetTailGeometry(WPoint startPoint, WPoint endPoint, double endWidth, ShapeInfo info, WMedia.Transform trans)
		{
			Tuples.Pair<WPoint, WPoint> old_line = new Tuples.Pair<WPoint, WPoint>(startPoint, endPoint);
			return this.Get(old_line,
				TailEndType,
				endWidth, info, trans);
		}//end GetTailGeometry

		//Return the three points of the line end, sized by endWidth.
		private static WPoint[] GetCutLine(Tuples.Pair<WPoint, WPoint> line, double endWidth)
		{
			// The decoration size grows with endWidth. For example, endWidth 1 gives a cutLength
			// of 5, and endWidth 0 gives the smallest value, 2.
			double cutLength = endWidth * 3 + 2; //cutLength min is 2.

			// Short lines are lengthened first so the direction vector below has a usable length.
			// This includes a zero-length line, which would otherwise divide by zero.
			line = GetFillLineForSmallVector(line, cutLength);

			double[] startPoint;
			double[] endPoint;
			double[] vec;
			double fLength;
			double[] basePoint;
			double[] nVec;
			double[] nVecInverse;

			startPoint = Point2DUtils.GetNumericPoint(line.First);
			endPoint = Point2DUtils.GetNumericPoint(line.Second);
			vec = Point2DUtils.Sub(endPoint, startPoint);//E-S
			fLength = Point2DUtils.Length(vec);
			// This is the point on the line at cutLength·cos 30° back from the tip. With the side
			// points cutLength/2 on either side of it, every edge of the triangle equals
			// cutLength. For example, cutLength 5 gives an equilateral triangle of side 5.
			basePoint = Point2DUtils.Sub(endPoint,
				Point2DUtils.Mul(vec, Math.Cos(Math.PI / 6) * cutLength / fLength));
			// The normal has unit length, so multiplying it by cutLength / 2 places each side
			// point exactly that far from basePoint.
			nVec = Point2DUtils.GetNormalVector(vec);
			nVecInverse = Point2DUtils.Mul(nVec, -1.0);

			WPoint[] newStartPoints;

			newStartPoints = new WPoint[3];
			newStartPoints[0] = Point2DUtils.ToPoint(Point2DUtils.Add(basePoint,
				Point2DUtils.Mul(nVec, cutLength / 2)));
			// The tip is the original end point, so the decoration touches the line's end exactly.
			newStartPoints[1] = line.Second;
			newStartPoints[2] = Point2DUtils.ToPoint(Point2DUtils.Add(basePoint,
				Point2DUtils.Mul(nVecInverse, cutLength / 2)));

			return newStartPoints;
		}//end GetCutLine

		//If the line is shorter than twice cutLength, its start point is moved away.
		private static Tuples.Pair<WPoint, WPoint> GetFillLineForSmallVector(Tuples.Pair<WPoint, WPoint> line, double cutLength)
		{
			double[] startPoint;
			double[] endPoint;
			double[] vec;

			startPoint = Point2DUtils.GetNumericPoint(line.First);
			endPoint = Point2DUtils.GetNumericPoint(line.Second);
			vec = Point2DUtils.Sub(endPoint, startPoint);//E-S
			double length = Point2DUtils.Length(vec);
			// If the line is under cutLength/2, the start is replaced by a point 4·cutLength back
			// along both axes. The new length is 4·cutLength·√2 whatever the old one was.
			if(length < cutLength / 2)
			{
				double[] offset = new double[] { 4 * cutLength, 4 * cutLength };
				line.First = Point2DUtils.ToPoint(Point2DUtils.Sub(endPoint, offset));
			}
			else if(length < cutLength * 2)
			{
				// Lines shorter than 2·cutLength are extended backwards by 4·cutLength times the
				// unnormalised vector. The length becomes |vec|·(1 + 4·cutLength); for example,
				// length 6 with cutLength 5 becomes 126. The direction is unchanged.
				line.First = Point2DUtils.ToPoint(Point2DUtils.Sub(startPoint,
					Point2DUtils.Mul(vec, cutLength * 4)));
			}
			return line;
		}

		private GeometryBase Get(Tuples.Pair<WPoint, WPoint> line,
			LineEndValues type,
			double width, ShapeInfo info, WMedia.Transform trans)
		{
			WPoint[] cutedLines = GetCutLine(line, width);

			switch(type)
			{
				case LineEndValues.Triangle:
				case LineEndValues.Stealth:
				case LineEndValues.Arrow:
					return CreateLinePathGeometry(cutedLines, type, info, trans);
				case LineEndValues.Diamond:
				case LineEndValues.Oval:
					// Both ellipse sizes are half of cutLength; for example, width 1 gives 2.5 for
					// each.
					double length = (width * 3 + 2) / 2.0;
					WPoint endPoint;
					// The tip is mapped through trans when that succeeds. Otherwise the
					// untransformed tip is used as the centre.
					if(trans == null || !trans.TryTransform(line.Second, out endPoint))
						endPoint = line.Second;
					return EllipseGeometryBase.CreateEllipseGeometry(info.ShapeName, null,
						endPoint.X,
						endPoint.Y,
						length, length);
				// Any other end type, including None, gives null, so no decoration is drawn.
				default:
					return null;
			}
		}//end Get

		private GeometryBase CreateLinePathGeometry(WPoint[] newStartPoints, LineEndValues endType, ShapeInfo info, WMedia.Transform trans)
		{
			if(newStartPoints.Length != 3) return null;
			PathGeometryBase path = PathGeometryBase.CreatePathGeometry(info, "LineEndPath");
			path.MoveTo();
			path.SetAcceptRatio(newStartPoints[0].X, newStartPoints[0].Y, true);
			path.LineTo(newStartPoints[1].X, newStartPoints[1].Y, true);
			path.LineTo(newStartPoints[2].X, newStartPoints[2].Y, true);
			// Triangle and Stealth close the three points into the same filled-shape outline.
			// Arrow stays open as a V from one side point through the tip to the other.
			if(endType == LineEndValues.Triangle ||
				endType == LineEndValues.Stealth)
				path.IsClosed = true;
			// Here trans is applied to the finished path. The ellipse case in Get transforms only
			// its centre point.
			if(trans != null)
			{
				bool success = path.Transform(trans);
			}
			path.MakePathGeometry();
			path.Dispose();
			return path;
		}//end CreateLinePathGeometry

		private double[] ScaleDashPattern(double[] pattern)
		{
			// Scales in place, so the caller's array is changed and returned.
			if(pattern == null) return null;
			for(int i = 0; i < pattern.Length; i++)
				pattern[i] *= this.Width;
			return pattern;
		}//end ScaleDashPattern

		private static class Point2DUtils
		{
			/// <summary>
			/// Get normal vector.
			/// </summary>
			/// <param name="vec"></param>
			/// <returns></returns>
			public static double[] GetNormalVector(double[] vec)
			{
				double newX, newY, length;
				// All comparisons use an absolute tolerance of 0.000001, so tiny components count
				// as zero.
				if(IsEqual(vec[0], 0.0) && IsEqual(vec[1], 0.0))// 0 -> (0, 0)
				{
					double[] zero = new double[] { 0, 0 };
					return zero;
				}
				else if(IsEqual(vec[0], 0.0))// x = 0 -> (1, 0)
				{
					double[] zero = new double[] { 1, 0 };
					return zero;
				}
				else if(IsEqual(vec[1], 0.0))// y = 0 -> (0, 1)
				{
					double[] zero = new double[] { 0, 1 };
					return zero;
				}
				else
				{
					newX = 1;// This value can not be 0.
					// (1, -x/y) has a zero dot product with (x, y). For example, vec (3, 4) gives
					// (1, -0.75), which is normalised below to (0.8, -0.6).
					newY = -(vec[0] / vec[1]);// This value can not be 0.
				}//endif
				length = Math.Sqrt(newX * newX + newY * newY);
				double[] result = new double[2];
				result[0] = (newX) / length;
				result[1] = (newY) / length;
				return result;
			}//end GetNormalVector

			public static bool IsEqual(double left, double right)
			{
				double ThreshodValue = 0.000001;
				return (Math.Abs(left - right) <= ThreshodValue);
			}//end IsEqual

			public static double Length(double[] point)
			{
				return Math.Sqrt(point[0] * point[0] + point[1] * point[1]);
			}

			public static double[] Add(double[] origin, double[] dest)
			{
				double[] add = new double[2];
				add[0] = origin[0] + dest[0];
				add[1] = origin[1] + dest[1];
				return add;
			}//end Add

			public static double[] Sub(double[] origin, double[] dest)
			{
				double[] add = new double[2];
				add[0] = origin[0] - dest[0];
				add[1] = origin[1] - dest[1];
				return add;
			}//end Sub

			public static double[] Mul(double[] origin, double xy)
			{
				double[] mul = new double[2];
				mul[0] = xy * origin[0];
				mul[1] = xy * origin[1];
				return mul;
			}//end Mul

			public static double[] GetNumericPoint(System.Windows.Point p)
			{
				double[] point = new double[2];
				point[0] = p.X;
				point[1] = p.Y;
				return point;
			}
			public static System.Windows.Point ToPoint(double[] point)
			{
				return new System.Windows.Point(point[0], point[1]);
			}
		}//end Point2DUtils
	}//end class Outline
}
