namespace A
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// One printed page of a sheet: its SVG document and its number among the sheet's pages.
    /// </summary>
    internal class LZC
    {
        private OIE svgDocument;
        private int pageNumber;

        internal LZC()
        {
        }

        internal OIE SvgDocument
        {
            get { return svgDocument; }
            set { svgDocument = value; }
        }

        internal int PageNumber
        {
            get { return pageNumber; }
            set { pageNumber = value; }
        }

        /// <summary>
        /// The pages of a sheet that holds no cells (a sheet whose part is not a worksheet): one
        /// empty page of the sheet's size.
        /// </summary>
        internal static List<List<LZC>> K(FXC sheet, bool paginate)
        {
            LZC page = new LZC();
            page.SvgDocument = sheet.CB(Size.Empty);
            List<LZC> band = new List<LZC>();
            band.Add(page);
            List<List<LZC>> pages = new List<List<LZC>>();
            pages.Add(band);
            return pages;
        }
    }
}
