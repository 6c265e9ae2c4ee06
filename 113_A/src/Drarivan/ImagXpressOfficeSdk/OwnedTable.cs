/*
 * Turns a PresentationML graphic frame that holds a DrawingML table into drawing elements under
 * WE. Column widths from the table grid and row heights from the rows are converted from EMU to
 * pixels and kept in two lists. These lists feed the style resolver and, through GetSectionWidth
 * and GetSectionHeight, the placement of each cell. A background is added first, either an
 * embedded image or a solid-fill rectangle. Cells follow in two passes: a measuring pass that can
 * raise row heights, then the pass that adds the cells to WE.
 */
namespace Drarivan.ImagXpressOfficeSdk
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Drarivan.ImageGearOfficeSdk;
    using vD = DocumentFormat.OpenXml.Drawing;
    using vDT = DocumentFormat.OpenXml.Drawing.Table;
    using vN = DocumentFormat.OpenXml.Packaging;
    using vP = DocumentFormat.OpenXml.Presentation;

    internal class OwnedTable : XWC
    {
        /// <summary>
        /// Resolved once the column and row counts are known, then handed to every cell presenter
        /// that CreateCell makes.
        /// </summary>
        private TableStyleResolver myTableProperties;

        /// <summary>
        /// Column widths in pixels, one per grid column in document order; index 0 holds column 1.
        /// </summary>
        private readonly List<double> colWidths = new List<double>(2);
        /// <summary>
        /// Row heights in pixels, one per table row; the measuring pass in SetupCells may raise
        /// entries.
        /// </summary>
        private readonly List<double> rowHeights = new List<double>(2);

        private OwnedTable(vP.GraphicFrame graphicFrame, CUC parent, DUC documentInfo)
            : base(graphicFrame, parent, documentInfo)
        {
        }

        /// <summary>
        /// Builds the table and runs the inherited PE setup, then returns the WE element rather
        /// than the OwnedTable itself.
        /// </summary>
        public static OED CreateTable(vP.GraphicFrame graphicFrame, CUC parent, DUC documentInfo)
        {
            OwnedTable table = new OwnedTable(graphicFrame, parent, documentInfo);
            table.PE();
            return table.WE;
        }
        /// <summary>
        /// col is 1-based; x becomes the section's left edge. For widths [100, 50, 80], left edge
        /// 10, col 2 and colSpan 5: x = 10 + 100 = 110, and the width is 50 + 80 = 130 because the
        /// span loop stops at the last column. The prefix loop has no such limit, so col - 1 must
        /// not exceed the column count.
        /// </summary>
        public double GetSectionWidth(int col, int colSpan, out double x)
        {
            col--;

            x = ShapeTransform.BoundingBox.F;
            for (int i = 0; i < col; i++)
            {
                x += this.colWidths[i];
            }
            double w = 0;
            for (int i = col; i < col + colSpan && i < colWidths.Count; i++)
            {
                w += colWidths[i];
            }
            return w;
        }

        /// <summary>
        /// Row counterpart of GetSectionWidth, starting from the top edge G and clipping the span
        /// to the row count. Heights read after the measuring pass include any increase it made.
        /// </summary>
        public double GetSectionHeight(int row, int rowSpan, out double y)
        {
            row--;

            y = ShapeTransform.BoundingBox.G;
            for (int i = 0; i < row; i++)
            {
                y += this.rowHeights[i];
            }
            double h = 0;
            for (int i = row; i < row + rowSpan && i < rowHeights.Count; i++)
            {
                h += rowHeights[i];
            }
            return h;
        }

        protected override void PE(vD.GraphicData gd)
        {
            foreach (var element in gd.Elements())
            {
                var table = element as vDT;
                if (table != null)
                {
                    SetupDrawingData(table);
                }
            }
        }
        private void SetupDrawingData(vDT openXmlTable)
        {
            // Columns and rows must be filled before TableStyleResolver.H receives their counts and before cells
            // use GetSectionWidth and GetSectionHeight.
            SetupColumns(openXmlTable.TableGrid);
            SetupRows(openXmlTable);

            myTableProperties = TableStyleResolver.Create(openXmlTable.TableProperties, Framework, colWidths.Count, rowHeights.Count);

            // Stays null when the style has no blip or the embed id resolves to a part that is not
            // an ImagePart; in either case the solid-fill branch runs.
            vN.ImagePart backImagePart = null;
            if (myTableProperties.Blip != null)
            {
                backImagePart = Framework.P((string)myTableProperties.Blip.Blip.Embed) as vN.ImagePart;
            }

            // Setup background using a ImagePart 
            if (backImagePart != null)
            {
                var backImageGraphicData = UGD.GE(
                    WE.BindingElement,
                    backImagePart.GetStream(),
                    (int)ShapeTransform.BoundingBox.H,
                    (int)ShapeTransform.BoundingBox.I,
                    myTableProperties.Blip,
                    Framework.K
                    );

                // If the image element cannot be built, no background is added, and the solid fill
                // is not tried as a fallback.
                if (backImageGraphicData != null)
                {
                    backImageGraphicData.BoundingBox.F = ShapeTransform.BoundingBox.F;
                    backImageGraphicData.BoundingBox.G = ShapeTransform.BoundingBox.G;
                    backImageGraphicData.QC = ShapeTransform.BoundingBox.F;
                    backImageGraphicData.RC = ShapeTransform.BoundingBox.G;

                    WE.SE(backImageGraphicData);
                }
            }
            else // Setup background using a solid fill
            {
                // A rectangle covering the full table bounds, filled with the table style's fill.
                var backgroundRect = RAD.GE(
                    WE.BindingElement.SP,
                    null,
                    ShapeTransform.BoundingBox,
                    null
                    );

                var rect = new Rect(ShapeTransform.BoundingBox.F, ShapeTransform.BoundingBox.G, ShapeTransform.BoundingBox.H, ShapeTransform.BoundingBox.I);

                backgroundRect.KD = myTableProperties.FillStyle.M(Framework.L, rect, 0);

                WE.SE(backgroundRect);
            }

            SetupCells(openXmlTable);
        }
        private void SetupColumns(vD.TableGrid openXmlTableGrid)
        {
            // Without a grid no widths are recorded, so every section width comes out 0.
            if (openXmlTableGrid == null)
            {
                return;
            }

            foreach (var element in openXmlTableGrid.Elements())
            {
                var gridColumn = element as vD.GridColumn;
                if (gridColumn != null)
                {
                    double length = TSC.EmuToDIPs(gridColumn.Width);

                    length = PixelFromEMU(length);
                    colWidths.Add(length);
                }
            }
        }
        private void SetupRows(vDT openXmlTable)
        {
            foreach (var element in openXmlTable.Elements())
            {
                var row = element as vD.TableRow;
                if (row != null)
                {
                    // A row with no height starts at 0 and relies on the measuring pass to grow
                    // it.
                    var height = TSC.EmuToDIPs(row.Height ?? 0);

                    height = PixelHeightFromEMU(height);

                    rowHeights.Add(height);
                }
            }
        }
        private void SetupCells(vDT openXmlTable)
        {
            int row = 0;
            foreach (var trElement in openXmlTable.Elements())
            {
                var tr = trElement as vD.TableRow;
                if (tr != null)
                {
                    // A scratch element for each row that is never attached to WE; the first pass
                    // lays the row's cells into it only to learn their height.
                    OED cell = OED.GE(Framework.O.SP, Framework.K);

                    // Measuring pass with merging on. For example, a row declared at 20 whose
                    // cells need 35 is raised to 35 before the second pass places cells.
                    CreateCellsForRow(tr, ++row, cell, true);
                    //height of cell would be the max tableRow height
                    rowHeights[row - 1] = Math.Max(rowHeights[row - 1], cell.BoundingBox.I);
                }
            }


            row = 0;
            foreach (var trElement in openXmlTable.Elements())
            {
                var tr = trElement as vD.TableRow;
                if (tr != null)
                {
                    CreateCellsForRow(tr, ++row, WE, false);
                }
            }

        }
        private void CreateCellsForRow(vD.TableRow row, int ordinalRow, OED parent, bool mergeCells)
        {
            int col = 0;
            foreach (var child in row.Elements())
            {
                var tc = child as vD.TableCell;
                if (tc != null)
                {
                    if (mergeCells)
                    {
                        // In the measuring pass, cells spanning two or more rows are skipped so
                        // they cannot inflate a single row, but col still advances: a row holding
                        // A (rowSpan 2) and then B gives B column 2.
                        if (tc.RowSpan != null)
                        {
                            if (tc.RowSpan.Value >= 2)
                            {
                                col++;
                                continue;
                            }
                        }
                    }

                    CreateCell(tc, ordinalRow, ++col, parent, mergeCells);
                }
            }
        }
        private void CreateCell(vD.TableCell cell, int ordinalRow, int ordinalCol, OED parent, bool merge)
        {
            // Continuation cells of a horizontal or vertical merge produce nothing. The caller has
            // already advanced col, so these cells still occupy their grid position.
            if (cell.HorizontalMerge != null)
            {
                if (cell.HorizontalMerge.Value)
                {
                    return;
                }
            }

            if (cell.VerticalMerge != null)
            {
                if (cell.VerticalMerge.Value)
                {
                    return;
                }
            }


            OED tableCell = TableCellPresenter.Create(cell, ordinalRow, ordinalCol, myTableProperties, this, Framework, merge);


            parent.SE(tableCell);

        }
    }
}
