using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using ImageGear.Core;
using ImageGear.ART;

namespace A
{
    internal class PolylineMarkRenderer : VOE<ImGearARTPolyline, object>
    {
        public PolylineMarkRenderer(ImGearARTPolyline mark, KPE parameters, QC converter) : base(mark, parameters, converter)
        {
        }

        /// <summary>
        /// Marks with fewer than two selection points add no element at all.
        /// </summary>
        protected override object I(IList<UIElement> elements)
        {
            System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint> points = ((ImGearARTSelection)Mark).SelectionPoints;
            if (points.Count < 2)
            {
                return null;
            }
            Point[] devicePoints = null;
            Canvas canvas = new Canvas();
            canvas.Tag = (typeof(ImGearARTPolyline)).Name;
            // Highlighters draw fully opaque; other marks map Opacity 0 to 255 onto 0 to 1, so 128
            // becomes about 0.5.
            canvas.Opacity = (Mark.IsHighlighter ? 1f : Mark.Opacity / 255f);
            if (!Mark.IsClosed)
            {
                // Open lines use their first and last segments both to place the heads and to
                // supply the drawn end points.
                HQE startSegment = new HQE(points[0], points[1]);
                HQE endSegment = new HQE(points[points.Count - 2], points[points.Count - 1]);
                if (Mark.StartHeadType != ImGearARTLineHeadType.ilhtNone)
                {
                    HQE.GQE startHead = startSegment.F(HQE.EQE.A, Mark.StartHeadAngle, Mark.StartHeadLength, Mark.StartHeadType);
                    Shape startShape = CreateHeadShape(startHead);
                    if (startShape != null)
                    {
                        canvas.Children.Add(startShape);
                    }
                }
                if (Mark.EndHeadType != ImGearARTLineHeadType.ilhtNone)
                {
                    // The end head uses HQE.EQE.B on the last segment, while the start head uses
                    // HQE.EQE.A on the first.
                    HQE.GQE endHead = endSegment.F(HQE.EQE.B, Mark.EndHeadAngle, Mark.EndHeadLength, Mark.EndHeadType);
                    Shape endShape = CreateHeadShape(endHead);
                    if (endShape != null)
                    {
                        canvas.Children.Add(endShape);
                    }
                }
                devicePoints = new Point[points.Count];
                // Only interior points are converted here; indexes 0 and Count - 1 are filled
                // below from the segments.
                for (int j = 1; j < points.Count - 1; j++)
                {
                    IImGearPoint devicePoint = Converter.K(points[j]);
                    devicePoints[j].X = devicePoint.X;
                    devicePoints[j].Y = devicePoint.Y;
                }
                // The drawn end points are the start segment's D and the end segment's E rather
                // than the raw first and last points.
                IImGearPoint startPoint = Converter.K(startSegment.D);
                IImGearPoint endPoint = Converter.K(endSegment.E);
                devicePoints[0] = new Point(startPoint.X, startPoint.Y);
                devicePoints[points.Count - 1] = new Point(endPoint.X, endPoint.Y);
            }
            else
            {
                // A closed line repeats its first device point at the end so the stroke returns to
                // the start: 3 points give a 4-point polyline.
                devicePoints = new Point[points.Count + 1];
                for (int n = 0; n < points.Count; n++)
                {
                    IImGearPoint devicePoint = Converter.K(points[n]);
                    devicePoints[n].X = devicePoint.X;
                    devicePoints[n].Y = devicePoint.Y;
                }
                devicePoints[points.Count] = devicePoints[0];
            }
            Polyline polyline = new Polyline();
            foreach (Point item in devicePoints)
            {
                polyline.Points.Add(item);
            }
            int width = Converter.K(Mark.Width);
            polyline.StrokeThickness = width;
            // The stroke always uses full alpha; transparency comes only from the canvas opacity
            // set above.
            polyline.Stroke = new System.Windows.Media.SolidColorBrush(DQE.A(byte.MaxValue, Mark.Color));
            // Cap styles other than flat and round leave the WPF defaults in place, and so do join
            // styles other than mitered and round below.
            switch (Mark.CapStyle)
            {
                case ImGearARTCapStyle.ilcsFlat:
                    polyline.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                    polyline.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                    polyline.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                    break;
                case ImGearARTCapStyle.ilcsRound:
                    polyline.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                    polyline.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                    polyline.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                    break;
            }
            switch (Mark.JoinStyle)
            {
                case ImGearARTJoinStyle.ilsMitered:
                    polyline.StrokeLineJoin = System.Windows.Media.PenLineJoin.Miter;
                    break;
                case ImGearARTJoinStyle.ilsRound:
                    polyline.StrokeLineJoin = System.Windows.Media.PenLineJoin.Round;
                    break;
            }
            SetDashPattern(polyline.StrokeDashArray, Mark.Style);
            canvas.Children.Add(polyline);
            elements.Add(canvas);
            return null;
        }


