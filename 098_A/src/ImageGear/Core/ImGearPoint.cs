using System;

namespace ImageGear.Core
{
    public interface IImGearPoint
    {
        int X { get; set; }

        int Y { get; set; }
    }

    [Serializable]
    public class ImGearPoint : IImGearPoint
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
    public class ImGearSize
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

        public ImGearDoublePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
