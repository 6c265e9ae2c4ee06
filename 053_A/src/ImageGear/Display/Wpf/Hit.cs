using System.Windows;
using ImageGear.Core;
using ImageGear.Presentation.A_170.NETCore.NETWPF.Platform;

namespace ImageGear.Display.Wpf
{
    /// <summary>
    /// The hit tests and vector helpers of GeometryHelper under the names the shape hit tests and
    /// XAML mark visuals call.
    /// </summary>
    internal static class Hit
    {
        public class PointInClosedPolygon : GeometryHelper.PolygonHitTest
        {
            public PointInClosedPolygon(Point hitPoint, Point[] nodePoints) : base(hitPoint, nodePoints) { }

            public bool Eval() { return Contains(); }
        }

        /// <summary>
        /// The outline of a closed polygon, as wide as its border.
        /// </summary>
        public class PointInClosedPolygonBorder : GeometryHelper.PolylineHitTest
        {
            public PointInClosedPolygonBorder(Point hitPoint, Point[] nodePoints, int thickness)
                : base(hitPoint, nodePoints, thickness)
            {
                IsClosed = true;
            }

            public bool Eval() { return Contains(); }
        }

        public class PointInClosedLine : GeometryHelper.PolylineSegmentHitTest
        {
            public PointInClosedLine(Point hitPoint, Point[] nodePoints, int thickness) : base(hitPoint, nodePoints, thickness) { }

            public bool Eval() { return Contains(); }
        }

        public class YMath : GeometryHelper.VectorMath
        {
        }
    }
}
