namespace A
{
    /// <summary>
    /// The box of an SVG element: BoundingBox under the names its callers use (F, G = X, Y and
    /// H, I = Width, Height).
    /// </summary>
    internal class OTD : BoundingBox
    {
        public OTD(double x, double y, double width, double height)
            : base(x, y, width, height)
        {
        }

        public double Left
        {
            get { return X; }
            set { X = value; }
        }

        public double Top
        {
            get { return Y; }
            set { Y = value; }
        }

        public double F
        {
            get { return X; }
            set { X = value; }
        }

        public double G
        {
            get { return Y; }
            set { Y = value; }
        }

        public double H
        {
            get { return Width; }
            set { Width = value; }
        }

        public double I
        {
            get { return Height; }
            set { Height = value; }
        }

        /// <summary>
        /// A copy of the box.
        /// </summary>
        public OTD O()
        {
            return new OTD(X, Y, Width, Height);
        }
    }
}
