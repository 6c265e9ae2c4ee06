/*
 * Draws the MPR line mark on the presentation canvas as a WPF line with a filled circle at each
 * end, and decides whether a device point hits that line. Draw converts the mark's first two
 * selection points to device coordinates and passes them to both private helpers. HitTest converts
 * the start and end points itself and allows a tolerance of 3 device units.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

using ImageGear.ART;

using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Handles only ImGearMprLineMark; Draw skips any other mark and HitTest reports it as Outside.
    /// </summary>
    internal class ImGearMprLineCustomController : ImGearARTCustomPresentationController
	{
		public ImGearMprLineCustomController()
            : base()
        {
        }

		public override void Draw(ImGearARTCustomMark mark, ImGearARTPresentationState presentationState)
        {
			ImGearMprLineMark lineMark = mark as ImGearMprLineMark;
			if (lineMark == null)
			   return;
			// Each selection point is converted from mark to device coordinates; the (int) casts
			// below drop any fractional part.
			ImGearDoublePoint[] points = new ImGearDoublePoint[lineMark.SelectionPoints.Count];
			for (int i = 0; i < points.Length; i++)
				points[i] = presentationState.ConvertMarkToDevicePoint(new ImGearDoublePoint(lineMark.SelectionPoints[i].X, lineMark.SelectionPoints[i].Y));
			// Both ends are drawn at their device positions. The circles and the line share
			// these points.
			ImGearPoint[] pen1 = new ImGearPoint[2] { new ImGearPoint((int)points[0].X, (int)points[0].Y), new ImGearPoint((int)points[1].X, (int)points[1].Y) };
			DrawOnBoxPoints(pen1, presentationState, lineMark);
			DrawOnLines(pen1, presentationState, lineMark);
        }

		public override ImGearARTMarkHitTest HitTest(ImGearARTCustomMark mark, ImGearARTPresentationState presentationState, ImGearDoublePoint devicePoint)
        {
			ImGearMprLineMark lineMark = mark as ImGearMprLineMark;
			if (lineMark == null)
				return ImGearARTMarkHitTest.Outside;
			ImGearDoublePoint p1 = presentationState.ConvertMarkToDevicePoint(new ImGearDoublePoint(lineMark.StartPoint.X, lineMark.StartPoint.Y));
			ImGearDoublePoint p2 = presentationState.ConvertMarkToDevicePoint(new ImGearDoublePoint(lineMark.EndPoint.X, lineMark.EndPoint.Y));
			double x1 = p1.X;
			double y1 = p1.Y;
			double x2 = p2.X;
			double y2 = p2.Y;
			// The ends are ordered so that x1 <= x2, and each y value moves with its x.
			if (x1 > x2)
			{
				double temp;
				temp = x1;
				x1 = x2;
				x2 = temp;
				temp = y1;
				y1 = y2;
				y2 = temp;
			}
			double x = devicePoint.X;
			double y = devicePoint.Y;
			// A line whose ends differ by less than 3 in y counts as horizontal. A hit then needs
			// y within 3 of y1 and x between the two ends.
			if (Math.Abs(y1 - y2) < 3)
			{
				if (Math.Abs(y - y1) < 3)
				{
					if (x >= Math.Min(x1, x2))
					{
						if (x <= Math.Max(x1, x2))
						{
							return ImGearARTMarkHitTest.Interior;
						}
					}
				}
				return ImGearARTMarkHitTest.Outside;
			}
			// A line whose ends differ by less than 3 in x counts as vertical. Past this check, x2
			// - x1 is at least 3, so the division below cannot be by zero.
			if (Math.Abs(x1 - x2) < 3)
			{
				if (Math.Abs(x - x1) < 3)
				{
					if (y >= Math.Min(y1, y2))
					{
						if (y <= Math.Max(y1, y2))
						{
							return ImGearARTMarkHitTest.Interior;
						}
					}
				}
				return ImGearARTMarkHitTest.Outside;
			}

			// ratio is 1 at x1 and 0 at x2, so line_y is the line's y at x. Example: ends (0,0)
			// and (10,20) with x = 5 give ratio 0.5 and line_y 10. A hit needs ratio in [0,1] and
			// y within 3 of line_y, measured vertically.
			double ratio = (double)(x2 - x) / (x2 - x1);
			double line_y = ratio * y1 + (1 - ratio) * y2;

			if (ratio >= 0 && ratio <= 1)
			{
				if (Math.Abs(y - line_y) < 3)
				{
					return ImGearARTMarkHitTest.Interior;
				}
			}
            return ImGearARTMarkHitTest.Outside;
        }

		private static void DrawOnBoxPoints(IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearMprLineMark lineMark)
		{
            const int CIRCLE_SIZE = 8;
			foreach (ImGearPoint point in points)
			{
				Ellipse circle = new Ellipse();
				// Offsetting by half the size puts the centre of each 8-unit circle on its point
				// (8 / 2 = 4).
				System.Windows.Controls.Canvas.SetLeft(circle, point.X - CIRCLE_SIZE / 2);
				System.Windows.Controls.Canvas.SetTop(circle, point.Y - CIRCLE_SIZE / 2);
                circle.Width = CIRCLE_SIZE;
                circle.Height = CIRCLE_SIZE;
                circle.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, lineMark.Color.Red, lineMark.Color.Green, lineMark.Color.Blue));
				presentationState.Canvas.Children.Add(circle);
			}
		}

		private void DrawOnLines(ImGearPoint[] points, ImGearARTPresentationState presentationState, ImGearMprLineMark lineMark)
		{
			// A line is drawn only for exactly two points; an array of any other length draws
			// nothing.
			if (points.Length == 2)
			{
				Line line = new Line();
				// WPF hit testing ignores this shape; hits on the mark are computed by HitTest
				// from its end points.
				line.IsHitTestVisible = false;
				line.X1 = points[0].X;
				line.Y1 = points[0].Y;
				line.X2 = points[1].X;
				line.Y2 = points[1].Y;
				line.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, lineMark.Color.Red, lineMark.Color.Green, lineMark.Color.Blue));
				presentationState.Canvas.Children.Add(line);
			}
		}
	}
}
