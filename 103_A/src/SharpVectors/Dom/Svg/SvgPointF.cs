using System;

namespace SharpVectors.Dom.Svg
{
    /// <summary>
    /// An ordered pair of floating-point x and y coordinates.
    /// </summary>
    [Serializable]
    internal struct SvgPointF
    {
        private float _x;
        private float _y;

        /// <summary>
        /// The path segments compute in double; the pair is kept in float, like SvgSizeF.
        /// </summary>
        public SvgPointF(double x, double y)
        {
            this._x = (float)x;
            this._y = (float)y;
        }

        public float X
        {
            get { return _x; }
            set { _x = value; }
        }

        public float Y
        {
            get { return _y; }
            set { _y = value; }
        }
    }
}
