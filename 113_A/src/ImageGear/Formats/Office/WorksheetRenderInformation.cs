/*
 * Splits a spreadsheet into rendered page tiles. Render walks absolute row numbers over the print
 * area or the whole sheet, adding scaled row heights to a band until a row break, a page-height
 * overflow or the last row closes it. For each band it walks the columns the same way and creates
 * one WorksheetRenderInformation per column tile, holding the row and column range, an SVG
 * document from PageRender and the page scale. The result is a list of row bands, each a list of
 * tiles from left to right. Without pagination no breaks apply, so one tile covers everything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows;

namespace ImageGear.Formats.Office
{
    internal partial class WorksheetRenderInformation : WorkSheet
    {
        #region " Old XPS Fixed Grid "

        /// <summary>
        /// Name that Grid matches against the canvas's child nodes.
        /// </summary>
        internal const string GridNodeName = "grid";
        /// <summary>
        /// Cached result of the Grid lookup, set only when a match is found.
        /// </summary>
        private GridRenderInformation gridInformation;

        #endregion " Old XPS Fixed Grid "

        // Worksheet
        private uint beginColumn;
        private uint endColumn;
        private uint beginRow;
        private uint endRow;
        private List<Row> rows;
        /// <summary>
        /// Page scale applied to row heights, column widths and the grid transform, where 1 means
        /// unscaled.
        /// </summary>
        private double worksheetScaleFactor;

        /// <summary>
        /// The cell range stays 0 until Render sets it.
        /// </summary>
        internal WorksheetRenderInformation()
            : base()
        {
            this.Rows = new List<Row>();
            this.WorksheetScaleFactor = 1;
        }

        internal uint BeginColumn
        {
            get { return this.beginColumn; }
            private set { this.beginColumn = value; }
        }

        internal uint EndColumn
        {
            get { return this.endColumn; }
            private set { this.endColumn = value; }
        }

        internal uint BeginRow
        {
            get { return this.beginRow; }
            private set { this.beginRow = value; }
        }

        internal uint EndRow
        {
            get { return this.endRow; }
            private set { this.endRow = value; }
        }

        internal List<Row> Rows
        {
            get { return this.rows; }
            set { this.rows = value; }
        }

        internal double WorksheetScaleFactor
        {
            get { return this.worksheetScaleFactor; }
            private set { this.worksheetScaleFactor = value; }
        }

        internal GridRenderInformation Grid
        {
            get
            {
                // Already holding a reference?
                if (this.gridInformation != null)
                {
                    return this.gridInformation;
                }

                // The children are scanned in order, and the scan stops at the first sibling that
                // is not a GridRenderInformation because the cast then gives null. A failed search
                // is not cached, so later calls search again.
                GridRenderInformation grid = this.SvgDocument.Canvas.FirstChild as GridRenderInformation;
                while (grid != null)
                {
                    if (grid.Name == GridNodeName)
                    {
                        return this.gridInformation = grid;
                    }

                    grid = grid.NextSibling as GridRenderInformation;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns one list per row band, each holding that band's column tiles. The paginate flag
        /// decides whether breaks split the sheet and how each SVG page is sized.
        /// </summary>
        internal static List<List<WorksheetRenderInformation>> Render(SpreadSheetRenderInformation sheet, bool paginate)
        {
            List<List<WorksheetRenderInformation>> pages = new List<List<WorksheetRenderInformation>>();
            SheetData sheetData = sheet.SheetData;
            uint rowCount = sheet.RowCount;
            uint columnCount = sheet.ColumnCount;
            Size pageSize = sheet.PageSize;
            double worksheetWidth = 0;
            double worksheetHeight = 0;
            bool isPageHeightComplete = false;
            bool isPageWidthComplete = false;
            uint beginRow = 1;
            uint endRow = 1;
            uint beginColumn = 1;
            uint endColumn = 1;

            // The print area replaces the 1-based defaults only when both corner references exist,
            // and columnCount likewise becomes the last column number.
            if (sheet.UsePrintArea == true)
            {
                if (sheet.Settings.FirstPrintAreaCellReference != null)
                {
                    if (sheet.Settings.LastPrintAreaCellReference != null)
                    {
                        beginRow = sheet.Settings.FirstPrintAreaCellReference.Row;
                        endRow = sheet.Settings.LastPrintAreaCellReference.Row;
                        // rowCount holds the last row number, since the loops below compare it
                        // against absolute row numbers.
                        rowCount = sheet.Settings.LastPrintAreaCellReference.Row;
                        beginColumn = sheet.Settings.FirstPrintAreaCellReference.Column;
                        endColumn = sheet.Settings.LastPrintAreaCellReference.Column;
                        columnCount = sheet.Settings.LastPrintAreaCellReference.Column;
                    }
                }
            }

            // Kept so that every row band restarts its columns at the left edge of the range.
            uint firstColumn = beginColumn;

            // PageSetup scale is a percentage, so 75 gives 0.75. With no scale the factor is 1.
            double worksheetScaleFactor =
                ((sheet.Settings.PageSetup != null) && (sheet.Settings.PageSetup.Scale != null) && (sheet.Settings.PageSetup.Scale.HasValue))
                    ? (((double)sheet.Settings.PageSetup.Scale.Value) / 100)
                    : 1d;

            // Pages
            List<WorksheetRenderInformation> worksheets;
            WorksheetRenderInformation worksheet;
            // With no data or an empty range, the result is a single page holding one tile whose
            // range is all zeros, rendered with an empty size.
            if ((sheetData == null) || (rowCount <= 0) || (columnCount <= 0))
            {
                worksheets = new List<WorksheetRenderInformation>();
                worksheet = new WorksheetRenderInformation();
                worksheet.BeginRow = 0;
                worksheet.EndRow = 0;
                worksheet.BeginColumn = 0;
                worksheet.EndColumn = 0;
                worksheet.SvgDocument = sheet.PageRender(Size.Empty);
                worksheets.Add(worksheet);
                pages.Add(worksheets);
                return pages;
            }

            DocumentFormat.OpenXml.Spreadsheet.Row row = sheetData.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.Row>();
            // Stored rows are walked forward in document order alongside rowNumber, starting from
            // the first one at or after beginRow.
            while ((row != null) && (row.RowIndex.Value < beginRow))
            {
                row = row.NextSibling<DocumentFormat.OpenXml.Spreadsheet.Row>();
            }
            uint rowIndex = (row != null) ? row.RowIndex.Value : 0;
            // rowNumber can be stepped back inside the loop so that, after the increment, the row
            // that caused a break starts the next band.
            for (uint rowNumber = beginRow; rowNumber <= rowCount; rowNumber++)
            {
                // Num 0 means "not specified" and does not throw error
                if (rowNumber == rowIndex)
                {
                    // A stored row uses its own height in points converted to SVG units, or the
                    // default, and a hidden row adds 0. A row missing from the data adds the
                    // default height unless HiddenRowsAsDefault is set.
                    double rowHeight = sheet.Settings.DefaultRowHeight * worksheetScaleFactor;
                    if ((row.Height != null) && row.Height.HasValue)
                    {
                        rowHeight = row.Height.Value * GlobalConstants.PointToSvgUnit * worksheetScaleFactor;
                    }
                    if (row.Hidden != null)
                    {
                        if (row.Hidden.HasValue && row.Hidden.Value)
                        {
                            rowHeight = 0;
                        }
                    }

                    worksheetHeight += rowHeight;
                }
                else if (!sheet.Settings.HiddenRowsAsDefault)
                {
                    worksheetHeight += sheet.Settings.DefaultRowHeight * worksheetScaleFactor;
                }


                if (paginate == true)
                {
                    // Check for hard-page break
                    if ((sheet.RowBreaks.Contains(rowNumber) == true) && (rowNumber != beginRow))
                    {
                        // A break on any row but the band's first ends the band at the row above.
                        // Because rowNumber then no longer equals rowIndex, the stored row pointer
                        // is not advanced and the break row is read again.
                        isPageHeightComplete = true;
                        endRow = rowNumber = rowNumber - 1;
                    }
                    else if ((worksheetHeight > pageSize.Height))
                    {
                        isPageHeightComplete = true;
                        // An overflowing first row stays alone on its page so that the loop always
                        // advances. For example, with page height 100 and rows of 60 and 60, row 2
                        // makes 120, so the band is row 1 and row 2 starts the next band.
                        if (rowNumber != beginRow)
                        {
                            endRow = rowNumber = rowNumber - 1;
                        }
                        else
                        {
                            endRow = rowNumber;
                        }
                    }
                }


                // Last row in print-area? Left-over content?
                bool isRowLast = (rowNumber == rowCount);
                // The last row closes any open band so leftover rows still get a page.
                if ((isRowLast == true) && (isPageHeightComplete == false))
                {
                    isPageHeightComplete = true;
                    endRow = rowNumber;
                }


                if (isPageHeightComplete == true)
                {
                    List<WorksheetRenderInformation> worksheetCollection = new List<WorksheetRenderInformation>();
                    // Columns are tiled separately for each row band, by average width, using the
                    // same break, overflow and last-column rules as rows.
                    for (uint columnNumber = beginColumn; columnNumber <= columnCount; columnNumber++)
                    {
                        worksheetWidth += sheet.ColumnDescriptions.GetAverageWidth(columnNumber) * worksheetScaleFactor;

                        if (paginate == true)
                        {
                            // Check for hard-page break
                            if ((sheet.ColumnBreaks.Contains(columnNumber) == true) && (columnNumber != beginColumn))
                            {
                                isPageWidthComplete = true;
                                endColumn = columnNumber = columnNumber - 1;
                            }
                            else if ((worksheetWidth > pageSize.Width))
                            {
                                isPageWidthComplete = true;
                                if (columnNumber != beginColumn)
                                {
                                    endColumn = columnNumber = columnNumber - 1;
                                }
                                else
                                {
                                    // A single column wider than the page keeps its own tile, with
                                    // the width clamped to the page width.
                                    worksheetWidth = pageSize.Width;
                                }
                            }
                        }


                        bool isColumnLast = (columnNumber == columnCount);
                        if ((isColumnLast == true) && (isPageWidthComplete == false))
                        {
                            isPageWidthComplete = true;
                            endColumn = columnNumber;
                        }


                        // A paginated tile gets an empty page size, while an unpaginated one gets
                        // the summed width and height of its range.
                        if (isPageWidthComplete == true)
                        {
                            worksheet = new WorksheetRenderInformation();
                            worksheetCollection.Add(worksheet);
                            worksheet.BeginRow = beginRow;
                            worksheet.EndRow = endRow;
                            worksheet.BeginColumn = beginColumn;
                            worksheet.EndColumn = endColumn;
                            if (paginate == true)
                            {
                                worksheet.SvgDocument = sheet.PageRender(Size.Empty);
                            }
                            else
                            {
                                worksheet.SvgDocument = sheet.PageRender(new Size(worksheetWidth, worksheetHeight));
                            }

                            worksheet.WorksheetScaleFactor = worksheetScaleFactor;
                            if (worksheetScaleFactor != 1)
                            {
                                // The invariant culture keeps the decimal separator a period in
                                // the transform, as in 0.75.
                                worksheet.Grid.SetAttribute(TransformAttributeName, ScaleTransformPrefix + Convert.ToString(worksheetScaleFactor, CultureInfo.InvariantCulture) + ScaleTransformSuffix);
                            }

                            // The next tile starts after the last column handled, which after a
                            // step-back is the break column itself.
                            beginColumn = endColumn = columnNumber + 1;
                            isPageWidthComplete = false;
                            worksheetWidth = 0;
                        }
                    }

                    pages.Add(worksheetCollection);
                    // Resets the column and width state so the next row band starts again from
                    // the first column of the range.
                    beginColumn = endColumn = firstColumn;
                    // The next band starts just after this band's last row, which after a
                    // step-back is the break row.
                    beginRow = endRow = rowNumber + 1;
                    isPageWidthComplete = isPageHeightComplete = false;
                    worksheetWidth = worksheetHeight = 0;
                }


                // Move down
                if (rowNumber == rowIndex)
                {
                    // The pointer advances only after a stored row was processed, which keeps row
                    // and rowIndex in step with rowNumber.
                    row = row.NextSibling<DocumentFormat.OpenXml.Spreadsheet.Row>();
                    rowIndex = (row != null) ? row.RowIndex.Value : 0;
                }
            }

            return pages;
        }

    }
}
