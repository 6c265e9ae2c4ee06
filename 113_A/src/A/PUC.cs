/*
 * Represents a group of cells given by a CellRangeReference. It starts from the first cell's
 * bounding box, reference and parent, then grows as FH is called with each cell of the range,
 * until the range's end cell arrives and CH becomes true. FH also changes each cell's style and
 * can apply borders at the range edges. A static counter supplies the XE suffix, and RE resets it.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using A;

namespace A
{
    using ImageGear.Formats.Office.Spreadsheets;

    internal class PUC : NRC
    {
        private const string ElementPrefix = "mc";

        /// <summary>
        /// counter is shared by every instance, so XE suffixes keep increasing across ranges until
        /// RE sets it back to 0.
        /// </summary>
        private static int counter = 0;
        private CellRangeReference range;
        private List<NRC> cells;
        private bool complete;

        internal PUC(NRC cell, OIE document, CellRangeReference range)
            : base(document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD)
        {
            this.range = range;
            this.XE = WLD.B(15613) + Convert.ToString(PUC.counter++, System.Globalization.CultureInfo.InvariantCulture);
            this.BoundingBox.F = cell.BoundingBox.F;
            this.BoundingBox.G = cell.BoundingBox.G;
            this.BoundingBox.H = cell.BoundingBox.H;
            this.BoundingBox.I = cell.BoundingBox.I;
            GWC content = GWC.IG(this.BindingElement, (cell.Content != null) ? cell.Content.Style.O() : cell.Style.O());

            this.Content = content;
            // Reference comes from the given cell, so that cell is the anchor that FH compares
            // later cells against.
            this.Reference = cell.Reference;
            this.OpenXmlCell = cell.OpenXmlCell;
            this.Parent = cell.Parent;
            LPC style = cell.Style.O();
            style.S(style.U<NRC>(NRC.HB), false);
            this.Style = style;
            this.cells = new List<NRC>();
        }

        internal bool CH
        {
            get
            {
                return this.complete;
            }
        }

        internal CellRangeReference DH
        {
            get
            {
                return this.range;
            }
        }

        private NRC LastCell
        {
            get
            {
                // Throws when cells is empty; FH reads it only after checking that cells has
                // entries.
                return this.cells[this.cells.Count - 1];
            }
        }

        public static void RE()
        {
            PUC.counter = 0;
        }

        /// <summary>
        /// Growth depends on call order. A cell whose H is above both the anchor's and the last
        /// recorded cell's adds its BoundingBox.I. A cell with the anchor's H and a G above the
        /// last cell's adds its BoundingBox.H. After completion, calls still change the style and
        /// borders but add nothing.
        /// </summary>
        internal void FH(NRC cell, GXC sheet)
        {
            cell.Style.S(cell.Style.U<NRC>(NRC.LB), false);

            if (sheet.Settings.ShowGridLines)
            {
                this.ApplyRangeBorders(cell, sheet);
            }

            if (null != this.cells)
            {
                if (!this.complete)
                {
                    // The first call only records the cell. Example: with anchor G 1, H 3 and end
                    // cell G 2, H 4, cells (1,3), (2,3), (1,4), (2,4) in turn: the second adds H,
                    // the third adds I, and the fourth adds nothing and sets complete.
                    if (this.cells.Count > 0)
                    {
                        if (cell.Reference.H > this.Reference.H)
                        {
                            if (cell.Reference.H > this.LastCell.Reference.H)
                            {
                                this.BoundingBox.I += cell.BoundingBox.I;
                            }
                        }
                        else if (cell.Reference.H == this.Reference.H)
                        {
                            if (cell.Reference.G > this.LastCell.Reference.G)
                            {
                                // In right-to-left sheets, F moves to each newly added cell's F as
                                // the box widens.
                                if (sheet.Settings.RightToLeft)
                                {
                                    this.BoundingBox.F = cell.BoundingBox.F;
                                }

                                this.BoundingBox.H += cell.BoundingBox.H;
                            }
                        }

                        // The end-cell check runs only when cells already has entries, and the
                        // cell that completes the range is still recorded.
                        if (cell.Reference.G == this.range.EndCell.G)
                        {
                            if (cell.Reference.H == this.range.EndCell.H)
                            {
                                this.complete = true;
                            }
                        }
                    }

                    this.cells.Add(cell);
                }
            }
        }

        /// <summary>
        /// Only the range edges a cell lies on are passed to WFD.K, and right-to-left sheets swap
        /// Left and Right for the begin and end G. A corner cell makes two calls.
        /// </summary>
        private void ApplyRangeBorders(NRC cell, GXC sheet)
        {
            WFD border = cell.Border;
            if (null != border)
            {
                if (sheet.Settings.RightToLeft)
                {
                    if (this.DH.BeginCell.H == cell.Reference.H)
                    {
                        WFD.K(border, IGBorderEdgeType.Top);
                    }

                    if (this.DH.BeginCell.G == cell.Reference.G)
                    {
                        WFD.K(border, IGBorderEdgeType.Right);
                    }

                    if (this.DH.EndCell.H == cell.Reference.H)
                    {
                        WFD.K(border, IGBorderEdgeType.Bottom);
                    }

                    if (this.DH.EndCell.G == cell.Reference.G)
                    {
                        WFD.K(border, IGBorderEdgeType.Left);
                    }
                }
                else
                {
                    if (this.DH.BeginCell.H == cell.Reference.H)
                    {
                        WFD.K(border, IGBorderEdgeType.Top);
                    }

                    if (this.DH.BeginCell.G == cell.Reference.G)
                    {
                        WFD.K(border, IGBorderEdgeType.Left);
                    }

                    if (this.DH.EndCell.H == cell.Reference.H)
                    {
                        WFD.K(border, IGBorderEdgeType.Bottom);
                    }

                    if (this.DH.EndCell.G == cell.Reference.G)
                    {
                        WFD.K(border, IGBorderEdgeType.Right);
                    }
                }
            }
        }
    }
}
