using ImageGear.Core;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// This class uses the Cardinal Spline algorithm to create a smooth curve 
	/// between a group of points, and can optionally output the curve points
	/// in Bezier form.
	/// </summary>
	internal class CardinalSplineHelper
	{
        ImGearDoublePoint[] _points;

        public CardinalSplineHelper(ImGearDoublePoint[] cardinalPoints)
        {
            _points = cardinalPoints;
            _tension = 0.5;
            _closed = false;
        }

        public ImGearDoublePoint[] CardinalPoints
        {
            get { return _points; }
            set { _points = value; }
        }

        double _tension;
        /// <summary>
        /// Specifies the tension of the spline, or how the smoothly the line
        /// angles at the control points.  Under most circumstances, this value
        /// shouldn't be less than zero or greater than one. If tension is zero, the curve will simply
        /// be a line, with every three points constituting a line, where the
        /// calculated control points are at the third and fourth points. If tension is one, every
        /// three points will join at a single angle, like an upside down V.
        /// </summary>
        public double Tension
        {
            get { return _tension; }
            set { _tension = value; }
        }

        bool _closed;
        /// <summary>
        /// Whether or not the curve is closed, like a circle.  In order for the
        /// spline to look good when it loops around, the curvePoints array should
        /// repeat the first point at the end of the array.
        /// </summary>
        public bool IsClosed
        {
            get { return _closed; }
            set { _closed = value; }
        }

        public ImGearDoublePoint[] BezierPoints()
        {
            int arraySize;
            // Each control point sits s times a neighbour vector away from its point. The default
            // tension of 0.5 gives s of about 0.167.
            double s = Tension * 1.0 / 3.0;

            if (IsClosed)
            {
                // number of actual points is the size of the array - 2, since the 
                // first and last are repeated. 
                // The number of curve points will be subtracted by one because the first 
                // bezier segment is returned as an 4-point array, and thereafter returned as 3 points
                // because it utilizes the last returned point.
                // So with two actual points, we would have one bezier curve: two end points and 2 control points.
                // With 3 actual points, we would have 2 curves, etc.

                arraySize = (_points.Length + 1) * 3 - 2;
            }
            else
            {
                // An open curve of n points has n - 1 cubic segments: one start point plus three
                // points per segment, so 4 points give 10. At least two points are needed, because
                // index 1 is read below.
                arraySize = (_points.Length) * 3 - 2;
            }

            ImGearDoublePoint[] bezierPoints = new ImGearDoublePoint[arraySize];

            // first two bezier points are from the first actual point
            if (!IsClosed)
            {
                bezierPoints[0] = _points[0];
                bezierPoints[1] = EndPoint(_points[0], _points[1], s);
            }

            int i = 0;

            // Each pass handles one interior point and writes its incoming control, the point
            // itself and its outgoing control into slots 3i+2 to 3i+4.
            while (i < _points.Length - (IsClosed ? 1 : 2))
            {
                // The modulo only matters for a closed curve: on the last pass the third neighbour
                // wraps to index 0.
                ImGearDoublePoint[] p = BezierControlPoints(new ImGearDoublePoint[] { _points[i], _points[i + 1], _points[(i + 2) % _points.Length] }, s);

                bezierPoints[3 * i + 2] = p[0];
                bezierPoints[3 * i + 3] = _points[i + 1];
                bezierPoints[3 * i + 4] = p[1];
                i++;
            }

            if (IsClosed)
            {
                // For a closed curve the controls around the first point use the last and second
                // points as neighbours. The final slot repeats the first point so the figure ends
                // where it starts.
                ImGearDoublePoint[] p = BezierControlPoints(new ImGearDoublePoint[] { _points[_points.Length - 1], _points[0], _points[1] }, s);

                bezierPoints[arraySize - 2] = p[0];
                bezierPoints[0] = _points[0];
                bezierPoints[1] = p[1];
                bezierPoints[arraySize - 1] = bezierPoints[0];
            }
            else
            {

                // An open end has no outer neighbour, so its control point lies a fraction s along
                // the segment toward the adjacent point. With end (0,0), adj (6,0) and s 1/6, this
                // gives (1,0).
                bezierPoints[arraySize - 2] = EndPoint(_points[_points.Length - 1], _points[_points.Length - 2], s);
                bezierPoints[arraySize - 1] = _points[_points.Length - 1];
            }

            return bezierPoints;
        }

        public static Path CreatePath(ImGearPoint[] inputPoints, double tension, Color color)
        {
            // Only repeated neighbours are removed. Two or more distinct points must remain for
            // BezierPoints.
            ImGearDoublePoint[] points = RemoveDuplicates(inputPoints);

            CardinalSplineHelper helper = new CardinalSplineHelper(points) { Tension = tension, IsClosed = false };
            ImGearDoublePoint[] bezierPoints = helper.BezierPoints();

            Path path = new Path();
            PathGeometry topgeom = new PathGeometry();
            PathFigure fig = new PathFigure();

            // The step of 3 matches the 3n - 2 layout: each BezierSegment takes two controls and
            // an end point, and index 0 serves as StartPoint. Ten points give segments starting at
            // indices 1, 4 and 7.
            for (int i = 1; i < bezierPoints.Length; i += 3)
            {
                BezierSegment bz = new BezierSegment();
                bz.Point1 = ToPoint(bezierPoints[i]);
                bz.Point2 = ToPoint(bezierPoints[i + 1]);
                bz.Point3 = ToPoint(bezierPoints[i + 2]);
                fig.Segments.Add(bz);
            }

            fig.IsClosed = false;
            fig.IsFilled = false;
            fig.StartPoint = ToPoint(bezierPoints[0]);
            topgeom.Figures.Add(fig);

            path.Data = topgeom;
            path.Stroke = new SolidColorBrush(color);
            path.StrokeThickness = 1;
            return path;
        }

        private static ImGearDoublePoint EndPoint(ImGearDoublePoint end, ImGearDoublePoint adj, double tension)
        {
            return new ImGearDoublePoint((tension * (adj.X - end.X) + end.X), (tension * (adj.Y - end.Y) + end.Y));
        }

        /// <summary>
        /// Places controls before and after B along the A-to-C direction: B - s(C - A) and B + s(C
        /// - A). For example, A(0,0), B(3,3), C(6,0) and s 1/6 give (2,3) and (4,3).
        /// </summary>
        private static ImGearDoublePoint[] BezierControlPoints(ImGearDoublePoint[] points, double tenstion)
        {
            // done for convenience so I don't have to do lots of array calls.
            double dx = points[2].X - points[0].X;
            double dy = points[2].Y - points[0].Y;

            // input: contrlABC meeting at B, calculates control points C' and A'
            return new ImGearDoublePoint[] { new ImGearDoublePoint(points[1].X - (tenstion * dx), points[1].Y - (tenstion * dy)), new ImGearDoublePoint(points[1].X + (tenstion * dx), points[1].Y + (tenstion * dy)) };
        }

        private static Point ToPoint(IImGearDoublePoint point)
        {
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// Drops consecutive duplicates only, so the count found gives the exact result length. An
        /// empty input yields an empty array.
        /// </summary>
        private static ImGearDoublePoint[] RemoveDuplicates(ImGearPoint[] points)
        {
            int duplicates = 0;
            ImGearDoublePoint[] result = null;

            for (int i = 1; i < points.Length; i++)
                if ((points[i].X == points[i - 1].X) && (points[i].Y == points[i - 1].Y))
                    duplicates++;

            if (duplicates > 0)
            {
                result = new ImGearDoublePoint[points.Length - duplicates];
                int i = 1;
                int j = 0;

                while (i < points.Length)
                {
                    if ((points[i].X != points[i - 1].X) || (points[i].Y != points[i - 1].Y))
                        result[j++] = new ImGearDoublePoint(points[i - 1].X, points[i - 1].Y);
                    i++;
                }
                // The last point has no successor to compare with, so it is always kept.
                result[j++] = new ImGearDoublePoint(points[i - 1].X, points[i - 1].Y);
            }
            else
            {
                result = new ImGearDoublePoint[points.Length];
                for (int i = 0; i < points.Length; i++)
                    result[i] = new ImGearDoublePoint(points[i].X, points[i].Y);
            }
            return result;
        }
	}
}
