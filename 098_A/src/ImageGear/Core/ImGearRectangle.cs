using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A rectangle of pixels. Right and Bottom are the last column and row inside it.
    /// </summary>
    public interface IImGearRectangle
    {
        int Left { get; set; }

        int Top { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        int Right { get; set; }

        int Bottom { get; set; }

        bool IsEmpty();

        bool IsWellFormed();

        /// <summary>Moves the rectangle by (dx, dy).</summary>
        void Offset(int dx, int dy);

        /// <summary>Takes the edges of other.</summary>
        void CopyFrom(IImGearRectangle other);

        /// <summary>Whether the point lies inside the rectangle.</summary>
        bool Contains(IImGearPoint point);
    }

    /// <summary>
    /// Kept as its edges, so setting Left or Top moves one edge and changes the size, while
    /// setting Width or Height moves Right or Bottom.
    /// </summary>
    [Serializable]
    public class ImGearRectangle : IImGearRectangle, IImGearShape, ICloneable
    {
        private int left;
        private int top;
        private int right = -1;
        private int bottom = -1;

        public ImGearRectangle()
        {
        }

        /// <summary>The rectangle of the given size at the origin.</summary>
        public ImGearRectangle(int width, int height)
            : this(0, 0, width, height)
        {
        }

        public ImGearRectangle(int left, int top, int width, int height)
        {
            this.left = left;
            this.top = top;
            this.right = left + width - 1;
            this.bottom = top + height - 1;
        }

        /// <summary>The rectangle with the two points as opposite corners.</summary>
        public ImGearRectangle(IImGearPoint first, IImGearPoint second)
        {
            left = Math.Min(first.X, second.X);
            top = Math.Min(first.Y, second.Y);
            right = Math.Max(first.X, second.X);
            bottom = Math.Max(first.Y, second.Y);
        }

        public ImGearRectangle(IImGearRectangle rectangle)
            : this(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height)
        {
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Top
        {
            get { return top; }
            set { top = value; }
        }

        public int Right
        {
            get { return right; }
            set { right = value; }
        }

        public int Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        public int Width
        {
            get { return right - left + 1; }
            set { right = left + value - 1; }
        }

        public int Height
        {
            get { return bottom - top + 1; }
            set { bottom = top + value - 1; }
        }

        /// <summary>A new empty rectangle.</summary>
        public static ImGearRectangle B
        {
            get { return new ImGearRectangle(); }
        }

        /// <summary>A new empty rectangle (see B).</summary>
        public static ImGearRectangle Empty
        {
            get { return B; }
        }

        public bool Contains(IImGearPoint point)
        {
            return point.X >= left && point.X <= right && point.Y >= top && point.Y <= bottom;
        }

        /// <summary>Grows the rectangle to take in point; an empty rectangle becomes the point.</summary>
        public void Join(IImGearPoint point)
        {
            if (IsEmpty())
            {
                left = right = point.X;
                top = bottom = point.Y;
                return;
            }
            left = Math.Min(left, point.X);
            top = Math.Min(top, point.Y);
            right = Math.Max(right, point.X);
            bottom = Math.Max(bottom, point.Y);
        }

        public void Offset(int dx, int dy)
        {
            Left += dx;
            Right += dx;
            Top += dy;
            Bottom += dy;
        }

        public bool IsEmpty()
        {
            return right < left || bottom < top;
        }

        /// <summary>True when the rectangle lies at non-negative coordinates.</summary>
        public bool IsWellFormed()
        {
            return left >= 0 && top >= 0 && !IsEmpty();
        }

        public void CopyFrom(IImGearRectangle other)
        {
            left = other.Left;
            top = other.Top;
            right = other.Right;
            bottom = other.Bottom;
        }

        /// <summary>True when the rectangle and other share a pixel.</summary>
        public bool IntersectsWith(IImGearRectangle other)
        {
            return left <= other.Right && other.Left <= right && top <= other.Bottom && other.Top <= bottom;
        }

        /// <summary>Cuts this rectangle down to the part that lies inside other; whether any is left.</summary>
        public bool Intersect(IImGearRectangle other)
        {
            left = Math.Max(left, other.Left);
            top = Math.Max(top, other.Top);
            right = Math.Min(right, other.Right);
            bottom = Math.Min(bottom, other.Bottom);
            return !IsEmpty();
        }

        public object Clone()
        {
            return new ImGearRectangle(left, top, Width, Height);
        }
    }
}
