using System;

namespace ImageGear.Core
{
    public interface IImGearPoint
    {
        int X { get; set; }

        int Y { get; set; }
    }

    /// <summary>A point of pixel coordinates; a value, like the points of GDI+.</summary>
    [Serializable]
    public struct ImGearPoint : IImGearPoint
    {
        private int x;
        private int y;

        public ImGearPoint()
        {
        }

        public ImGearPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public ImGearPoint(IImGearPoint point)
            : this(point.X, point.Y)
        {
        }

        /// <summary>The vector from start to end.</summary>
        public ImGearPoint(IImGearPoint end, IImGearPoint start)
        {
            x = end.X - start.X;
            y = end.Y - start.Y;
        }

        /// <summary>The length of the point seen as a vector from (0, 0).</summary>
        public double Length
        {
            get { return Math.Sqrt((double)x * x + (double)y * y); }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>Moves the point by (dx, dy).</summary>
        public void Offset(int dx, int dy)
        {
            x += dx;
            y += dy;
        }
    }

    /// <summary>A width cX and a height cY.</summary>
    [Serializable]
    public class ImGearSize : IImGearSize
    {
        public ImGearSize()
        {
        }

        public ImGearSize(int cX, int cY)
        {
            this.cX = cX;
            this.cY = cY;
        }

        public int cX { get; set; }

        public int cY { get; set; }
    }
}

namespace ImageGear.Core
{
    public interface IImGearDoublePoint
    {
        double X { get; set; }

        double Y { get; set; }
    }

    [Serializable]
    public class ImGearDoublePoint : IImGearDoublePoint
    {
        public ImGearDoublePoint()
        {
        }

        /// <summary>The vector from start to end.</summary>
        public ImGearDoublePoint(IImGearDoublePoint end, IImGearDoublePoint start)
            : this(end.X - start.X, end.Y - start.Y)
        {
        }

        /// <summary>The length of the point seen as a vector from (0, 0).</summary>
        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y); }
        }

        public ImGearDoublePoint(IImGearDoublePoint point)
            : this(point.X, point.Y)
        {
        }

        public ImGearDoublePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
