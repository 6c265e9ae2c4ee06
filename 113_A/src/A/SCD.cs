/*
 * Holds the stroke settings of one line (width, cap, preset dash and the two end styles) and turns
 * them into dash patterns and end decorations. The public constructor fills defaults and then
 * hands the line properties to N, while Q copies every setting through the private copy
 * constructor. T picks a base pattern for the preset dash and multiplies each entry by Width. V
 * and W build the start and end decorations through shared helpers. GetArrowHeadPoints lays out a
 * triangle with the nested VectorMath routines, and CreateLineEnd either turns it into a WED path
 * or passes the tip to VGD.GE.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using static A.XXC;
using Point = System.Windows.Point;
using Transform = System.Windows.Media.Transform;

namespace A
{
    internal partial class SCD : CZC
    {
        #region Constants

        private const int Reserved = 2381;

        #endregion

        #region Private Members

        /// <summary>
        /// Backing fields for the properties below; no other member reads or writes them directly.
        /// </summary>
        private double _width;
        private LineCapValues _cap;
        private PresetLineDashValues _dash;
        private LineEndValues _headEndType;

        private LineEndValues _tailEndType;

        #endregion

        #region Construction

        /// <summary>
        /// Every property gets a value before N is called, so N always receives lineProperties on a
        /// fully initialised object.
        /// </summary>
        public SCD(LinePropertiesType lineProperties)
        {
            // 9525 is passed through TSC.EmuToDIPs to give the default width; the result is used directly
            // as a multiplier for dash lengths.
            Width = TSC.EmuToDIPs(9525L);
            Dash = PresetLineDashValues.Solid;
            Cap = LineCapValues.Flat;

            HeadEndType = LineEndValues.None;
            TailEndType = LineEndValues.None;

            N(lineProperties);
        }

        /// <summary>
        /// Passes source to the base constructor and then copies the five settings one by one; used
        /// only by Q.
        /// </summary>
        private SCD(SCD source)
            : base(source)
        {
            Width = source.Width;
            Dash = source.Dash;
            Cap = source.Cap;

            HeadEndType = source.HeadEndType;
            TailEndType = source.TailEndType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Width is the only property with a public setter, so it can change after construction;
        /// the other four change only inside this class, for example through U.
        /// </summary>
        public double Width
        {
            get { return _width; }
            set { _width = value; }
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

        #region Public Methods

        /// <summary>
        /// Returns a new SCD built by the private copy constructor, so changing Width on the copy
        /// leaves this instance untouched.
        /// </summary>
        public SCD Q()
        {
            return new SCD(this);
        }

        /// <summary>
        /// Patterns are given in units of line width and alternate dash and gap lengths, starting
        /// with a dash; Solid and any preset not listed fall to the default case and yield null.
        /// </summary>
        public double[] T()
        {
            double[] pattern;

            switch (Dash)
            {
                case PresetLineDashValues.Dash:
                    pattern = new[] { 4.0, 3 };
                    break;

                case PresetLineDashValues.DashDot:
                    pattern = new[] { 4.0, 3d, 1d, 3d };
                    break;

                case PresetLineDashValues.Dot:
                    pattern = new[] { 1.0, 3 };
                    break;

                case PresetLineDashValues.LargeDash:
                    pattern = new[] { 8.0, 3 };
                    break;

                case PresetLineDashValues.LargeDashDot:
                    pattern = new[] { 8.0, 3d, 1d, 3d };
                    break;

                case PresetLineDashValues.LargeDashDotDot:
                    pattern = new[] { 8.0, 3d, 1d, 3d, 1d, 3d };
                    break;

                case PresetLineDashValues.SystemDash:
                    pattern = new[] { 3.0, 1 };
                    break;

                case PresetLineDashValues.SystemDashDot:
                    pattern = new[] { 3.0, 1d, 1d, 1d };
                    break;

                case PresetLineDashValues.SystemDashDotDot:
                    pattern = new[] { 3.0, 1d, 1d, 1d, 1d, 1d };
                    break;

                case PresetLineDashValues.SystemDot:
                    pattern = new[] { 1.0, 1 };
                    break;

                default:
                    pattern = null;
                    break;
            }

            // Each call creates a fresh array, so scaling it in place never alters a pattern
            // shared between calls.
            return ScaleByWidth(pattern);
        }

        /// <summary>
        /// V reads HeadEndType and W reads TailEndType, so after this swap each end decoration is
        /// drawn at the opposite end of the line.
        /// </summary>
        public void U()
        {
            var temp = HeadEndType;
            HeadEndType = TailEndType;
            TailEndType = temp;
        }

        /// <summary>
        /// The segment runs from end to start, so the tip of the head decoration lands on start and
        /// points away from end.
        /// </summary>
        public KRC V(Point start, Point end, double lineWidth, JSD owner, Transform transform)
        {
            var segment = new VXC<Point, Point>(end, start);
            return CreateLineEnd(segment, HeadEndType, lineWidth, owner, transform);
        }

        /// <summary>
        /// The segment keeps its direction, so the tip of the tail decoration lands on end.
        /// </summary>
        public KRC W(Point start, Point end, double lineWidth, JSD owner, Transform transform)
        {
            var segment = new VXC<Point, Point>(start, end);
            return CreateLineEnd(segment, TailEndType, lineWidth, owner, transform);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds an equilateral triangle of side u with its tip at segment.Second; for lineWidth
        /// 1, u is 5, the base centre sits cos(30°)·5 ≈ 4.33 back along the segment, and the two
        /// base corners lie 2.5 to either side of it.
        /// </summary>
        private static Point[] GetArrowHeadPoints(VXC<Point,Point> segment, double lineWidth)
        {
            double u = lineWidth * 3 + 2;

            // Lengthening the segment first keeps l away from zero for positive u, so the division
            // by l in the next steps stays finite.
            segment = EnsureMinimumLength(segment, u);

            // Calculate left point and its parallel translation.
            var t1c = VectorMath.ToVector(segment.First);
            var t2c = VectorMath.ToVector(segment.Second);
            var t2ct1c = VectorMath.Subtract(t2c, t1c);
            double l = VectorMath.Length(t2ct1c);
            // Moves back from the tip by cos(π/6)·u along the unit direction (t2ct1c / l) to find
            // the centre of the triangle's base.
            var leftTri = VectorMath.Subtract(t2c, VectorMath.Multiply(t2ct1c, (Math.Cos(Math.PI/6)*u)/l));
            // The unit normal and its negation push the two base corners u/2 to opposite sides;
            // since both sides are used, the normal's orientation does not matter.
            var nt2ct1c = VectorMath.Normal(t2ct1c);
            var nt2ct1cReversed = VectorMath.Multiply(nt2ct1c, -1);
            var leftPoint1 = VectorMath.Add(leftTri, VectorMath.Multiply(nt2ct1c, u/2));
            var leftPoint2 = VectorMath.Add(leftTri, VectorMath.Multiply(nt2ct1cReversed, u/2));

            // The result always has three points, in the order corner, tip, corner, which is the
            // count CreateArrowPath checks for.
            return new[]
            {
                VectorMath.ToPoint(leftPoint1),
                segment.Second,
                VectorMath.ToPoint(leftPoint2)
            };
        }

        /// <summary>
        /// Only segment.First is ever moved; segment.Second, the tip, keeps its position in both
        /// branches.
        /// </summary>
        private static VXC<Point, Point> EnsureMinimumLength(VXC<Point, Point> segment, double size)
        {
            var t1c = VectorMath.ToVector(segment.First);
            var t2c = VectorMath.ToVector(segment.Second);
            var t2ct1c = VectorMath.Subtract(t2c, t1c);
            double l = VectorMath.Length(t2ct1c);

            // For a very short or zero segment the direction is replaced outright: with size 5 and
            // l 1, First becomes Second minus (20, 20), a segment of length about 28.3.
            if (l < size/2)
            {
                double hl = 4*size;
                var h = new[] {hl, hl};
                var ht2ct1c = VectorMath.Subtract(t2c, h);
                segment.First = VectorMath.ToPoint(ht2ct1c);
            }

            else if (l < 2*size)
            {
                // Here First moves away from Second by 4·size times the whole segment vector, so
                // the length becomes l·(1 + 4·size); with size 5 and l 6 that is 126.
                var tr = VectorMath.Subtract(t1c, VectorMath.Multiply(t2ct1c, 4*size));
                segment.First = VectorMath.ToPoint(tr);
            }

            return segment;
        }

        /// <summary>
        /// Returns null unless exactly three points are supplied; the first point starts the path
        /// and the other two follow it.
        /// </summary>
        private WED CreateArrowPath(Point[] points, LineEndValues endType, JSD owner, Transform transform)
        {
            if (points.Length != 3)
            {
                return null;
            }

            var path = WED.GE(owner, WLD.B(27267));

            path.UE();
            path.XC(points[0].X, points[0].Y, true);
            path.XE(points[1].X, points[1].Y, true);
            path.XE(points[2].X, points[2].Y, true);

            // Triangle and Stealth give a closed shape, while Arrow leaves the two sides open.
            if (endType == LineEndValues.Triangle || endType == LineEndValues.Stealth)
            {
                path.IsClosed = true;
            }

            // With no transform the points are used as computed.
            if (transform != null)
            {
                path.WE(transform);
            }

            path.VE();
            path.UC();

            return path;
        }

        /// <summary>
        /// Triangle, Stealth and Arrow share the arrow path; Diamond and Oval share one branch, so
        /// they produce the same element; None and every other value yield null.
        /// </summary>
        private KRC CreateLineEnd(VXC<Point, Point> segment, LineEndValues endType, double lineWidth, JSD owner, Transform transform)
        {
            // The points are computed for every end type, though only the three arrow types use
            // them.
            var points = GetArrowHeadPoints(segment, lineWidth);

            switch (endType)
            {
                case LineEndValues.Triangle:
                case LineEndValues.Stealth:
                case LineEndValues.Arrow:
                    return CreateArrowPath(points, endType, owner, transform);

                case LineEndValues.Diamond:
                case LineEndValues.Oval:
                    {
                        // Uses the same size as the arrow head, halved: lineWidth 2 gives (2·3 +
                        // 2) / 2 = 4.
                        double r = (lineWidth * 3 + 2) / 2;
                        System.Windows.Point p;
                        // Here the transform is applied to the tip itself rather than to a path;
                        // if it is null or TryTransform fails, the untransformed tip is used.
                        if (transform == null || !transform.TryTransform(segment.Second, out p))
                        {
                            p = segment.Second;
                        }
                        return VGD.GE(owner.SP, null, p.X, p.Y, r, r);
                    }

                // None and any unlisted end type produce no decoration.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Multiplies each entry of the array it is given in place and returns that same array;
        /// null passes through, so T returns null for unmatched presets.
        /// </summary>
        private double[] ScaleByWidth(double[] pattern)
        {
            if (pattern == null)
            {
                return null;
            }

            for (int i = 0; i < pattern.Length; i++)
            {
                pattern[i] *= Width;
            }

            return pattern;
        }

        #endregion

        #region Nested type: VectorMath

        /// <summary>
        /// Treats vectors as two-element double arrays [x, y]; every method reads only the first
        /// two entries and returns a new array, never changing its inputs.
        /// </summary>
        private static class VectorMath
        {
            #region Public Methods

            /// <summary>
            /// For (a, b) with both parts non-zero the result is (1, -a/b) scaled to unit length,
            /// for example (3, 4) gives (0.8, -0.6); the zero vector gives (0, 0).
            /// </summary>
            public static double[] Normal(double[] vector)// Get Normal to the given vector.
            {
                // Zero tests use AreEqual rather than ==, so components within 0.000001 of zero
                // take the axis-aligned branches.
                if (AreEqual(vector[0], 0) && AreEqual(vector[1], 0))
                {
                    return new double[2];
                }

                if (AreEqual(vector[0], 0))
                {
                    return new double[] {1, 0};
                }

                if (AreEqual(vector[1], 0))
                {
                    return new double[] {0, 1};
                }

                double x = 1;
                double y = -(vector[0])/vector[1];
                double l = Math.Sqrt(x*x + y*y);

                return new[] {x/l, y/l};
            }

            public static bool AreEqual(double first, double second)
            {
                // Absolute tolerance of 0.000001, independent of the size of the operands.
                return Math.Abs(first - second) <= 0.000001;
            }

            public static double Length(double[] vector)
            {
                return Math.Sqrt(vector[0]*vector[0] + vector[1]*vector[1]);
            }

            public static double[] Add(double[] first, double[] second)
            {
                return new[] {first[0] + second[0], first[1] + second[1]};
            }

            public static double[] Subtract(double[] first, double[] second)
            {
                return new[] {first[0] - second[0], first[1] - second[1]};
            }

            public static double[] Multiply(double[] vector, double factor)
            {
                return new[] {factor*vector[0], factor*vector[1]};
            }

            public static double[] ToVector(Point point)
            {
                return new[] {point.X, point.Y};
            }

            public static Point ToPoint(double[] vector)
            {
                return new Point(vector[0], vector[1]);
            }

            #endregion
        }

        #endregion
    }
}
