/*
 * Hit-tests a line annotation mark at one point, returning Edge when the point touches the shaft
 * or either head and None otherwise. The point passes through converter.L first, while the mark's
 * own points are used as stored. Each head is rebuilt from a new HQE with the same arguments RQE
 * uses to draw it. The rebuilt head is then tested by a check chosen by its G kind.
 */
using System;
using ImageGear.ART;
using System.Windows;
using ImageGear.Core;

namespace A
{
    internal class SQE
    {
        private ImGearDoublePoint point;

        private ImGearARTLine line;

        private ZC parameters;

        private QC converter;

        public SQE(ImGearDoublePoint point, ImGearARTLine line, ZC parameters, QC converter)
        {
            this.point = point;
            this.line = line;
            this.parameters = parameters;
            this.converter = converter;
        }

        /// <summary>
        /// The shaft is tested first, with the mark's Width passed to ZPE. The heads are tried only
        /// if the shaft misses, start before end, and any hit ends the search.
        /// </summary>
        public ImGearARTMarkHitTest E()
        {
            Point position = DQE.D(this.converter.L(this.point));
            Point startPoint = DQE.D(this.line.StartPoint);
            Point endPoint = DQE.D(this.line.EndPoint);

            DQE.ZPE lineTest = new DQE.ZPE(position, new Point[2]
            {
                startPoint,
                endPoint
            }, this.line.Width);
            if (lineTest.I())
            {
                return ImGearARTMarkHitTest.ImGearARTMarkHitTestEdge;
            }

            if (this.line.StartHeadType != ImGearARTLineHeadType.ImGearARTLineHeadTypeNone &&
                this.HitsHead(position, this.line.StartPoint, this.line.EndPoint, this.line.StartHeadAngle,
                    this.line.StartHeadLength, this.line.StartHeadType, HQE.EQE.A))
            {
                return ImGearARTMarkHitTest.ImGearARTMarkHitTestEdge;
            }

            if (this.line.EndHeadType != ImGearARTLineHeadType.ImGearARTLineHeadTypeNone &&
                this.HitsHead(position, this.line.StartPoint, this.line.EndPoint, this.line.EndHeadAngle,
                    this.line.EndHeadLength, this.line.EndHeadType, HQE.EQE.B))
            {
                return ImGearARTMarkHitTest.ImGearARTMarkHitTestEdge;
            }

            return ImGearARTMarkHitTest.ImGearARTMarkHitTestNone;
        }

        private bool HitsHead(Point position, ImGearPoint start, ImGearPoint end, int angle, int length, ImGearARTLineHeadType headType, HQE.EQE side)
        {
            HQE geometry = new HQE(start, end);
            HQE.GQE head = geometry.F(side, angle, length, headType);

            ImGearPoint[] points = head.H;
            if (points == null)
            {
                points = new ImGearPoint[head.I.Length];
                for (int i = 0; i < head.I.Length; i++)
                {
                    points[i] = new ImGearPoint((int)Math.Round(head.I[i].X), (int)Math.Round(head.I[i].Y));
                }
            }

            // B is tested as a filled area with XPE. A and C go to AQE with the mark's Width, and
            // AQE's H is set only for C.
            if (head.G == HQE.GQE.FQE.B)
            {
                DQE.XPE polygonTest = new DQE.XPE(position, DQE.D(points));
                if (polygonTest.E())
                {
                    return true;
                }
            }
            else if (head.G == HQE.GQE.FQE.A || head.G == HQE.GQE.FQE.C)
            {
                DQE.AQE outlineTest = new DQE.AQE(position, DQE.D(points), this.line.Width);
                outlineTest.H = (head.G == HQE.GQE.FQE.C);
                if (outlineTest.I())
                {
                    return true;
                }
            }
            else if (head.G == HQE.GQE.FQE.D)
            {
                // D is treated as a ring whose band comes from length and Width, not from J. The
                // point is a hit when innerCircle.C is false and outerCircle.C is true. Example:
                // length 20 with Width 4 gives radii 8 and 12.
                double outerRadius = ((double)length + (double)this.line.Width) / 2.0;
                double innerRadius = ((double)length - (double)this.line.Width) / 2.0;
                DQE.BQE innerCircle = new DQE.BQE(DQE.D(points[0]), innerRadius);
                if (!innerCircle.C(position))
                {
                    DQE.BQE outerCircle = new DQE.BQE(DQE.D(points[0]), outerRadius);
                    return outerCircle.C(position);
                }
            }

            // Kinds outside A to D, and every miss, report false.
            return false;
        }
    }
}
