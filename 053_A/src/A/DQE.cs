using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Presentation.A_170.NETCore.NETWPF.Platform;

namespace A
{
    /// <summary>
    /// The geometry helpers (colours, points, splines, hit tests) as the mark renderers and hit
    /// testers call them; the work is GeometryHelper's, which holds the same helpers under their
    /// readable names.
    /// </summary>
    internal class DQE : GeometryHelper
    {
        public delegate TResult UPE<T, TResult>(T arg);

        public delegate TResult VPE<T1, T2, TResult>(T1 arg1, T2 arg2);

        public static Color A(int alpha, IImGearRGBQuad rgb) { return ToColor(alpha, rgb); }

        public static Point[] B(Point point, IImGearRectangle rect) { return GetConnectionPoints(point, rect); }

        public static Point[] C(Point start, Point end, IImGearRectangle rect) { return GetOutlinePath(start, end, rect); }

        public static Point D(ImGearPoint point) { return ToPoint(point); }

        public static Point D(IImGearDoublePoint point) { return ToPoint(point); }

        public static Point[] D(ImGearPoint[] points) { return ToPoints(points); }

        public static Point[] D(IList<ImGearPoint> points) { return ToPoints(points); }

        public static ImGearPoint[] E(ImGearPoint[] points, double angle, int index, int distance) { return GetPerpendicularPoints(points, angle, index, distance); }

        public static ImGearDoublePoint[] E(ImGearDoublePoint[] points, double angle, int index, int distance) { return GetPerpendicularPoints(points, angle, index, distance); }

        public static double[] F(ImGearARTPenStyle penStyle) { return GetDashArray(penStyle); }

        public class YPE : VectorMath
        {
            public static double[] A(double[] vector) { return Perpendicular(vector); }

            public static double D(double[] vector) { return Length(vector); }

            public static double[] E(double[] first, double[] second) { return Add(first, second); }

            public static double[] F(double[] first, double[] second) { return Subtract(first, second); }

            public static double[] G(double[] vector, double scalar) { return Multiply(vector, scalar); }

            public static double[] H(IImGearPoint point) { return ToVector(point); }

            public static double[] H(IImGearDoublePoint point) { return ToVector(point); }

            public static double[] H(Point point) { return ToVector(point); }

            public static Point I(double[] vector) { return ToPoint(vector); }

            public static Point I(IImGearPoint point) { return ToPoint(point); }

            public static Point I(IImGearDoublePoint point) { return ToPoint(point); }

            public static ImGearPoint K(double[] vector) { return ToImGearPoint(vector); }

            public static ImGearDoublePoint L(double[] vector) { return ToImGearDoublePoint(vector); }
        }

        public class XPE : PolygonHitTest
        {
            public XPE(Point hitPoint, Point[] nodePoints) : base(hitPoint, nodePoints) { }

            public bool E() { return Contains(); }
        }

        public class ZPE : PolylineSegmentHitTest
        {
            public ZPE(Point hitPoint, Point[] nodePoints, int thickness) : base(hitPoint, nodePoints, thickness) { }

            public bool I() { return Contains(); }
        }

        public class AQE : PolylineHitTest
        {
            public AQE() { }

            public AQE(Point hitPoint, Point[] nodePoints, int thickness) : base(hitPoint, nodePoints, thickness) { }

            public Point E { get { return HitPoint; } set { HitPoint = value; } }

            public Point[] F { get { return NodePoints; } set { NodePoints = value; } }

            public int G { get { return Thickness; } set { Thickness = value; } }

            public bool H { get { return IsClosed; } set { IsClosed = value; } }

            public bool I() { return Contains(); }
        }

        public class BQE : Circle
        {
            public BQE(Point center, double radius) : base(center, radius) { }

            public bool C(Point point) { return Contains(point); }
        }

        public class CQE : CardinalSplineSegment
        {
            public CQE(ImGearDoublePoint[] points, ImGearDoublePoint hitPoint, double tension, double hitTolerance) : base(points, hitPoint, tension, hitTolerance) { }

            public bool H() { return Contains(); }
        }

        public class WPE : CardinalSpline
        {
            public WPE(ImGearDoublePoint[] cardinalPoints) : base(cardinalPoints) { }

            public ImGearDoublePoint[] D() { return Generate(); }
        }
    }
}
