namespace A
{
    /// <summary>
    /// The settings of a page document (OIE): the page height K and width L in pixels, its margins M
    /// (null when the page has none), the box O
    /// inside the margins that content is laid out in, and the position N where the next paragraph
    /// goes, which starts at the top left of O.
    /// </summary>
    internal abstract class GIE
    {
        private readonly double width;
        private readonly double height;
        private NDE margins;

        /// <summary>
        /// The layout position.
        /// </summary>
        public System.Windows.Point N;

        protected GIE(double width, double height)
        {
            this.width = width;
            this.height = height;
            M = null;
        }

        public double K
        {
            get { return height; }
        }

        public double L
        {
            get { return width; }
        }

        public NDE M
        {
            get { return margins; }
            set
            {
                margins = value;
                double left = value != null ? value.Left : 0;
                double top = value != null ? value.Top : 0;
                double right = value != null ? value.Right : 0;
                double bottom = value != null ? value.Bottom : 0;
                O = new OTD(left, top, width - left - right, height - top - bottom);
                N = new System.Windows.Point(left, top);
            }
        }

        public OTD O { get; private set; }
    }
}
