/*
 * Models a line between two endpoints and builds the geometry of an optional head at either end. F
 * picks one endpoint by index and passes it to CreateHead together with the opposite endpoint, the
 * head angle in degrees and the head length. CreateHead returns a GQE that holds the head's kind,
 * its points and two sizes. F stores that GQE in the matching slot of the head array. Because the
 * endpoint is passed by reference, building a head can move the stored start or end point that D
 * and E then return.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
    internal class HQE
    {
        /// <summary>
        /// Heads and points share the same index: slot 0 belongs to the start point D and slot 1 to
        /// the end point E.
        /// </summary>
        private GQE[] heads = new GQE[2];
        private ImGearPoint[] points = new ImGearPoint[2];

        public HQE(ImGearPoint start, ImGearPoint end)
        {
            D = start;
            E = end;
        }

        public HQE.GQE[] C { get { return heads; } }


        public ImGearPoint D { get { return points[0]; } private set { points[0] = value; } }
        public ImGearPoint E { get { return points[1]; } private set { points[1] = value; } }


        /// <summary>
        /// Casting EQE gives index 0 for A and 1 for B, and ~i &amp; 1 gives the other index: for i
        /// = 0, ~0 &amp; 1 = 1, and for i = 1, ~1 &amp; 1 = 0. So j always points at the opposite
        /// endpoint. Calling F again for the same end replaces the stored head, and the endpoint it
        /// sees may already have been moved by the earlier call.
        /// </summary>
        public GQE F(EQE end, int angle, int length, ImGearARTLineHeadType headType)
        {
            int i = (int)end;
            int j = ~i & 1;
            GQE _gqe = CreateHead(ref this.points[i], this.points[j], angle, length, headType);
            this.heads[i] = _gqe;
            return _gqe;
        }

        /// <summary>
        /// The tip is passed by ref, so a case that reassigns tip also changes the line's endpoint.
        /// The angle in degrees is turned into radians, for example 30 * PI / 180 ≈ 0.5236. DQE.E
        /// is called with +angle and -angle to get the two side points.
        /// </summary>
        private static GQE CreateHead(ref ImGearPoint tip, ImGearPoint other, int angle, int length, ImGearARTLineHeadType headType)
        {
            // If headType matches no case, B with a null point array is returned.
            GQE.FQE _fqe = GQE.FQE.B;
            ImGearPoint[] _points = null;
            ImGearPoint[] _points2 = { tip, other };
            switch (headType)
            {
                case ImGearARTLineHeadType.Arrow:
                    {
                        ImGearPoint[] _pt1 = DQE.E(_points2, angle * Math.PI / 180, 0, length);
                        ImGearPoint[] _pt2 = DQE.E(_points2, (-angle * Math.PI / 180), 0, length);
                        _points = new ImGearPoint[3];
                        _points[0] = _pt1[0];
                        _points[1] = tip;
                        _points[2] = _pt2[0];
                        _fqe = GQE.FQE.A;
                    }
                    break;
                // Same three points as Arrow, but the endpoint is then moved to the first point
                // returned for angle 0 at the full head length.
                case ImGearARTLineHeadType.Open:
                    {
                        ImGearPoint[] _pt1 = DQE.E(_points2, angle * Math.PI / 180, 0, length);
                        ImGearPoint[] _pt2 = DQE.E(_points2, (-angle * Math.PI / 180), 0, length);
                        _points = new ImGearPoint[3];
                        ImGearPoint[] _pt3 = DQE.E(_points2, 0, 0, length);
                        _points[0] = _pt1[0];
                        _points[1] = tip;
                        _points[2] = _pt2[0];
                        tip = _pt3[0];
                        _fqe = GQE.FQE.B;
                    }
                    break;
                case ImGearARTLineHeadType.Stealth:
                    {
                        ImGearPoint[] _pt1 = DQE.E(_points2, angle * Math.PI / 180, 0, length);
                        ImGearPoint[] _pt2 = DQE.E(_points2, (-angle * Math.PI / 180), 0, length);
                        ImGearPoint[] _pt3 = DQE.E(_points2, 0, 0, length);
                        _points = new ImGearPoint[3];
                        _points[0] = _pt1[0];
                        _points[1] = _pt2[0];
                        _points[2] = tip;
                        // The endpoint is moved only when angle < 90; at 90 degrees or more the
                        // tip stays where it was.
                        if (angle < 90)
                            tip = _pt3[0];
                        _fqe = GQE.FQE.C;
                    }
                    break;
                case ImGearARTLineHeadType.Standard:
                    {
                        ImGearPoint[] _pt1 = DQE.E(_points2, angle * Math.PI / 180, 0, length);
                        ImGearPoint[] _pt2 = DQE.E(_points2, (-angle * Math.PI / 180), 0, length);
                        // Integer half length: a length of 15 gives 7. The endpoint is moved to
                        // this point, and the same point is the second of the four head points.
                        ImGearPoint[] _pt3 = DQE.E(_points2, 0, 0, length / 2);
                        _points = new ImGearPoint[4];
                        _points[0] = _pt1[0];
                        _points[1] = _pt3[0];
                        _points[2] = _pt2[0];
                        _points[3] = tip;
                        tip = _pt3[0];
                        _fqe = GQE.FQE.B;
                    }
                    break;
                case ImGearARTLineHeadType.Custom:
                    {
                        ImGearDoublePoint[] _pt3 = { new ImGearDoublePoint(tip.X, tip.Y), new ImGearDoublePoint(other.X, other.Y) };
                        ImGearDoublePoint[] _pt4 = DQE.E(_pt3, angle * Math.PI / 180, 0, length);
                        ImGearDoublePoint[] _pt5 = DQE.E(_pt3, (-angle * Math.PI / 180), 0, length);
                        // The original first point is used here before it is replaced below, so
                        // these two assignments must stay in this order. The -angle result is
                        // overwritten. Example: tip (10,0) and first point (0,0) give (15,0) here
                        // and (5,0) below, which are mirror images through the tip.
                        _pt5[0].X = (3 * tip.X - _pt4[0].X) / 2;
                        _pt5[0].Y = (3 * tip.Y - _pt4[0].Y) / 2;
                        _pt4[0].X = (_pt4[0].X + tip.X) / 2;
                        _pt4[0].Y = (_pt4[0].Y + tip.Y) / 2;
                        ImGearDoublePoint[] _pt6 = { _pt4[0], _pt5[0] };
                        _fqe = GQE.FQE.A;
                        // Returns early with double points and length in both size fields, and
                        // leaves the endpoint unchanged.
                        return new GQE(_fqe, _pt6, length, length);
                    }
                case ImGearARTLineHeadType.Diamond:
                    {
                        _fqe = GQE.FQE.D;
                        ImGearPoint[] _pt1 = { tip };
                        _points = _pt1;
                    }
                    break;
                case ImGearARTLineHeadType.Square:
                    {
                        _fqe = GQE.FQE.C;
                        ImGearPoint pt = tip;
                        int w = length;
                        // Integer half side w / 2: length 10 at (100,100) gives corners (95,95),
                        // (95,105), (105,105) and (105,95). An odd length 11 also gives a half
                        // side of 5.
                        _points = new ImGearPoint[] { new ImGearPoint(pt.X - w / 2, pt.Y - w / 2), new ImGearPoint(pt.X - w / 2, pt.Y + w / 2), new ImGearPoint(pt.X + w / 2, pt.Y + w / 2), new ImGearPoint(pt.X + w / 2, pt.Y - w / 2) };
                    } break;
                case ImGearARTLineHeadType.Circle:
                    {
                        _fqe = GQE.FQE.C;

                        ImGearDoublePoint _pt1 = new ImGearDoublePoint(tip.X, tip.Y);
                        // Four double points at distance length / √2 to the left of, below, to the
                        // right of and above the tip; length 10 gives about 7.07.
                        double w= length / Math.Sqrt(2);
                        ImGearDoublePoint[] _pt = { new ImGearDoublePoint(_pt1.X-w,_pt1.Y), new ImGearDoublePoint(_pt1.X,_pt1.Y+w), new ImGearDoublePoint(_pt1.X+w, _pt1.Y),new ImGearDoublePoint(_pt1.X,_pt1.Y-w)};

                        GQE _trget = new GQE(_fqe, _pt, length, length);
                        // Only this case sets L before returning.
                        _trget.L = true;
                        return _trget;
                    }
            }
            // For the cases that fall through to here, K holds the head angle. The Custom and
            // Circle cases return earlier and put length in K instead.
            return new GQE(_fqe, _points, length, angle);
        }


        public class GQE
        {
            public GQE(HQE.GQE.FQE type, ImGearPoint[] points, int size, int extra)
            {
                G = type;
                H = points;
                I = null;
                J = size;
                K = extra;
            }
            /// <summary>
            /// Sets the double points and leaves H null, so readers must check which array is
            /// present.
            /// </summary>
            public GQE(HQE.GQE.FQE type, ImGearDoublePoint[] points, int size, int extra)
            {
                G = type;
                H = null;
                I = points;
                J = size;
                K = extra;
            }
            /// <summary>
            /// Represents a type of a drawn object;
            /// </summary>
            public enum FQE
            {
                A,
                B,
                C,
                D
            }



            /// <summary>
            /// Represents a type of a drawn object;
            /// </summary>
            public HQE.GQE.FQE G { get; private set; }


            public ImGearPoint[] H { get; private set; }

            public ImGearDoublePoint[] I { get; private set; }

            public int J { get; private set; }

            /// <summary>
            /// For most head kinds this is the angle; for Custom and Circle heads it is the length.
            /// </summary>
            public int K { get; private set; }

            public bool L { get; set; }
        }

        /// <summary>
        /// The enum value is the index into the point and head arrays: A selects the start point D
        /// and B selects the end point E.
        /// </summary>
        public enum EQE
        {
            A,
            B
        }
    }
}
