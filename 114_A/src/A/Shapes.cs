/*
 * Models filled shapes as masks that give each point a weight: 0 inside the shape, rising toward 1
 * outside. The blenders use this weight to mix colours along soft edges. ShapeRegion.Create picks
 * a region class by the shape's type and builds a lookup table from a blur radius and power. The
 * base GetWeight then maps each point's distance from the border, taken from the subclass's
 * GetDistance, through that table. The smooth rounded rectangle overrides GetWeight with an
 * anti-aliased corner coverage, and the binocular region overrides it by routing each point to one
 * of two ellipse regions.
 */
using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Every mask answers whether a point lies in the shape and what weight it has there.
    /// </summary>
    internal abstract class ShapeMask
    {
        protected ShapeMask() { }

        public abstract bool Contains(double x, double y);

        public abstract double GetWeight(double x, double y);
    }


    /// <summary>
    /// Axis-aligned rectangle; distances outside it follow the larger of the horizontal and
    /// vertical gaps.
    /// </summary>
    internal class  RectangleRegion : ShapeRegion
    {
        private double halfWidth, halfHeight, centerX, centerY, left, top, right, bottom;

        public RectangleRegion(IImGearShape shape)
        {
            ImGearRectangle imGearRectangle = (ImGearRectangle)shape;
            this.left = imGearRectangle.Left;
            this.right = imGearRectangle.Right;
            this.top = imGearRectangle.Top;
            this.bottom = imGearRectangle.Bottom;
            this.halfWidth = (imGearRectangle.Right - imGearRectangle.Left) / 2;
            this.halfHeight = (imGearRectangle.Bottom - imGearRectangle.Top) / 2;
            this.centerX = (imGearRectangle.Right + imGearRectangle.Left) / 2;
            this.centerY = (imGearRectangle.Bottom + imGearRectangle.Top) / 2;
        }

        /// <summary>
        /// Edges count as inside.
        /// </summary>
        public override bool Contains(double x, double y)
        {
            return x >= this.left &&
                x <= this.right && y >= this.top
                && y <= this.bottom;
        }

        /// <summary>
        /// For an outside point, the first branch whose diagonal wedge holds the point returns its
        /// gap, which yields the larger of the two gaps. With left and top at 10, point (7, 5) has
        /// gaps 3 and 5; it fails the left test since 5 exceeds 3, and the top test returns 5.
        /// </summary>
        public override double GetDistance(double x, double y)
        {
            if (this.Contains(x, y)) return 0.0;
            if (x <= left)
            {
                double distance = left - x;
                if (y >= top - distance
                    && y <= bottom + distance) return distance;
            }
            else if (x >= right)
            {
                double distance = x - right;
                if (y >= top - distance
                    && y <= bottom + distance) return distance;
            }
            if (y <= top)
            {
                double distance = top - y;
                if (x >= left - distance && x <= right + distance)
                    return distance;
            }
            else if (y >= bottom)
            {
                double distance = y - bottom;
                if (x >= left - distance && x < right + distance)
                    return distance;
            }
            return 0.0;
        }

    }

    /// <summary>
    /// Rounded rectangle whose corners are quarter circles of cornerRadius; points beyond a corner
    /// arc are measured to that arc.
    /// </summary>
    internal class RoundedRectangleRegion : ShapeRegion
    {
        private double halfWidth, halfHeight, centerX, centerY, aspect, left, top, right, bottom, cornerRadius, cornerRadiusSquared;

        public RoundedRectangleRegion(IImGearShape shape)
        {
            IImGearRoundedRectangle imGearRoundedRectangle = 
                (IImGearRoundedRectangle)shape;
            this.left = imGearRoundedRectangle.LeftTop.X;
            this.right = imGearRoundedRectangle.RightBottom.X;
            this.top = imGearRoundedRectangle.LeftTop.Y;
            this.bottom = imGearRoundedRectangle.RightBottom.Y;
            this.cornerRadius = imGearRoundedRectangle.Radius;
            this.cornerRadiusSquared = this.cornerRadius * this.cornerRadius;
            this.halfWidth = (this.right - this.left) / 2.0;
            this.halfHeight = (this.bottom - this.top) / 2.0;
            this.centerX = (this.right + this.left) / 2.0;
            this.centerY = (this.bottom + this.top) / 2.0;
            this.aspect = this.halfHeight / this.halfWidth;
        }

        /// <summary>
        /// Inside the bounding box, each corner square of side cornerRadius is checked against the
        /// circle centred cornerRadius in from both edges; the rest of the box is inside.
        /// </summary>
        public override bool Contains(double x, double y)
        {
            if (x >= this.left && x <= this.right && 
                y >= this.top && y <= this.bottom)
            {
                if (x < this.left + this.cornerRadius && y < this.top + this.cornerRadius)
                {
                    double topLeftX = x - this.left - this.cornerRadius;
                    double topLeftY = y - this.top - this.cornerRadius;
                    return topLeftX * topLeftX + topLeftY * topLeftY <= this.cornerRadius * this.cornerRadius;
                }
                if (x > this.right - this.cornerRadius && y > this.bottom - this.cornerRadius)
                {
                    double bottomRightX = x - this.right + this.cornerRadius;
                    double bottomRightY = y - this.bottom + this.cornerRadius;
                    return bottomRightX * bottomRightX + bottomRightY * bottomRightY <= this.cornerRadius * this.cornerRadius;
                }
                if (x < this.left + this.cornerRadius && y > this.bottom - this.cornerRadius)
                {
                    double bottomLeftX = x - this.left - this.cornerRadius;
                    double bottomLeftY = y - this.bottom + this.cornerRadius;
                    return bottomLeftX * bottomLeftX + bottomLeftY * bottomLeftY <= this.cornerRadius * this.cornerRadius;
                }
                // Reaching here means the point lies outside the other three corner squares, so
                // only the top-right square still needs the circle test.
                if (x <= this.right - this.cornerRadius || y >= this.top + this.cornerRadius)
                    return true;
                double topRightX = x - this.right + this.cornerRadius;
                double topRightY = y - this.top - this.cornerRadius;
                return topRightX * topRightX + topRightY * topRightY <= this.cornerRadius * this.cornerRadius;
            }
            return false;
        }
        /// <summary>
        /// Corner zones return the distance to the corner's circle centre minus cornerRadius, which
        /// is the distance to the arc; elsewhere the straight edges are measured as in the plain
        /// rectangle.
        /// </summary>
        public override double GetDistance(double x, double y)
        {
            if (this.Contains(x, y)) return 0.0;
            double dx, dy;
            // These zones also cover points beyond the box diagonally. With left and top at 0 and
            // cornerRadius 5, point (0, 0) is 7.07 from centre (5, 5), giving about 2.07.
            if (x < (left + cornerRadius) && y < (top + cornerRadius))
            {
                dx = x - (left + cornerRadius);
                dy = y - (top + cornerRadius);
                return Math.Sqrt(dx * dx + dy * dy) - cornerRadius;
            }
            if (x > (right - cornerRadius) && y > (bottom - cornerRadius))
            {
                dx = x - (right - cornerRadius);
                dy = y - (bottom - cornerRadius);
                return Math.Sqrt(dx * dx + dy * dy) - cornerRadius;
            }
            if (x < (left + cornerRadius) && y > (bottom - cornerRadius))
            {
                dx = x - (left + cornerRadius);
                dy = y - (bottom - cornerRadius);
                return Math.Sqrt(dx * dx + dy * dy) - cornerRadius;
            }
            if (x > (right - cornerRadius) && y < (top + cornerRadius))
            {
                dx = x - (right - cornerRadius);
                dy = y - (top + cornerRadius);
                return Math.Sqrt(dx * dx + dy * dy) - cornerRadius;
            }
            if (x <= left)
            {
                double distance = left - x;
                if (y >= top - distance
                    && y <= bottom + distance) return distance;
            }
            else if (x >= right)
            {
                double distance = x - right;
                if (y >= top - distance
                    && y <= bottom + distance) return distance;
            }
            if (y <= top)
            {
                double distance = top - y;
                if (x >= left - distance && x <= right + distance)
                    return distance;
            }
            else if (y >= bottom)
            {
                double distance = y - bottom;
                if (x >= left - distance && x < right + distance)
                    return distance;
            }
            return 0.0;
        }

    }

    /// <summary>
    /// Variant chosen for blur radii under 2: corners are anti-aliased by estimating pixel
    /// coverage, while straight edges stay hard.
    /// </summary>
    internal class SmoothRoundedRectangleRegion:ShapeRegion
    {
        private double halfWidth, halfHeight, centerX, centerY, aspect, left, top, right, bottom, cornerRadius, cornerRadiusSquared, outerRadius;

        public SmoothRoundedRectangleRegion(IImGearShape shape)
        {
            IImGearRoundedRectangle roundedRectangle=(IImGearRoundedRectangle)shape;
            this.left = roundedRectangle.LeftTop.X;
            this.right = roundedRectangle.RightBottom.X;
            this.top = roundedRectangle.LeftTop.Y;
            this.bottom = roundedRectangle.RightBottom.Y;
            // The containment arc uses Radius minus 1, while coverage is measured against the full
            // Radius, so the one-pixel ring between them gets partial weights.
            this.cornerRadius = roundedRectangle.Radius - 1.0;
            this.outerRadius = this.cornerRadius + 1.0;
            this.cornerRadiusSquared = this.cornerRadius * this.cornerRadius;
            this.halfWidth = (this.right - this.left) / 2.0;
            this.halfHeight = (this.bottom - this.top) / 2.0;
            this.centerX = (this.right + this.left) / 2.0;
            this.centerY = (this.bottom + this.top) / 2.0;
            this.aspect = this.halfHeight / this.halfWidth;
        }
        /// <summary>
        /// Taking absolute values folds every corner into one quadrant around its circle centre;
        /// the unit square from the offset to the offset plus 1 stands for the pixel.
        /// </summary>
        private double EdgeCoverage(double x, double y)
        {
            x = Math.Abs(x);
            y = Math.Abs(y);
            return this.Coverage(x, y, x + 1.0, y + 1.0, 5);
        }

        /// <summary>
        /// Returns the fraction of the square from (x1, y1) to (x2, y2) that lies outside
        /// outerRadius, testing only its two diagonal corners. If they agree, the whole square
        /// takes that value; otherwise it splits into four quarters, each weighted 1/4, down to
        /// depth levels.
        /// </summary>
        private double Coverage(double x1, double y1, double x2, double y2, int depth)
        {
            double first;
            if (Math.Sqrt(x1 * x1 + y1 * y1) < this.outerRadius)
            {
                first = 0.0;
            }
            else
            {
                first = 1.0;
            }
            // At depth 0 only the first corner decides, so five levels resolve down to squares of
            // side 1/32.
            if (depth <= 0)
            {
                return first;
            }
            double second;
            if (Math.Sqrt(x2 * x2 + y2 * y2) < this.outerRadius)
            {
                second = 0.0;
            }
            else
            {
                second = 1.0;
            }
            // Example with outerRadius 5: corner (3, 3) at 4.24 gives 0 and corner (4, 4) at 5.66
            // gives 1, so the square is split.
            if (first == second)
            {
                return first;
            }
            double middleX = (x1 + x2) / 2.0;
            double middleY = (y1 + y2) / 2.0;
            double result = this.Coverage(x1, y1, middleX, middleY, depth - 1) / 4.0 + this.Coverage(middleX, middleY, x2, y2, depth - 1) / 4.0 + this.Coverage(x1, middleY, middleX, y2, depth - 1) / 4.0 + this.Coverage(middleX, y1, x2, middleY, depth - 1) / 4.0;
            return result;
        }

        public override bool Contains(double x, double y)
        {
            if (x >= this.left && x <= this.right && y >= this.top
                && y <= this.bottom)
            {
                if (x < this.left + this.cornerRadius && y < this.top + this.cornerRadius)
                {
                    double topLeftX = x - this.left - this.cornerRadius;
                    double topLeftY = y - this.top - this.cornerRadius;
                    return topLeftX * topLeftX + topLeftY * topLeftY <= this.cornerRadius * this.cornerRadius;
                }
                if (x > this.right - this.cornerRadius && y > this.bottom - this.cornerRadius)
                {
                    double bottomRightX = x - this.right + this.cornerRadius;
                    double bottomRightY = y - this.bottom + this.cornerRadius;
                    return bottomRightX * bottomRightX + bottomRightY * bottomRightY <= this.cornerRadius * this.cornerRadius;
                }
                if (x < this.left + this.cornerRadius && y > this.bottom - this.cornerRadius)
                {
                    double bottomLeftX = x - this.left - this.cornerRadius;
                    double bottomLeftY = y - this.bottom + this.cornerRadius;
                    return bottomLeftX * bottomLeftX + bottomLeftY * bottomLeftY <= this.cornerRadius * this.cornerRadius;
                }
                if (x <= this.right - this.cornerRadius || y >= this.top + this.cornerRadius)
                    return true;
                double topRightX = x - this.right + this.cornerRadius;
                double topRightY = y - this.top - this.cornerRadius;
                return topRightX * topRightX + topRightY * topRightY <= this.cornerRadius * this.cornerRadius;
            }
            return false;
        }

        /// <summary>
        /// Inside gives 0, and a point in a corner zone passes its offset from that corner's circle
        /// centre to EdgeCoverage. Any other outside point gives 1, and no table is used.
        /// </summary>
        public override double GetWeight(double x, double y)
        {
            if (this.Contains(x, y)) return 0.0;
            double dx, dy;
            if (x < left + cornerRadius && y < top + cornerRadius)
            {
                dx = x - left - cornerRadius;
                dy = y - top - cornerRadius;
                return EdgeCoverage(dx, dy);
            }
            if (x > right - cornerRadius && y > bottom - cornerRadius)
            {
                dx = x - right + cornerRadius;
                dy = y - bottom + cornerRadius;
                return EdgeCoverage(dx, dy);
            }
            if (x < left + cornerRadius && y > bottom - cornerRadius)
            {
                dx = x - left - cornerRadius;
                dy = y - bottom + cornerRadius;
                return EdgeCoverage(dx, dy);
            }
            if (x > right - cornerRadius && y < top + cornerRadius)
            {
                dx = x - right + cornerRadius;
                dy = y - top - cornerRadius;
                return EdgeCoverage(dx, dy);
            }
            return 1.0;
        }
    }

    /// <summary>
    /// Axis-aligned ellipse inscribed in the shape's box.
    /// </summary>
    internal class EllipseRegion : ShapeRegion
    {
        private double centerX, centerY, radiusX, radiusY, radiusXSquared, radiusYSquared;

        public EllipseRegion(IImGearShape shape)
        {
            ImGearEllipse ellipse = (ImGearEllipse)shape;
            this.radiusX = (ellipse.RightBottom.X - ellipse.LeftTop.X) / 2;
            this.radiusY = (ellipse.RightBottom.Y - ellipse.LeftTop.Y) / 2;
            this.centerX = (ellipse.RightBottom.X + ellipse.LeftTop.X) / 2;
            this.centerY = (ellipse.RightBottom.Y + ellipse.LeftTop.Y) / 2;
            // A zero radius is replaced by 1, which keeps the divisions in Contains finite for a
            // flat box.
            if (this.radiusX == 0.0)
            {
                this.radiusX = 1.0;
            }
            if (this.radiusY == 0.0)
            {
                this.radiusY = 1.0;
            }
            this.radiusXSquared = this.radiusX * this.radiusX;
            this.radiusYSquared = this.radiusY * this.radiusY;
        }

        public override bool Contains(double x, double y)
        {
            x -= this.centerX;
            y -= this.centerY;
            // Normalized ellipse equation; the boundary counts as inside.
            return x * x / this.radiusXSquared + y * y / this.radiusYSquared <= 1.0;
        }

        /// <summary>
        /// Finds the boundary point along the ray from the centre after scaling x by radiusY over
        /// radiusX, then returns the straight distance to it. For a circle of radius 10 at the
        /// origin, point (20, 0) gives edge (10, 0) and distance 10. The boundary point lies on the
        /// ellipse but need not be the nearest one.
        /// </summary>
        public override double GetDistance(double x, double y)
        {
            if (this.Contains(x, y)) 	return 0.0;
            double dx = (x - this.centerX) * this.radiusY / this.radiusX;
            double dy = y - this.centerY;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (length == 0.0)
            {
                length = 1.0;
            }
            // Scaling the unit direction by each radius puts the point on the ellipse, since its
            // squared normalized terms sum to 1.
            double edgeX = this.radiusX * dx / length;
            double edgeY = this.radiusY * dy / length;
            dx = (x - this.centerX);
            dy = (y - this.centerY);
            return Math.Sqrt((dx - edgeX) * (dx - edgeX) + (dy - edgeY) * (dy - edgeY));
        }
    }

    /// <summary>
    /// Two ellipses side by side in one box, each narrower than the box by Distance; points are
    /// routed to one of them by which side of the box's middle they fall on.
    /// </summary>
    internal class BinocularRegion : ShapeRegion
    {
        private EllipseRegion rightEllipse;

        private EllipseRegion leftEllipse;

        private double middleX;

        public BinocularRegion(IImGearShape shape)
        {
            ImGearBinocular imGearBinocular = (ImGearBinocular)shape;
            ImGearEllipse imGearEllipse = default(ImGearEllipse);
            ImGearEllipse imGearEllipse2 = default(ImGearEllipse);
            imGearEllipse.LeftTop = imGearBinocular.LeftTop;
            // Example: a box from (0, 0) to (100, 40) with Distance 60 gives a left ellipse from x
            // 0 to 40, a right one from 60 to 100, and middleX 50.
            imGearEllipse.RightBottom = new ImGearPoint(imGearBinocular.RightBottom.X - imGearBinocular.Distance, imGearBinocular.RightBottom.Y);
            imGearEllipse2.RightBottom = imGearBinocular.RightBottom;
            imGearEllipse2.LeftTop = new ImGearPoint(imGearBinocular.LeftTop.X + imGearBinocular.Distance, imGearBinocular.LeftTop.Y);
            this.middleX = (imGearBinocular.LeftTop.X + imGearBinocular.RightBottom.X) / 2;
            this.leftEllipse = new EllipseRegion(imGearEllipse);
            this.rightEllipse = new EllipseRegion(imGearEllipse2);
        }


        /// <summary>
        /// This class's own GetWeight defers to the ellipses and does not call this.
        /// </summary>
        public override double GetDistance(double x, double y)
        {
            return 0.0;
        }

        public override bool Contains(double x, double y)
        {
            if (x < this.middleX)
            {
                return this.leftEllipse.Contains(x, y);
            }
            return this.rightEllipse.Contains(x, y);
        }


        public override double GetWeight(double x, double y)
        {
            if (x < this.middleX)
            {
                return this.leftEllipse.GetWeight(x, y);
            }
            return this.rightEllipse.GetWeight(x, y);
        }

        /// <summary>
        /// Passing the table settings to both ellipses keeps them in step when Radius or Power is
        /// changed on this region.
        /// </summary>
        public override void BuildTable(int radius, double power)
        {
            this.rightEllipse.BuildTable(radius, power);
            this.leftEllipse.BuildTable(radius, power);
        }
    }


    /// <summary>
    /// Base for the distance-based regions: it keeps the lookup table that turns a distance into a
    /// weight, plus the settings it was built from.
    /// </summary>
    internal class ShapeRegion : ShapeMask
    {
        /// <summary>
        /// table[i] holds the weight for a distance truncated to i; null means a hard mask.
        /// </summary>
        private double[] table;
        /// <summary>
        /// Размер масива
        /// </summary>
        private int tableSize;
        /// <summary>
        /// радус размытия
        /// </summary>
        private int radius;
        /// <summary>
        /// Показатель степени p в выражении d^p
        /// </summary>
        private double power;
        /// <summary>
        /// интерфейс нарисованной фигуры
        /// </summary>
        private IImGearShape shape;

        public ShapeRegion() { }

        public IImGearShape Shape
        {
            get
            {
                return this.shape;
            }
        }
        /// <summary>
        /// Радиус размытия.
        /// </summary>
        public int Radius
        {
            get
            {
                return this.radius;
            }
            // Each change rebuilds the table with the current power.
            set
            {
                this.radius = value;
                this.BuildTable(this.radius, this.power);
            }
        }

        /// <summary>
        /// Показатель степени p в выражении d^p
        /// </summary>
        public double Power
        {
            get
            {
                return this.power;
            }
            // Each change rebuilds the table with the current radius.
            set
            {
                this.power = value;
                this.BuildTable(this.radius, this.power);
            }
        }

        /// <summary>
        /// расчет точки внутри фигуры
        /// </summary>
        public override bool Contains(double x, double y)
        {
            return false;
        }

        /// <summary>
        /// Subclasses return the distance from an outside point to the border, and 0 inside.
        /// </summary>
        public virtual double GetDistance(double x, double y)
        {
            return 0.0;
        }
        /// <summary>
        /// вычисление веса точки по расстоянию d до границы фигуры
        /// </summary>
        public override double GetWeight(double x, double y)
        {
            double distance = GetDistance(x, y); //расчет растояния d от точки до границы фигуры

            // Without a table the mask is hard: 0 inside, 1 outside.
            if (this.table == null)
            {
                if (Contains(x, y))
                    return 0.0;
                return 1.0;
            }

            if (distance < 0.0)
            {
                distance = 0.0;
            }
            // Distances past the table's end weigh 1; others are truncated to an index, so 3.9
            // reads table[3].
            if (distance >= (double)this.tableSize)
            {
                return 1.0;
            }
            return this.table[(int)distance];
        }

        /// <summary>
        /// Builds weights (i / radius) to the power p for distances 0 up to radius plus 9. With
        /// radius 4 and power 2, table[2] is 0.25, table[4] is 1 and table[6] is 2.25, which the
        /// blenders clamp back to 1.
        /// </summary>
        public virtual void BuildTable(int radius, double power)
        {
            // A radius of 0 drops any earlier table, so the weight becomes a hard mask.
            if (radius == 0)
            {
                this.table = null;
                return;
            }
            this.tableSize = radius + 10;
            this.table = new double[this.tableSize];
            double num = 1.0 / Math.Pow(radius, power);
            int i = 0;
            while (i < this.tableSize)
            {
                this.table[i] = Math.Pow(i, power)
                    * num;
                i++;
            }
        }

        /// <summary>
        /// Later type checks replace earlier matches, and a shape of no listed type gives null.
        /// </summary>
        public static ShapeRegion Create(IImGearShape shape, int radius, double power)
        {
            ShapeRegion region = null;
            if (shape is ImGearEllipse)
            {
                region = new EllipseRegion(shape);
            }
            if (shape is ImGearRectangle)
            {
                region = new RectangleRegion(shape);
            }
            if (shape is IImGearRoundedRectangle)
            {
                // Small blur radii use the smooth variant, whose own GetWeight ignores the table.
                if (radius < 2)
                {
                    region = new SmoothRoundedRectangleRegion(shape);
                }
                else
                {
                    region = new RoundedRectangleRegion(shape);
                }
            }
            if (shape is IImGearBinocular)
            {
                region = new BinocularRegion(shape);
            }
            if (region != null)
            {
                // The table is built before the fields are set, and the fields are written
                // directly rather than through Radius and Power, so the table is built just once.
                region.BuildTable(radius, power);
                region.radius = radius;
                region.power = power;
                region.shape = shape;
            }
            return region;
        }
    }
}
