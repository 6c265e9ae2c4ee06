/*
 * Holds five optional layout measurements: minimum and maximum width, and first, last and maximum
 * line height. Each is null until a caller sets it, and the class only stores values without
 * computing or checking them.
 */
namespace A
{
    internal class GridLayoutShape
    {
        private double? minWidth; 
        private double? maxWidth;
        private double? firstLineHeight; 
        private double? lastLineHeight;
        private double? maxLineHeight;

        /// <summary>
        /// Null here means the measurement is unknown or unset, not zero.
        /// </summary>
        public GridLayoutShape()
        {
            MinWidth = null;
            MaxWidth = null;
            FirstLineHeight = null;
            LastLineHeight = null;
            MaxLineHeight = null;
        }

        public double? MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        public double? MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        public double? FirstLineHeight
        {
            get { return firstLineHeight; }
            set { firstLineHeight = value; }
        }

        public double? LastLineHeight
        {
            get { return lastLineHeight; }
            set { lastLineHeight = value; }
        }

        public double? MaxLineHeight
        {
            get { return maxLineHeight; }
            set { maxLineHeight = value; }
        }
    }
}
