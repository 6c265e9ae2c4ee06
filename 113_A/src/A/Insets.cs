/*
 * Holds four edge offsets that start at zero and are either read from DrawingML text body or table
 * cell attributes or added to from other inset sources. The BodyProperties and TableCellProperties
 * overloads of Apply overwrite only the sides whose attribute is present. E and Apply(Insets) add
 * to all four sides, so an overwriting Apply called after an addition discards the added amount on
 * the sides it sets.
 */
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    internal class Insets
    {
        private double left;
        private double top;
        private double right;
        private double bottom;
        public Insets()
        {
        }
        public double Left
        {
            get
            {
                return this.left;
            }

            set
            {
                this.left = value;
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
        public void Apply(BodyProperties bodyProperties)
        {
            // DrawingML stores these insets in EMU. Each present value is cast to int and passed
            // through TSC.EmuToDIPs, while an absent attribute keeps the current side, which is
            // zero on a fresh instance.
            if (bodyProperties.LeftInset != null) { Left = TSC.EmuToDIPs((int)bodyProperties.LeftInset); }
            if (bodyProperties.TopInset != null) { Top = TSC.EmuToDIPs((int)bodyProperties.TopInset); }
            if (bodyProperties.RightInset != null) { Right = TSC.EmuToDIPs((int)bodyProperties.RightInset); }
            if (bodyProperties.BottomInset != null) { Bottom = TSC.EmuToDIPs((int)bodyProperties.BottomInset); }
        }
        public void Apply(TableCellProperties cellProperties)
        {
            // Same pattern for the cell margins marL, marT, marR and marB, also in EMU, so a cell
            // with only LeftMargin set changes only Left.
            if (cellProperties.LeftMargin != null) { Left = TSC.EmuToDIPs((int)cellProperties.LeftMargin); }
            if (cellProperties.TopMargin != null) { Top = TSC.EmuToDIPs((int)cellProperties.TopMargin); }
            if (cellProperties.RightMargin != null) { Right = TSC.EmuToDIPs((int)cellProperties.RightMargin); }
            if (cellProperties.BottomMargin != null) { Bottom = TSC.EmuToDIPs((int)cellProperties.BottomMargin); }
        }
        /// <summary>
        /// Adds another set of insets side by side; a null argument leaves these values unchanged.
        /// </summary>
        /// <summary>
        /// Adds a shape geometry's text rectangle insets (KSC's text body); null adds nothing.
        /// </summary>
        public void E(SKD other)
        {
            // Adds side by side: Left 5 plus other.Left 2 gives 7, and negative values in other
            // shrink the inset.
            if (other == null) { return; }
            Left += other.Left;
            Top += other.Top;
            Right += other.Right;
            Bottom += other.Bottom;
        }
        public void Apply(Insets other)
        {
            // Adds the same way as E. Passing this same instance doubles each side.
            if (other == null) { return; }
            Left += other.Left;
            Top += other.Top;
            Right += other.Right;
            Bottom += other.Bottom;
        }
    }
}
