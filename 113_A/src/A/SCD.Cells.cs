using System.Windows;
using DocumentFormat.OpenXml.Drawing;
using static A.XXC;
using Point = System.Windows.Point;
using Transform = System.Windows.Media.Transform;

namespace A
{
    /// <summary>
    /// The line ends of the Excel map's shapes (OQC, on the element base OPC): the same arrow
    /// heads as V and W make for the slide shapes (on KRC), drawn as the Excel map's path YUC and
    /// ellipse VPC.
    /// </summary>
    internal partial class SCD
    {
        /// <summary>
        /// The head marker sits at start, so the segment is reversed to make its tip fall there.
        /// </summary>
        public OPC HeadEndShape(Point start, Point end, double lineWidth, JSD owner, Transform transform)
        {
            return CreateLineEndShape(new VXC<Point, Point>(end, start), HeadEndType, lineWidth, owner, transform);
        }

        public OPC TailEndShape(Point start, Point end, double lineWidth, JSD owner, Transform transform)
        {
            return CreateLineEndShape(new VXC<Point, Point>(start, end), TailEndType, lineWidth, owner, transform);
        }

        private OPC CreateLineEndShape(VXC<Point, Point> segment, LineEndValues endType, double lineWidth, JSD owner, Transform transform)
        {
            Point[] points = GetArrowHeadPoints(segment, lineWidth);
            switch (endType)
            {
                case LineEndValues.Triangle:
                case LineEndValues.Stealth:
                case LineEndValues.Arrow:
                    {
                        YUC path = YUC.AG(owner, WLD.B(27267));
                        path.IH();
                        path.CE(points[0].X, points[0].Y, true);
                        path.LH(points[1].X, points[1].Y, true);
                        path.LH(points[2].X, points[2].Y, true);
                        // Triangle and stealth heads are closed, filled shapes; arrow stays an
                        // open pair of barbs.
                        if (endType == LineEndValues.Triangle || endType == LineEndValues.Stealth)
                        {
                            path.IsClosed = true;
                        }

                        if (transform != null)
                        {
                            path.KH(transform);
                        }

                        path.JH();
                        path.ZD();
                        return path;
                    }

                case LineEndValues.Diamond:
                case LineEndValues.Oval:
                    {
                        double r = (lineWidth * 3 + 2) / 2;
                        Point p;
                        if (transform == null || !transform.TryTransform(segment.Second, out p))
                        {
                            p = segment.Second;
                        }

                        return VPC.AG(owner.SP, null, p.X, p.Y, r, r);
                    }

                default:
                    return null;
            }
        }
    }
}