        /// <summary>
        /// Builds the shape for one head, reading integer points from head.H when present and
        /// otherwise double points from head.I; returns null when both are missing or head.G is a
        /// kind not handled here, and the caller then adds nothing.
        /// </summary>
        private Shape CreateHeadShape(HQE.GQE head)
        {
            if (head.H == null)
            {
                if (head.I == null)
                {
                    return null;
                }
                // Converter.K is applied to whichever point array is present; its return value is
                // not kept, and the code below reads coordinates from that same array.
                Converter.K(head.I);
            }
            else
            {
                Converter.K(head.H);
            }
            // Kind A is an open stroke; unlike the main line, the cap style here also sets the
            // join, mitered for flat caps and round for round caps.
            if (head.G == HQE.GQE.FQE.A)
            {
                Polyline polyline = new Polyline();
                if (head.H != null)
                {
                    foreach (ImGearPoint point in head.H)
                    {
                        polyline.Points.Add(new Point(point.X, point.Y));
                    }
                }
                else
                {
                    foreach (ImGearDoublePoint point in head.I)
                    {
                        polyline.Points.Add(new Point(point.X, point.Y));
                    }
                }
                polyline.Stroke = new System.Windows.Media.SolidColorBrush(DQE.A(byte.MaxValue, Mark.Color));
                polyline.StrokeThickness = Converter.K(Mark.Width);
                SetDashPattern(polyline.StrokeDashArray, Mark.Style);
                ImGearARTCapStyle capStyle = Mark.CapStyle;
                if (capStyle == ImGearARTCapStyle.ilcsFlat)
                {
                    polyline.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                    polyline.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                    polyline.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                    polyline.StrokeLineJoin = System.Windows.Media.PenLineJoin.Miter;
                }
                else if (capStyle == ImGearARTCapStyle.ilcsRound)
                {
                    polyline.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                    polyline.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                    polyline.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                    polyline.StrokeLineJoin = System.Windows.Media.PenLineJoin.Round;
                }
                return polyline;
            }
            // Kinds B and C become a closed Polygon; only kind B is filled, with HeadFillColor, so
            // kind C shows as an outline.
            if (head.G == HQE.GQE.FQE.B || head.G == HQE.GQE.FQE.C)
            {
                int width = Converter.K(Mark.Width);
                // When head.L is set, the double points are rewritten into a diamond around the
                // midpoint of points 0 and 2: with I[0] = (10, 50) and I[2] = (30, 50), the center
                // X is 20 and the half size 10, so I[1] becomes (20, 60) and I[3] becomes (20,
                // 40). This needs at least four points and changes head.I itself.
                if (head.L && head.I != null)
                {
                    double centerX = (head.I[0].X + head.I[2].X) / 2.0;
                    double halfSize = Math.Abs(head.I[2].X - head.I[0].X) / 2.0;
                    head.I[1] = new ImGearDoublePoint(centerX, head.I[0].Y + halfSize);
                    head.I[3] = new ImGearDoublePoint(centerX, head.I[0].Y - halfSize);
                }
                Polygon polygon = new Polygon();
                if (head.H != null)
                {
                    foreach (ImGearPoint point in head.H)
                    {
                        polygon.Points.Add(new Point(point.X, point.Y));
                    }
                }
                else
                {
                    foreach (ImGearDoublePoint point in head.I)
                    {
                        polygon.Points.Add(new Point(point.X, point.Y));
                    }
                }
                if (head.G != HQE.GQE.FQE.C)
                {
                    polygon.Fill = new System.Windows.Media.SolidColorBrush(DQE.A(byte.MaxValue, Mark.HeadFillColor));
                }
                polygon.Stroke = new System.Windows.Media.SolidColorBrush(DQE.A(byte.MaxValue, Mark.Color));
                polygon.StrokeThickness = width;
                SetDashPattern(polygon.StrokeDashArray, Mark.Style);
                switch (Mark.CapStyle)
                {
                    case ImGearARTCapStyle.ilcsFlat:
                        polygon.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                        polygon.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                        polygon.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                        polygon.StrokeLineJoin = System.Windows.Media.PenLineJoin.Miter;
                        break;
                    case ImGearARTCapStyle.ilcsRound:
                        polygon.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                        polygon.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                        polygon.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                        polygon.StrokeLineJoin = System.Windows.Media.PenLineJoin.Round;
                        break;
                }
                return polygon;
            }
            // Kind D is a circle whose diameter is head.J passed through Converter.K, centered on
            // the first head point: a center of (100, 40) with diameter 12 gives left 94 and top
            // 34.
            if (head.G == HQE.GQE.FQE.D)
            {
                int width = Converter.K(Mark.Width);
                double diameter = Converter.K(head.J);
                Ellipse ellipse = new Ellipse();
                ellipse.Height = diameter;
                ellipse.Width = diameter;
                ellipse.StrokeThickness = width;
                System.Windows.Media.Color color = DQE.A(byte.MaxValue, Mark.Color);
                ellipse.Stroke = new System.Windows.Media.SolidColorBrush(color);
                SetDashPattern(ellipse.StrokeDashArray, Mark.Style);
                System.Windows.Controls.Canvas.SetLeft(ellipse, (head.H != null ? head.H[0].X : head.I[0].X) - diameter / 2.0);
                System.Windows.Controls.Canvas.SetTop(ellipse, (head.H != null ? head.H[0].Y : head.I[0].Y) - diameter / 2.0);
                return ellipse;
            }
            return null;
        }
    }
}
