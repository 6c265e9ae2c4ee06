/*
 * Reads one worksheet of an Open XML spreadsheet into a formatter and turns it into numbered pages
 * that are later filled one at a time. The static BB creates the formatter and registers it in the
 * document's sheet list. It then reads page settings, the print area, headers and footers with
 * their VML images, breaks, merged ranges, columns and sheet data, then drawings, and finally
 * calls X to paginate. X takes a grid of pages from MZC.K and numbers it in the chosen page order,
 * and Y fills one page by walking its rows from BeginRow to EndRow. HB, IB, JB and KB convert
 * between 1-based row and column indexes and positions or sizes, all sharing the same default row
 * height and hidden-row rules.
 */
using System;
using Drarivan.ImageGearOfficeSdk;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Xml;
namespace A
{
    /// <summary>
    /// The row-walking members (Y, HB, IB, JB, KB) all read SheetData, which BB sets only when the
    /// worksheet has a sheetData element. They also rely on Row elements appearing in ascending
    /// RowIndex order, because each walk moves forward through siblings and never looks back.
    /// </summary>
    internal class GXC : FXC
    {
        /// <summary>
        /// Kept so FB and GB can resolve relationship ids against this worksheet's part and its
        /// drawings part.
        /// </summary>
        private Worksheet worksheet;
        private TID columnDescriptions;
        private OUC mergedCellDescriptions;
        private SID settings;
        private TAD title;
        /// <summary>
        /// Row and column breaks are stored one above the break id read from the markup (see
        /// ReadRowBreaks).
        /// </summary>
        private List<uint> rowBreaks;
        private List<uint> columnBreaks;
        /// <summary>
        /// Set by CalculateDimensions and only ever raised afterwards by EB, so drawings can extend
        /// the printable range past the last cell.
        /// </summary>
        private uint rowCount;
        private uint columnCount;
        private SheetData sheetData;
        /// <summary>
        /// Stays null until the first drawing is registered through EB.
        /// </summary>
        private List<ZID> drawings;
        internal static double DB
        {
            get { return 1.075; }
        }
        /// <summary>
        /// A is the worksheet element and B the owning document passed to the base. SheetData and
        /// Drawings are left null here; BB fills them in while reading the sheet. PageOrder starts
        /// at QKD.A, the column-first numbering branch in X.
        /// </summary>
        internal GXC(Worksheet A, ExcelCore B)
            : base(B)
        {
            worksheet = A;
            ColumnDescriptions = new TID(this);
            Settings = new SID();
            Title = new TAD();

            MergedCellDescriptions = new OUC();
            RowBreaks = new List<uint>();
            ColumnBreaks = new List<uint>();

            PageOrder = QKD.A;
            UsePrintArea = false;
        }
        internal TID ColumnDescriptions
        {
            get
            {
                return columnDescriptions;
            }
            private set
            {
                columnDescriptions = value;
            }
        }
        internal OUC MergedCellDescriptions
        {
            get
            {
                return mergedCellDescriptions;
            }
            private set
            {
                mergedCellDescriptions = value;
            }
        }
        internal SID Settings
        {
            get
            {
                return settings;
            }
            private set
            {
                settings = value;
            }
        }
        internal TAD Title
        {
            get
            {
                return title;
            }
            private set
            {
                title = value;
            }
        }
        internal List<uint> RowBreaks
        {
            get
            {
                return rowBreaks;
            }
            private set
            {
                rowBreaks = value;
            }
        }
        internal List<uint> ColumnBreaks
        {
            get
            {
                return columnBreaks;
            }
            private set
            {
                columnBreaks = value;
            }
        }
        internal uint RowCount
        {
            get
            {
                return rowCount;
            }
            private set
            {
                rowCount = value;
            }
        }
        internal uint ColumnCount
        {
            get
            {
                return columnCount;
            }
            private set
            {
                columnCount = value;
            }
        }
        internal SheetData SheetData
        {
            get
            {
                return sheetData;
            }
            private set
            {
                sheetData = value;
            }
        }
        internal List<ZID> Drawings
        {
            get
            {
                return drawings;
            }
            private set
            {
                drawings = value;
            }
        }
        /// <summary>
        /// Resolution order: a size set through the setter wins outright. Otherwise the parent's
        /// default page size is used, replaced by the page setup's paper size when one is given.
        /// Landscape orientation then swaps the two sides, so a width of 816 and height of 1056
        /// become 1056 by 816.
        /// </summary>
        internal override Size S
        {
            get
            {
                if (Settings.UserPageSize != null) return new Size(Settings.UserPageSize.First, Settings.UserPageSize.Second);
                Size itemSize = Parent.Defaults.PageSize;
                if (Settings.PageSetup != null && Settings.PageSetup.PaperSize != null&& Settings.PageSetup.PaperSize.HasValue)
                    itemSize = ExcelCore.W(Settings.PageSetup.PaperSize.Value);
                if (Settings.PageSetup != null && Settings.PageSetup.Orientation != null && Settings.PageSetup.Orientation.HasValue && Settings.PageSetup.Orientation.Value == OrientationValues.Landscape)
                    itemSize = new Size(itemSize.Height, itemSize.Width);
                return itemSize;
            }
            // An empty size or one with a zero side is ignored, leaving any earlier user size in
            // place. Otherwise the size must fit a minimum content box plus the margins, or a
            // pagination exception is thrown.
            set
            {
                if (value.IsEmpty) return;
                if (value.Width == 0) return;
                if (value.Height == 0) return;
                // The minimum content box comes from Parent.Formatter.J. With T and V both at 96
                // and J reporting a width of 40, any width below 232 throws.
                LineMetrics sheetSize = Parent.Formatter.J(null, WLD.B(8696), null);
                sheetSize.Width += T + V;
                sheetSize.Height += U + W;
                if (value.Width < sheetSize.Width)
                    throw new KVC.IGExcelPaginationException(string.Format(WLD.B(22329), sheetSize.Width));
                if (value.Height < sheetSize.Height)
                    throw new KVC.IGExcelPaginationException(string.Format(WLD.B(22456), sheetSize.Height));
                Settings.UserPageSize = new XXC.VXC<double, double>(value.Width, value.Height);
            }
        }
        /// <summary>
        /// Page margins are given in inches in the sheet markup and scaled by 96 here. When a side
        /// has no margin, 96 is used; U, V and W repeat this for the top, right and bottom.
        /// </summary>
        internal override double T { get {
                double margin = 96.0;
                if (Settings.PageMargins != null && Settings.PageMargins.Left != null && Settings.PageMargins.Left.HasValue)
                    margin = Settings.PageMargins.Left.Value * 96.0;
                return margin;
            } }
        internal override double U
        {
            get
            {
                double margin = 96.0;
                if (Settings.PageMargins != null && Settings.PageMargins.Top != null && Settings.PageMargins.Top.HasValue)
                    margin = Settings.PageMargins.Top.Value * 96.0;
                return margin;
            }
        }
        internal override double V
        {
            get
            {
                double margin = 96.0;
                if (Settings.PageMargins != null && Settings.PageMargins.Right != null && Settings.PageMargins.Right.HasValue)
                    margin = Settings.PageMargins.Right.Value * 96.0;
                return margin;
            }
        }
        internal override double W
        {
            get
            {
                double margin = 96.0;
                if (Settings.PageMargins != null && Settings.PageMargins.Bottom != null && Settings.PageMargins.Bottom.HasValue)
                    margin = Settings.PageMargins.Bottom.Value * 96.0;
                return margin;
            }
        }
        /// <summary>
        /// Builds and paginates one sheet. The formatter is added to document.Sheets before
        /// anything is read, because ReadPrintArea and ReadSettings both use the sheet count minus
        /// one as this sheet's index. Returns null when pagination yields no pages.
        /// </summary>
        internal static LZC[] BB(WorksheetPart worksheetPart, ExcelCore document, Size pageSize, bool useCustomPageSize)
        {
            var sheet = worksheetPart.Worksheet;
            var itemFormatter = new GXC(sheet, document);
            document.Sheets.Add(itemFormatter);
            // The custom size is applied before ReadSettings, so the setter's minimum-size check
            // sees only the default margins of 96.
            if (useCustomPageSize)
                itemFormatter.S = pageSize;
            itemFormatter.ReadSettings(sheet);
            itemFormatter.ReadPrintArea(document.SpreadsheetDocument.WorkbookPart.Workbook.DefinedNames, document.Sheets.Count - 1);
            itemFormatter.ReadHeaderFooter(sheet);
            SheetData itemSheetData = null; 
            // Only direct children of the worksheet are inspected; any other element types are
            // skipped. If several sheetData elements appear, the last one is kept.
            foreach (OpenXmlElement childItem in sheet.Elements())
            {
                ColumnBreaks itemColumnBreaks = childItem as ColumnBreaks;
                if (itemColumnBreaks != null)
                {
                    itemFormatter.ReadColumnBreaks(itemColumnBreaks);
                    continue;
                }
                RowBreaks itemRowBreaks = childItem as RowBreaks;
                if (itemRowBreaks != null)
                {
                    itemFormatter.ReadRowBreaks(itemRowBreaks);
                    continue;
                }
                MergeCells itemMergeCells = childItem as MergeCells;
                if (itemMergeCells != null)
                {
                    itemFormatter.ReadMergedCells(itemMergeCells);
                    continue;
                }
                Columns itemColumns = childItem as Columns;
                if (itemColumns != null)
                {
                    itemFormatter.ReadColumns(itemColumns);
                    continue;
                }
                SheetData itemSheetData2 = childItem as SheetData;
                if (itemSheetData2 != null)
                {
                    itemSheetData = itemSheetData2;
                    continue;
                }
            }
            // Without sheet data, RowCount and ColumnCount stay at their default of zero and
            // SheetData remains null.
            if (itemSheetData != null)
            {
                itemFormatter.SheetData = itemSheetData;
                itemFormatter.CalculateDimensions(itemSheetData);
            }
            // Drawings are read after CalculateDimensions because that method resets both counts
            // to zero, which would undo any growth EB makes.
            ZID.G(worksheetPart.DrawingsPart, itemFormatter);
            return itemFormatter.X(useCustomPageSize);
        }
        /// <summary>
        /// Z runs first so cached results from any earlier pass do not leak into the new
        /// pagination. An empty result, or a first inner list with no pages, returns null. Every
        /// inner list must hold at least as many pages as the first, since both loops index all
        /// lists by the first list's count.
        /// </summary>
        internal override LZC[] X(bool useCustomPageSize)
        {
            List<MZC> list = new List<MZC>();
            Z();
            List<List<MZC>> itemPages = MZC.K(this, useCustomPageSize);
            if (itemPages == null || itemPages.Count <= 0 || itemPages[0].Count <= 0)
                return null;
            // QKD.A numbers down the outer list first. With 2 outer lists of 3 pages each, the
            // order is [0][0]=1, [1][0]=2, [0][1]=3, [1][1]=4, [0][2]=5, [1][2]=6, and
            // PagesRunLength is 2.
            if (PageOrder == QKD.A)
            {
                PagesRunLength = itemPages.Count;
                for (int num = 0; num < itemPages[0].Count; num++)
                {
                    for (int num2 = 0; num2 < itemPages.Count; num2++)
                    {
                        MZC itemPage = itemPages[num2][num];
                        itemPage.PageNumber = itemPages.Count * num + num2 + 1;
                        list.Add(itemPage);
                    }
                }
            }
            else
            {
                // The other order numbers along each inner list first. With the same 2 by 3 grid,
                // [0][0..2] become 1 to 3 and [1][0..2] become 4 to 6, and PagesRunLength is 3.
                PagesRunLength = itemPages[0].Count;
                for (int num3 = 0; num3 < itemPages.Count; num3++)
                {
                    for (int num4 = 0; num4 < itemPages[0].Count; num4++)
                    {
                        MZC itemPage2 = itemPages[num3][num4];
                        itemPage2.PageNumber = itemPages[0].Count * num3 + num4 + 1;
                        list.Add(itemPage2);
                    }
                }
            }
            PagesCount = list.Count;
            return list.ToArray();
        }
        /// <summary>
        /// Fills one page produced by X. Pages that are not MZC, or that have no SVG document, are
        /// left untouched. The row pass builds UAD rows first and draws cells afterwards. ZID.H and
        /// RID.IG then run for every page that gets past the first check.
        /// </summary>
        internal override void Y(LZC page)
        {
            OIE itemSvgDocument = page.SvgDocument;
            MZC itemPage = page as MZC;
            if (itemPage == null || itemSvgDocument == null)
                return;
            EXC.IG(itemPage, this);
            Row itemRow = SheetData.GetFirstChild<Row>();
            // When there are no Row elements, or BeginRow or BeginColumn is 0, the row and cell
            // pass is skipped entirely.
            if (itemRow != null && itemPage.BeginRow > 0 && itemPage.BeginColumn > 0)
            {
                // Skips listed rows above the page so itemRow points at the first listed row at or
                // after BeginRow.
                while (itemRow != null && itemRow.RowIndex.Value < itemPage.BeginRow)
                    itemRow = itemRow.NextSibling<Row>();
                UAD itemNextRotatedRow = null;
                UAD itemCurrentRotatedRow = null;
                for (uint num = itemPage.BeginRow; num <= itemPage.EndRow; num++)
                {
                    uint num2 = 0u;
                    if (itemRow != null)
                        num2 = itemRow.RowIndex.Value;
                    // A listed row builds its UAD from the Row element. Unlisted indexes fall to
                    // the branch below and are skipped completely when rows are hidden by default.
                    if (num == num2)
                    {
                        itemNextRotatedRow = UAD.G(itemRow, itemCurrentRotatedRow, itemPage, this);
                        if (itemNextRotatedRow != null)
                            itemPage.Rows.Add(itemNextRotatedRow);
                        itemCurrentRotatedRow = itemNextRotatedRow;
                        itemRow = itemRow.NextSibling<Row>();
                    }
                    else if (!Settings.HiddenRowsAsDefault)
                    {
                        // With gridlines shown, an empty UAD is built from the bare index so that
                        // gridlines still appear for the missing row.
                        if (Settings.ShowGridLines)
                        {
                            itemNextRotatedRow = UAD.G(num, itemCurrentRotatedRow, itemPage, this);
                            if (itemNextRotatedRow != null)
                                itemPage.Rows.Add(itemNextRotatedRow);
                            itemCurrentRotatedRow = itemNextRotatedRow;
                        }
                        else
                        {
                            // Without gridlines, nothing is built: the SVG cursor just moves down
                            // one default row height. The chain is also cut so the next UAD.G call
                            // gets no predecessor.
                            itemPage.SvgDocument.TN.N.Y += Settings.DefaultRowHeight;
                            itemCurrentRotatedRow = null;
                        }
                    }
                }
                // Cells need their right-hand neighbour and the row below when they are drawn, so
                // drawing waits until every row of the page exists. The last cell of a row and
                // every cell of the last row get null for those neighbours.
                for (int num3 = 0; num3 < itemPage.Rows.Count; num3++)
                {
                    UAD itemNextRow = null;
                    if (num3 + 1 < itemPage.Rows.Count)
                        itemNextRow = itemPage.Rows[num3 + 1];
                    UAD itemRow2 = itemPage.Rows[num3];
                    itemRow2.H();
                    for (int num4 = 0; num4 < itemRow2.Cells.Count; num4++)
                    {
                        NRC itemNextCell = null;
                        if (num4 + 1 < itemRow2.Cells.Count)
                            itemNextCell = itemRow2.Cells[num4 + 1];
                        NRC itemCell = itemRow2.Cells[num4];
                        itemCell.YD(itemNextCell, itemNextRow, itemPage.L);
                    }
                }
                // The page's rows are discarded and Z clears cached merged-range results, so the
                // next page starts without leftover state.
                itemPage.Rows.Clear();
                Z();
            }
            ZID.H(itemPage, this);
            RID.IG(itemPage, this);
        }
        /// <summary>
        /// Uses the drawing's own end column and row as the extent; a null drawing is ignored.
        /// </summary>
        internal void EB(ZID drawing)
        {
            if (drawing == null) return;
            EB(drawing, drawing.EndColumn, drawing.EndRow);
        }
        /// <summary>
        /// Adds the drawing and raises ColumnCount and RowCount to the given ends when they are
        /// larger; the counts are never lowered here.
        /// </summary>
        internal void EB(ZID drawing, uint endColumn, uint endRow)
        {
            if (drawing == null) return;
            if (Drawings == null)
                Drawings = new List<ZID>();
            Drawings.Add(drawing);
            if (ColumnCount < endColumn)
                ColumnCount = endColumn;
            if (RowCount < endRow)
                RowCount = endRow;
        }
        /// <summary>
        /// Resolves a relationship id against the worksheet part. GB does the same against the
        /// worksheet's drawings part.
        /// </summary>
        internal OpenXmlPart FB(string relationshipId)
        {
            return (worksheet.WorksheetPart as OpenXmlPartContainer).GetPartById(relationshipId);
        }
        internal OpenXmlPart GB(string relationshipId)
        {
            return (worksheet.WorksheetPart.DrawingsPart as OpenXmlPartContainer).GetPartById(relationshipId);
        }
        /// <summary>
        /// Returns the box of a cell in page coordinates, starting at the top-left margin corner
        /// (T, U). Height starts at the default row height and width is ColumnDescriptions.C for
        /// the column. Y grows by each visible row above the target and X by each column before it
        /// for which ColumnDescriptions.B is false.
        /// </summary>
        internal OTD HB(uint column, uint row)
        {
            double num = T;
            double num2 = U;
            OTD itemCellBoundsDescription = new OTD(num, num2, ColumnDescriptions.C(column), Settings.DefaultRowHeight);
            Row itemRow = SheetData.GetFirstChild<Row>();
            Row itemNextRow = null;
            // Hidden listed rows add nothing. Visible listed rows add their own height scaled by
            // XAD.B, or the default height when none is set. Unlisted rows add the default unless
            // rows are hidden by default. With U of 96, a default of 20 and no listed rows, row 4
            // gets Y = 156.
            for (uint num3 = 1; num3 < row; num3++)
            {
                // Cleared on each pass, so after the loop itemNextRow is the Row element directly
                // above the target only when that row is listed and visible.
                itemNextRow = null;
                uint num4 = 0u;
                if (itemRow != null)
                    num4 = itemRow.RowIndex.Value;
                if (num3 == num4)
                {
                    if (itemRow.Hidden != null && itemRow.Hidden.HasValue && itemRow.Hidden.Value)
                    {
                        itemRow = itemRow.NextSibling<Row>();
                        continue;
                    }
                    double num5 = Settings.DefaultRowHeight;
                    if (itemRow.Height != null && itemRow.Height.HasValue)
                        num5 = itemRow.Height.Value * XAD.B;
                    itemCellBoundsDescription.Y += num5;
                    itemNextRow = itemRow;
                    itemRow = itemRow.NextSibling<Row>();
                }
                else if (!Settings.HiddenRowsAsDefault)
                    itemCellBoundsDescription.Y += Settings.DefaultRowHeight;
            }
            // When the loop stopped exactly on a listed target row with its own height, that
            // height replaces the default one.
            if (itemRow != null && itemRow.RowIndex.Value == row && itemRow.Height != null && itemRow.Height.HasValue)
                itemCellBoundsDescription.Height = itemRow.Height.Value * XAD.B;
            uint num6 = 0u;
            NTC itemNextCellReferenceInfo = null;
            Cell itemCell = null;
            // Finds the first cell of the row above whose column is at least column minus 1, so
            // the column walk below can step through that row's cells.
            if (itemNextRow != null)
                foreach (Cell item in itemNextRow.Elements<Cell>())
                {
                    itemNextCellReferenceInfo = new NTC(item.CellReference.Value);
                    if (itemNextCellReferenceInfo.G >= column - 1)
                    {
                        itemCell = item;
                        num6 = itemNextCellReferenceInfo.G;
                        break;
                    }
                }
            // Both branches add ColumnDescriptions.C for the current column and skip it when
            // ColumnDescriptions.B is true. With T of 96, C of 64 for each column and B true only
            // for column 2, column 4 gets X = 96 + 128 = 224.
            for (uint num7 = 1; num7 < column; num7++)
            {
                if (num7 == num6)
                {
                    itemNextCellReferenceInfo = new NTC((itemCell.CellReference != null && itemCell.CellReference.HasValue) ? itemCell.CellReference.Value : string.Empty);
                    if (ColumnDescriptions.B(itemNextCellReferenceInfo.G))
                        continue;
                    itemCellBoundsDescription.X += ColumnDescriptions.C(itemNextCellReferenceInfo.G);
                    itemCell = itemCell.NextSibling<Cell>();
                    num6 = ((itemCell != null) ? new NTC(itemCell.CellReference.Value).G : 0u);
                }
                else if (!ColumnDescriptions.B(num7))
                {
                    itemCellBoundsDescription.X += ColumnDescriptions.C(num7);
                }
            }
            return itemCellBoundsDescription;
        }
        /// <summary>
        /// The inverse of HB, measured from 0 rather than from the margins. It finds the row and
        /// column under the point, and how far into each the point lies. Both outputs start at row
        /// 1 and column 1 with zero offsets.
        /// </summary>
        internal void IB(double x, double y, out uint column, out double columnOffset, out uint row, out double rowOffset)
        {
            const double num = 0.0;
            const uint num1 = 1;
            uint num3 = num1;
            row = num1;
            column = num3;

            columnOffset = (rowOffset = num);
            double typedItemHeight = num;
            Point itemSize = new Point(num, num);
            Row itemRow = SheetData.GetFirstChild<Row>();

            // The loop has no upper bound and ends once the running height passes y, or once no
            // listed rows remain while unlisted rows take no height. With a
            // default height of 20 and no listed rows, y = 45 gives row 3 with rowOffset 5.
            for (uint num4 = 1; ; num4++)
            {
                uint num5 = 0u;
                if (itemRow != null)
                    num5 = itemRow.RowIndex.Value;
                // A hidden listed row is stepped past without adding height, so its index can
                // never be returned.
                if (num4 == num5)
                {
                    if (itemRow.Hidden != null && itemRow.Hidden.HasValue && itemRow.Hidden.Value)
                    {
                        itemRow = itemRow.NextSibling<Row>();
                        continue;
                    }
                    typedItemHeight = Settings.DefaultRowHeight;
                    if (itemRow.Height != null && itemRow.Height.HasValue)
                        typedItemHeight = itemRow.Height.Value * XAD.B;
                    itemRow = itemRow.NextSibling<Row>();
                }
                else if (Settings.HiddenRowsAsDefault)
                {
                    // When rows are hidden by default, unlisted indexes take no height. Once no
                    // listed rows remain, the current index is returned with whatever distance is
                    // left.
                    if (itemRow == null)
                    {
                        row = num4;
                        rowOffset = y - itemSize.Y;
                        break;
                    }
                    continue;
                }
                else
                    typedItemHeight = Settings.DefaultRowHeight;
                // When the running total passes y, the last height is taken back off so the offset
                // is measured from the top of the matching row.
                itemSize.Y += typedItemHeight;
                if (itemSize.Y > y)
                {
                    itemSize.Y -= typedItemHeight;
                    row = num4;
                    rowOffset = y - itemSize.Y;
                    break;
                }
            }
            // num6 starts at 0 and itemCell at null, so each column takes the second branch.
            // Columns with ColumnDescriptions.B true are skipped; the others add
            // ColumnDescriptions.C.
            uint num6 = 0u;
            double itemWidth = num;
            NTC itemCellReferenceInfo = null;
            Cell itemCell = null;
            for (uint num7 = 1u; ; num7++)
            {
                if (num7 == num6)
                {
                    itemCellReferenceInfo = new NTC((itemCell.CellReference != null && itemCell.CellReference.HasValue) ? itemCell.CellReference.Value : string.Empty);
                    if (ColumnDescriptions.B(itemCellReferenceInfo.G))
                        continue;
                    itemWidth = ColumnDescriptions.C(itemCellReferenceInfo.G);
                    itemCell = itemCell.NextSibling<Cell>();
                    num6 = ((itemCell != null) ? new NTC(itemCell.CellReference.Value).G : 0u);
                }
                else
                {
                    if (ColumnDescriptions.B(num7))
                        continue;
                    itemWidth = ColumnDescriptions.C(num7);
                }
                // With C giving 64 for columns 1 and 2 and x = 100, the total reaches 128 at
                // column 2, which is returned with a columnOffset of 36.
                itemSize.X += itemWidth;
                if (itemSize.X > x)
                {
                    itemSize.X -= itemWidth;
                    column = num7;
                    columnOffset = x - itemSize.X;
                    break;
                }
            }
        }
        /// <summary>
        /// Height sums the rows from firstRow to lastRow using the same visible, hidden and default
        /// rules as HB. Width sums ColumnDescriptions.C over the column range without consulting B.
        /// A first index past the last gives zero on that axis.
        /// </summary>
        internal Size JB(uint firstColumn, uint firstRow, uint lastColumn, uint lastRow)
        {
            Size itemSize = new Size(0.0, 0.0);
            Row itemCurrentRow = SheetData.GetFirstChild<Row>();
            for (uint num = 1u; num <= lastRow; num++)
            {
                if (num >= firstRow)
                {
                    if (itemCurrentRow != null && num == itemCurrentRow.RowIndex.Value)
                    {
                        if (!(itemCurrentRow.Hidden != null && itemCurrentRow.Hidden.HasValue && itemCurrentRow.Hidden.Value))
                        {
                            if (itemCurrentRow.Height != null && itemCurrentRow.Height.HasValue)
                                itemSize.Height += itemCurrentRow.Height.Value * XAD.B;
                            else
                                itemSize.Height += Settings.DefaultRowHeight;
                        }
                    }
                    else if (!Settings.HiddenRowsAsDefault)
                    {
                        itemSize.Height += Settings.DefaultRowHeight;
                    }
                }
                // The row pointer advances past every listed row from 1 onward, including those
                // before firstRow, so it stays aligned with the index.
                if (itemCurrentRow != null && num == itemCurrentRow.RowIndex.Value)
                    itemCurrentRow = itemCurrentRow.NextSibling<Row>();
            }
            for (uint num4 = firstColumn; num4 <= lastColumn; num4++)
            {
                itemSize.Width += ColumnDescriptions.C(num4);
            }
            return itemSize;
        }
        /// <summary>
        /// A listed row reports its own Hidden flag, or false when the flag is absent, even if rows
        /// are hidden by default. Any other row gets the sheet's hidden-by-default setting. With
        /// that setting on, a listed row 5 without Hidden gives false and an unlisted row 6 gives
        /// true.
        /// </summary>
        internal bool KB(uint row)
        {
            bool hiddenRowsAsDefault = Settings.HiddenRowsAsDefault;
            Row itemRow = SheetData.GetFirstChild<Row>();
            while (itemRow != null && itemRow.RowIndex != null && itemRow.RowIndex.HasValue && itemRow.RowIndex.Value <= row)
            {
                if (itemRow.RowIndex.Value == row)
                {
                    if (itemRow.Hidden != null && itemRow.Hidden.HasValue)
                        return itemRow.Hidden.Value;
                    return false;
                }
                itemRow = itemRow.NextSibling<Row>();
            }
            return hiddenRowsAsDefault;
        }
        /// <summary>
        /// Clears each merged range's cached result before the base reset, so merged cells are
        /// resolved again on the next pass.
        /// </summary>
        protected override void Z()
        {
            foreach (CellRangeReference itemMergedCellDescriptor in MergedCellDescriptions) itemMergedCellDescriptor.ClearResult();
            base.Z();
        }
        /// <summary>
        /// Breaks without an id are dropped. The others are stored one higher, so an id of 9
        /// becomes 10; ReadColumnBreaks follows the same rule.
        /// </summary>
        private void ReadRowBreaks(RowBreaks breaks)
        {
            foreach (OpenXmlElement item in breaks.Elements())
            {
                Break itemRowBreak = item as Break;
                if (itemRowBreak != null)
                {
                    if (itemRowBreak.Id != null && itemRowBreak.Id.HasValue)
                        RowBreaks.Add(itemRowBreak.Id.Value + 1);
                    continue;
                }
            }
        }
        private void ReadColumnBreaks(ColumnBreaks breaks)
        {
            foreach (OpenXmlElement item in breaks.Elements())
            {
                Break itemColumnBreak = item as Break;
                if (itemColumnBreak != null)
                {
                    if (itemColumnBreak.Id != null && itemColumnBreak.Id.HasValue)
                        ColumnBreaks.Add(itemColumnBreak.Id.Value + 1);
                    continue;
                }
            }
        }
        /// <summary>
        /// Ranges without a reference are skipped; duplicates are added as they appear.
        /// </summary>
        private void ReadMergedCells(MergeCells mergeCells)
        {
            if (mergeCells != null)
                foreach (MergeCell item in mergeCells.Elements<MergeCell>())
                {
                    if (item.Reference != null && item.Reference.HasValue)
                        MergedCellDescriptions.Add(new CellRangeReference(item.Reference.Value));
                    continue;
                }
        }
        /// <summary>
        /// Each column element is converted with VAD.E against the parent document, in markup
        /// order.
        /// </summary>
        private void ReadColumns(Columns columns)
        {
            if (columns != null)
                foreach (OpenXmlElement item in columns.Elements())
                {
                    Column itemColumn = item as Column;
                    if (itemColumn != null)
                        ColumnDescriptions.Add(VAD.E(itemColumn, Parent));
                    continue;
                }
        }
        /// <summary>
        /// Looks for a defined name that matches a fixed name, case-insensitively, and is scoped to
        /// this sheet's index. Only the first matching name is considered, and it is either
        /// accepted or abandoned.
        /// </summary>
        private void ReadPrintArea(DefinedNames definedNames, int sheetIndex)
        {
            if (definedNames == null || !definedNames.HasChildren)
                return;
            foreach (DefinedName item in definedNames)
            {
                if (item.Name != null && item.LocalSheetId != null && item.Name.HasValue && item.Name.Value.ToLower() == WLD.B(22638) && (long)(ulong)item.LocalSheetId.Value == sheetIndex)
                {
                    if (string.IsNullOrEmpty(item.Text))
                        break;
                    // The text must split into exactly three parts on '!' and ':'. For example,
                    // Sheet1!$A$1:$D$20 gives the sheet, the first cell and the last cell. Any
                    // other shape leaves the print area unset.
                    string[] arr = item.Text.Split('!', ':');
                    if (arr == null || arr.Length != 3)
                        break;
                    Settings.FirstPrintAreaCellReference = new NTC(arr[1]);
                    Settings.LastPrintAreaCellReference = new NTC(arr[2]);
                    break;
                }
            }
        }
        /// <summary>
        /// Settings.P runs before anything else, even for a null sheet. The print margins and page
        /// setup elements are stored as they are, and later elements of the same type replace
        /// earlier ones.
        /// </summary>
        private void ReadSettings(Worksheet sheet)
        {
            Settings.P();
            if (sheet == null)
                return;
            foreach (OpenXmlElement item in sheet.Elements())
            {
                PageMargins itemPageMargins = item as PageMargins;
                if (itemPageMargins != null)
                {
                    Settings.PageMargins = itemPageMargins;
                    continue;
                }
                PageSetup itemPageSetup = item as PageSetup;
                if (itemPageSetup != null)
                {
                    Settings.PageSetup = itemPageSetup;
                    continue;
                }
                SheetDimension itemSheetDimension = item as SheetDimension;
                if (itemSheetDimension != null)
                {
                    // A dimension like A1:D20 sets both references. A single reference like A1
                    // sets only the first, which leaves CalculateDimensions to scan the rows.
                    string text = ((itemSheetDimension.Reference != null) ? itemSheetDimension.Reference.Value : string.Empty);
                    if (string.IsNullOrEmpty(text))
                        continue;
                    string[] array = text.Split(':');
                    if (array == null)
                        continue;
                    Settings.FirstCellReference = new NTC(array[0]);
                    if (array.Length > 1)
                        Settings.LastCellReference = new NTC(array[1]);
                    continue;
                }
                SheetFormatProperties itemSheetFormatProperties = item as SheetFormatProperties;
                if (itemSheetFormatProperties != null)
                {
                    // The default column width comes from an explicit default width if present.
                    // Otherwise it is derived from the base width and the width of a measured
                    // sample text. With neither, the parent's default is used.
                    if (itemSheetFormatProperties.DefaultColumnWidth != null && itemSheetFormatProperties.DefaultColumnWidth.HasValue)
                        Settings.DefaultColumnWidth = XAD.G(itemSheetFormatProperties.DefaultColumnWidth.Value, false);
                    else if (itemSheetFormatProperties.BaseColumnWidth != null && itemSheetFormatProperties.BaseColumnWidth.HasValue)
                    {
                        LineMetrics itemCell = Parent.Formatter.J(null, WLD.B(8257), null);
                        Settings.DefaultColumnWidth = XAD.G(itemSheetFormatProperties.BaseColumnWidth.Value, itemCell.Width, true);
                    }
                    else
                        Settings.DefaultColumnWidth = Parent.Settings.DefaultColumnWidth;
                    // An explicit default row height is scaled by XAD.B; otherwise the parent's
                    // default is taken. The zero-height flag becomes HiddenRowsAsDefault, which
                    // every row walk in this class consults.
                    if (itemSheetFormatProperties.DefaultRowHeight != null && itemSheetFormatProperties.DefaultRowHeight.HasValue)
                        Settings.DefaultRowHeight = itemSheetFormatProperties.DefaultRowHeight.Value * XAD.B;
                    else
                        Settings.DefaultRowHeight = Parent.Settings.DefaultRowHeight;
                    if (itemSheetFormatProperties.ZeroHeight != null && itemSheetFormatProperties.ZeroHeight.HasValue)
                        Settings.HiddenRowsAsDefault = itemSheetFormatProperties.ZeroHeight.Value;
                    if (itemSheetFormatProperties.ThickBottom != null && itemSheetFormatProperties.ThickBottom.HasValue)
                        Settings.ThickBottomBorderAsDefault = itemSheetFormatProperties.ThickBottom.Value;
                    if (itemSheetFormatProperties.ThickTop != null && itemSheetFormatProperties.ThickTop.HasValue)
                        Settings.ThickTopBorderAsDefault = itemSheetFormatProperties.ThickTop.Value;
                    continue;
                }
                SheetViews itemSheetViews = item as SheetViews;
                if (itemSheetViews != null)
                {
                    foreach (SheetView item2 in itemSheetViews.Elements<SheetView>())
                    {
                        // Only the first view tied to workbook view 0 is used. Gridline and
                        // right-to-left settings are changed only when present in that view.
                        if (item2 != null && item2.WorkbookViewId != null && item2.WorkbookViewId.HasValue && item2.WorkbookViewId.Value == 0)
                        {
                            if (item2.ShowGridLines != null && item2.ShowGridLines.HasValue)
                                Settings.ShowGridLines = item2.ShowGridLines.Value;
                            if (item2.RightToLeft == null)
                                break;
                            if (!item2.RightToLeft.HasValue)
                                break;
                            Settings.RightToLeft = item2.RightToLeft.Value;
                            break;
                        }
                    }
                    continue;
                }
            }
            // Indexes the parent's sheet information by the sheet count minus one, so this sheet
            // must already be in Parent.Sheets, as BB arranges.
            Settings.SheetDescription = Parent.Settings.SheetInformationList[Parent.Sheets.Count - 1];
        }
        /// <summary>
        /// Title.L runs first. Header and footer texts are copied from the headerFooter element.
        /// DifferentFirst and DifferentOddEven default to false when absent, while AlignWithMargins
        /// and ScaleWithDoc default to true.
        /// </summary>
        private void ReadHeaderFooter(Worksheet sheet)
        {
            Title.L();
            if (sheet == null)
                return;
            foreach (OpenXmlElement item in sheet.Elements())
            {
                HeaderFooter itemHeaderFooter = item as HeaderFooter;
                if (itemHeaderFooter != null)
                {
                    Title.FirstHeader = itemHeaderFooter.FirstHeader;
                    Title.FirstFooter = itemHeaderFooter.FirstFooter;
                    Title.OddHeader = itemHeaderFooter.OddHeader;
                    Title.OddFooter = itemHeaderFooter.OddFooter;
                    Title.EvenHeader = itemHeaderFooter.EvenHeader;
                    Title.EvenFooter = itemHeaderFooter.EvenFooter;
                    Title.DifferentFirst = itemHeaderFooter.DifferentFirst != null && itemHeaderFooter.DifferentFirst.HasValue && itemHeaderFooter.DifferentFirst.Value;
                    Title.DifferentOddEven = itemHeaderFooter.DifferentOddEven != null && itemHeaderFooter.DifferentOddEven.HasValue && itemHeaderFooter.DifferentOddEven.Value;
                    Title.AlignWithMargins = itemHeaderFooter.AlignWithMargins == null || !itemHeaderFooter.AlignWithMargins.HasValue || itemHeaderFooter.AlignWithMargins.Value;
                    Title.ScaleWithDoc = itemHeaderFooter.ScaleWithDoc == null || !itemHeaderFooter.ScaleWithDoc.HasValue || itemHeaderFooter.ScaleWithDoc.Value;
                    // Every VML drawing part of the worksheet is scanned for header and footer
                    // images. Each reader is closed in the finally block even when loading throws.
                    foreach (VmlDrawingPart item2 in sheet.WorksheetPart.VmlDrawingParts)
                    {
                        XmlTextReader itemXmlReader = null;
                        try
                        {
                            itemXmlReader = new XmlTextReader(item2.GetStream(FileMode.Open, FileAccess.Read));
                            // With no resolver, loading does not fetch external resources
                            // referenced by the VML markup.
                            itemXmlReader.XmlResolver = null;
                            XmlDocument itemXmlDocument = new XmlDocument();
                            itemXmlDocument.Load(itemXmlReader);
                            foreach (XmlElement item3 in itemXmlDocument.GetElementsByTagName(WLD.B(22671)))
                            {
                                TAD.SAD itemSheetHeaderFooterDescription = new TAD.SAD();
                                if (item3.HasAttribute(WLD.B(22694)))
                                {
                                    string attribute = item3.GetAttribute(WLD.B(22694));
                                    itemSheetHeaderFooterDescription.ImgPart = item2.GetPartById(attribute) as ImagePart;
                                }
                                // Elements whose relationship id does not resolve to an image part
                                // are dropped before any other attribute is read.
                                if (itemSheetHeaderFooterDescription.ImgPart == null)
                                    continue;
                                if ((item3.ParentNode as XmlElement).HasAttribute(WLD.B(680)))
                                    itemSheetHeaderFooterDescription.ImgPlace = (item3.ParentNode as XmlElement).GetAttribute(WLD.B(680));
                                if (item3.HasAttribute(WLD.B(22709)))
                                    itemSheetHeaderFooterDescription.ImgTitle = item3.GetAttribute(WLD.B(22709));
                                if (item3.HasAttribute(WLD.B(22724)))
                                {
                                    // Trailing or leading f characters are trimmed before parsing,
                                    // so 500f reads as 500. An unparsable value leaves the crop at
                                    // 0.
                                    int.TryParse(item3.GetAttribute(WLD.B(22724)).Trim('f'), out int typedImgCropTop);
                                    itemSheetHeaderFooterDescription.ImgCropTop = typedImgCropTop;
                                }
                                if (item3.HasAttribute(WLD.B(22739)))
                                {
                                    int.TryParse(item3.GetAttribute(WLD.B(22739)).Trim('f'), out int typedImgCropBottom);
                                    itemSheetHeaderFooterDescription.ImgCropBottom = typedImgCropBottom;
                                }
                                if (item3.HasAttribute(WLD.B(22760)))
                                {
                                    int.TryParse(item3.GetAttribute(WLD.B(22760)).Trim('f'), out int typedImgCropLeft);
                                    itemSheetHeaderFooterDescription.ImgCropLeft = typedImgCropLeft;
                                }
                                if (item3.HasAttribute(WLD.B(22777)))
                                {
                                    int.TryParse(item3.GetAttribute(WLD.B(22777)).Trim('f'), out int typedImgCropRight);
                                    itemSheetHeaderFooterDescription.ImgCropRight = typedImgCropRight;
                                }
                                if ((item3.ParentNode as XmlElement).HasAttribute(WLD.B(3363)))
                                {
                                    string attribute2 = (item3.ParentNode as XmlElement).GetAttribute(WLD.B(3363));
                                    // A semicolon-separated attribute on the parent element is
                                    // split into entries. An entry with one prefix gives the width
                                    // and one with another prefix gives the height. A known suffix
                                    // is stripped, the number is parsed invariantly and scaled by
                                    // XAD.B, and a failed parse yields 0.
                                    string[] array = attribute2.Split(';');
                                    foreach (string item4 in array)
                                    {
                                        string text = item4.Trim();
                                        if (text.StartsWith(WLD.B(22796)))
                                        {
                                            text = (text.EndsWith(WLD.B(22809)) ? text.Replace(WLD.B(22796), string.Empty).Replace(WLD.B(22809), string.Empty) : text.Replace(WLD.B(22796), string.Empty));
                                            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double typedImgWidth);
                                            itemSheetHeaderFooterDescription.ImgWidth = typedImgWidth * XAD.B;
                                            continue;
                                        }
                                        if (!text.StartsWith(WLD.B(22814)))
                                            continue;
                                        text = (text.EndsWith(WLD.B(22809)) ? text.Replace(WLD.B(22814), string.Empty).Replace(WLD.B(22809), string.Empty) : text.Replace(WLD.B(22814), string.Empty));
                                        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double typedImgHeight);
                                        itemSheetHeaderFooterDescription.ImgHeight = typedImgHeight * XAD.B;
                                    }
                                }
                                Title.Images.Add(itemSheetHeaderFooterDescription);
                            }
                        }
                        finally
                        {
                            if (itemXmlReader != null)
                                itemXmlReader.Close();
                        }
                    }
                    continue;
                }
            }
        }
        /// <summary>
        /// A last cell reference taken from the dimension element decides both counts directly:
        /// ColumnCount takes its G and RowCount its H. Otherwise the rows are scanned.
        /// </summary>
        private void CalculateDimensions(SheetData data)
        {
            RowCount = 0u;
            ColumnCount = 0u;
            if (Settings.LastCellReference != null)
            {
                ColumnCount = Settings.LastCellReference.G;
                RowCount = Settings.LastCellReference.H;
                return;
            }
            NTC itemMaxCellReferenceInfo = null;
            uint num = 0u;
            foreach (OpenXmlElement childElement2 in data)
            {
                OpenXmlElement childElement = childElement2;
                Row itemRow = childElement as Row;
                if (itemRow == null)
                    continue;
                // Walks back from each row's last child to its last Cell element and keeps the
                // largest column G seen.
                OpenXmlElement childElement3 = itemRow.LastChild;
                while (childElement3 != null && !(childElement3 is Cell))
                    childElement3 = childElement3.PreviousSibling<Cell>();
                if (childElement3 != null)
                {
                    Cell itemCell = childElement3 as Cell;
                    NTC itemCurrentCellReferenceInfo = new NTC(itemCell.CellReference.Value);
                    if (itemMaxCellReferenceInfo == null)
                        itemMaxCellReferenceInfo = itemCurrentCellReferenceInfo;
                    else if (itemMaxCellReferenceInfo.G < itemCurrentCellReferenceInfo.G)
                        itemMaxCellReferenceInfo = itemCurrentCellReferenceInfo;
                }
                // RowCount ends as the index of the last Row element, even when that row has no
                // cells. With row 2 ending at C2 and row 7 ending at E7, this gives 5 columns and
                // 7 rows.
                num = itemRow.RowIndex.Value;
            }
            // If no row held any cell, both counts stay at zero.
            if (itemMaxCellReferenceInfo != null)
            {
                ColumnCount = itemMaxCellReferenceInfo.G;
                RowCount = num;
            }
        }
    }
}
