namespace A
{
    using DocumentFormat.OpenXml.Spreadsheet;

    /// <summary>
    /// A section of a page's footer region (RID), the footer's twin of the header section YGD:
    /// its text sits at the top of the region.
    /// </summary>
    internal class MRC : LRC
    {
        internal MRC(JSD element)
            : base(element)
        {
        }

        public static MRC AG(RID parentRegion, JSD ownerElement, ImageGear.Formats.Office.Spreadsheets.IGTitleSection section)
        {
            OIE document = ownerElement.SP;
            MRC title = new MRC(document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            title.Parent = parentRegion;
            title.Section = section;
            title.BoundingBox.F = parentRegion.BoundingBox.F;
            title.BoundingBox.G = parentRegion.BoundingBox.G;
            title.BoundingBox.H = parentRegion.BoundingBox.H;
            title.BoundingBox.I = parentRegion.BoundingBox.I;
            // Section and Parent are set first: the style reads them.
            LPC style = EG(title, parentRegion.Parent.Parent);
            style.W(GWC.PC, VerticalAlignmentValues.Top);
            title.Content = GWC.IG(title.BindingElement, style);
            return title;
        }
    }
}
