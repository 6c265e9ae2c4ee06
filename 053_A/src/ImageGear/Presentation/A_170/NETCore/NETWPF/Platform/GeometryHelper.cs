/*
 * Places connection and outline points on a rectangle, converts between ImageGear point and colour
 * types and WPF Point and Color, and maps pen styles to dash patterns. It also expands a cardinal
 * spline into a point list laid out like cubic Bezier segments, and tests whether a point hits
 * polylines, polygons, circles and single spline pieces. Polyline hit-testing is layered:
 * PolylineHitTest splits the line into node pairs, PolylineSegmentHitTest inflates each pair into
 * a four-corner rectangle using VectorMath, and PolygonHitTest decides containment with an
 * even-odd ray test. CardinalSplineSegment works on its own: it turns one spline piece into x and
 * y cubics and reports a hit when the parameter ranges near the hit point's x and y overlap. The
 * hit-test classes keep their inputs in settable properties, and Contains reads whatever is set at
 * the time of the call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ImageGear.Core;
using ImageGear.ART;

namespace ImageGear.Presentation.A_170.NETCore.NETWPF.Platform
{
    /// <summary>
    /// All methods here are static; the nested classes carry their own state.
    /// </summary>
    internal class GeometryHelper
    {

        // Delegate defining a method that takes no parameters and returns a TResult value.
        public delegate TResult Function<TResult>();

        // Delegate defining a method that takes one parameter and returns a TResult value.
        public delegate TResult Function<T, TResult>( T arg );

        // Delegate defining a method that takes two parameters and returns a TResult value.
        public delegate TResult Function<T1, T2, TResult>( T1 arg1, T2 arg2 );

        public GeometryHelper()
        {
        }

        /// <summary>
        /// A null colour yields Transparent whatever alpha is. Otherwise alpha is narrowed to a
        /// byte, so callers pass 0–255, and the RGB channels are copied as they are.
        /// </summary>
        public static Color ToColor(int alpha, IImGearRGBQuad rgb)
        {
            if( rgb == null )
            {
                return Colors.Transparent;
            }
            return Color.FromArgb((byte)alpha, rgb.Red, rgb.Green, rgb.Blue);
        }

        /// <summary>
        /// Picks the rectangle edge facing the point, using the rectangle's two diagonals, and
        /// returns an anchor at the quarter point of that edge on the point's half, with one point
        /// on each side of it along the edge.
        /// </summary>
        public static Point[] GetConnectionPoints(Point point, IImGearRectangle rect)
        {
            int offsetX = 0;
            int offsetY = 0;
            // Point relative to the top-left corner. The test compares x/width with y/height:
            // positive means the point lies on the top/right side of the top-left to bottom-right
            // diagonal, in WPF's downward-y coordinates.
            Point anchor = new Point(point.X - rect.Left, point.Y - rect.Top);
            if( anchor.X - anchor.Y * (double)rect.Width / (double)rect.Height > 0.0 )
            {
                // The second test uses the other diagonal, from top-right to bottom-left, and is
                // positive on its right/bottom side. Both tests positive puts the point in the
                // right-hand triangle; only the first puts it in the top triangle.
                anchor = new Point(point.X - rect.Right, point.Y - rect.Top);
                if( anchor.X + anchor.Y * (double)rect.Width / (double)rect.Height > 0.0 )
                {
                    // Right edge. The offset is one eighth of the height by integer division
                    // (height 20 gives 2). Example: Left 0, Top 0, Right 80, Width 80, Height 40
                    // and point (90,10): 90−10·2 = 70 > 0 and 10+10·2 = 30 > 0, so offsetY is 5
                    // and the anchor is (80,10).
                    offsetY = rect.Height / 8;
                    if( point.Y < rect.Top + rect.Height / 2 )
                    {
                        anchor = new Point((double)rect.Right, (double)(rect.Top + rect.Height / 4));
                    }
                    else
                    {
                        anchor = new Point((double)rect.Right, (double)(rect.Top + rect.Height * 3 / 4));
                    }
                }
                else
                {
                    // Top edge. The offset runs along x, by one eighth of the width, and the
                    // quarter point is chosen by which half of the width the point is in.
                    offsetX = rect.Width / 8;
                    if( point.X < rect.Left + rect.Width / 2 )
                    {
                        anchor = new Point((double)(rect.Left + rect.Width / 4), (double)rect.Top);
                    }
                    else
                    {
                        anchor = new Point((double)(rect.Left + rect.Width * 3 / 4), (double)rect.Top);
                    }
                }
            }
            else
            {
                // The point is on the lower-left side of the first diagonal, and the same second
                // test splits the bottom edge (positive) from the left edge.
                anchor = new Point(point.X - rect.Right, point.Y - rect.Top);
                if( anchor.X + anchor.Y * (double)rect.Width / (double)rect.Height > 0.0 )
                {
                    offsetX = rect.Width / 8;
                    if( point.X < rect.Left + rect.Width / 2 )
                    {
                        anchor = new Point((double)(rect.Left + rect.Width / 4), (double)rect.Bottom);
                    }
                    else
                    {
                        anchor = new Point((double)(rect.Left + rect.Width * 3 / 4), (double)rect.Bottom);
                    }
                }
                else
                {
                    // Left edge, mirroring the right-edge case with rect.Left as x.
                    offsetY = rect.Height / 8;
                    if( point.Y < rect.Top + rect.Height / 2 )
                    {
                        anchor = new Point((double)rect.Left, (double)(rect.Top + rect.Height / 4));
                    }
                    else
                    {
                        anchor = new Point((double)rect.Left, (double)(rect.Top + rect.Height * 3 / 4));
                    }
                }
            }
            // The anchor comes first, then the points one offset before and after it. The offset
            // across the edge is always zero, so all three lie on the edge line. In the example
            // the result is (80,10), (80,5), (80,15).
            return new Point[]
            {
                anchor,
                new Point(anchor.X - (double)offsetX, anchor.Y - (double)offsetY),
                new Point(anchor.X + (double)offsetX, anchor.Y + (double)offsetY)
            };
        }

        /// <summary>
        /// Builds a six-point path: start, the four corners, then end. Which edge start lies on is
        /// found by exact equality, checked left, right, top, bottom in that order, so a start on a
        /// corner takes the first case that matches. end is placed last without being inspected.
        /// </summary>
        public static Point[] GetOutlinePath(Point start, Point end, IImGearRectangle rect)
        {
            Point[] path;
            path = new Point[6];
            path[0] = start;
            path[5] = end;
            if( start.X == (double)rect.Left )
            {
                // Start on the left edge: the corners go top-left, top-right, bottom-right,
                // bottom-left.
                path[1] = new Point((double)rect.Left, (double)rect.Top);
                path[2] = new Point((double)rect.Right, (double)rect.Top);
                path[3] = new Point((double)rect.Right, (double)rect.Bottom);
                path[4] = new Point((double)rect.Left, (double)rect.Bottom);
            }
            else if( start.X == (double)rect.Right )
            {
                // Start on the right edge: the mirror of the left case, beginning at top-right and
                // crossing to the left.
                path[1] = new Point((double)rect.Right, (double)rect.Top);
                path[2] = new Point((double)rect.Left, (double)rect.Top);
                path[3] = new Point((double)rect.Left, (double)rect.Bottom);
                path[4] = new Point((double)rect.Right, (double)rect.Bottom);
            }
            else if( start.Y == (double)rect.Top )
            {
                // Start on the top edge: the path goes from top-left down the left edge, then
                // across the bottom and up to top-right.
                path[1] = new Point((double)rect.Left, (double)rect.Top);
                path[2] = new Point((double)rect.Left, (double)rect.Bottom);
                path[3] = new Point((double)rect.Right, (double)rect.Bottom);
                path[4] = new Point((double)rect.Right, (double)rect.Top);
            }
            else if( start.Y == (double)rect.Bottom )
            {
                // Start on the bottom edge: the path goes from bottom-left up the left edge, then
                // across the top and down to bottom-right.
                path[1] = new Point((double)rect.Left, (double)rect.Bottom);
                path[2] = new Point((double)rect.Left, (double)rect.Top);
                path[3] = new Point((double)rect.Right, (double)rect.Top);
                path[4] = new Point((double)rect.Right, (double)rect.Bottom);
            }
            else
            {
                // The start coordinate matches no edge exactly, so an ImGear error is raised
                // instead of building the corners.
                ImGearException.ThrowError((ImGearErrorCodes)35, global::A.KRE.B(549));
            }
            return path;
        }

        public static Point ToPoint(ImGearPoint point)
        {
            return new Point((double)point.X, (double)point.Y);
        }

        public static Point ToPoint(IImGearDoublePoint point)
        {
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// Converts element by element; the output has the same length as the input.
        /// </summary>
        public static Point[] ToPoints(ImGearPoint[] points)
        {
            Point[] result;
            int index;
            result = new Point[points.Length];
            index = 0;
            for( ; index < points.Length; index++ )
            {
                result[index] = ToPoint(points[index]);
            }
            return result;
        }

        /// <summary>
        /// The list overload does the same as the array overload, reading the length from Count.
        /// </summary>
        public static Point[] ToPoints(IList<ImGearPoint> points)
        {
            Point[] result;
            int index;
            result = new Point[points.Count];
            index = 0;
            while( index < points.Count )
            {
                result[index] = ToPoint(points[index]);
                index++;
            }
            return result;
        }

        /// <summary>
        /// Takes the direction of points[0]→points[1], turns it by angle (in radians, since
        /// Math.Cos is used) and places two points distance away on opposite sides of
        /// points[index]. Only the first two entries set the direction; index only picks the
        /// origin.
        /// </summary>
        public static ImGearPoint[] GetPerpendicularPoints(ImGearPoint[] points, double angle, int index, int distance)
        {
            ImGearPoint[] result;
            double direction;
            double rotated;
            double sin;
            double cos;
            double deltaY;
            result = new ImGearPoint[2];
            double deltaX = (double)points[1].X - (double)points[0].X;
            deltaY = (double)points[1].Y - (double)points[0].Y;
            int originX = points[index].X;
            int originY = points[index].Y;
            // The first two points coincide, so there is no direction, and both results collapse
            // onto the origin.
            if( deltaX == 0.0 && deltaY == 0.0 )
            {
                result[0].X = result[1].X = originX;
                result[0].Y = result[1].Y = originY;
            }
            else
            {
                direction = Math.Atan2(deltaY, deltaX);
                rotated = direction + angle;
                cos = Math.Cos(rotated);
                sin = Math.Sin(rotated);
                // Each offset is rounded by adding 0.5 and truncating. The second point subtracts
                // the same rounded offset, so the pair stays symmetric about the origin. Example:
                // origin (10,10), direction 0, angle π/2, distance 5 gives cos≈0 and sin=1, so the
                // points are (10,15) and (10,5).
                result[0].X = originX + (int)((double)distance * cos + 0.5);
                result[0].Y = originY + (int)((double)distance * sin + 0.5);
                result[1].X = originX - (int)((double)distance * cos + 0.5);
                result[1].Y = originY - (int)((double)distance * sin + 0.5);
            }
            return result;
        }

        /// <summary>
        /// Same geometry as the integer overload, but the offsets are kept as doubles with no
        /// rounding.
        /// </summary>
        public static ImGearDoublePoint[] GetPerpendicularPoints(ImGearDoublePoint[] points, double angle, int index, int distance)
        {
            ImGearDoublePoint[] result;
            double direction;
            double rotated;
            double sin;
            double cos;
            double deltaY;
            result = new ImGearDoublePoint[2];
            double deltaX = points[1].X - points[0].X;
            deltaY = points[1].Y - points[0].Y;
            double originX = points[index].X;
            double originY = points[index].Y;
            if( deltaX == 0.0 && deltaY == 0.0 )
            {
                result[0].X = result[1].X = originX;
                result[0].Y = result[1].Y = originY;
            }
            else
            {
                direction = Math.Atan2(deltaY, deltaX);
                rotated = direction + angle;
                cos = Math.Cos(rotated);
                sin = Math.Sin(rotated);
                result[0].X = originX + (double)distance * cos;
                result[0].Y = originY + (double)distance * sin;
                result[1].X = originX - (double)distance * cos;
                result[1].Y = originY - (double)distance * sin;
            }
            return result;
        }

        /// <summary>
        /// Maps pen style values 1–10 to dash patterns of alternating dash and gap lengths. Any
        /// other value, including 0, returns null, meaning no pattern. Each call builds a new
        /// array, so a caller can change it without affecting later calls.
        /// </summary>
        public static double[] GetDashArray(ImGearARTPenStyle penStyle)
        {
            switch( (int)penStyle )
            {
                case 1:
                    return new double[]
                    {
                        3.0,
                        1.0
                    };
                case 2:
                    return new double[]
                    {
                        1.0,
                        1.0
                    };
                case 3:
                    return new double[]
                    {
                        3.0,
                        1.0,
                        1.0,
                        1.0
                    };
                case 4:
                    return new double[]
                    {
                        3.0,
                        1.0,
                        1.0,
                        1.0,
                        1.0,
                        1.0
                    };
                case 5:
                    return new double[]
                    {
                        2.0,
                        2.0
                    };
                case 6:
                    return new double[]
                    {
                        3.0,
                        3.0
                    };
                case 7:
                    return new double[]
                    {
                        4.0,
                        4.0
                    };
                case 8:
                    return new double[]
                    {
                        4.0,
                        3.0,
                        2.0,
                        3.0
                    };
                case 9:
                    return new double[]
                    {
                        4.0,
                        3.0,
                        16.0,
                        3.0
                    };
                case 10:
                    return new double[]
                    {
                        8.0,
                        4.0,
                        4.0,
                        4.0
                    };
                default:
                    return null;
            }
        }

        // Class defines a cardinal spline in two dimensions.
        // The spline can be closed or open.
        public class CardinalSpline
        {
            /// <summary>
            /// The points the curve passes through, held by reference and not copied.
            /// </summary>
            private ImGearDoublePoint[] cardinalPoints;
            /// <summary>
            /// The raw tension; Generate divides it by three before use.
            /// </summary>
            private double tension;
            private bool isClosed;

            /// <summary>
            /// New splines start open with tension 0.5.
            /// </summary>
            public CardinalSpline( ImGearDoublePoint[] cardinalPoints )
            {
                CardinalPoints = cardinalPoints;
                Tension = 0.5;
                IsClosed = false;
            }

            // The array of cardinal points used by the spline.
            public ImGearDoublePoint[] CardinalPoints
            {
                get
                {
                    return cardinalPoints;
                }
                set
                {
                    cardinalPoints = value;
                }
            }

            // Tension determines the "tightness" of the spline.
            // 0.0 is equal to just connecting the cardinal points.
            // 0.5 creates a "normal" looking cardinal spline.
            public double Tension
            {
                get
                {
                    return tension;
                }
                set
                {
                    tension = value;
                }
            }

            // If the IsClosed property is set to true, the spline will form a closed loop
            // by connecting the last cardinal point to the first.
            // If IsClosed is set to false, the spline will form an open curve
            // starting at the first cardinal point and ending at the last.
            public bool IsClosed
            {
                get
                {
                    return isClosed;
                }
                set
                {
                    isClosed = value;
                }
            }

            // Generates the cardinal spline using the cardinal points, tension, and IsClosed values.
            public ImGearDoublePoint[] Generate()
            {
                // The output is a curve point followed, for each segment, by two control points
                // and the next curve point. With n points an open curve has n−1 segments (3n−2
                // entries) and a closed curve has n segments (3n+1 entries), ending back at the
                // first point.
                int count;
                // Each control point lies tension/3 times the neighbour-to-neighbour vector away
                // from its curve point; at the default 0.5 that is one sixth.
                double scaledTension = Tension * 0.3333333333333333;
                if( IsClosed )
                {
                    count = (CardinalPoints.Length + 1) * 3 - 2;
                }
                else
                {
                    count = CardinalPoints.Length * 3 - 2;
                }
                ImGearDoublePoint[] result = new ImGearDoublePoint[count];
                // The open start has no previous neighbour, so its outgoing control point is moved
                // from the first point toward the second by the scaled tension. At least two
                // points are needed, because CardinalPoints[1] is read.
                if( !IsClosed )
                {
                    result[0] = CardinalPoints[0];
                    result[1] = Interpolate( CardinalPoints[0], CardinalPoints[1], scaledTension );
                }
                int index = 0;
                ImGearDoublePoint[] controlPoints;
                ImGearDoublePoint[] closingControlPoints;
                // Each pass handles point index+1 and writes slots 3·index+2 to 3·index+4:
                // incoming control, the point, outgoing control. Open curves stop before the last
                // point; closed curves run one pass further, where the modulo wraps the third
                // neighbour to point 0. Example: three points give 7 entries and one pass (slots
                // 2–4) when open, or 10 entries and two passes (slots 2–7) when closed.
                while( index < CardinalPoints.Length - (IsClosed?1:2) )
                {
                    ImGearDoublePoint[] neighbours = new ImGearDoublePoint[3];
                    neighbours[0] = CardinalPoints[index];
                    neighbours[1] = CardinalPoints[index + 1];
                    neighbours[2] = CardinalPoints[(index + 2) % CardinalPoints.Length];
                    controlPoints = GetControlPoints( neighbours, scaledTension );
                    result[index * 3 + 2] = controlPoints[0];
                    result[index * 3 + 3] = CardinalPoints[index + 1];
                    result[index * 3 + 4] = controlPoints[1];
                    index++;
                }
                if (IsClosed )
                {
                    // The closing segment's control points around point 0 come from the last and
                    // second points. The incoming one goes second-last in the output and the
                    // outgoing one into slot 1, and the list ends by repeating point 0.
                    ImGearDoublePoint[] closingNeighbours = new ImGearDoublePoint[3];
                    closingNeighbours[0] = CardinalPoints[CardinalPoints.Length - 1];
                    closingNeighbours[1] = CardinalPoints[0];
                    closingNeighbours[2] = CardinalPoints[1];
                    closingControlPoints = GetControlPoints( closingNeighbours, scaledTension );
                    result[count - 2] = closingControlPoints[0];
                    result[0] = CardinalPoints[0];
                    result[1] = closingControlPoints[1];
                    result[count - 1] = result[0];
                }
                else
                {
                    // The open end mirrors the start: the last point's incoming control point is
                    // moved from it toward the second-last point.
                    result[count - 2] = Interpolate( CardinalPoints[CardinalPoints.Length - 1], CardinalPoints[CardinalPoints.Length - 2], scaledTension );
                    result[count - 1] = CardinalPoints[CardinalPoints.Length - 1];
                }
                return result;
            }

            /// <summary>
            /// Linear interpolation: factor 0 returns from and factor 1 returns to.
            /// </summary>
            private static ImGearDoublePoint Interpolate(ImGearDoublePoint from, ImGearDoublePoint to, double factor)
            {
                return new ImGearDoublePoint(factor * (to.X - from.X) + from.X, factor * (to.Y - from.Y) + from.Y);
            }

            /// <summary>
            /// points[1] is the centre. Both control points move along the chord
            /// points[0]→points[2] by the same factor, one backward and one forward, so they stay
            /// collinear with the centre.
            /// </summary>
            private static ImGearDoublePoint[] GetControlPoints(ImGearDoublePoint[] points, double factor)
            {
                double deltaX = points[2].X - points[0].X;
                double deltaY = points[2].Y - points[0].Y;
                ImGearDoublePoint[] result = new ImGearDoublePoint[2];
                result[0] = new ImGearDoublePoint(points[1].X - factor * deltaX, points[1].Y - factor * deltaY);
                result[1] = new ImGearDoublePoint(points[1].X + factor * deltaX, points[1].Y + factor * deltaY);
                return result;
            }
        }

        // Class defines a polygon given by its node points.
        public class PolygonHitTest
        {
            private Point hitPoint;
            private Point[] nodePoints;

            public PolygonHitTest()
            {
            }

            public PolygonHitTest( Point hitPoint, Point[] nodePoints )
            {
                HitPoint = hitPoint;
                NodePoints = nodePoints;
            }

            // The hit point.
            public Point HitPoint
            {
                get
                {
                    return hitPoint;
                }
                set
                {
                    hitPoint = value;
                }
            }

            // The array of points used to create the polygon path.
            public Point[] NodePoints
            {
                get
                {
                    return nodePoints;
                }
                set
                {
                    nodePoints = value;
                }
            }

            // Determines whether the hit point is inside the polygon.
            // The method used to fill the area is the Alternate method.
            public bool Contains()
            {
                // Even-odd rule. inside starts as the crossing result of the closing edge
                // last→first and flips for every other edge the ray crosses, so an odd count means
                // inside. NodePoints must hold at least one point. Example: square
                // (0,0),(10,0),(10,10),(0,10) and hit (5,5): only the right edge is crossed,
                // giving true.
                bool inside = Crosses(NodePoints[NodePoints.Length - 1], NodePoints[0]);
                for( int index = 0; index < NodePoints.Length - 1; index++ )
                {
                    if( Crosses( NodePoints[index], NodePoints[index + 1] ) )
                    {
                        inside = !inside;
                    }
                }
                return inside;
            }

            // Describes whether a segment P1|P2 crosses a ray beginning at the hit point and directed along the x-axis.
            private bool Crosses( Point first, Point second )
            {
                // The segment counts only when first.Y < y ≤ second.Y or second.Y < y ≤ first.Y.
                // Horizontal edges therefore never count, and the division below never gets a zero
                // denominator. A vertex exactly on the ray is counted once when the boundary
                // passes through it, and zero or two times when the boundary turns back there.
                Point point = HitPoint;
                bool aboveFirst = point.Y > first.Y;
                bool notAboveSecond = point.Y <= second.Y;
                if( !(aboveFirst && !notAboveSecond || notAboveSecond && !aboveFirst ) )
                {
                    // Compares the hit X with the X where the segment meets the horizontal line
                    // through the hit point. The segment counts only when that meeting point lies
                    // strictly to the right, so the ray runs toward +x.
                    if( point.X - first.X < (point.Y - first.Y) * (second.X - first.X) / (second.Y - first.Y) )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Class defines vector operations in two dimensions.
        public class VectorMath
        {
            public VectorMath()
            {
            }

            // Returns a normalized vector that is perpendicular to a given vector.
            public static double[] Perpendicular(double[] vector)
            {
                double[] result;
                // A zero vector (both parts within 1e-6 of 0) returns (0,0), not a unit vector.
                if( NearlyEqual( vector[0], 0.0 ) )
                {
                    if( NearlyEqual( vector[1], 0.0 ) )
                    {
                        result = new double[2];
                        return result;
                    }
                }
                // A vertical vector gives (1,0).
                if( NearlyEqual( vector[0], 0.0 ) )
                {
                    result = new double[2];
                    result[0] = 1.0;
                    return result;
                }
                double[] result2;
                // A horizontal vector gives (0,1).
                if( NearlyEqual( vector[1], 0.0 ) )
                {
                    result2 = new double[2];
                    result2[1] = 1.0;
                    return result2;
                }
                // The general case sets x = 1, solves the dot product for y, then normalises.
                // Example: (3,4) gives (1, −0.75), length 1.25, result (0.8, −0.6). Every result
                // has x ≥ 0, so it is not a fixed 90° turn.
                double x = 1.0;
                double y = -(vector[0] / vector[1]);
                double length = Math.Sqrt( x * x + y * y );
                return new double[]
                {
                    x / length,
                    y / length
                };
            }

            // Determines whether x equals y to within an error epsilon.
            public static bool NearlyEqual(double x, double y)
            {
                // Absolute tolerance of 1e-6, not scaled by the size of the values.
                return Math.Abs( x - y ) <= 1E-06;
            }

            // Returns the square of the length of the vector.
            public static double LengthSquared(double[] vector)
            {
                return vector[0] * vector[0] + vector[1] * vector[1];
            }

            // Returns the length of a vector.
            public static double Length(double[] vector)
            {
                return Math.Sqrt( vector[0] * vector[0] + vector[1] * vector[1] );
            }

            // Returns the result of adding two vectors.
            public static double[] Add(double[] first, double[] second)
            {
                // Each vector operation returns a new two-element array and leaves its inputs
                // unchanged.
                double[] result = new double[2];
                result[0] = first[0] + second[0];
                result[1] = first[1] + second[1];
                return result;
            }

            // Returns the result of subtracting one vector from another.
            public static double[] Subtract(double[] first, double[] second)
            {
                double[] result = new double[2];
                result[0] = first[0] - second[0];
                result[1] = first[1] - second[1];
                return result;
            }

            // Returns the result of multipling a vector by a scalar.
            public static double[] Multiply(double[] vector, double scalar)
            {
                double[] result = new double[2];
                result[0] = scalar * vector[0];
                result[1] = scalar * vector[1];
                return result;
            }

            // Converts System.Windows.Point to vector.
            public static double[] ToVector(Point point)
            {
                double[] result = new double[2];
                result[0] = point.X;
                result[1] = point.Y;
                return result;
            }

            // Converts IImGearPoint to vector.
            public static double[] ToVector(IImGearPoint point)
            {
                double[] result = new double[2];
                result[0] = (double)point.X;
                result[1] = (double)point.Y;
                return result;
            }

            // Converts IImGearDoublePoint to vector.
            public static double[] ToVector(IImGearDoublePoint point)
            {
                double[] result = new double[2];
                result[0] = point.X;
                result[1] = point.Y;
                return result;
            }

            // Converts vector to System.Windows.Point.
            public static Point ToPoint(double[] vector)
            {
                // Casting to int truncates toward zero: (2.9, −2.9) becomes (2, −2).
                return new Point( (double)((int)vector[0]), (double)((int)vector[1]) );
            }

            // Converts IImGearPoint to System.Windows.Point.
            public static Point ToPoint(IImGearPoint point)
            {
                return new Point( (double)point.X, (double)point.Y );
            }

            // Converts IImGearDoublePoint to System.Windows.Point.
            public static Point ToPoint(IImGearDoublePoint point)
            {
                return new Point( point.X, point.Y );
            }

            // Converts vector to IImGearPoint.
            public static IImGearPoint ToIImGearPoint(double[] vector)
            {
                // Same truncation toward zero as ToPoint, returned through the interface type.
                return new ImGearPoint( (int)vector[0], (int)vector[1] );
            }

            // Converts vector to ImGearPoint.
            public static ImGearPoint ToImGearPoint(double[] vector)
            {
                return new ImGearPoint( (int)vector[0], (int)vector[1] );
            }

            // Converts vector to ImGearDoublePoint.
            public static ImGearDoublePoint ToImGearDoublePoint(double[] vector)
            {
                return new ImGearDoublePoint(vector[0], vector[1]);
            }
        }

        // Class defines a Poly-Line segment as a rectangle.
        public class PolylineSegmentHitTest
        {
            private const double Margin = 2.0;
            private Point hitPoint;
            private Point[] nodePoints;
            private int thickness;
            /// <summary>
            /// A single polygon tester is kept per instance; each Contains call overwrites its hit
            /// point and nodes.
            /// </summary>
            private GeometryHelper.PolygonHitTest polygon = new GeometryHelper.PolygonHitTest();

            public PolylineSegmentHitTest()
            {
                Thickness = 0;
            }

            public PolylineSegmentHitTest( Point hitPoint, Point[] nodePoints, int thickness )
            {
                HitPoint = hitPoint;
                NodePoints = nodePoints;
                Thickness = thickness;
            }

            // The hit point.
            public Point HitPoint
            {
                get
                {
                    return hitPoint;
                }
                set
                {
                    hitPoint = value;
                }
            }

            // The array of two points used to create the rectangle.
            public Point[] NodePoints
            {
                get
                {
                    return nodePoints;
                }
                set
                {
                    nodePoints = value;
                }
            }

            // Thickness of the segment.
            public int Thickness
            {
                get
                {
                    return thickness;
                }
                set
                {
                    thickness = value;
                }
            }

            // Determines whether the hit point is inside the Poly-Line segment as rectangle.
            public bool Contains()
            {
                // Inflates the two-point segment into a rectangle and hands it to the even-odd
                // polygon test.
                Point[] rectangle = GetRectangle();
                polygon.HitPoint = HitPoint;
                polygon.NodePoints = rectangle;
                return polygon.Contains();
            }

            // Rectangle created using 2 Poly-Line subsequent points and thickness.
            private Point[] GetRectangle()
            {
                // Only NodePoints[0] and NodePoints[1] are read; any further points are ignored.
                double[] start = GeometryHelper.VectorMath.ToVector(NodePoints[0]);
                double[] end = GeometryHelper.VectorMath.ToVector(NodePoints[1]);
                double[] direction = GeometryHelper.VectorMath.Subtract(end, start);
                // The padding is 2 plus half the thickness, with the half taken by integer
                // division: thickness 5 gives 2, so padding is 4.0. The direction is scaled to the
                // padding length and negated, to step backward past the start.
                double[] backward = GeometryHelper.VectorMath.Multiply(direction, -(2.0 + Thickness / 2) / GeometryHelper.VectorMath.Length(direction));
                double[] forward = GeometryHelper.VectorMath.Multiply(backward, -1.0);
                double[] extendedStart = GeometryHelper.VectorMath.Add(start, backward);
                double[] extendedEnd = GeometryHelper.VectorMath.Add(end, forward);
                // The sideways offset uses the same padding on both sides, so the rectangle is
                // twice the padding wider than the line.
                double[] normal = GeometryHelper.VectorMath.Multiply(GeometryHelper.VectorMath.Perpendicular(direction), 2.0 + Thickness / 2);
                double[] oppositeNormal = GeometryHelper.VectorMath.Multiply(normal, -1.0);
                // The corners go around the rectangle in order, so the polygon edges do not cross.
                // Example: (0,0)→(10,0) with thickness 4 gives padding 4 and corners (−4,4),
                // (−4,−4), (14,−4), (14,4).
                double[] corner1 = GeometryHelper.VectorMath.Add(extendedStart, normal);
                double[] corner2 = GeometryHelper.VectorMath.Add(extendedStart, oppositeNormal);
                double[] corner3 = GeometryHelper.VectorMath.Add(extendedEnd, oppositeNormal);
                double[] corner4 = GeometryHelper.VectorMath.Add(extendedEnd, normal);
                // VectorMath.ToPoint truncates each corner to whole coordinates.
                return new Point[]
                {
                    GeometryHelper.VectorMath.ToPoint(corner1),
                    GeometryHelper.VectorMath.ToPoint(corner2),
                    GeometryHelper.VectorMath.ToPoint(corner3),
                    GeometryHelper.VectorMath.ToPoint(corner4)
                };
            }
        }

        // Class describes the behavior of Poly-Line tool.
        public class PolylineHitTest
        {
            private Point hitPoint;
            private Point[] nodePoints;
            private int thickness;
            private bool isClosed;

            public PolylineHitTest()
            {
            }

            public PolylineHitTest( Point hitPoint, Point[] nodePoints, int thickness )
            {
                HitPoint = hitPoint;
                NodePoints = nodePoints;
                Thickness = thickness;
            }

            // The hit point.
            public Point HitPoint
            {
                get
                {
                    return hitPoint;
                }
                set
                {
                    hitPoint = value;
                }
            }

            // The array of Poly-Line points.
            public Point[] NodePoints
            {
                get
                {
                    return nodePoints;
                }
                set
                {
                    nodePoints = value;
                }
            }

            // Thickness of the Poly-Line.
            public int Thickness
            {
                get
                {
                    return thickness;
                }
                set
                {
                    thickness = value;
                }
            }

            // Determines whether the Poly-Line is closed.
            public bool IsClosed
            {
                get
                {
                    return isClosed;
                }
                set
                {
                    isClosed = value;
                }
            }

            // Determines whether the hit point is inside the Poly-Line.
            public bool Contains()
            {
                // A single segment tester is reused; its null node array is replaced before every
                // Contains call.
                GeometryHelper.PolylineSegmentHitTest segment = new GeometryHelper.PolylineSegmentHitTest(HitPoint, null, Thickness);
                int index;
                Point[] segmentPoints, closingPoints;
                // Tests consecutive node pairs and returns on the first hit. With fewer than two
                // nodes the loop does not run.
                for( index = 1; index < NodePoints.Length; index++ )
                {
                    segmentPoints = new Point[2];
                    segmentPoints[0] = NodePoints[index - 1];
                    segmentPoints[1] = NodePoints[index];
                    segment.NodePoints = segmentPoints;
                    if( segment.Contains() )
                    {
                        return true;
                    }
                }
                if( IsClosed )
                {
                    // The closing segment is added only for three or more nodes; with two it would
                    // repeat the only segment.
                    if( NodePoints.Length > 2 )
                    {
                        closingPoints = new Point[2];
                        closingPoints[0] = NodePoints[NodePoints.Length - 1];
                        closingPoints[1] = NodePoints[0];
                        segment.NodePoints = closingPoints;
                        if( segment.Contains() )
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        // Class describes a circle in two dimensions.
        public class Circle
        {
            private Point center;
            private double radius;

            public Circle( Point center, double radius )
            {
                this.center = center;
                this.radius = radius;
            }

            // Determines whether the point is inside the circle
            // or located on its boundaries.
            public bool Contains(Point point)
            {
                // The offsets are divided by the radius before squaring, so the test is
                // (dx/r)²+(dy/r)² ≤ 1 and points on the boundary count. Example: centre (0,0),
                // radius 5, point (3,4) gives 0.36+0.64 = 1, so it is inside.
                double dx = Math.Pow( (point.X - this.center.X) / this.radius, 2.0 );
                double dy = Math.Pow( (point.Y - this.center.Y) / this.radius, 2.0 );
                return dx + dy <= 1.0;
            }
        }

        // Class defines a cardinal spline segment in two dimensions.
        public class CardinalSplineSegment
        {
            /// <summary>
            /// Caps the bisection steps. From a width of 1 it takes 14 halvings to drop below
            /// Tolerance (1/16384 ≈ 6.1e-5).
            /// </summary>
            private const int MaxIterations = 40;
            /// <summary>
            /// Serves both as the bisection stopping width and as the gap under which two extremum
            /// parameters are merged.
            /// </summary>
            private const double Tolerance = 0.0001;
            /// <summary>
            /// Coefficients A, B, C, D of x(t) = At³+Bt²+Ct+D for t in [0,1]; yCoefficients holds
            /// the same for y.
            /// </summary>
            private double[] xCoefficients = new double[4];
            private double[] yCoefficients = new double[4];
            /// <summary>
            /// The largest allowed difference per coordinate, so the hit area is a square window
            /// around the curve, not a circle.
            /// </summary>
            private double hitTolerance;
            /// <summary>
            /// The hit point as a two-element vector: index 0 is x, index 1 is y.
            /// </summary>
            private double[] hitPoint;

            /// <summary>
            /// points holds four consecutive spline points. The curve runs from points[1] at t=0 to
            /// points[2] at t=1; points[0] and points[3] only shape the tangents.
            /// </summary>
            public CardinalSplineSegment(ImGearDoublePoint[] points, ImGearDoublePoint hitPoint, double tension, double hitTolerance)
            {
                this.hitTolerance = hitTolerance;
                this.hitPoint = new double[] { hitPoint.X, hitPoint.Y };
                CalculateCoefficients( points, tension );
            }

            // Calculates cubic parameters for a given cardinal spline segment.
            private void CalculateCoefficients(ImGearDoublePoint[] points, double tension)
            {
                // Hermite form: the tangent at each end is tension times the chord between that
                // end's neighbours.
                double startTangentX = tension * (points[2].X - points[0].X);
                double startTangentY = tension * (points[2].Y - points[0].Y);
                double endTangentX = tension * (points[3].X - points[1].X);
                double endTangentY = tension * (points[3].Y - points[1].Y);
                // These coefficients give D = points[1] at t=0 and A+B+C+D = points[2] at t=1. The
                // slope is the start tangent at t=0 and 3A+2B+C, which equals the end tangent, at
                // t=1.
                xCoefficients[0] = startTangentX + endTangentX + 2.0 * points[1].X - 2.0 * points[2].X;
                yCoefficients[0] = startTangentY + endTangentY + 2.0 * points[1].Y - 2.0 * points[2].Y;
                xCoefficients[1] = -2.0 * startTangentX - endTangentX - 3.0 * points[1].X + 3.0 * points[2].X;
                yCoefficients[1] = -2.0 * startTangentY - endTangentY - 3.0 * points[1].Y + 3.0 * points[2].Y;
                xCoefficients[2] = startTangentX;
                yCoefficients[2] = startTangentY;
                xCoefficients[3] = points[1].X;
                yCoefficients[3] = points[1].Y;
            }

            // Determines whether the hit point is on the cardinal spline segment.
            public bool Contains()
            {
                // A hit needs some t where x and y are both within tolerance of the hit point.
                // Each coordinate gives its own set of t ranges, and the hit is any overlap
                // between the two sets. The early return skips the y work when x never comes near.
                List<double[]> xRanges = FindParameterRanges( xCoefficients, hitPoint[0] );
                if( xRanges == null || xRanges.Count == 0 )
                {
                    return false;
                }
                List<double[]> yRanges = FindParameterRanges( yCoefficients, hitPoint[1] );
                return !AreDisjoint( xRanges, yRanges );
            }

            // Determines whether 2 sorted lists of ranges have no overlapping ranges.
            private bool AreDisjoint(List<double[]> first, List<double[]> second)
            {
                // If either list is null or empty, nothing can overlap.
                if( first == null || first.Count == 0 || second == null || second.Count == 0 )
                {
                    return true;
                }
                int firstIndex = 0;
                int secondIndex = 0;
                // Two-pointer sweep over ranges sorted by start, which FindParameterRanges
                // produces by walking t left to right. A second-list range ending before the
                // current first range is skipped. A first range ending before the current second
                // range advances the first list. Anything else overlaps. Example:
                // [0.1,0.2],[0.6,0.8] against [0.3,0.65]: [0.1,0.2] ends before 0.3, then
                // [0.6,0.8] overlaps, giving false.
                while( firstIndex < first.Count && secondIndex < second.Count )
                {
                    while( secondIndex < second.Count )
                    {
                        if( !(first[firstIndex][0] > second[secondIndex][1]) )
                        {
                            if( first[firstIndex][1] < second[secondIndex][0] )
                            {
                                firstIndex++;
                                break;
                            }
                            return false;
                        }
                        else
                        {
                            secondIndex++;
                        }
                    }
                }
                return true;
            }

            // Adds to the list the range of t values between the two given t values
            // for which the curve value is within the hit tolerance of the given value.
            // Nothing is added if no such range is found.
            private void AddRanges(List<double[]> ranges, double[] coefficients, double t1, double t2, double value)
            {
                // Orders the bounds so FindRange always receives minT ≤ maxT.
                double minT = Math.Min( t1, t2 );
                double maxT = Math.Max( t1, t2 );
                double[] range = FindRange( coefficients, minT, maxT, this.hitTolerance, value );
                if( range != null )
                {
                    ranges.Add( range );
                }
            }

            // The same method as above, but with the arguments corresponding to three t values.
            private void AddRanges(List<double[]> ranges, double[] coefficients, double t1, double t2, double t3, double value)
            {
                // Sorting puts an extremum that lies anywhere in (0,1) between the two ends,
                // giving two monotonic pieces in ascending order.
                double[] sorted = new double[3] { t1, t2, t3 };
                Array.Sort<double>( sorted );
                AddRanges( ranges, coefficients, sorted[0], sorted[1], value );
                AddRanges( ranges, coefficients, sorted[1], sorted[2], value );
            }

            // The same method as above, but with the arguments corresponding to four t values.
            private void AddRanges(List<double[]> ranges, double[] coefficients, double t1, double t2, double t3, double t4, double value)
            {
                // With two extrema, sorting gives three monotonic pieces, taken left to right so
                // ranges are appended in ascending t.
                double[] sorted = new double[4] { t1, t2, t3, t4 };
                Array.Sort<double>( sorted );
                AddRanges( ranges, coefficients, sorted[0], sorted[1], value );
                AddRanges( ranges, coefficients, sorted[1], sorted[2], value );
                AddRanges( ranges, coefficients, sorted[2], sorted[3], value );
            }

            // Splits the curve At^3 + Bt^2 + Ct + D on (0,1) into monotonic parts at the
            // extrema and collects the ranges of t values whose curve value is close to the given value.
            // Returns an empty list if no range is found.
            private List<double[]> FindParameterRanges(double[] coefficients, double value)
            {
                double middle;
                List<double[]> result = new List<double[]>();
                double[] roots = null;
                // The extrema are the roots of the derivative 3At²+2Bt+C. With A near zero the
                // derivative is linear. With A and B both near zero there are no extrema and the
                // curve is monotonic on [0,1].
                if( !GeometryHelper.VectorMath.NearlyEqual( coefficients[0], 0.0 ) )
                {
                    roots = GetQuadraticRoots( coefficients );
                }
                else if( !GeometryHelper.VectorMath.NearlyEqual( coefficients[1], 0.0 ) )
                {
                    roots = GetLinearRoot( coefficients );
                }
                int rootCount = 0;
                if( roots != null )
                {
                    // Only roots strictly inside (0,1) split the curve; a root at or beyond an end
                    // adds nothing.
                    if( roots.Length == 1 )
                    {
                        if( roots[0] > 0.0 && roots[0] < 1.0 )
                        {
                            rootCount = 1;
                        }
                    }
                    else if( Math.Abs( roots[0] - roots[1] ) <= Tolerance )
                    {
                        // Two roots closer than Tolerance are merged into their midpoint, which
                        // then counts as a single split.
                        middle = (roots[0] + roots[1]) * 0.5;
                        if( middle > 0.0 && middle < 1.0 )
                        {
                            rootCount = 1;
                            roots[0] = middle;
                        }
                    }
                    else
                    {
                        if( roots[0] > 0.0 && roots[0] < 1.0 )
                        {
                            rootCount++;
                        }
                        if( roots[1] > 0.0 && roots[1] < 1.0 )
                        {
                            // If only the second root is inside, it is moved to roots[0], so the
                            // one-root case below can read it there.
                            if( ++rootCount == 1 )
                            {
                                roots[0] = roots[1];
                            }
                        }
                    }
                }
                // The roots become split points. Example: roots 0.7 and 0.3 give the pieces
                // [0,0.3], [0.3,0.7] and [0.7,1]. result stays empty if no piece comes within
                // tolerance.
                if( rootCount == 0 )
                {
                    AddRanges( result, coefficients, 0.0, 1.0, value );
                }
                else if( rootCount == 1 )
                {
                    AddRanges( result, coefficients, 0.0, 1.0, roots[0], value );
                }
                else if( rootCount == 2 )
                {
                    AddRanges( result, coefficients, 0.0, 1.0, roots[0], roots[1], value );
                }
                return result;
            }

            // Takes a portion of the curve between minT and maxT on which the curve is monotonic
            // and returns the range of t values whose curve value lies within tolerance of the given value,
            // or null if no such range exists.
            private double[] FindRange(double[] coefficients, double minT, double maxT, double tolerance, double value)
            {
                double startValue = Evaluate( coefficients, minT );
                double endValue = Evaluate( coefficients, maxT );
                double lowValue, highValue;
                double? startT, endT;
                double[] range;
                // A piece whose end values are exactly equal is treated as flat: the whole piece
                // matches when that value is within tolerance.
                if (startValue == endValue && Math.Abs( startValue - value ) < tolerance )
                {
                    range = new double[2];
                    range[0] = minT;
                    range[1] = maxT;
                    return range;
                }
                // Clamps the target window [value−tol, value+tol] to the values the monotonic
                // piece reaches; if the window is empty there is no match. Example: values 10 to
                // 20 with value 12 and tol 1 give the window 11..13, while value 25 gives 24..20,
                // which is empty, so null is returned.
                lowValue = Math.Min( startValue, endValue );
                highValue = Math.Max( startValue, endValue );
                startValue = Math.Max( lowValue, value - tolerance );
                endValue = Math.Min( highValue, value + tolerance );
                if( startValue > endValue )
                {
                    return null;
                }
                // Each clamped bound lies between the end values, so bisection can find its t. The
                // two t values are then sorted, because the piece may be decreasing.
                startT = Solve( coefficients, minT, maxT, startValue );
                if( !startT.HasValue )
                {
                    return null;
                }
                endT = Solve( coefficients, minT, maxT, endValue );
                if( !endT.HasValue )
                {
                    return null;
                }
                return new double[] { Math.Min( startT.Value, endT.Value ), Math.Max( startT.Value, endT.Value ) };
            }

            // Calculates the value at t by evaluating At^3 + Bt^2 + Ct + D.
            // Returns the value at t.
            private static double Evaluate(double[] coefficients, double t)
            {
                return coefficients[0] * t * t * t + coefficients[1] * t * t + coefficients[2] * t + coefficients[3];
            }

            // A binary search loop with a bounded number of iterations.
            // Returns the t value that corresponds to the given value or null if the search does not converge.
            private double? Solve(double[] coefficients, double minT, double maxT, double value)
            {
                double low = minT, high = maxT, middle;
                {
                    int iteration = 0;
                    // Keeps the half of the bracket where f−value changes sign or is zero: if the
                    // low end and the midpoint straddle the target, the answer is in the lower
                    // half, otherwise in the upper half. This relies on the piece being monotonic
                    // and the target lying between its end values.
                    for( ; iteration < MaxIterations && Math.Abs( high - low ) > Tolerance; iteration++ )
                    {
                        middle = (low + high) * 0.5;
                        if( (Evaluate( coefficients, low ) - value) * (Evaluate( coefficients, middle ) - value) <= 0.0 )
                        {
                            high = middle;
                        }
                        else
                        {
                            low = middle;
                        }
                    }
                }
                // Returns the midpoint of the final bracket, or null if the 40 halvings still
                // leave it wider than Tolerance.
                if( Math.Abs( high - low ) > Tolerance )
                {
                    return null;
                }
                return (high + low) * 0.5;
            }

            // The roots of the equation 3 * a * t^2 + 2 * b * t + c.
            // Arguments for this method are an array with a, b, and c coefficients.
            // Returns an array with the two possible roots, or null if there are no real roots.
            private static double[] GetQuadraticRoots(double[] coefficients)
            {
                // Quadratic formula with a = 3A, b = 2B and c = C; the caller has already ruled
                // out A near zero. A negative discriminant means the derivative never reaches
                // zero, and null reports no extrema. The two roots are not ordered, because the
                // callers sort them later.
                double a = 3.0 * coefficients[0];
                double b = 2.0 * coefficients[1];
                double c = coefficients[2];
                double discriminant = b * b - 4.0 * a * c;
                if( discriminant < 0.0 )
                {
                    return null;
                }
                return new double[] { (-b + Math.Sqrt(discriminant)) / (2.0 * a), (-b - Math.Sqrt(discriminant)) / (2.0 * a) };
            }

            // The root of the equation 2 * b * t + c.
            // Arguments for this method are an array with b and c coefficients.
            // Returns an array with the root.
            private static double[] GetLinearRoot(double[] coefficients)
            {
                // Solves 2B·t + C = 0, giving t = −C/(2B); the only caller reaches this after
                // checking that B is not near zero.
                return new double[] { -coefficients[2] / (2.0 * coefficients[1]) };
            }
        }
    }
}
