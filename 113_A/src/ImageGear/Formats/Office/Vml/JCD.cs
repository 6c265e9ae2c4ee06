/*
 * Builds arrowheads for a stroked path. D draws a circle for Oval and Diamond heads, builds a
 * three-point path for the other styles, and copies stroke color and width from the source KBD.
 * Head size comes from the path's QF as QF*3+2, so wider strokes get larger heads. The triangle
 * points come from CalculateArrowConnectionPoints, which first lengthens very short end segments
 * with ExtendShortSegment and then uses the VectorMath helpers on two-element double arrays. Each
 * point is mapped through container.KB, and the left and top offsets are added when drawing.
 */
namespace ImageGear.Formats.Office.Vml
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Vml;

    internal class JCD
    {
        private DFD container;
        private KBD path;
        /// <summary>
        /// The constructor always replaces this starting value; a QF of 2 gives 8.
        /// </summary>
        double head_length = 14;

        public JCD(DFD container, KBD path)
        {
            this.container = container;
            this.path = path;
            head_length = path.QF * 3 + 2;
        }

        /// <summary>
        /// Returns null for None or when the path cannot be built. endPoints.Second is the tip the
        /// head sits on.
        /// </summary>
        public CQC D(CGD.AGD<Point, Point> endPoints, StrokeArrowValues arrowType, double left, double top)
        {
            if (arrowType == StrokeArrowValues.None)
            {
                return null;
            }

            CQC item;
            Color? color = this.path.RF;
            // Oval and Diamond both produce a circle of diameter head_length centred on the mapped
            // tip.
            if (arrowType == StrokeArrowValues.Oval || arrowType == StrokeArrowValues.Diamond)
            {
                double ovalRadius = head_length / 2.0;
                Point newPoint = container.KB(endPoints.Second);
                GJD asOval = GJD.GH(this.container.Container.BindingElement.SP, null, left + newPoint.X, top + newPoint.Y, ovalRadius, ovalRadius);
                item = asOval;
            }
            else
            {
                bool closedPath = true;
                // Open heads stay unclosed and get a null UF. All other triangle styles are closed
                // and get the path's RF as UF.
                if (arrowType == StrokeArrowValues.Open)
                {
                    closedPath = false;
                    color = null;
                }

                Point[] points = CalculateArrowConnectionPoints(endPoints);
                KBD asPath = BuildArrowPath(points, closedPath, left, top);
                if (asPath == null)
                {
                    return null;
                }

                item = asPath;
            }

            // Stroke color and width always follow the source path, whatever the head type.
            item.RF = this.path.RF;
            item.QF = this.path.QF;
            item.UF = color;

            return item;
        }

        private KBD BuildArrowPath(Point[] points, bool isClosed, double left, double top)
        {
            // Only a three-point head (leg, tip, leg) is drawn; any other count yields null.
            if (points.Length != 3)
            {
                return null;
            }

            KBD result = KBD.GH(this.container.Container.BindingElement, WLD.B(27267));
            result.TK();

            // The first point goes through ME, and the tip and the second leg go through XK, each
            // shifted by left and top. TK runs before them, and UK and IE run after IsClosed is
            // set.
            result.ME(left + points[0].X, top + points[0].Y, true);
            result.XK(left + points[1].X, top + points[1].Y, true);
            result.XK(left + points[2].X, top + points[2].Y, true);

            result.IsClosed = isClosed;

            result.UK();
            result.IE();

            return result;
        }

        private static class VectorMath
        {
            public static bool AreEqual(double first, double second)
            {
                // Values within 1E-06 count as equal, so tiny rounding drift does not make a zero
                // component look non-zero.
                return Math.Abs(first - second) <= 1E-06;
            }

            /// <summary>
            /// Returns a unit vector perpendicular to the input, or (0,0) for a zero vector.
            /// Axis-aligned inputs short-circuit: (0,y) gives (1,0) and (x,0) gives (0,1).
            /// Otherwise x is fixed at 1 and y is chosen so the dot product is zero. For example,
            /// (3,4) gives (1,-0.75), which divided by its length 1.25 becomes (0.8,-0.6).
            /// </summary>
            public static double[] Normal(double[] vector)
            {
                double x;
                double y;
                if ((AreEqual(vector[0], 0.0)) && (AreEqual(vector[1], 0.0)))
                {
                    return new double[2];
                }

                if (AreEqual(vector[0], 0.0))
                {
                    return new double[2]
                    {
                        1,
                        0
                    };
                }

                if (AreEqual(vector[1], 0.0))
                {
                    return new double[2]
                    {
                        0,
                        1
                    };
                }

                x = 1;
                y = -(vector[0] / vector[1]);
                double magnitude = Math.Sqrt(x * x + y * y);
                return new double[2]
                {
                    x / magnitude,
                    y / magnitude
                };
            }

            public static double Length(double[] vector)
            {
                return Math.Sqrt(vector[0] * vector[0] + vector[1] * vector[1]);
            }

            public static double[] Add(double[] first, double[] second)
            {
                return new double[2]
                {
                    first[0] + second[0],
                    first[1] + second[1]
                };
            }

            public static double[] Subtract(double[] first, double[] second)
            {
                return new double[2]
                {
                    first[0] - second[0],
                    first[1] - second[1]
                };
            }

            public static double[] Scale(double[] vector, double factor)
            {
                return new double[2]
                {
                    factor * vector[0],
                    factor * vector[1]
                };
            }

            public static double[] ToVector(Point point)
            {
                return new double[2]
                {
                    point.X,
                    point.Y
                };
            }

            public static Point ToPoint(double[] vector)
            {
                return new Point(vector[0], vector[1]);
            }
        }

        /// <summary>
        /// Lengthens short final segments so the head has a usable direction. Below head_length/2,
        /// the start becomes the tip minus (4h,4h); with h=8, a 2-unit segment ending at (50,50)
        /// then starts at (18,18). Below 2h, the start moves back along the segment by direction
        /// times 4h. That direction is not normalised, so a longer segment moves the start further.
        /// </summary>
        private CGD.AGD<Point, Point> ExtendShortSegment(CGD.AGD<Point, Point> endPoints)
        {
            double[] v1 = VectorMath.ToVector(endPoints.First);
            double[] v2 = VectorMath.ToVector(endPoints.Second);
            double[] direction = VectorMath.Subtract(v2, v1);
            double directionLenght = VectorMath.Length(direction);

            if (directionLenght < head_length / 2)
            {
                double[] outlet = new double[2] { 4 * head_length, 4 * head_length };
                double[] newV1 = VectorMath.Subtract(v2, outlet);
                endPoints.First = VectorMath.ToPoint(newV1);
            }
            else if (directionLenght < 2 * head_length)
            {
                double[] outlet = VectorMath.Subtract(v1, VectorMath.Scale(direction, 4 * head_length));
                endPoints.First = VectorMath.ToPoint(outlet);
            }

            return endPoints;
        }

        /// <summary>
        /// Trace with h=8, start (0,0) and tip (20,0). There is no extension, since 20 &gt;= 16.
        /// The direction is scaled to length cos(30°)*8 ≈ 6.93, which gives a base point of
        /// (13.07,0). The normal (0,1) then puts the legs at (13.07,4) and (13.07,-4).
        /// </summary>
        private Point[] CalculateArrowConnectionPoints(CGD.AGD<Point, Point> endPoints)
        {
            endPoints = this.ExtendShortSegment(endPoints);

            double[] v1 = VectorMath.ToVector(endPoints.First);
            double[] v2 = VectorMath.ToVector(endPoints.Second);
            double[] direction = VectorMath.Subtract(v2, v1);
            double directionLenght = VectorMath.Length(direction);
            double cos_alfa = Math.Cos(Math.PI / 6);
            double[] delta = VectorMath.Scale(direction, cos_alfa * head_length / directionLenght);
            double[] p = VectorMath.Subtract(v2, delta);

            double[] normal = VectorMath.Normal(direction);
            double[] negativeNormal = VectorMath.Scale(normal, -1);

            double[] leftLeg = VectorMath.Add(p, VectorMath.Scale(normal, head_length / 2));
            double[] rigthLeg = VectorMath.Add(p, VectorMath.Scale(negativeNormal, head_length / 2));

            // The order is left leg, tip, right leg, which is the order BuildArrowPath draws them
            // in.
            Point[] retVal = new Point[3];
            retVal[0] = container.KB(VectorMath.ToPoint(leftLeg));
            retVal[1] = container.KB(endPoints.Second);
            retVal[2] = container.KB(VectorMath.ToPoint(rigthLeg));

            return retVal;
        }
    }
}
