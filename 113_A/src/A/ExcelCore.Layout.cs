namespace A
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Drarivan.ImageGearOfficeSdk;
    using DocumentFormat.OpenXml.Packaging;
    using ImageGear.Formats.Office;

    /// <summary>
    /// The Excel core's layout: the workbook's settings, cell formats and shared strings, and its
    /// sheets laid out as pages (Y for the book, one page a sheet; X to paginate one sheet; Z to
    /// draw one page).
    /// </summary>
    internal partial class ExcelCore
    {
        private Dictionary<uint, FDD> cellFormats;

        /// <summary>
        /// The path and name of the file the workbook was read from (for headers and footers).
        /// </summary>
        public StreamInfo FileInfo { get; private set; }

        /// <summary>
        /// The text formatter the cells and headers are measured and laid out with.
        /// </summary>
        public ORC Formatter { get; private set; }

        public WID SharedStrings { get; private set; }

        /// <summary>
        /// The sheets laid out so far, in the order the workbook lists them.
        /// </summary>
        public List<FXC> Sheets { get; private set; }

        partial void InitializeLayout()
        {
            Sheets = new List<FXC>();
            Formatter = new ORC(this);
            SharedStrings = new WID();
            cellFormats = new Dictionary<uint, FDD>();
        }

        /// <summary>
        /// Settings come first: they list the sheets. The theme is loaded before, and the cell
        /// formats after, as they may name theme colours.
        /// </summary>
        partial void ReadLayoutSettings(Stream stream)
        {
            FileInfo = new StreamInfo(stream);
            Sheets.Clear();
            SharedStrings.B();
            ReadDocumentSettings();
            LoadDocumentFormatting();
            LoadSharedStrings();
        }

        partial void DisposeLayout()
        {
            if (Formatter != null)
            {
                Formatter.Dispose();
            }
        }

        /// <summary>
        /// The number of sheets of the workbook in the stream (a page each), 0 when the stream
        /// holds none. The stream is left at the position it had.
        /// </summary>
        public static int P(Stream stream)
        {
            int count = 0;
            WordCore.HoldsPackage(stream, probe =>
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(probe, false))
                {
                    if (document.WorkbookPart != null && document.WorkbookPart.Workbook != null && document.WorkbookPart.Workbook.Sheets != null)
                    {
                        count = document.WorkbookPart.Workbook.Sheets.Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>().Count();
                    }
                }

                return true;
            });
            return count;
        }

        /// <summary>
        /// The pages of the book: one page, not paginated, for each of numberOfSheets sheets from
        /// sheetIndex (an index out of range starts at the first sheet; a count out of range runs
        /// to the last).
        /// </summary>
        public LZC[] Y(int sheetIndex, int numberOfSheets)
        {
            List<LZC> pages = new List<LZC>();
            Formatter.InitializeTextFormatters();
            try
            {
                WorkbookPart workbookPart = SpreadsheetDocument.WorkbookPart;
                if (Settings.SheetInformationList == null || Settings.SheetInformationList.Count == 0)
                {
                    return pages.ToArray();
                }

                int sheetCount = Settings.SheetInformationList.Count;
                if (sheetIndex < 0 || sheetIndex >= sheetCount)
                {
                    sheetIndex = 0;
                }

                if (numberOfSheets <= 0 || sheetIndex + numberOfSheets > sheetCount)
                {
                    numberOfSheets = sheetCount - sheetIndex;
                }

                bool defaultsLoaded = false;
                for (int index = sheetIndex; index < sheetIndex + numberOfSheets; index++)
                {
                    DocumentFormat.OpenXml.Spreadsheet.Sheet sheet = Settings.SheetInformationList[index];
                    if (sheet == null)
                    {
                        continue;
                    }

                    WorksheetPart worksheetPart = workbookPart.GetPartById(sheet.Id.Value) as WorksheetPart;
                    if (worksheetPart != null)
                    {
                        // The default column width is measured once, with the first worksheet.
                        if (!defaultsLoaded)
                        {
                            LoadDocumentDefaultFormatting();
                            defaultsLoaded = true;
                        }

                        pages.AddRange(GXC.BB(worksheetPart, this, Size.Empty, false));
                    }
                    else
                    {
                        // A chart sheet or other part still gives its page.
                        pages.AddRange(FXC.BB(this, Size.Empty, false));
                    }
                }
            }
            finally
            {
                Formatter.Dispose();
            }

            return pages.ToArray();
        }

        /// <summary>
        /// Paginates one sheet laid out by Y to pages of the given size, in the given order, over
        /// its print area or all its data; pageCount is the sheet's pages in a run. Null for a
        /// sheet not laid out.
        /// </summary>
        public LZC[] X(int sheetIndex, Size availableSize, QKD pageOrder, bool usePrintArea, out int pageCount)
        {
            pageCount = 0;
            if (Sheets == null || sheetIndex < 0 || sheetIndex >= Sheets.Count)
            {
                return null;
            }

            Formatter.InitializeTextFormatters();
            try
            {
                FXC sheet = Sheets[sheetIndex];
                sheet.PageOrder = pageOrder;
                sheet.S = availableSize;
                sheet.UsePrintArea = usePrintArea;
                LZC[] pages = sheet.X(true);
                pageCount = sheet.PagesRunLength;
                return pages;
            }
            finally
            {
                Formatter.Dispose();
            }
        }

        /// <summary>
        /// Draws the rows, cells, drawings and headers of one page of a sheet into its SVG
        /// document.
        /// </summary>
        public void Z(int sheetIndex, LZC page)
        {
            if (Sheets == null || sheetIndex < 0 || sheetIndex >= Sheets.Count || page == null)
            {
                return;
            }

            Formatter.InitializeTextFormatters();
            try
            {
                Sheets[sheetIndex].Y(page);
            }
            finally
            {
                Formatter.Dispose();
            }
        }

        /// <summary>
        /// A copy that reads the workbook again from a copy of its stream, so it shares no parsed
        /// state with this one (the book document's Clone); a workbook never read gives an empty
        /// copy.
        /// </summary>
        public ExcelCore Clone()
        {
            ExcelCore copy = new ExcelCore();
            if (SpreadsheetDocument != null && memoryStream != null)
            {
                memoryStream.Position = 0;
                copy.R(memoryStream, IsEditable);
                copy.FileInfo = FileInfo != null ? FileInfo.Copy() : null;
            }

            return copy;
        }

        /// <summary>
        /// Whether the sheet's state is other than visible.
        /// </summary>
        public bool IsSheetHidden(int sheetIndex)
        {
            if (Settings.SheetInformationList == null || sheetIndex < 0 || sheetIndex >= Settings.SheetInformationList.Count)
            {
                return false;
            }

            DocumentFormat.OpenXml.Spreadsheet.Sheet sheet = Settings.SheetInformationList[sheetIndex];
            return sheet.State != null && sheet.State.HasValue && sheet.State.Value != DocumentFormat.OpenXml.Spreadsheet.SheetStateValues.Visible;
        }

        /// <summary>
        /// The flow direction of text in the style, the document's when it sets none.
        /// </summary>
        public FlowDirection AB(LPC style)
        {
            FlowDirection direction = Defaults.FlowDirection;
            if (style != null)
            {
                style.V<FlowDirection>(GWC.OC, ref direction);
            }

            return direction;
        }

        /// <summary>
        /// The cell format of a style index, null for none.
        /// </summary>
        internal FDD FindCellFormat(uint index)
        {
            FDD format;
            return cellFormats.TryGetValue(index, out format) ? format : null;
        }

        /// <summary>
        /// The shared string of an index, null past the table.
        /// </summary>
        internal MPC GetSharedString(int index)
        {
            if (SharedStrings == null || index < 0 || index >= SharedStrings.Count)
            {
                return null;
            }

            return SharedStrings[index];
        }

        /// <summary>
        /// The page size of a paper size code, in 96ths of an inch; codes not listed give letter
        /// size.
        /// </summary>
        internal static Size W(uint paperSize)
        {
            switch (paperSize)
            {
                case 3:
                    return new Size(11.0 * 96, 17.0 * 96);
                case 4:
                case 142:
                    return new Size(611.9, 865.1);
                case 143:
                    return new Size(971.7, 1375.7);
                case 144:
                    return new Size(1375.7, 1946.5);
                case 145:
                    return new Size(1946.5, 2751.9);
                case 146:
                    return new Size(2751.9, 3893.3);
                case 147:
                    return new Size(3893.3, 5502.6);
                case 148:
                    return new Size(8832, 8832);
                case 149:
                    return new Size(720, 960);
                case 190:
                    return new Size(8.5 * 96, 13.5 * 96);
            }

            return new Size(8.5 * 96, 11.0 * 96);
        }

        /// <summary>
        /// The active sheet, the date system and the list of sheets.
        /// </summary>
        private void ReadDocumentSettings()
        {
            Settings.Reset();
            DocumentFormat.OpenXml.Spreadsheet.Workbook workbook = SpreadsheetDocument.WorkbookPart.Workbook;
            if (workbook == null)
            {
                return;
            }

            if (workbook.BookViews != null)
            {
                DocumentFormat.OpenXml.Spreadsheet.WorkbookView view = workbook.BookViews.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.WorkbookView>();
                if (view != null && view.ActiveTab != null && view.ActiveTab.HasValue)
                {
                    Settings.ActiveSheetIndex = view.ActiveTab.Value;
                }
            }

            DocumentFormat.OpenXml.Spreadsheet.WorkbookProperties properties = workbook.WorkbookProperties;
            if (properties != null)
            {
                // An explicit dateCompatibility of false takes the 2006 dates before date1904.
                if (properties.DateCompatibility != null && properties.DateCompatibility.HasValue && !properties.DateCompatibility.Value)
                {
                    Settings.BaseDateCompatibility = UID.A;
                }
                else if (properties.Date1904 != null && properties.Date1904.HasValue && properties.Date1904.Value)
                {
                    Settings.BaseDateCompatibility = UID.C;
                }
                else
                {
                    Settings.BaseDateCompatibility = UID.B;
                }
            }

            if (workbook.Sheets != null)
            {
                Settings.SheetInformationList = new List<DocumentFormat.OpenXml.Spreadsheet.Sheet>(workbook.Sheets.Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>());
            }
        }

        /// <summary>
        /// The workbook's own indexed colours and its cell formats, by index.
        /// </summary>
        private void LoadDocumentFormatting()
        {
            cellFormats.Clear();
            WorkbookStylesPart stylesPart = SpreadsheetDocument.WorkbookPart.WorkbookStylesPart;
            if (stylesPart == null || stylesPart.Stylesheet == null)
            {
                return;
            }

            DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet = stylesPart.Stylesheet;
            if (stylesheet.Colors != null && stylesheet.Colors.IndexedColors != null)
            {
                List<Color> colors = new List<Color>();
                foreach (DocumentFormat.OpenXml.Spreadsheet.RgbColor color in stylesheet.Colors.IndexedColors.Elements<DocumentFormat.OpenXml.Spreadsheet.RgbColor>())
                {
                    if (color.Rgb != null && color.Rgb.HasValue)
                    {
                        colors.Add(TSC.ColorFromString(color.Rgb.Value));
                    }
                }

                Settings.CustomColors = colors;
            }

            if (stylesheet.CellFormats == null)
            {
                return;
            }

            uint index = 0;
            foreach (DocumentFormat.OpenXml.Spreadsheet.CellFormat cellFormat in stylesheet.CellFormats.Elements<DocumentFormat.OpenXml.Spreadsheet.CellFormat>())
            {
                FDD format = FDD.CreateCellPropertiesFrom(stylesheet, cellFormat);
                if (format != null)
                {
                    cellFormats.Add(index, format);
                }

                index++;
            }
        }

        private void LoadSharedStrings()
        {
            SharedStringTablePart part = SpreadsheetDocument.WorkbookPart.SharedStringTablePart;
            if (part != null && part.SharedStringTable != null)
            {
                SharedStrings = WID.A(part.SharedStringTable, this);
            }
        }

        /// <summary>
        /// The widest digit of the workbook's first font (font 0) and the default column width of
        /// 8.43 such digits.
        /// </summary>
        private void LoadDocumentDefaultFormatting()
        {
            foreach (FDD format in cellFormats.Values)
            {
                if (format.CellFormat != null && format.CellFormat.FontId != null && format.CellFormat.FontId.HasValue && format.CellFormat.FontId.Value == 0 && format.Font != null)
                {
                    LPC style = new LPC();
                    style.CB(format.Font, this);
                    Settings.MaximumDigitWidth = Math.Round(Formatter.J(null, " ", style).Width);
                    Settings.DefaultColumnWidth = XAD.G(8.43, Settings.MaximumDigitWidth, true);
                    break;
                }
            }
        }
    }
}
