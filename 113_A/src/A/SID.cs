/*
 * Holds the print and layout settings for one worksheet: the OpenXml sheet, page setup and
 * margins, the used and print-area cell ranges, default column width and row height, row and
 * border defaults, grid line and right-to-left flags, and a user page size. The constructor leaves
 * every field at its language default (null, 0 or false), so ShowGridLines is false and
 * DefaultColumnWidth is 0 until P is called. P resets every value to the working defaults and can
 * be called again on the same object.
 */
namespace A
{
    internal class SID
    {
        /// <summary>
        /// Stored OpenXml sheet description.
        /// </summary>
        DocumentFormat.OpenXml.Spreadsheet.Sheet sheetDescription;

        /// <summary>
        /// Stored OpenXml sheet details.
        /// </summary>
        DocumentFormat.OpenXml.Spreadsheet.PageSetup pageSetup;

        /// <summary>
        /// Stored OpenXml page margins description.
        /// </summary>
        DocumentFormat.OpenXml.Spreadsheet.PageMargins pageMargins;

        /// <summary>
        /// Provides the first cell reference for this sheet.
        /// </summary>
        NTC firstCellReference;

        /// <summary>
        /// Provides the last cell reference for this sheet.
        /// </summary>
        NTC lastCellReference;

        /// <summary>
        /// Provides the first cell reference from where to start printing in this sheet.
        /// </summary>
        NTC firstPrintAreaCellReference;

        /// <summary>
        /// Provides the last cell reference until where to print in this sheet.
        /// </summary>
        NTC lastPrintAreaCellReference;

        /// <summary>
        /// Column width used when nothing more specific is given. It is 0 after construction and 64
        /// after P.
        /// </summary>
        double defaultColumnWidth;

        /// <summary>
        /// Row height default. It is 0 after construction and 20 after P.
        /// </summary>
        double defaultRowHeight;

        /// <summary>
        /// This flag and the two border flags below are false both after construction and after P.
        /// </summary>
        bool hiddenRowsAsDefault;

        bool thickBottomBorderAsDefault;

        bool thickTopBorderAsDefault;

        /// <summary>
        /// Unlike the other flags, P sets this one to true, so grid lines are on after a reset
        /// until something sets it false.
        /// </summary>
        bool showGridLines;

        bool rightToLeft;

        /// <summary>
        /// Null after construction and after P until a size is assigned, so readers must allow for
        /// it being absent.
        /// </summary>
        XXC.VXC<double, double> userPageSize;

        public SID()
        {
        }

        public DocumentFormat.OpenXml.Spreadsheet.Sheet SheetDescription
        {
            get { return sheetDescription; }
            set { sheetDescription = value; }
        }

        public DocumentFormat.OpenXml.Spreadsheet.PageSetup PageSetup
        {
            get { return pageSetup; }
            set { pageSetup = value; }
        }

        public DocumentFormat.OpenXml.Spreadsheet.PageMargins PageMargins
        {
            get { return pageMargins; }
            set { pageMargins = value; }
        }

        public NTC FirstCellReference
        {
            get { return firstCellReference; }
            set { firstCellReference = value; }
        }

        public NTC LastCellReference
        {
            get { return lastCellReference; }
            set { lastCellReference = value; }
        }

        public NTC FirstPrintAreaCellReference
        {
            get { return firstPrintAreaCellReference; }
            set { firstPrintAreaCellReference = value; }
        }

        public NTC LastPrintAreaCellReference
        {
            get { return lastPrintAreaCellReference; }
            set { lastPrintAreaCellReference = value; }
        }

        public double DefaultColumnWidth
        {
            get { return defaultColumnWidth; }
            set { defaultColumnWidth = value; }
        }

        public double DefaultRowHeight
        {
            get { return defaultRowHeight; }
            set { defaultRowHeight = value; }
        }

        public bool HiddenRowsAsDefault
        {
            get { return hiddenRowsAsDefault; }
            set { hiddenRowsAsDefault = value; }
        }

        public bool ThickBottomBorderAsDefault
        {
            get { return thickBottomBorderAsDefault; }
            set { thickBottomBorderAsDefault = value; }
        }

        public bool ThickTopBorderAsDefault
        {
            get { return thickTopBorderAsDefault; }
            set { thickTopBorderAsDefault = value; }
        }

        public bool ShowGridLines
        {
            get { return showGridLines; }
            set { showGridLines = value; }
        }

        public bool RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; }
        }

        public XXC.VXC<double, double> UserPageSize
        {
            get { return userPageSize; }
            set { userPageSize = value; }
        }

        /// <summary>
        /// Each property is reset on its own, so the order of the assignments does not matter. All
        /// OpenXml parts and cell references go back to null, and the numbers and flags go back to
        /// their defaults.
        /// </summary>
        public void P()
        {
            SheetDescription = null;
            PageSetup = null;
            UserPageSize = null;
            PageMargins = null;

            DefaultColumnWidth = 64;
            DefaultRowHeight = 20;
            HiddenRowsAsDefault = false;
            ThickBottomBorderAsDefault = false;
            ThickTopBorderAsDefault = false;
            ShowGridLines = true;
            RightToLeft = false;

            FirstCellReference = null;
            LastCellReference = null;
            FirstPrintAreaCellReference = null;
            LastPrintAreaCellReference = null;
        }
    }
}
