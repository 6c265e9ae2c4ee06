namespace A
{
    /// <summary>
    /// The wrapping of a floating element (FQC.Wrapping), written from its callers: its style and
    /// the distances the text keeps from each side.
    /// </summary>
    internal class YZC
    {
        public YZC(XZC style, double left, double top, double right, double bottom)
        {
            Style = style;
            Margin = new Distances(left, top, right, bottom);
        }

        public XZC Style { get; set; }

        public Distances Margin { get; private set; }

        /// <summary>
        /// Whether the text flows along the element's sides, so that lines beside it are shortened.
        /// </summary>
        public bool C
        {
            get { return Style == XZC.B; }
        }

        /// <summary>
        /// The distances around the element.
        /// </summary>
        internal class Distances
        {
            public Distances(double left, double top, double right, double bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public double Left { get; set; }

            public double Top { get; set; }

            public double Right { get; set; }

            public double Bottom { get; set; }

            /// <summary>
            /// Widens the box by the distances: a box at (10, 10) of 20 by 20 with distances of 5
            /// all round becomes (5, 5) of 30 by 30.
            /// </summary>
            public void E(RZC bounds)
            {
                bounds.X -= Left;
                bounds.Y -= Top;
                bounds.Width += Left + Right;
                bounds.Height += Top + Bottom;
            }
        }
    }
}
