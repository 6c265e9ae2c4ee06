namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Spreadsheet;

    /// <summary>
    /// One cell of a worksheet page: its box in the row, its style (from the workbook's cell
    /// format), its border, number format and text content. IG builds it at the layout cursor and
    /// moves the cursor on; YD draws it after its row and the row below exist.
    /// </summary>
    internal class NRC : OPC
    {
        /// <summary>
        /// The padding between a cell's edges and its text.
        /// </summary>
        internal const double AB = 2.0;

        public static readonly DependencyProperty HB = DependencyProperty.Register(nameof(Border), typeof(WFD), typeof(NRC), new PropertyMetadata(null));

        public static readonly DependencyProperty IB = DependencyProperty.Register(nameof(NumberFormat), typeof(VID), typeof(NRC), new PropertyMetadata(null));

        /// <summary>
        /// The indent of the cell's text (three per indent level of the cell's alignment).
        /// </summary>
        public static readonly DependencyProperty KB = DependencyProperty.Register("Indent", typeof(uint), typeof(NRC), new PropertyMetadata(0u));

        /// <summary>
        /// The cell's fill: the background brush of the text elements, set for cells.
        /// </summary>
        public static readonly DependencyProperty LB = PPC.I;

        private NTC reference;
        private NRC masterCell;
        private GWC content;
        private Cell openXmlCell;
        private UAD parent;
        private WFD border;
        private VID numberFormat;
        private FDD formattingRecord;
        private List<OPC> ownContent;

        internal NRC(JSD element)
            : base(element)
        {
            OwnContent = new List<OPC>();
            Parent = null;
        }

        /// <summary>
        /// Border and number format are taken from the style when it is set.
        /// </summary>
        public override LPC Style
        {
            get
            {
                return base.Style;
            }

            set
            {
                base.Style = value;
                if (value == null)
                {
                    return;
                }

                WFD cellBorder = null;
                if (value.V<WFD>(HB, ref cellBorder))
                {
                    Border = cellBorder;
                }

                VID format = null;
                if (value.V<VID>(IB, ref format))
                {
                    NumberFormat = format;
                }
            }
        }

        /// <summary>
        /// The box of the cell's text, which may reach past the cell.
        /// </summary>
        public override OTD UD
        {
            get
            {
                if (Content == null || Content.Inlines.Count == 0 || Style == null)
                {
                    return base.UD;
                }

                return Content.UD;
            }
        }

        internal NTC Reference
        {
            get { return reference; }
            set { reference = value; }
        }

        internal NRC MasterCell
        {
            get { return masterCell; }
            set { masterCell = value; }
        }

        internal GWC Content
        {
            get { return content; }
            set { content = value; }
        }

        internal Cell OpenXmlCell
        {
            get { return openXmlCell; }
            set { openXmlCell = value; }
        }

        internal UAD Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        internal WFD Border
        {
            get { return border; }
            private set { border = value; }
        }

        internal VID NumberFormat
        {
            get { return numberFormat; }
            private set { numberFormat = value; }
        }

        /// <summary>
        /// Whether the cell holds text.
        /// </summary>
        internal bool BG
        {
            get { return Content != null && Content.Inlines.Count > 0; }
        }

        /// <summary>
        /// Whether the cell's text reaches past the cell on either side, so that it spreads over
        /// the empty neighbours (UAD.H).
        /// </summary>
        internal bool FG
        {
            get
            {
                if (!BG)
                {
                    return false;
                }

                OTD text = Content.UD;
                return text.F < Content.BoundingBox.F || text.F + text.H > Content.BoundingBox.F + Content.BoundingBox.H;
            }
        }

        /// <summary>
        /// The box without the inner halves of the borders.
        /// </summary>
        private OTD BorderlessBounds
        {
            get
            {
                OTD bounds = new OTD(BoundingBox.F, BoundingBox.G, BoundingBox.H, BoundingBox.I);
                if (Border == null)
                {
                    return bounds;
                }

                if (!XPC.IsNullOrNone(Border.Left))
                {
                    bounds.F += Border.Left.N / 2;
                    bounds.H -= Border.Left.N / 2;
                }

                if (!XPC.IsNullOrNone(Border.Right))
                {
                    bounds.H -= Border.Right.N / 2;
                }

                if (!XPC.IsNullOrNone(Border.Top))
                {
                    bounds.G += Border.Top.N / 2;
                    bounds.I -= Border.Top.N / 2;
                }

                if (!XPC.IsNullOrNone(Border.Bottom))
                {
                    bounds.I -= Border.Bottom.N / 2;
                }

                return bounds;
            }
        }

        private List<OPC> OwnContent
        {
            get { return ownContent; }
            set { ownContent = value; }
        }

        /// <summary>
        /// The cell of a worksheet cell element on the page, or null for a hidden column. A cell of
        /// a merged range hands its content to the range's master.
        /// </summary>
        internal static NRC IG(Cell rawCell, UAD parent, MZC page, GXC sheet, ExcelCore document, JSD output)
        {
            NTC cellReference = new NTC((rawCell.CellReference != null && rawCell.CellReference.HasValue) ? rawCell.CellReference.Value : string.Empty);
            if (sheet.ColumnDescriptions.B(cellReference.G))
            {
                return null;
            }

            NRC cell = Create(parent, sheet, document, output, sheet.ColumnDescriptions.C(cellReference.G), rawCell);
            cell.Reference = cellReference;
            cell.Content = GWC.IG(cell.BindingElement, FindFont(cell, document));
            // Only the first cell of a row is held to the page's width.
            if (parent.Cells.Count == 0 && cell.BoundingBox.H > output.SP.TN.O.H)
            {
                cell.BoundingBox.H = output.SP.TN.O.H;
            }

            CellRangeReference range = sheet.MergedCellDescriptions.A(cell);
            if (range != null)
            {
                // The range's first cell on the page makes its master, which every cell of the
                // range then joins.
                PUC master = range.UpdateResult(cell, output.SP, sheet);
                bool isMaster = master.OpenXmlCell == cell.OpenXmlCell;
                // The master's content is built once: when the master is made, or at the last
                // column of the range or page on the range's (or page's) last row.
                if (isMaster || cell.Reference.G == page.EndColumn && (cell.Reference.H == range.EndCell.H || cell.Reference.H == page.EndRow))
                {
                    master.FindCellContents(document);
                    master.YD(null, null, output);
                }

                return cell;
            }

            if (sheet.Settings.ShowGridLines)
            {
                WFD.J(cell.Border);
            }

            cell.FindCellContents(document);
            return cell;
        }

        /// <summary>
        /// The cell of a column that the row holds no cell element for: its box and gridlines.
        /// </summary>
        internal static NRC IG(uint column, UAD parent, GXC sheet, ExcelCore document, JSD output)
        {
            if (sheet.ColumnDescriptions.B(column))
            {
                return null;
            }

            NRC cell = Create(parent, sheet, document, output, sheet.ColumnDescriptions.C(column), null);
            if (sheet.Settings.ShowGridLines)
            {
                WFD.J(cell.Border);
            }

            return cell;
        }

        private static NRC Create(UAD parent, GXC sheet, ExcelCore document, JSD output, double columnWidth, Cell rawCell)
        {
            OIE doc = output.SP;
            bool rightToLeft = sheet.Settings.RightToLeft;
            NRC cell = new NRC(doc.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            cell.OpenXmlCell = rawCell;
            cell.Parent = parent;
            cell.formattingRecord = FindFormattingRecord(cell, document);
            cell.Style = ApplyStyle(cell, sheet, document);
            // Right to left, the cursor marks the cell's right edge.
            cell.BoundingBox.F = rightToLeft ? doc.TN.N.X - columnWidth : doc.TN.N.X;
            cell.BoundingBox.G = doc.TN.N.Y;
            cell.BoundingBox.H = columnWidth;
            cell.BoundingBox.I = parent.Height;
            doc.TN.N.X = rightToLeft ? doc.TN.N.X - columnWidth : doc.TN.N.X + columnWidth;
            return cell;
        }

        /// <summary>
        /// The cell format of the cell's style index, or of its row's when the cell has none.
        /// </summary>
        private static FDD FindFormattingRecord(NRC cell, ExcelCore document)
        {
            uint styleIndex = 0;
            if (cell.OpenXmlCell != null && cell.OpenXmlCell.StyleIndex != null && cell.OpenXmlCell.StyleIndex.HasValue)
            {
                styleIndex = cell.OpenXmlCell.StyleIndex.Value;
            }
            else if (cell.Parent != null && cell.Parent.HasCustomFormat && cell.Parent.StyleIndex > 0)
            {
                styleIndex = cell.Parent.StyleIndex;
            }

            return document.FindCellFormat(styleIndex);
        }

        private static LPC ApplyStyle(NRC cell, GXC sheet, ExcelCore document)
        {
            FDD record = cell.formattingRecord;
            if (record == null)
            {
                return null;
            }

            LPC style = new LPC(record.CellFormat);
            if (record.Border != null)
            {
                style.DB(record.Border, sheet, document);
            }

            if (record.Fill != null)
            {
                style.BB(record.Fill, document);
            }

            double numberValue;
            if (record.NumberingFormat != null)
            {
                style.EB(record.NumberingFormat, document);
            }
            else if (record.NumberingFormatIndex > 0)
            {
                style.EB(record.NumberingFormatIndex, document);
            }
            else if (cell.OpenXmlCell != null && cell.OpenXmlCell.CellValue != null && double.TryParse(cell.OpenXmlCell.CellValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out numberValue))
            {
                style.FB();
            }

            return style;
        }

        private static LPC FindFont(NRC cell, ExcelCore document)
        {
            FDD record = cell.formattingRecord;
            if (record == null)
            {
                return null;
            }

            LPC style = new LPC(record.CellFormat);
            if (record.Alignment != null)
            {
                style.Z(record.Alignment);
            }

            if (record.Font != null)
            {
                style.CB(record.Font, document);
            }

            // Right-to-left sheets set the flow direction on the text, not on the cell box.
            if (cell.Parent != null && cell.Parent.Parent != null && cell.Parent.Parent.Settings.RightToLeft)
            {
                style.Setters.Add(XFD.G(GWC.OC, FlowDirection.RightToLeft));
            }

            return style;
        }

        public override OPC XD(OIE document)
        {
            NRC cell = new NRC(document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            cell.IF(this);
            cell.Reference = Reference;
            cell.OpenXmlCell = OpenXmlCell;
            cell.Parent = Parent;
            cell.Border = Border;
            cell.NumberFormat = NumberFormat;
            return cell;
        }

        /// <summary>
        /// Draws the cell into the page's output: its text, its background (into the master's
        /// content for a merged cell, so one fill covers the range) and its borders, which are
        /// matched with those of the cell beside it and of the row below.
        /// </summary>
        internal void YD(NRC otherCell, UAD row, JSD output)
        {
            if (Content != null)
            {
                Content.YD();
                if (Content.BindingElement.ChildNodes.Count > 0)
                {
                    BindingElement.AppendChild(Content.BindingElement);
                }
            }

            if (Style != null)
            {
                Brush background = null;
                if (Style.V<Brush, NRC>(LB, ref background))
                {
                    List<OPC> target = MasterCell != null ? MasterCell.OwnContent : OwnContent;
                    JSD owner = MasterCell != null ? MasterCell.BindingElement : BindingElement;
                    target.Add(OTC.AG(BorderlessBounds, background, owner));
                }

                DefaultBorder(otherCell, row);
            }

            // A cell with no text, background or border adds nothing to the page.
            if (BindingElement.ChildNodes.Count > 0)
            {
                output.AppendChild(BindingElement);
            }
        }

        /// <summary>
        /// The text of the cell by its type: a shared string, a number or date (aligned as the
        /// workbook aligns numbers), an inline string or a boolean; then formatted into the cell.
        /// </summary>
        internal void FindCellContents(ExcelCore document)
        {
            Cell rawCell = OpenXmlCell;
            GWC cellContent = Content;
            if (rawCell == null || cellContent == null)
            {
                return;
            }

            // The text is laid out inside the borders.
            OTD bounds = BorderlessBounds;
            cellContent.BoundingBox.F = bounds.F;
            cellContent.BoundingBox.G = bounds.G;
            cellContent.BoundingBox.H = bounds.H;
            cellContent.BoundingBox.I = bounds.I;
            MPC sharedString = null;
            string cellValue = string.Empty;
            if (rawCell.DataType != null)
            {
                switch (rawCell.DataType.Value)
                {
                    case CellValues.SharedString:
                        sharedString = document.GetSharedString(int.Parse(rawCell.CellValue.InnerText, CultureInfo.InvariantCulture));
                        break;
                    case CellValues.Number:
                        cellValue = rawCell.CellValue.InnerText;
                        AlignAsNumber(cellContent, document.Defaults.NumberJustification);
                        break;
                    case CellValues.Date:
                        // The serial counts days from 1 January 1900 as day 1; from 1 March 1900 it is
                        // an OLE date, past the leap day 1900 lacks. Text is read as an ISO date.
                        double serial;
                        if (double.TryParse(rawCell.CellValue.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out serial))
                            cellValue = (serial < 60 ? new DateTime(1900, 1, 1).AddDays(serial - 1) : DateTime.FromOADate(serial)).ToString();
                        else
                            cellValue = DateTime.Parse(rawCell.CellValue.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToString();
                        AlignAsNumber(cellContent, document.Defaults.NumberJustification);
                        break;
                    case CellValues.InlineString:
                        cellValue = rawCell.InlineString.Text.Text;
                        break;
                    case CellValues.Boolean:
                        cellValue = rawCell.CellValue.InnerText == "1" ? bool.TrueString : bool.FalseString;
                        AlignAsNumber(cellContent, document.Defaults.BooleanJustification);
                        break;
                    default:
                        if (rawCell.CellValue != null && rawCell.CellValue.InnerText != null)
                        {
                            cellValue = rawCell.CellValue.InnerText;
                        }

                        break;
                }
            }
            else if (rawCell.CellValue != null)
            {
                // A value with no type is a number.
                cellValue = rawCell.CellValue.InnerText;
                AlignAsNumber(cellContent, document.Defaults.NumberJustification);
            }

            if (string.IsNullOrEmpty(cellValue) && sharedString == null)
            {
                return;
            }

            if (sharedString != null)
            {
                sharedString.G(cellContent, document);
            }
            else
            {
                OZC contentItem = OZC.AG(cellContent, cellValue, cellContent.Style);
                if (NumberFormat != null)
                {
                    // Only the general format (0) is shortened to fit the cell.
                    if (NumberFormat.Id == 0)
                    {
                        DesiredDecimalPlaces(contentItem, cellContent, document);
                    }

                    NumberFormat.I(contentItem, document);
                }

                cellContent.QG(contentItem);
            }

            document.Formatter.H(cellContent);
        }

        private static void AlignAsNumber(GWC cellContent, TextAlignment alignment)
        {
            if (cellContent.Style != null && cellContent.Style.U(GWC.QC) == null)
            {
                cellContent.Style.Setters.Add(XFD.G(GWC.QC, alignment));
            }
        }

        /// <summary>
        /// Shortens a number that does not fit the cell: fewer decimal places, then grouped digits
        /// with fewer places, then as many '#' as fit, as a spreadsheet shows it.
        /// </summary>
        private void DesiredDecimalPlaces(OZC contentItem, GWC cellContent, ExcelCore document)
        {
            // Margin added to every measured width before it is compared with the content width.
            const double buffer = 5.33;
            double cellWidth = cellContent.BoundingBox.H;
            foreach (BID item in contentItem.Content)
            {
                if (item.BindingElement == null)
                {
                    continue;
                }

                string value = item.BindingElement.InnerText;
                int wholeValue;
                double numberValue = 0;
                bool wholeNumber;
                int wholeNumberBitMask = 0;
                int maxSize = 0;
                bool needReduction;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out wholeValue))
                {
                    wholeNumber = true;
                    if (document.Formatter.J(null, wholeValue.ToString(CultureInfo.InvariantCulture), cellContent.Style).Width + buffer <= cellWidth)
                    {
                        item.BindingElement.InnerText = wholeValue.ToString(CultureInfo.InvariantCulture);
                        continue;
                    }

                    needReduction = true;
                    maxSize = 5;
                }
                else if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out numberValue))
                {
                    wholeNumber = false;
                    int numberLength = (int)Math.Log10(Math.Abs(numberValue)) + 1;
                    wholeNumberBitMask = 10 - numberLength;
                    needReduction = document.Formatter.J(null, numberValue.ToString(CultureInfo.InvariantCulture), cellContent.Style).Width + buffer > cellWidth;
                    maxSize = 5;
                }
                else
                {
                    continue;
                }

                if (needReduction)
                {
                    bool fitted = false;
                    do
                    {
                        string format = string.Format(CultureInfo.InvariantCulture, "###,###,###{0}{0}{1}.{2}{2}{3}{3}{4}{4}{5}{5}", maxSize > 0 ? "#" : string.Empty, maxSize > 0 ? "#" : string.Empty, maxSize > 1 ? "#" : string.Empty, maxSize > 2 ? "#" : string.Empty, maxSize > 3 ? "#" : string.Empty, maxSize > 4 ? "#" : string.Empty);
                        value = wholeNumber ? wholeValue.ToString(format, CultureInfo.InvariantCulture) : numberValue.ToString(format, CultureInfo.InvariantCulture);
                        if (document.Formatter.J(null, value, cellContent.Style).Width + buffer <= cellWidth)
                        {
                            item.BindingElement.InnerText = value;
                            fitted = true;
                            break;
                        }
                    }
                    while (--maxSize >= 0);
                    if (fitted)
                    {
                        continue;
                    }

                    // A number longer than the cell shows as many '#' as fit.
                    string noFit = "#.#";
                    do
                    {
                        if (document.Formatter.J(null, noFit, cellContent.Style).Width + buffer <= cellWidth)
                        {
                            break;
                        }

                        noFit = noFit.Substring(0, noFit.Length - 1);
                    }
                    while (noFit.Length > 0);
                    item.BindingElement.InnerText = noFit;
                }
                else
                {
                    bool fitted = false;
                    do
                    {
                        string format = "0.";
                        for (int place = 0; place < 10; place++)
                        {
                            format += wholeNumberBitMask > Math.Max(0, place - 1) ? "##" : string.Empty;
                        }

                        value = numberValue.ToString(format, CultureInfo.InvariantCulture);
                        if (document.Formatter.J(null, value, cellContent.Style).Width + buffer <= cellWidth)
                        {
                            item.BindingElement.InnerText = Math.Round(numberValue, Math.Max(0, wholeNumberBitMask - 1)).ToString(format, CultureInfo.InvariantCulture);
                            fitted = true;
                            break;
                        }
                    }
                    while (--wholeNumberBitMask >= 0);
                    if (!fitted)
                    {
                        item.BindingElement.InnerText = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Matches the shared edges with the cell beside it and the cell below (the heavier border
        /// is copied to both and marked, S, as drawn), then draws the four edges.
        /// </summary>
        private void DefaultBorder(NRC otherCell, UAD row)
        {
            bool leftToRight = !Parent.Parent.Settings.RightToLeft;
            WFD thisCell = Border;
            WFD cell = otherCell != null ? otherCell.Border : null;
            if (thisCell == null)
            {
                return;
            }

            if (cell != null)
            {
                if (leftToRight)
                {
                    if (cell.Left != null)
                    {
                        if (XPC.Compare(thisCell.Right, cell.Left) > 0)
                        {
                            cell.Left = thisCell.Right.Y();
                            cell.Left.S = true;
                        }
                        else
                        {
                            thisCell.Right = cell.Left.Y();
                            thisCell.Right.S = true;
                        }
                    }
                }
                else if (cell.Right != null)
                {
                    if (XPC.Compare(thisCell.Left, cell.Right) > 0)
                    {
                        cell.Right = thisCell.Left.Y();
                        cell.Right.S = true;
                    }
                    else
                    {
                        thisCell.Left = cell.Right.Y();
                        thisCell.Left.S = true;
                    }
                }
            }

            NRC target = null;
            NRC previous = null;
            NRC following = null;
            // The row below is compared only when it starts at this cell's bottom edge.
            if (row != null && row.Cells.Count > 0 && row.Cells[0].BoundingBox.G == BoundingBox.G + BoundingBox.I)
            {
                double myLeft = BoundingBox.F;
                double myRight = myLeft + BoundingBox.H;
                foreach (NRC rowCell in row.Cells)
                {
                    double left = rowCell.BoundingBox.F;
                    double right = left + rowCell.BoundingBox.H;
                    if (myLeft == right)
                    {
                        previous = rowCell;
                        continue;
                    }

                    if (myRight == left)
                    {
                        following = rowCell;
                        continue;
                    }

                    if ((left <= myLeft && right > myLeft) || (left < myRight && right >= myRight))
                    {
                        target = rowCell;
                        continue;
                    }

                    if (leftToRight ? myRight < left : right < myLeft)
                    {
                        break;
                    }
                }
            }

            if (target != null && target.Border != null && target.Border.Top != null)
            {
                if (XPC.Compare(thisCell.Bottom, target.Border.Top) > 0)
                {
                    target.Border.Top = thisCell.Bottom.Y();
                    target.Border.Top.S = true;
                }
                else
                {
                    thisCell.Bottom = target.Border.Top.Y();
                    thisCell.Bottom.S = true;
                }
            }

            WFD.M(thisCell, this, BoundingBox, OwnContent, previous != null ? previous.Border : null, following != null ? following.Border : null);
        }
    }
}
