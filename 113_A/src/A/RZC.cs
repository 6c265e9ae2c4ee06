using System;
using System.Globalization;
using System.Windows;
namespace A {
    /// <summary>
    /// Class that represents a rectangle.
    /// </summary>
    internal class RZC: ICloneable {
        #region constructors
        /// <summary>
        /// Constructor of <see cref="RZC"/>.
        /// </summary>
        public RZC(): this(0, 0, 0, 0) { }
        /// <summary>
        /// Constructor of <see cref="RZC"/>.
        /// </summary>
        /// <param name="x">Left edge position.</param>
        /// <param name="y">Top edge position.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public RZC(double x, double y, double width, double height) {
            // The constructor takes any values. Negative width or height is stored as given.
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
        #endregion constructors

        #region properties
        double x;
        /// <summary>
        /// Specifies the position of the left edge of the rectangle,
        /// measured in logical units.
        /// </summary>
        public double X {//>>
            get { return x; }
            set { x = value; }
        }//>> end-of X

        double y;
        /// <summary>
        /// Specifies the position of the top edge of the rectangle,
        /// measured in logical units.
        /// </summary>
        public double Y {//>>
            get { return y; }
            set { y = value; }
        }//>> end-of Y

        double width;
        /// <summary>
        /// Specifies the width of the rectangle, measured in logical units.
        /// </summary>
        public double Width {//>>
            get { return width; }
            set { width = value; }
        }//>> end-of Width

        double height;
        /// <summary>
        /// Specifies the height of the rectangle, measured in logical units.
        /// </summary>
        public double Height {//>>
            get { return height; }
            set { height = value; }
        }//>> end-of Height

        /// <summary>
        /// Gets the position of the right edge, measured in logical units.
        /// </summary>
        public double G {//>>
            // The right edge is derived on every read, e.g. X = 10 and Width = 5 give 15.
            get { return X + Width; }
        }//>> end-of Right

        /// <summary>
        /// Gets the position of the bottom edge, measured in logical units.
        /// </summary>
        public double H {//>>
            // The bottom edge is derived on every read, so later changes to Y or Height show up at
            // once.
            get { return Y + Height; }
        }//>> end-of Bottom

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> if this instance is empty; otherwise, <see langword="false"/>.
        /// </value>
        public bool I {//>>
            // Empty only when both Width and Height are exactly zero. Width 0 with Height 5 is not
            // empty, and neither is a negative size.
            get {
                if (Width == 0) {
                    return Height == 0;
                } else {
                    return false;
                }
            }
        }//>> end-of IsEmpty

        #endregion properties

        #region methods
        /// <summary>
        /// Sets the fields of <see cref="RZC"/> instance.
        /// </summary>
        /// <param name="x">Left edge position.</param>
        /// <param name="y">Top edge position.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public void J(double x, double y, double width, double height) {//>>
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }//>> end-of SetRect

        /// <summary>
        /// Sets the fields of <see cref="RZC"/> instance.
        /// </summary>
        /// <param name="rect"><see cref="Rect"/> instance to copy the data from.</param>
        public void K(Rect rect) {//>>
            X = rect.X;
            Y = rect.Y;
            Width = rect.Width;
            Height = rect.Height;
        }//>> end-of SetRect

        /// <summary>
        /// Offsets the rectangle by a specified amount. The work is performed in place.
        /// </summary>
        /// <param name="dX">Amount to offset along the x-axis.</param>
        /// <param name="dY">Amount to offset along the y-axis.</param>
        public void L(double dX, double dY) {//>>
            // Only the position moves. Width and Height keep their values.
            X = X + dX;
            Y += dY;
        }//>> end-of OffsetRect

        /// <summary>
        /// Changes the boundaries of this rectangle to include the boundaries of
        /// specified rectangle. The work is performed in place.
        /// </summary>
        /// <param name="other">The rectangle to union with.</param>
        public void M(RZC other) {//>>
            // The other rectangle is only read, never changed.
            double right = Math.Max(G, other.G),
                   bottom = Math.Max(H, other.H);
            X = Math.Min(X, other.X);
            Y = Math.Min(Y, other.Y);
            Width = right - X;
            Height = bottom - Y;
        }//>> end-of UnionRect

        /// <summary>
        /// Determines whether this rectangle intersects another specified rectangle.
        /// </summary>
        /// <param name="other">The rectangle to test.</param>
        /// <returns><see langword="true"/> if the two rectangles intersect;
        ///   otherwise, <see langword="false"/>.</returns>
        public bool N(RZC other) {
            // Strict comparisons: rectangles that only touch along an edge do not intersect. For
            // example, X 0..10 and X 10..20 give false.
            if (other.X < G && X < other.G &&
                other.Y < H && Y < other.H) {
                return true;
            } else {
                return false;
            }
        }//>> end-of IsIntersectingWith

        /// <summary>
        /// Changes this rectangle to the portion where it intersects
        /// with specified rectangle. The work is performed in place.
        /// </summary>
        /// <param name="other">The rectangle to intersect with.</param>
        /// <returns><see langword="true"/> if the two rectangles intersect;
        ///   otherwise, <see langword="false"/>.</returns>
        public bool O(RZC other) {//>>
            // Each bound is taken from the pair before this instance changes, so every value comes
            // from the original rectangles.
            double left = Math.Max(X, other.X),
                   right = Math.Min(G, other.G),
                   top = Math.Max(Y, other.Y),
                   bottom = Math.Min(H, other.H);

            // Here >= is used, unlike N, so touching rectangles return true and leave a zero-width
            // or zero-height result. On false, this instance is left unchanged.
            if (right >= left && bottom >= top) {
                X = left;
                Y = top;
                Width = right - left;
                Height = bottom - top;
                return true;
            } else {
                return false;
            }
        }//>> end-of IntersectWithRect

        /// <summary>
        /// Returns a per-element string representation of this structure.
        /// </summary>
        /// <returns>
        /// Returns a string representation of this structure.
        /// </returns>
        public override string ToString() {//>>
            CultureInfo culture = CultureInfo.InvariantCulture;
            // Doubled braces produce literal braces, e.g. "{1 2 3 4}". The invariant culture keeps
            // '.' as the decimal separator whatever the thread culture.
            string template = "{{{0} {1} {2} {3}}}";
            return string.Format(culture, template, X, Y, Width, Height);
        }//>> end-of ToString
        #endregion methods

        #region implicit ICloneable members
        /// <summary>
        /// The interface call returns the same independent copy as P.
        /// </summary>
        object ICloneable.Clone() {
            return P();
        }
        #endregion implicit ICloneable members

        #region explicit methods
        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        public RZC P() {//>>
            // The copy is a new instance, so later changes to either rectangle do not affect the
            // other.
            return new RZC(X, Y, Width, Height);
        }//>> end-of Clone
        #endregion explicit methods
    }//>> end-of class Rect
}
