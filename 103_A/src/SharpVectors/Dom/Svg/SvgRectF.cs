using System;

namespace SharpVectors.Dom.Svg
{
    /// <summary>
    /// A rectangle of floating-point location and size; A is the empty rectangle.
    /// </summary>
    [Serializable]
    internal struct SvgRectF
    {
        public static readonly SvgRectF A = new SvgRectF();

        private double _x;
        private double _y;
        private double _width;
        private double _height;

        public SvgRectF(double x, double y, double width, double height)
        {
            this._x = x;
            this._y = y;
            this._width = width;
            this._height = height;
        }

        public double X
        {
            get { return _x; }
        }

        public double Y
        {
            get { return _y; }
        }

        public double Width
        {
            get { return _width; }
        }

        public double Height
        {
            get { return _height; }
        }
    }
}
