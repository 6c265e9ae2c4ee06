/*
 * Builds the footer section of a rendered worksheet page and copies it into other documents. IG
 * asks the sheet title for the footer text of the page's number and returns null when there is
 * none. Otherwise it creates an element in the page's SVG document, inserts it after page.L, sets
 * its bounding box from the margins and the page area, and then passes the text to QE. XD copies a
 * footer into another document, and VE passes the section, element and title section on to MRC.AG.
 */
using System.Windows;

namespace A
{
    /// <summary>
    /// The footer.
    /// </summary>
    internal class RID : DXC
    {
        const string TagName = "ftr";

        private RID(JSD element) : base(element)
        {
        }

        public static RID IG(MZC page, GXC sheet)
        {
            DocumentFormat.OpenXml.Spreadsheet.XstringType footerText = sheet.Title.N(page.PageNumber);
            if (null == footerText) return null;

            // The element's namespace and name are the same ones XD uses, so a copy is the same
            // kind of element as the original.
            JSD element = page.SvgDocument.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
            RID footer = new RID(element);
            footer.XE = WLD.B(29414);

            page.SvgDocument.SN.InsertAfter(footer.BindingElement, page.L);

            // Margins are scaled by 96. When AlignWithMargins is off or a margin is unset, a fixed
            // 72 is used instead. Example: a left margin of 0.7 gives 67.2.
            double leftMargin = (sheet.Title.AlignWithMargins && sheet.Settings.PageMargins.Left.HasValue) ? sheet.Settings.PageMargins.Left.Value * 96 : 72;
            double rightMargin = (sheet.Title.AlignWithMargins && sheet.Settings.PageMargins.Right.HasValue) ? sheet.Settings.PageMargins.Right.Value * 96 : 72;
            OTD area = page.SvgDocument.TN.O;

            footer.BoundingBox.F = leftMargin;
            footer.BoundingBox.G = (area.G + area.I) / page.WorksheetScaleFactor;
            footer.BoundingBox.H = (page.SvgDocument.TN.L - leftMargin - rightMargin) / page.WorksheetScaleFactor;
            footer.BoundingBox.I = page.SvgDocument.TN.M.Bottom - (sheet.Settings.PageMargins.Footer * 96);

            footer.QE(element, page, sheet, footerText);

            return footer;
        }

        public override OPC XD(OIE document)
        {
            RID copy = new RID(document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);

            // Items whose XD result is not a PPC are skipped. Each kept copy is added both to
            // Content and as a child of the new binding element, so the two stay in the same
            // order.
            foreach (PPC item in Content)
            {
                PPC itemCopy = item.XD(document) as PPC;
                if (null == itemCopy) continue;

                copy.Content.Add(itemCopy);
                copy.BindingElement.AppendChild(itemCopy.BindingElement);
            }
            // Style is copied through O only when this footer has one; otherwise the copy keeps
            // its own.
            if (null != Style) copy.Style = Style.O();

            copy.XE = XE;
            copy.BoundingBox.F = BoundingBox.F;
            copy.BoundingBox.G = BoundingBox.G;
            copy.BoundingBox.H = BoundingBox.H;
            copy.BoundingBox.I = BoundingBox.I;

            return copy;
        }

        protected override LRC VE(DXC section, JSD element, ImageGear.Formats.Office.Spreadsheets.IGTitleSection titleSection)
        {
            return MRC.AG(section as RID, element, titleSection);
        }
    }
}
