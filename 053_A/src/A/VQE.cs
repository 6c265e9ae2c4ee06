/*
 * Draws a curve annotation mark as one WPF Path of cubic Bezier segments. CC first copies the
 * mark's SelectionPoints to doubles, dropping consecutive repeats, and with fewer than two points
 * left nothing is drawn. A WPE built on those points, with the mark's Tension and IsClosed false,
 * supplies Bezier control points through D. Those points pass through Converter.K before the path
 * is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImageGear.ART;
using ImageGear.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace A
{
    internal class VQE : VOE<ImGearARTCurve, object>
    {
        public VQE(ImGearARTCurve mark, KPE context, QC converter) : base(mark, context, converter)
        { }

        protected override object I(IList<UIElement> elements)
        {
            ImGearDoublePoint[] points = VQE.CC(Mark.SelectionPoints);
            if (points.Length < 2)
            {
                return null;
            }

            DQE.WPE spline = new DQE.WPE(points);
            spline.Tension = Mark.Tension;
            spline.IsClosed = false;
            DQE.WPE curve = spline;

            ImGearDoublePoint[] bezierPoints = curve.D();
            Converter.K(bezierPoints);
            Path path = new Path();
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            // D's output is read as a start point followed by groups of three per segment: indexes
            // 1 to 3, then 4 to 6, and so on, so seven points make two segments.
            for (int i = 1; i < bezierPoints.Length; i += 3)
            {
                BezierSegment bezierSegment = new BezierSegment();
                bezierSegment.Point1 = DQE.YPE.I(bezierPoints[i]);
                bezierSegment.Point2 = DQE.YPE.I(bezierPoints[i + 1]);
                bezierSegment.Point3 = DQE.YPE.I(bezierPoints[i + 2]);
                pathFigure.Segments.Add(bezierSegment);
            }

            pathFigure.IsClosed = false;
            pathFigure.IsFilled = false;
            pathFigure.StartPoint = DQE.YPE.I(bezierPoints[0]);
            pathGeometry.Figures.Add(pathFigure);
            path.Data = pathGeometry;
            // Opacity goes into the brush alpha here, not onto a container as for lines and
            // rulers. As in UB, a width of 1 becomes 0.5.
            path.Stroke = new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Color));
            int width = Converter.K(Mark.Width);
            path.StrokeThickness = (double)((width == 1) ? 0.5 : ((double)width));
            base.SetDashPattern(path.StrokeDashArray, Mark.Style);
            elements.Add(path);

            // The path is already in elements, but it is the same object, so the caps set here
            // still apply.
            ImGearARTCapStyle capStyle = Mark.CapStyle;
            switch (capStyle)
            {
                case ImGearARTCapStyle.ImGearARTCapStyleButt:
                    path.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                    path.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                    path.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                    break;
                case ImGearARTCapStyle.ImGearARTCapStyleRound:
                    path.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                    path.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                    path.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                    break;
            }

            return null;
        }

        /// <summary>
        /// Merges only equal neighbours, so A,B,A keeps three points. Example: A,A,B,C,C counts 2
        /// duplicates and sizes the result at 3. The loop writes the previous point on each change
        /// (A at j=2, B at j=3), and the final statement adds the last point, C. An empty list
        /// gives an empty array.
        /// </summary>
        public static ImGearDoublePoint[] CC(IList<ImGearPoint> points)
        {
            int duplicates = 0;
            ImGearDoublePoint[] result = null;
            for (int i = 1; i < points.Count; i++)
            {
                if (points[i].X == points[i - 1].X && points[i].Y == points[i - 1].Y)
                {
                    duplicates++;
                }
            }

            if (duplicates > 0)
            {
                result = new ImGearDoublePoint[points.Count - duplicates];
                int j = 1;
                int index = 0;
                while (j < points.Count)
                {
                    if (points[j].X == points[j - 1].X && points[j].Y == points[j - 1].Y)
                    {
                        j++;
                    }
                    else
                    {
                        result[index++] =
                            new ImGearDoublePoint((double)points[j - 1].X,
                                (double)points[j - 1].Y);
                        j++;
                    }
                }

                result[index++] =
                    new ImGearDoublePoint((double)points[j - 1].X, (double)points[j - 1].Y);
            }
            else
            {
                result = new ImGearDoublePoint[points.Count];
                for (int k = 0; k < points.Count; k++)
                {
                    result[k] =
                        new ImGearDoublePoint((double)points[k].X, (double)points[k].Y);
                }
            }

            return result;
        }
    }
}
