/*
 * Lays out a spreadsheet title region for one section. AG creates the markup element and copies
 * the parent region's bounding box. It then builds content with a top-aligned style taken from the
 * sheet two levels up and names that content after the lowercased section. UD widens the content
 * box so it covers every inline text box.
 */
using System;
using System.Windows;
using DocumentFormat.OpenXml.Spreadsheet;

namespace A
{
    // Represents the rectangular region on the spreadsheet that holds information about presentation title.
    internal class YGD : LRC
    {
        // Title boxes of one section get the same name
        const string TitleNamePrefix = "hrd_";
        /// <inheritdoc />
        internal YGD(JSD element) : base(element) { }

        // Content bounding box
        public override OTD UD
        {
            get
            {
                // With no content, no inlines or no style, the base bounds are used unchanged.
                if (Content == null || Content.Inlines.Count == 0 || Style == null)
                    return base.UD;

                double left = Content.BoundingBox.F;
                double top = Content.BoundingBox.G;
                double right = left + Content.BoundingBox.H;
                double bottom = top + Content.BoundingBox.I;

                foreach (RPC layoutElement in Content.Inlines)
                {
                    // The loop expects every inline to be an OZC, because it reads the box of the
                    // cast result directly.
                    OZC text = layoutElement as OZC;
                    if (text.BoundingBox.F < left)
                        left = text.BoundingBox.F;

                    if (text.BoundingBox.G < top)
                        top = text.BoundingBox.G;

                    if (text.BoundingBox.F + text.BoundingBox.H > right)
                        right = text.BoundingBox.F + text.BoundingBox.H;

                    if (text.BoundingBox.G + text.BoundingBox.I > bottom)
                        bottom = text.BoundingBox.G + text.BoundingBox.I;
                }

                // For example, a content box (10, 20, 100, 30) with one inline at (5, 25, 120, 10)
                // gives left 5, top 20, right 125 and bottom 50, so the result is (5, 20, 120,
                // 30).
                return new OTD(left, top, right - left, bottom - top);
            }
        }

        public static YGD AG(EXC parentRegion, JSD ownerElement, ImageGear.Formats.Office.Spreadsheets.IGTitleSection section)
        {
            // Create markup node for the new element.
            OIE document = ownerElement.SP;
            YGD title = new YGD(document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);

            title.Parent = parentRegion;
            title.Section = section;
            // The title starts out covering the whole bounding box of the parent region.
            title.BoundingBox.F = parentRegion.BoundingBox.F;
            title.BoundingBox.G = parentRegion.BoundingBox.G;
            title.BoundingBox.H = parentRegion.BoundingBox.H;
            title.BoundingBox.I = parentRegion.BoundingBox.I;

            // Section must already be set here, because the naming step below reads it, and
            // parentRegion.Parent.Parent has to be the sheet.
            title.Content = GWC.IG(title.BindingElement, YGD.CreateTitleStyle(title, parentRegion.Parent.Parent));

            // For example, a section whose ToString gives "Header" is named "hrd_header".
            title.Content.XE = TitleNamePrefix + title.Section.ToString().ToLower();

            return title;
        }

        static LPC CreateTitleStyle(YGD title, ExcelCore sheet)
        {
            LPC style = LRC.EG(title, sheet);
            // The vertical alignment is forced to Top after the shared region style is built.
            style.W(GWC.PC, VerticalAlignmentValues.Top);
            return style;
        }
    }
}
