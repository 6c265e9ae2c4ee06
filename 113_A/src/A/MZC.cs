namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Xml;
    using DocumentFormat.OpenXml.Spreadsheet;

    /// <summary>
    /// One printed page of a worksheet: the block of rows and columns it shows, the rows built
    /// while it is drawn, and the scale the sheet's page setup asks for.
    /// </summary>
    internal class MZC : LZC
    {
        private uint beginColumn;
        private uint endColumn;
        private uint beginRow;
        private uint endRow;
        private List<UAD> rows;
        private double worksheetScaleFactor;
        private JSD grid;

        internal MZC()
        {
            Rows = new List<UAD>();
            WorksheetScaleFactor = 1.0;
        }

        internal uint BeginColumn
        {
            get { return beginColumn; }
            private set { beginColumn = value; }
        }

        internal uint EndColumn
        {
            get { return endColumn; }
            private set { endColumn = value; }
        }

        internal uint BeginRow
        {
            get { return beginRow; }
            private set { beginRow = value; }
        }

        internal uint EndRow
        {
            get { return endRow; }
            private set { endRow = value; }
        }

        internal List<UAD> Rows
        {
            get { return rows; }
            private set { rows = value; }
        }

        internal double WorksheetScaleFactor
        {
            get { return worksheetScaleFactor; }
            private set { worksheetScaleFactor = value; }
        }

        /// <summary>
        /// The page's content group, which FXC's page holds under the root beside the white
        /// background (found by its id); cells, drawings and headers go into it.
        /// </summary>
        internal JSD L
        {
            get
            {
                if (grid != null)
                {
                    return grid;
                }

                XmlElement root = ((XmlDocument)SvgDocument).DocumentElement;
                if (root == null)
                {
                    return null;
                }

                foreach (XmlNode node in root.ChildNodes)
                {
                    JSD element = node as JSD;
                    if (element != null && ((XmlElement)element).GetAttribute(WLD.B(680)) == WLD.B(22629))
                    {
                        return grid = element;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Splits the worksheet into pages: each inner list is one band of rows, cut into pages of
        /// columns from left to right. With paginate false, breaks and the page size are ignored
        /// and one page sized to the whole area is made. The print area, when asked for and set,
        /// bounds the rows and columns; the page setup's scale shrinks rows and columns.
        /// </summary>
        internal static List<List<MZC>> K(GXC sheet, bool paginate)
        {
            List<List<MZC>> pages = new List<List<MZC>>();
            SheetData sheetData = sheet.SheetData;
            uint rowCount = sheet.RowCount;
            uint columnCount = sheet.ColumnCount;
            Size pageSize = sheet.R;
            double worksheetWidth = 0;
            double worksheetHeight = 0;
            bool isPageHeightComplete = false;
            bool isPageWidthComplete = false;
            uint beginRow = 1;
            uint endRow = 1;
            uint beginColumn = 1;
            uint endColumn = 1;
            uint firstColumn = 1;

            if (sheet.UsePrintArea && sheet.Settings.FirstPrintAreaCellReference != null && sheet.Settings.LastPrintAreaCellReference != null)
            {
                beginRow = endRow = sheet.Settings.FirstPrintAreaCellReference.H;
                rowCount = sheet.Settings.LastPrintAreaCellReference.H;
                beginColumn = endColumn = firstColumn = sheet.Settings.FirstPrintAreaCellReference.G;
                columnCount = sheet.Settings.LastPrintAreaCellReference.G;
            }

            // PageSetup.Scale is a percentage, so 75 gives 0.75.
            double worksheetScaleFactor = (sheet.Settings.PageSetup != null && sheet.Settings.PageSetup.Scale != null && sheet.Settings.PageSetup.Scale.HasValue)
                ? sheet.Settings.PageSetup.Scale.Value / 100.0
                : 1.0;

            List<MZC> band;
            MZC page;
            // An empty sheet still gives one blank page.
            if (sheetData == null || rowCount <= 0 || columnCount <= 0)
            {
                band = new List<MZC>();
                page = new MZC();
                page.SvgDocument = sheet.CB(Size.Empty);
                band.Add(page);
                pages.Add(band);
                return pages;
            }

            // Row elements are sparse and ordered: every row number is walked with a cursor on the
            // next stored Row (rowIndex 0: none left).
            Row row = sheetData.GetFirstChild<Row>();
            while (row != null && row.RowIndex.Value < beginRow)
            {
                row = row.NextSibling<Row>();
            }

            uint rowIndex = (row != null) ? row.RowIndex.Value : 0;
            for (uint rowNumber = beginRow; rowNumber <= rowCount; rowNumber++)
            {
                bool rowBreak = false;
                if (rowNumber == rowIndex)
                {
                    double rowHeight = sheet.Settings.DefaultRowHeight * worksheetScaleFactor;
                    if (row.Hidden != null && row.Hidden.HasValue && row.Hidden.Value)
                    {
                        rowHeight = 0;
                    }
                    else if (row.Height != null && row.Height.HasValue)
                    {
                        rowHeight = row.Height.Value * XAD.B * worksheetScaleFactor;
                    }

                    worksheetHeight += rowHeight;
                }
                else if (!sheet.Settings.HiddenRowsAsDefault)
                {
                    worksheetHeight += sheet.Settings.DefaultRowHeight * worksheetScaleFactor;
                }

                if (paginate)
                {
                    // A hard break closes the page before its row; a row that overflows the page
                    // goes to the next one, unless it is alone on the page.
                    if (sheet.RowBreaks.Contains(rowNumber) && rowNumber != beginRow)
                    {
                        isPageHeightComplete = rowBreak = true;
                        endRow = rowNumber - 1;
                    }
                    else if (worksheetHeight > pageSize.Height)
                    {
                        isPageHeightComplete = true;
                        rowBreak = rowNumber != beginRow;
                        endRow = rowBreak ? rowNumber - 1 : rowNumber;
                    }
                }

                if (rowNumber == rowCount && !isPageHeightComplete)
                {
                    isPageHeightComplete = true;
                    endRow = rowNumber;
                }

                if (isPageHeightComplete)
                {
                    band = new List<MZC>();
                    for (uint columnNumber = beginColumn; columnNumber <= columnCount; columnNumber++)
                    {
                        bool columnBreak = false;
                        worksheetWidth += sheet.ColumnDescriptions.C(columnNumber) * worksheetScaleFactor;
                        if (paginate)
                        {
                            if (sheet.ColumnBreaks.Contains(columnNumber) && columnNumber != beginColumn)
                            {
                                isPageWidthComplete = columnBreak = true;
                                endColumn = columnNumber - 1;
                            }
                            else if (worksheetWidth > pageSize.Width)
                            {
                                isPageWidthComplete = true;
                                columnBreak = columnNumber != beginColumn;
                                endColumn = columnBreak ? columnNumber - 1 : columnNumber;
                            }
                        }

                        if (columnNumber == columnCount && !isPageWidthComplete)
                        {
                            isPageWidthComplete = true;
                            endColumn = columnNumber;
                        }

                        if (isPageWidthComplete)
                        {
                            page = new MZC();
                            page.BeginRow = beginRow;
                            page.EndRow = endRow;
                            page.BeginColumn = beginColumn;
                            page.EndColumn = endColumn;
                            page.SvgDocument = paginate ? sheet.CB(Size.Empty) : sheet.CB(new Size(worksheetWidth, worksheetHeight));
                            page.WorksheetScaleFactor = worksheetScaleFactor;
                            // The scale is a transform of the content group (the SVG format's own
                            // attribute and function); an unscaled page has none.
                            if (worksheetScaleFactor != 1.0 && page.L != null)
                            {
                                ((XmlElement)page.L).SetAttribute("transform", "scale(" + Convert.ToString(worksheetScaleFactor, CultureInfo.InvariantCulture) + ")");
                            }

                            band.Add(page);
                            // A page closed by a break ends before the breaking column, which
                            // starts the next page.
                            if (columnBreak)
                            {
                                columnNumber--;
                            }

                            beginColumn = endColumn = columnNumber + 1;
                            isPageWidthComplete = false;
                            worksheetWidth = 0;
                        }
                    }

                    pages.Add(band);
                    beginColumn = endColumn = firstColumn;
                    if (rowBreak)
                    {
                        rowNumber--;
                    }

                    beginRow = endRow = rowNumber + 1;
                    isPageHeightComplete = false;
                    worksheetHeight = 0;
                    // The breaking row is walked again as the first row of the next band, so the
                    // row cursor stays on it.
                    if (rowBreak)
                    {
                        continue;
                    }
                }

                if (rowNumber == rowIndex)
                {
                    row = row.NextSibling<Row>();
                    rowIndex = (row != null) ? row.RowIndex.Value : 0;
                }
            }

            return pages;
        }
    }
}
