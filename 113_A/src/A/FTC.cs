/*
 * Holds four side offsets for text insets or cell margins and fills them from DrawingML. One E
 * overload reads a shape's body insets, another reads a table cell's margins, and a third adds
 * another instance's sides onto this one. Callers can therefore load one source and then
 * accumulate a second onto it.
 */
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml;
using System.Windows.Media;
using Drawing = DocumentFormat.OpenXml.Drawing;
namespace A {
    internal class FTC
    {
        private double left;
        private double top;
        private double right;
        private double bottom;
        public FTC()
        {
        }
        public double Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }
        public double Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }
        public double Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }
        public double Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }
        /// <summary>
        /// Only insets present in the XML overwrite a side. Absent ones keep whatever the side held
        /// before. The raw DrawingML values are in EMUs and pass through PYC.C before being stored.
        /// </summary>
        public void E(Drawing.BodyProperties properties)
        {
            if (properties.LeftInset != null) {
                Left = PYC.C((int)properties.LeftInset);
            }
            if (properties.TopInset != null) {
                Top = PYC.C((int)properties.TopInset);
            }
            if (properties.RightInset != null) {
                Right = PYC.C((int)properties.RightInset);
            }
            if (properties.BottomInset != null) {
                Bottom = PYC.C((int)properties.BottomInset);
            }
        }
        /// <summary>
        /// Follows the same rule as the body-inset overload. Each side is converted through PYC.C
        /// and replaced only when its margin attribute is present.
        /// </summary>
        public void E(Drawing.TableCellProperties properties)
        {
            if (properties.LeftMargin != null) {
                Left = PYC.C((int)properties.LeftMargin);
            }
            if (properties.TopMargin != null) {
                Top = PYC.C((int)properties.TopMargin);
            }
            if (properties.RightMargin != null) {
                Right = PYC.C((int)properties.RightMargin);
            }
            if (properties.BottomMargin != null) {
                Bottom = PYC.C((int)properties.BottomMargin);
            }
        }
        /// <summary>
        /// Adds side by side rather than replacing, so Left 5 plus other.Left 2 gives 7. A null
        /// argument leaves all four sides unchanged.
        /// </summary>
        public void E(FTC other)
        {
            if (other == null) {
                return;
            }
            Left += other.Left;
            Top += other.Top;
            Right += other.Right;
            Bottom += other.Bottom;
        }
    }
}
