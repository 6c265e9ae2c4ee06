/*
 * Decides whether a point hits a polyline annotation mark. The point is passed through converter.L
 * and tested against the mark's selection points as a stroke of the mark's width, with the loop
 * closed for closed marks. If that misses and the mark is open with at least two points, the start
 * and end heads are rebuilt through HQE and tested according to their shape kind.
 */
using System;
using System.Windows;
using ImageGear.Core;
using ImageGear.ART;

namespace A
{
    internal class PolylineMarkHitTester
    {
        private ImGearDoublePoint point;

        private ImGearARTPolyline mark;

        private ZC parameters;

        private QC converter;

        public PolylineMarkHitTester(ImGearDoublePoint point, ImGearARTPolyline mark, ZC parameters, QC converter)
        {
            this.point = point;
            this.mark = mark;
            this.parameters = parameters;
            this.converter = converter;
        }

        public ImGearARTMarkHitTest HitTest()
        {
            System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint> points = ((ImGearARTSelection)mark).SelectionPoints;
            System.Windows.Point markPoint = DQE.D(converter.L((IImGearDoublePoint)this.point));
            System.Windows.Point[] linePoints = null;
            if (mark.IsClosed)
            {
                // A closed mark gets its first point repeated at the end so the segment from the
                // last point back to the first is tested too; 4 points give an array of 5.
                linePoints = new System.Windows.Point[points.Count + 1];
                DQE.D((System.Collections.Generic.IList<ImGearPoint>)points).CopyTo((System.Array)linePoints, 0);
                linePoints[points.Count] = linePoints[0];
            }
            else
            {
                linePoints = DQE.D((System.Collections.Generic.IList<ImGearPoint>)points);
            }
            DQE.AQE lineTest = new DQE.AQE(markPoint, linePoints, mark.Width);
            if (lineTest.I())
            {
                return ImGearARTMarkHitTest.ilhtFound;
            }
            // Heads need a segment to orient them, so marks with fewer than two points stop after
            // the line test.
            if (points.Count < 2)
            {
                return ImGearARTMarkHitTest.ilhtNotFound;
            }
            if (!mark.IsClosed && mark.StartHeadType != ImGearARTLineHeadType.ilhtNone && HitTestHead(markPoint, points[0], points[1], mark.StartHeadAngle, mark.StartHeadLength, mark.StartHeadType))
            {
                return ImGearARTMarkHitTest.ilhtFound;
            }
            // The end head is built from the last point toward the second-to-last, the reverse of
            // the start head, and uses the same HQE.EQE.A value.
            if (!mark.IsClosed && mark.EndHeadType != ImGearARTLineHeadType.ilhtNone && HitTestHead(markPoint, points[points.Count - 1], points[points.Count - 2], mark.EndHeadAngle, mark.EndHeadLength, mark.EndHeadType))
            {
                return ImGearARTMarkHitTest.ilhtFound;
            }
            return ImGearARTMarkHitTest.ilhtNotFound;
        }

        /// <summary>
        /// Builds the head for the segment from tip toward next and tests testPoint by the kind in
        /// head.G: kind B as a polygon, kinds A and C as lines of the mark's width with H set only
        /// for C, kind D as a ring; any other kind misses.
        /// </summary>
        private bool HitTestHead(Point testPoint, ImGearPoint tip, ImGearPoint next, int angle, int length, ImGearARTLineHeadType headType)
        {
            HQE segment = new HQE(tip, next);
            HQE.GQE head = segment.F(HQE.EQE.A, angle, length, headType);
            ImGearPoint[] headPoints = head.H;
            // When only double-precision points exist they are rounded to integers, for example
            // (3.6, 2.4) becomes (4, 2).
            if (headPoints == null)
            {
                headPoints = new ImGearPoint[head.I.Length];
                for (int i = 0; i < head.I.Length; i++)
                {
                    headPoints[i] = new ImGearPoint((int)Math.Round(head.I[i].X), (int)Math.Round(head.I[i].Y));
                }
            }
            if (head.G == HQE.GQE.FQE.B)
            {
                DQE.XPE polygonTest = new DQE.XPE(testPoint, DQE.D(headPoints));
                if (polygonTest.E())
                {
                    return true;
                }
            }
            else if (head.G == HQE.GQE.FQE.A || head.G == HQE.GQE.FQE.C)
            {
                DQE.AQE lineTest = new DQE.AQE(testPoint, DQE.D(headPoints), this.mark.Width);
                lineTest.H = head.G == HQE.GQE.FQE.C;
                if (lineTest.I())
                {
                    return true;
                }
            }
            else if (head.G == HQE.GQE.FQE.D)
            {
                // The ring is centred on the first head point and spans half the mark width either
                // side of radius length / 2: length 20 and width 4 give radii 8 and 12, and a hit
                // needs the point outside the inner circle and inside the outer one.
                double outerRadius = (double)(length + this.mark.Width) / 2.0;
                double innerRadius = (double)(length - this.mark.Width) / 2.0;
                DQE.BQE innerCircle = new DQE.BQE(DQE.D(headPoints[0]), innerRadius);
                if (!innerCircle.C(testPoint))
                {
                    DQE.BQE outerCircle = new DQE.BQE(DQE.D(headPoints[0]), outerRadius);
                    if (outerCircle.C(testPoint))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
