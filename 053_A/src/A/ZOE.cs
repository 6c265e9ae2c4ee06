using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
	internal class ZOE : VOE<ImGearARTProtractor, object>
	{
		/// <summary>
		/// Delegates cached by OrderArcPoints on first call and shared by every instance.
		/// </summary>
		private static DQE.VPE<double[], double[], double[]> crossProduct;

		private static DQE.VPE<double[], double[], double> dotProduct;

		private static DQE.UPE<double[], double[]> toSpaceVector;

		private static DQE.UPE<ImGearDoublePoint, Point> toPoint;

		public ZOE(ImGearARTProtractor mark, KPE parameters, QC context)
			: base(mark, parameters, context)
		{
		}

		protected override object I(IList<UIElement> visuals)
		{
			Canvas canvas = new Canvas();
			canvas.Tag = typeof(ImGearARTProtractor).Name;
			// The mark's opacity runs 0–255 and the canvas's 0–1, so 128 gives about 0.502.
			// Setting it once on the canvas applies it to both the lines and the arc.
			canvas.Opacity = (double)(Mark.Opacity / 255f);
			DrawLines(canvas);
			DrawArc(canvas);
			DrawLabel(visuals);
			visuals.Add(canvas);
			return null;
		}

		/// <summary>
		/// Builds a label with no border or callout whose text is the formatted angle. Its X and Y
		/// are set to HeadPoint, and its size is the XOE.CB measurement passed through context.L,
		/// plus one to cover truncation.
		/// </summary>
		public static ImGearARTText EB(ImGearARTProtractor mark, QC context)
		{
			string actualText = FormatAngle(mark);
			ImGearARTText label = new ImGearARTText((IImGearRectangle)default(ImGearRectangle), actualText, mark.Color, (ImGearARTTextType)0, mark.Opacity, (IImGearRGBQuad)null, (ImGearARTBorder)null, false, 0, mark.FontName, mark.FontSize, mark.FontStyleART, (ImGearARTPin)null, (ImGearARTCallout)null)
			{
				FontDisablePPM = mark.FontDisablePPM
			};
			Size size = XOE.CB(label, context);
			double width = context.L(size.Width);
			double height = context.L(size.Height);
			ImGearOrientationModes orientation = context.Q;
			// In the four modes whose names begin with LEFT or RIGHT, the measured width and
			// height trade places.
			if (orientation == ImGearOrientationModes.LEFT_BOTTOM || orientation == ImGearOrientationModes.LEFT_TOP || orientation == ImGearOrientationModes.RIGHT_BOTTOM || orientation == ImGearOrientationModes.RIGHT_TOP)
			{
				double swap = width;
				width = height;
				height = swap;
			}
			label.X = mark.HeadPoint.X;
			label.Y = mark.HeadPoint.Y;
			label.Width = (int)width + 1;
			label.Height = (int)height + 1;
			return label;
		}

		private void DrawLines(Canvas canvas)
		{
			IImGearPoint startAngleConverted = Converter.K((IImGearPoint)Mark.StartPoint);
			IImGearPoint headPontConverted = Converter.K((IImGearPoint)Mark.HeadPoint);
			IImGearPoint endAngleConverted = Converter.K((IImGearPoint)Mark.EndPoint);
			Polyline polyline = new Polyline();
			polyline.Points.Add(new Point((double)startAngleConverted.X, (double)startAngleConverted.Y));
			polyline.Points.Add(new Point((double)headPontConverted.X, (double)headPontConverted.Y));
			polyline.Points.Add(new Point((double)endAngleConverted.X, (double)endAngleConverted.Y));
			polyline.StrokeThickness = (double)Converter.K(Mark.Width);
			polyline.Stroke = new SolidColorBrush(DQE.A(byte.MaxValue, Mark.Color));
			// Only cap and join styles 0 and 1 are mapped. Any other value keeps the WPF defaults
			// of flat caps and a miter join.
			switch (Mark.CapStyle)
			{
			case (ImGearARTCapStyle)0:
				polyline.StrokeStartLineCap = PenLineCap.Flat;
				polyline.StrokeEndLineCap = PenLineCap.Flat;
				polyline.StrokeDashCap = PenLineCap.Flat;
				break;
			case (ImGearARTCapStyle)1:
				polyline.StrokeStartLineCap = PenLineCap.Round;
				polyline.StrokeEndLineCap = PenLineCap.Round;
				polyline.StrokeDashCap = PenLineCap.Round;
				break;
			}
			switch (Mark.JoinStyle)
			{
			case (ImGearARTJoinStyle)0:
				polyline.StrokeLineJoin = PenLineJoin.Miter;
				break;
			case (ImGearARTJoinStyle)1:
				polyline.StrokeLineJoin = PenLineJoin.Round;
				break;
			}
			SetDashPattern(polyline.StrokeDashArray, Mark.Style);
			canvas.Children.Add(polyline);
		}

		/// <summary>
		/// Gives the arc radius as the smallest of the two arm lengths and ArcRadius, so the arc
		/// never passes the end of the shorter arm. Arms of 30 and 50 with ArcRadius 40 give 30,
		/// and ArcRadius 0 gives 0.
		/// </summary>
		public static double GB(ImGearARTProtractor mark)
		{
			if (mark.ArcRadius != 0)
			{
				ImGearPoint start = mark.StartPoint;
				double startDistance = Math.Sqrt(Math.Pow((double)(start.X - mark.HeadPoint.X), 2.0) + Math.Pow((double)(mark.StartPoint.Y - mark.HeadPoint.Y), 2.0));
				ImGearPoint end = mark.EndPoint;
				double endDistance = Math.Sqrt(Math.Pow((double)(end.X - mark.HeadPoint.X), 2.0) + Math.Pow((double)(mark.EndPoint.Y - mark.HeadPoint.Y), 2.0));
				return Math.Min(Math.Min(startDistance, endDistance), (double)mark.ArcRadius);
			}
			return 0.0;
		}

		private void DrawArc(Canvas canvas)
		{
			double radius = GB(Mark);
			// Radii of 0.5 or less draw no arc.
			if (radius > 0.5)
			{
				ImGearDoublePoint[] arcPoints = GetArcEndPoints(radius);
				double displayRadius = Converter.K(radius);
				ImGearDoublePoint pointToFindAnglesFor = new ImGearDoublePoint(Converter.K((IImGearDoublePoint)new ImGearDoublePoint((double)Mark.HeadPoint.X, (double)Mark.HeadPoint.Y)));
				// The segment always sweeps clockwise, so OrderArcPoints decides which end it
				// starts from.
				Point[] orderedPoints = OrderArcPoints(arcPoints, pointToFindAnglesFor);
				ArcSegment arc = new ArcSegment();
				arc.Size = new Size(displayRadius, displayRadius);
				arc.Point = orderedPoints[1];
				arc.SweepDirection = SweepDirection.Clockwise;
				PathFigure figure = new PathFigure();
				figure.StartPoint = orderedPoints[0];
				figure.Segments.Add(arc);
				Path path = new Path();
				path.Stroke = new SolidColorBrush(DQE.A(byte.MaxValue, Mark.Color));
				path.StrokeThickness = Converter.K((double)Mark.Width);
				PathGeometry geometry = new PathGeometry();
				geometry.Figures.Add(figure);
				path.Data = geometry;
				switch (Mark.CapStyle)
				{
				case (ImGearARTCapStyle)0:
					path.StrokeStartLineCap = PenLineCap.Flat;
					path.StrokeEndLineCap = PenLineCap.Flat;
					path.StrokeDashCap = PenLineCap.Flat;
					break;
				case (ImGearARTCapStyle)1:
					path.StrokeStartLineCap = PenLineCap.Round;
					path.StrokeEndLineCap = PenLineCap.Round;
					path.StrokeDashCap = PenLineCap.Round;
					break;
				}
				switch (Mark.JoinStyle)
				{
				case (ImGearARTJoinStyle)0:
					path.StrokeLineJoin = PenLineJoin.Miter;
					break;
				case (ImGearARTJoinStyle)1:
					path.StrokeLineJoin = PenLineJoin.Round;
					break;
				}
				SetDashPattern(path.StrokeDashArray, Mark.Style);
				canvas.Children.Add(path);
			}
		}

		private void DrawLabel(IList<UIElement> visuals)
		{
			if (Mark.IsLabelVisible)
			{
				ImGearARTText label = EB(Mark, Converter);
				new XOE(label, Parameters, Converter).O(visuals);
			}
		}

		/// <summary>
		/// Each end is computed from the head and its arm's direction after context.K. The
		/// direction is scaled by displayRadius divided by its D value, so the end sits on the arm
		/// at the drawn radius when D is the vector length.
		/// </summary>
		private ImGearDoublePoint[] GetArcEndPoints(double radius)
		{
			IImGearPoint vertex = Converter.K((IImGearPoint)Mark.HeadPoint);
			IImGearPoint point = Converter.K((IImGearPoint)Mark.StartPoint);
			IImGearPoint point2 = Converter.K((IImGearPoint)Mark.EndPoint);
			double displayRadius = Converter.K(radius);
			double[] vertexVector = DQE.YPE.H(vertex);
			double[] startVector = DQE.YPE.F(DQE.YPE.H(point), vertexVector);
			double[] endVector = DQE.YPE.F(DQE.YPE.H(point2), vertexVector);
			double[] vector = DQE.YPE.E(vertexVector, DQE.YPE.G(startVector, displayRadius / DQE.YPE.D(startVector)));
			double[] vector2 = DQE.YPE.E(vertexVector, DQE.YPE.G(endVector, displayRadius / DQE.YPE.D(endVector)));
			return new ImGearDoublePoint[2]
			{
				DQE.YPE.L(vector),
				DQE.YPE.L(vector2)
			};
		}

		/// <summary>
		/// Orders the two arc ends by the sign of the z component of the cross product of their
		/// offsets from center, after lifting them into 3D with z = 0. A negative z swaps them. For
		/// offsets (1, 0) and (0, 1), z is 1 and the order stays; with WPF's downward y that turn
		/// is clockwise, matching the sweep. Because ArcSegment draws the small arc by default, the
		/// result is the arc of at most 180° between the arms.
		/// </summary>
		private static Point[] OrderArcPoints(ImGearDoublePoint[] points, ImGearDoublePoint center)
		{
			if (crossProduct == null)
			{
				crossProduct = CrossProduct;
			}
			DQE.VPE<double[], double[], double[]> cross = crossProduct;
			if (dotProduct == null)
			{
				dotProduct = DotProduct;
			}
			DQE.VPE<double[], double[], double> dot = dotProduct;
			if (toSpaceVector == null)
			{
				toSpaceVector = ToSpaceVector;
			}
			DQE.UPE<double[], double[]> toSpace = toSpaceVector;
			if (toPoint == null)
			{
				toPoint = ToPoint;
			}
			DQE.UPE<ImGearDoublePoint, Point> convert = toPoint;
			double[] v = DQE.YPE.F(DQE.YPE.H((IImGearDoublePoint)points[0]), DQE.YPE.H((IImGearDoublePoint)center));
			double[] v2 = DQE.YPE.F(DQE.YPE.H((IImGearDoublePoint)points[1]), DQE.YPE.H((IImGearDoublePoint)center));
			v = toSpace.Invoke(v);
			v2 = toSpace.Invoke(v2);
			double[] w = cross.Invoke(v, v2);
			double[] normal = new double[3] { 0.0, 0.0, 1.0 };
			int first = 0;
			int second = 1;
			if (dot.Invoke(w, normal) < 0.0)
			{
				first = 1;
				second = 0;
			}
			return new Point[2]
			{
				convert.Invoke(points[first]),
				convert.Invoke(points[second])
			};
		}

		/// <summary>
		/// Subtracts the two ComputeAngle results, brings the difference into 0–360 and then folds
		/// it to at most 180°. Start 30 and end 300 give -270, then 90. Start 10 and end 200 give
		/// -190, then 170.
		/// </summary>
		private static double GetAngle(ImGearARTProtractor mark)
		{
			ImGearPoint[] points = new ImGearPoint[2]
			{
				new ImGearPoint(mark.HeadPoint.X, mark.HeadPoint.Y),
				new ImGearPoint(mark.StartPoint.X, mark.StartPoint.Y)
			};
			double startAngle = ImGearARTProtractor.ComputeAngle((IImGearARTProtractor)mark, points);
			points[0] = new ImGearPoint(mark.HeadPoint.X, mark.HeadPoint.Y);
			points[1] = new ImGearPoint(mark.EndPoint.X, mark.EndPoint.Y);
			double endAngle = ImGearARTProtractor.ComputeAngle((IImGearARTProtractor)mark, points);
			double angle = startAngle - endAngle;
			if (angle < 0.0)
			{
				angle += 360.0;
			}
			if (angle > 180.0)
			{
				angle = 360.0 - angle;
			}
			return angle;
		}

		private static string FormatAngle(ImGearARTProtractor mark)
		{
			double angle = GetAngle(mark);
			string format = KRE.B(115);
			// Precision is clamped to 0–10, and the loop appends one KRE.B(120) piece per digit. A
			// precision of 15 appends ten pieces and -3 appends none.
			int precision = Math.Min(mark.Precision, 10);
			if (precision < 0)
			{
				precision = 0;
			}
			while (precision-- > 0)
			{
				format += KRE.B(120);
			}
			return string.Format(KRE.B(123), angle.ToString(format));
		}

		/// <summary>
		/// Only the z component of this product is read, by OrderArcPoints, to choose the order.
		/// </summary>
		private static double[] CrossProduct(double[] a, double[] b)
		{
			return new double[3]
			{
				a[1] * b[2] - a[2] * b[1],
				a[2] * b[0] - a[0] * b[2],
				a[0] * b[1] - a[1] * b[0]
			};
		}

		private static double DotProduct(double[] a, double[] b)
		{
			return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
		}

		/// <summary>
		/// Places a 2D vector in the z = 0 plane so CrossProduct and DotProduct can take it.
		/// </summary>
		private static double[] ToSpaceVector(double[] vector)
		{
			return new double[3] { vector[0], vector[1], 0.0 };
		}

		private static Point ToPoint(ImGearDoublePoint point)
		{
			return new Point(point.X, point.Y);
		}
	}
}
