/*
 * Turns a line annotation mark into WPF shapes. The result is one Canvas that holds a shape for
 * each head whose type is not None, then the shaft Line. Head points come from an HQE built on the
 * mark's start and end points. All shapes share the mark's color, width, dash style and cap style.
 * Head points and shaft endpoints pass through Converter.K before use, and opacity is applied once
 * to the Canvas rather than to each brush. The static UB builds a plain stroked Line and is also
 * called by TQE for ruler segments.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Shapes;
using ImageGear.ART;
using System.Windows.Controls;
using System.Windows.Media;
using ImageGear.Core;

namespace A
{
    internal class RQE : VOE<ImGearARTLine, object>
    {
        public RQE(ImGearARTLine mark, KPE context, QC converter) : base(mark, context, converter)
        {
        }

        /// <summary>
        /// Adds exactly one Canvas to elements and returns null. Heads are added before the shaft,
        /// so where they overlap the shaft is drawn over them, since later Canvas children render
        /// on top at equal ZIndex.
        /// </summary>
        protected override object I(IList<UIElement> elements)
        {
            HQE geometry = new HQE(Mark.StartPoint, Mark.EndPoint);
            Canvas canvas = new Canvas();

            HQE.GQE startHead;
            Shape startShape;
            if (Mark.StartHeadType != ImGearARTLineHeadType.ImGearARTLineHeadTypeNone)
            {
                startHead = geometry.F(HQE.EQE.A, Mark.StartHeadAngle, Mark.StartHeadLength, Mark.StartHeadType);
                startShape = this.CreateHeadShape(startHead);
                // A head whose CreateHeadShape result is null is left out. This happens when it
                // has no points or an unhandled G kind, and the shaft and the other head are still
                // drawn.
                if (startShape != null)
                {
                    canvas.Children.Add(startShape);
                }
            }

            HQE.GQE endHead;
            Shape endShape;
            if (Mark.EndHeadType != ImGearARTLineHeadType.ImGearARTLineHeadTypeNone)
            {
                endHead = geometry.F(HQE.EQE.B, Mark.EndHeadAngle, Mark.EndHeadLength, Mark.EndHeadType);
                endShape = this.CreateHeadShape(endHead);
                if (endShape != null)
                {
                    canvas.Children.Add(endShape);
                }
            }

            // The shaft endpoints are read from geometry.D and geometry.E, not from
            // Mark.StartPoint and Mark.EndPoint. Like the head points, they pass through
            // Converter.K.
            int width = Converter.K(Mark.Width);
            IImGearPoint startPoint = Converter.K((IImGearPoint)geometry.D);
            IImGearPoint endPoint = Converter.K((IImGearPoint)geometry.E);
            // Alpha is fixed at 255 here. Transparency comes only from the Canvas opacity set
            // below, so the shaft and heads fade by the same amount.
            Line line = RQE.UB(startPoint, endPoint, width, 255, Mark.Color);
            base.SetDashPattern(line.StrokeDashArray, Mark.Style);

            ImGearARTCapStyle capStyle = Mark.CapStyle;
            // Only Butt and Round change the caps; any other CapStyle leaves the WPF Line defaults
            // in place.
            switch (capStyle)
            {
                case ImGearARTCapStyle.ImGearARTCapStyleButt:
                    line.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                    line.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                    line.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                    break;
                case ImGearARTCapStyle.ImGearARTCapStyleRound:
                    line.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                    line.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                    line.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                    break;
            }

            canvas.Children.Add(line);
            // The Tag carries the mark's type name, "ImGearARTLine", on the canvas.
            canvas.Tag = typeof(ImGearARTLine).Name;
            // A highlighter canvas is always fully opaque. Otherwise Opacity 0 to 255 maps to 0 to
            // 1, so 128 gives about 0.502.
            canvas.Opacity = (Mark.IsHighlighter ? 1f : Mark.Opacity / 255f);
            elements.Add(canvas);
            return null;
        }

        /// <summary>
        /// Builds an unattached Line between two points, casting their coordinates to double
        /// unchanged, so callers pass coordinates already converted. A thickness of 1 becomes 0.5,
        /// and every other value, including 0, is used as is. A null color leaves Stroke unset, so
        /// the line paints nothing.
        /// </summary>
        public static Line UB(IImGearPoint start, IImGearPoint end, int thickness, int alpha, IImGearRGBQuad color)
        {
            Line line = new Line();
            line.X1 = (double)start.X;
            line.Y1 = (double)start.Y;
            line.X2 = (double)end.X;
            line.Y2 = (double)end.Y;
            line.StrokeThickness = (thickness == 1 ? 0.5 : (double)thickness);
            if (color != null)
            {
                line.Stroke = new SolidColorBrush(DQE.A(alpha, color));
            }

            return line;
        }

        /// <summary>
        /// Returns the WPF shape for one head, or null. Points come from H when it is non-null,
        /// else from I; if both are null there is nothing to draw. Converter.K is called on that
        /// array and its return value is discarded, and the shape then reads the same array. G
        /// picks the shape: A gives an open Polyline, B and C a Polygon, D an Ellipse, and any
        /// other value null.
        /// </summary>
        private Shape CreateHeadShape(HQE.GQE head)
        {
            if (head.H != null)
            {
                Converter.K(head.H);
            }
            else
            {
                if (head.I == null)
                {
                    return null;
                }
                Converter.K(head.I);
            }

            if (head.G == HQE.GQE.FQE.A)
            {
                Polyline polyline = new Polyline();
                if (head.H != null)
                {
                    foreach (ImGearPoint imGearPoint in head.H)
                    {
                        polyline.Points.Add(new Point((double)imGearPoint.X, (double)imGearPoint.Y));
                    }
                }
                else
                {
                    foreach (ImGearDoublePoint imGearDoublePoint in head.I)
                    {
                        polyline.Points.Add(new Point(imGearDoublePoint.X, imGearDoublePoint.Y));
                    }
                }

                polyline.Stroke = new SolidColorBrush(DQE.A(255, Mark.Color));
                // Unlike UB, a width of 1 is not lowered to 0.5 for a head outline.
                polyline.StrokeThickness = (double)Converter.K(Mark.Width);
                base.SetDashPattern(polyline.StrokeDashArray, Mark.Style);
                ImGearARTCapStyle capStyle = Mark.CapStyle;
                switch (capStyle)
                {
                    case ImGearARTCapStyle.ImGearARTCapStyleButt:
                        polyline.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                        polyline.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                        polyline.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                        // Butt pairs with mitred joins and Round with round joins at the
                        // polyline's corners. Other cap styles keep the WPF defaults.
                        polyline.StrokeLineJoin = System.Windows.Media.PenLineJoin.Miter;
                        break;
                    case ImGearARTCapStyle.ImGearARTCapStyleRound:
                        polyline.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                        polyline.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                        polyline.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                        polyline.StrokeLineJoin = System.Windows.Media.PenLineJoin.Round;
                        break;
                }

                return polyline;
            }

            // B and C share the polygon path. Only B gets a fill, in HeadFillColor, so C is drawn
            // as an outline.
            if (head.G == HQE.GQE.FQE.B || head.G == HQE.GQE.FQE.C)
            {
                int width = Converter.K(Mark.Width);
                // When L is set, I[1] and I[3] are replaced so they sit on the vertical through
                // the midpoint of I[0] and I[2], half their X distance above and below I[0].Y.
                // Example: I[0]=(10,20) and I[2]=(30,20) give I[1]=(20,30) and I[3]=(20,10), a
                // diamond. This needs at least four points and changes head.I in place, after
                // Converter.K.
                if (head.L && head.I != null)
                {
                    double centerX = (head.I[0].X + head.I[2].X) / 2.0;
                    double halfWidth = Math.Abs(head.I[2].X - head.I[0].X) / 2.0;
                    head.I[1] = new ImGearDoublePoint(centerX, head.I[0].Y + halfWidth);
                    head.I[3] = new ImGearDoublePoint(centerX, head.I[0].Y - halfWidth);
                }

                Polygon polygon = new Polygon();
                if (head.H != null)
                {
                    foreach (ImGearPoint imGearPoint2 in head.H)
                    {
                        polygon.Points.Add(new Point((double)imGearPoint2.X, (double)imGearPoint2.Y));
                    }
                }
                else
                {
                    foreach (ImGearDoublePoint imGearDoublePoint2 in head.I)
                    {
                        polygon.Points.Add(new Point(imGearDoublePoint2.X, imGearDoublePoint2.Y));
                    }
                }

                if (head.G != HQE.GQE.FQE.C)
                {
                    polygon.Fill = new SolidColorBrush(DQE.A(255, Mark.HeadFillColor));
                }

                polygon.Stroke = new SolidColorBrush(DQE.A(255, Mark.Color));
                polygon.StrokeThickness = (double)width;
                base.SetDashPattern(polygon.StrokeDashArray, Mark.Style);
                ImGearARTCapStyle capStyle = Mark.CapStyle;
                switch (capStyle)
                {
                    case ImGearARTCapStyle.ImGearARTCapStyleButt:
                        polygon.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                        polygon.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                        polygon.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                        polygon.StrokeLineJoin = System.Windows.Media.PenLineJoin.Miter;
                        break;
                    case ImGearARTCapStyle.ImGearARTCapStyleRound:
                        polygon.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                        polygon.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                        polygon.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                        polygon.StrokeLineJoin = System.Windows.Media.PenLineJoin.Round;
                        break;
                }

                return polygon;
            }

            // D draws a ring with no Fill. Its diameter comes from Converter.K(head.J), and it is
            // centred on the first point of H or else I.
            if (head.G == HQE.GQE.FQE.D)
            {
                int thickness = Converter.K(Mark.Width);
                double diameter = Converter.K(head.J);
                Ellipse ellipse = new Ellipse();
                {
                    ellipse.Height = diameter;
                    ellipse.Width = diameter;
                    ellipse.StrokeThickness = (double)thickness;
                    Color color = DQE.A(255, Mark.Color);
                    ellipse.Stroke = new SolidColorBrush(color);
                    base.SetDashPattern(ellipse.StrokeDashArray, Mark.Style);
                    Canvas.SetLeft(ellipse, (head.H != null ? head.H[0].X : head.I[0].X) - diameter / 2.0);
                    Canvas.SetTop(ellipse, (head.H != null ? head.H[0].Y : head.I[0].Y) - diameter / 2.0);
                    return ellipse;
                }
            }

            // G values other than A to D reach this line and get no shape.
            return null;
        }
    }
}
