/*
 * A mutable float width-and-height pair with component-wise addition and subtraction, value
 * equality, and an explicit conversion to SvgPointF. Because it is a struct, setting Width or
 * Height on a copy leaves the original unchanged.
 */
using System;
using System.Globalization;

namespace SharpVectors.Dom.Svg
{
    /// <summary>
    /// Stores an ordered pair of floating-point numbers, typically a width and
    /// height.
    /// </summary>
    [Serializable]
    internal struct SvgSizeF : IEquatable<SvgSizeF>
    {
        #region Private Fields

        private float _width;
        private float _height;

        #endregion

        //=======================================================
        #region Constructors

        public SvgSizeF(float width, float height)
        {
            this._width  = width;
            this._height = height;
        }

        public SvgSizeF(SvgSizeF size)
        {
            this._width  = size._width;
            this._height = size._height;
        }

        public SvgSizeF(SvgPointF point)
        {
            // X becomes the width and Y the height, the reverse of the explicit conversion to
            // SvgPointF, so a round trip keeps both values.
            this._width  = point.X;
            this._height = point.Y;
        }

        #endregion

        //=======================================================
        #region Stock Data Members

        public static readonly SvgSizeF Empty;

        #endregion
        //=======================================================
        #region Stock Operator Implementations

        public static SvgSizeF operator + (SvgSizeF left, SvgSizeF right)
        {
            return Add(left, right);
        }
        
        public static SvgSizeF operator - (SvgSizeF left, SvgSizeF right)
        {
            return Subtract(left, right);
        }
        
        public static bool operator == (SvgSizeF left, SvgSizeF right)
        {
            // This uses float ==, so a size holding NaN is never equal to itself here. Equals uses
            // float.Equals instead, which treats NaN as equal to NaN.
            return left.Width == right.Width && left.Height == right.Height;
        }
        
        public static bool operator != (SvgSizeF left, SvgSizeF right)
        {
            return !(left == right);
        }
        
        public static explicit operator SvgPointF(SvgSizeF size)
        {
            return new SvgPointF(size.Width, size.Height);
        }
        #endregion
        //=======================================================
        #region Accessors / Modifiers

        public bool IsEmpty
        {
            // True only when both parts are exactly 0, as in the default value Empty; a size of
            // (0, 5) is not empty.
            get { return _width == 0 && _height == 0; }
        }

        public float Width
        {
            get { return this._width;  }
            set { this._width = value; }
        }

        public float Height
        {
            get { return this._height; }
            set { this._height = value; }
        }

        #endregion
        //=======================================================
        #region Overridden Methods

        public override bool Equals(object obj)
        {
            return (obj is SvgSizeF && Equals((SvgSizeF) obj));
        }

        public bool Equals(SvgSizeF other)
        {
            return other.Width.Equals(this._width) && other.Height.Equals(this._height);
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes makes (1, 2) and (2, 1) hash alike, and any size whose width
            // equals its height hashes to 0.
            return this._width.GetHashCode() ^ this._height.GetHashCode();
        }

        public override string ToString()
        {
            // Both numbers are formatted with the current culture, so 1.5 may appear as 1,5
            // depending on the thread's culture.
            return global::A.YOE.B(6446) +
                Width.ToString(CultureInfo.CurrentCulture) + 
                global::A.YOE.B(6461) +
                Height.ToString(CultureInfo.CurrentCulture) + global::A.YOE.B(1989);
        }

        #endregion
        //=======================================================
        #region Public Static Functions

        public static SvgSizeF Add(SvgSizeF left, SvgSizeF right)
        {
            return new SvgSizeF(left.Width + right.Width, left.Height + right.Height);
        }

        public static SvgSizeF Subtract(SvgSizeF left, SvgSizeF right)
        {
            // Subtraction is component-wise with no clamping, so results can be negative: (3, 4)
            // minus (5, 1) gives (-2, 3).
            return new SvgSizeF(left.Width - right.Width, left.Height - right.Height);
        }

        #endregion
    }
}
