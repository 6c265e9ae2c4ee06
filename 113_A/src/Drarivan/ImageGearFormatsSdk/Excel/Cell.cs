/*
 * Turns one spreadsheet cell from the OpenXML worksheet into a positioned output element.
 * Implement works out the cell's formatting record and style, places the cell at the document's
 * running layout cursor, and fills in its text. PostProcess later attaches the content, the
 * background and the borders to the output tree. The layout cursor doc.Layout.RelativePosition is
 * shared state: each Implement call reads it for the cell's edge and then moves it by the column
 * width, so the order of the calls decides where cells land. A static counter numbers cell IDs
 * across calls until ResetState clears it, and DefaultBorder reconciles shared edges with
 * neighbouring cells before drawing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Drarivan.ImageGearFormatsSdk;

using DocumentFormat.OpenXml.Spreadsheet;

namespace Drarivan.ImageGearFormatsSdk.Excel
    {
    /// <summary>
    /// Spreadsheet cell component. Instances come only from the static Implement overloads; the
    /// internal constructor only allocates OwnContent and clears Parent.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class Cell : OfficeComponent
        {
        #region Constants

        private const string CELLTAG = "c";
        private const string FILLTAG = "fill";

        #endregion // Constants

        #region Fields

        /// <summary>
        /// Parsed from the raw cell's reference attribute. The default-column overload never sets
        /// it, so it stays null for those cells.
        /// </summary>
        private CellAddress reference;
        /// <summary>
        /// When set, PostProcess adds this cell's background rectangle to the master's OwnContent
        /// and binding element rather than to this cell's own.
        /// </summary>
        private Cell master;
        private GeneralData content;
        /// <summary>
        /// Source worksheet cell. It is null for cells built by the column-index overload, which is
        /// why FindFormattingRecord and ApplyStyle test it before reading StyleIndex or CellValue.
        /// </summary>
        private DocumentFormat.OpenXml.Spreadsheet.Cell openXmlCell;
        private Row parent;
        private Border border;
        private NumberFormat numberFormat;
        private CellFormatRecord formattingRecord;
        /// <summary>
        /// Holds background rectangles added in PostProcess, including those of merged cells that
        /// name this cell as MasterCell. It is passed to Border.DrawRectangle with the borders.
        /// </summary>
        private List<PresentationElement> ownContent;

        #endregion // Fields

        #region Static Members

        /// <summary>
        /// Style key. The Style setter copies a Border found under this key into the Border
        /// property; if none is found, the previous Border is kept.
        /// </summary>
        public static readonly DependencyProperty BorderProperty =
            DependencyProperty.Register("Border", typeof(Border), typeof(Cell),
            new PropertyMetadata(null));
        
        public static readonly DependencyProperty NumberFormatProperty =
            DependencyProperty.Register("NumberFormat", typeof(NumberFormat), typeof(Cell),
            new PropertyMetadata(null));

        public static readonly DependencyProperty FormattingRecordProperty =
            DependencyProperty.Register("FormattingRecord", typeof(CellFormatRecord), typeof(Cell),
            new PropertyMetadata(null));

        /// <summary>
        /// The boxed default must be a uint to match the registered type; a plain 0 would be an
        /// int, and DependencyProperty.Register rejects a default whose type differs.
        /// </summary>
        public static readonly DependencyProperty FormattingRecordIndexProperty =
            DependencyProperty.Register("FormattingRecordIndex", typeof(uint), typeof(Cell),
            new PropertyMetadata((uint)0));

        /// <summary>
        /// Looked up in PostProcess with TryGetValue&lt;Brush, Cell&gt;; a brush found here becomes
        /// a BackgroundRectangle.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background", typeof(Brush), typeof(Cell),
            new PropertyMetadata(null));

        public static readonly double MasterBackgroundOffset = 3d;
        public static readonly double CellBackgroundOffset = 1d;
        #endregion // Static Members

        /// <summary>
        /// Extent of the cell's text: the union of the Content box and every inline run's box, so
        /// text that spills past the column widens the result.
        /// </summary>
        public override OutputData BoundingBoxData
            {
            get
                {
                // Any of these three cases falls back to the component's own box: no content, no
                // runs, or no style.
                if (Content == null)
                    return base.BoundingBoxData;
                if (Content.Inlines.Count == 0)
                    return base.BoundingBoxData;
                if (Style == null)
                    return base.BoundingBoxData;

                double minX;
                double minY;
                double maxX;
                double maxY;

                minX = Content.BoundingBox.X;
                minY = Content.BoundingBox.Y;
                maxX = minX + Content.BoundingBox.Width;
                maxY = minY + Content.BoundingBox.Height;

                PresentationRunElement element = null;
                // Each inline is cast to PresentationRunElement and used without a null check, so
                // the collection is expected to hold only runs.
                foreach (PresentationItemBase inline in Content.Inlines)
                    {
                    element = inline as PresentationRunElement;
                    if (element.BoundingBox.X < minX)
                        minX = element.BoundingBox.X;
                    if (element.BoundingBox.Y < minY)
                        minY = element.BoundingBox.Y;
                    if (element.BoundingBox.X + element.BoundingBox.Width > maxX)
                        maxX = element.BoundingBox.X + element.BoundingBox.Width;
                    if (element.BoundingBox.Y + element.BoundingBox.Height > maxY)
                        maxY = element.BoundingBox.Y + element.BoundingBox.Height;
                    }
                // Example: Content box (10,20,50,15) and one run at (5,22,70,10) give minX 5, minY
                // 20, maxX 75, maxY 35, so the result is (5,20,70,15).
                return new OutputData(minX, minY, (maxX - minX), (maxY - minY));
                }
            }

        #region Construction
        /// <summary>
        /// Content, Reference and the formatting fields stay unset here; the Implement overloads
        /// assign them after construction.
        /// </summary>
        internal Cell(ComponentElement element)
            : base(element)
            {
            // PostProcess adds to OwnContent without a null check, so it must be allocated here.
            OwnContent = new List<PresentationElement>();
            Parent = null;
            }

        #endregion // Construction

        #region Style Application Overrides

        /// <summary>
        /// Setting the style also pulls Border and NumberFormat out of it. Implement assigns Style
        /// before gridline borders and FindCellContents, which read these two properties.
        /// </summary>
        public override ComponentStyle Style
            {
            set
                {
                base.Style = value;
                if (Style == null)
                    return;

                Border border = null;
                // TryGetValue leaves the local untouched when the key is absent, so the property
                // is only overwritten when the style carries a value.
                if (Style.TryGetValue<Border>(BorderProperty, ref border))
                    {
                    Border = border;
                    }

                NumberFormat format = null;
                if (Style.TryGetValue<NumberFormat>(NumberFormatProperty, ref format))
                    {
                    NumberFormat = format;
                    }
                }
            }
        #endregion // Style Application Overrides

        #region Members
        /* cell reference */
        internal CellAddress Reference
            {
            get { return reference; }
            set { reference = value; }
            }
        /* master cell reference */
        internal Cell MasterCell
            {
            get { return master; }
            set { master = value; }
            }

        /* content of the cell */
        internal GeneralData Content
            {
            get { return content; }
            set { content = value; }
            }

        // Rich-text check to see if contents of cell contain multiple formatting
        internal bool IsRichText
            {
            get
                {
                // True only when Content reports at least one run element; a null Content yields
                // false.
                bool bRes = false;

                if (Content != null)
                    {
                    if (Content.RunElements > 0)
                        bRes = true;
                    }

                return bRes;
                }
            }

        // Wrap check to see if contents of cell needs to be wrapped
        internal bool IsWrapped
            {
            get
                {
                bool bRes = false;

                if (Content != null)
                    {
                    if (Content.Inlines != null)
                        {
                        if (Content.Inlines.Count > 0)
                            {
                            // minX starts as NaN and maxX as 0, so the first run seeds both. A
                            // later run whose right edge is exactly 0 would reseed maxX, which
                            // changes nothing since 0 is the sentinel.
                            double minX = double.NaN;
                            double maxX = 0;

                            PresentationRunElement element;

                            foreach (PresentationItemBase inline in Content.Inlines)
                                {
                                element = inline as PresentationRunElement;

                                // NaN is used to mean not set yet, so the first run always
                                // sets minX.
                                if (double.IsNaN(minX))
                                    minX = element.BoundingBox.X;
                                else if (element.BoundingBox.X < minX)
                                    minX = element.BoundingBox.X;

                                if (maxX == 0)
                                    maxX = element.BoundingBox.X + element.BoundingBox.Width;
                                else if (element.BoundingBox.X + element.BoundingBox.Width > maxX)
                                    maxX = element.BoundingBox.X + element.BoundingBox.Width;
                                }

                            // Example: content box X=0, Width=60 and runs spanning 0..75 give maxX
                            // 75 > 60, so the content counts as wrapped. Runs inside 0..60 give
                            // false.
                            if (minX < Content.BoundingBox.X ||
                                maxX > Content.BoundingBox.X + Content.BoundingBox.Width)
                                bRes = true;
                            }
                        }
                    }

                return bRes;
                }
            }

        // RichTextHeight is used on rich-text cells to determine
        // how high the cell content is.
        internal double RichTextHeight
            {
            get
                {
                // Height of the tallest run, or 0 when Content is null. Unlike IsWrapped, this
                // does not test Inlines for null before iterating.
                double height = 0;

                if (Content != null)
                    {
                    PresentationRunElement element;

                    foreach (PresentationItemBase inline in Content.Inlines)
                        {
                        element = inline as PresentationRunElement;

                        if (height < element.BoundingBox.Height)
                            height = element.BoundingBox.Height;
                        }
                    }

                return height;
                }
            }

        // reference to worksheet cell
        internal DocumentFormat.OpenXml.Spreadsheet.Cell OpenXmlCell
            {
            get { return openXmlCell; }
            set { openXmlCell = value; }
            }

        // parent row
        internal Row Parent
            {
            get { return parent; }
            set { parent = value; }
            }

        // border information for a cell
        internal Border Border
            {
            get { return border; }
            private set { border = value; }
            }

        // number format
        internal NumberFormat NumberFormat
            {
            get { return numberFormat; }
            private set { numberFormat = value; }
            }

        // bounding box without border
        OutputData BorderlessBounds
            {
            get
                {
                // With no border, the BoundingBox object itself is returned rather than a copy.
                if (Border == null)
                    return BoundingBox;

                // A new OutputData is built so the edge adjustments below leave BoundingBox
                // untouched.
                OutputData bounds = new OutputData(
                                    BoundingBox.X,
                                    BoundingBox.Y,
                                    BoundingBox.Width,
                                    BoundingBox.Height);

                if (!XmlUtils.IsNone(Border.Left))
                    {
                    // Each visible border line is assumed centred on the cell edge, so half its
                    // size is removed. Example: box (0,0,64,20), left and right size 2, top and
                    // bottom size 1 give (1,0.5,62,19).
                    double dOffset = Border.Left.Size / 2;
                    bounds.X += dOffset;
                    bounds.Width -= dOffset;
                    }
                if (!XmlUtils.IsNone(Border.Right))
                    {
                    double dOffset = Border.Right.Size / 2;
                    bounds.Width -= dOffset;
                    }
                if (!XmlUtils.IsNone(Border.Top))
                    {
                    double dOffset = Border.Top.Size / 2;
                    bounds.Y += dOffset;
                    bounds.Height -= dOffset;
                    }
                if (!XmlUtils.IsNone(Border.Bottom))
                    {
                    double dOffset = Border.Bottom.Size / 2;
                    bounds.Height -= dOffset;
                    }

                return bounds;
                }
            }

        /* excel formatting record */
        CellFormatRecord FormattingRecord
            {
            get { return formattingRecord; }
            set { formattingRecord = value; }
            }

        List<PresentationElement> OwnContent
            {
            get { return ownContent; }
            set { ownContent = value; }
            }

        #endregion // Members

        #region Route Methods

        /*
         * ParseCell A.1.2.5.4
         */
        static int cellCounter;
        /// <summary>
        /// Builds a cell from a worksheet c element. It returns null for hard columns. The steps
        /// run in order: formatting record, style, geometry, cursor advance, content, then either
        /// merged-cell handling or gridlines and text. The static cellCounter is shared with the
        /// other overload.
        /// </summary>
        public static Cell Implement(
            DocumentFormat.OpenXml.Spreadsheet.Cell rawCell,
            Row parent,
            SheetRange range,
            Sheet handler,
            Workbook workbook,
            ComponentElement outputElement)
            {
            OutputDocument doc            = outputElement.BackgroundDoc;
            bool           rightToLeft    = handler.Settings.RightToLeft;

            // A missing reference attribute, or one without a value, becomes an empty address
            // string.
            CellAddress reference = new CellAddress(rawCell.CellReference == null ?
                string.Empty :
                rawCell.CellReference.HasValue ?
                    rawCell.CellReference.Value :
                    string.Empty);

            // Hard columns get no cell and do not move the layout cursor, so callers must tolerate
            // null.
            if (handler.ColumnDescriptions.IsHardColumn(reference.ColumnAddress) == true)
                return null;

            // IDs are prefix plus the running counter, e.g. the fourth cell since ResetState gets
            // prefix + "3".
            Cell cell = new Cell(doc.CreateElement("", CellTag, XMLNamespace) as ComponentElement);
            cell.ID = prefix + Convert.ToString(cellCounter++, System.Globalization.CultureInfo.InvariantCulture);
            cell.OpenXmlCell = rawCell;
            cell.Parent = parent;
            cell.Reference = reference;
            // FormattingRecord must be set before ApplyStyle and FindFont, which read it. The
            // Style assignment also fills Border and NumberFormat through the overridden setter.
            cell.FormattingRecord = FindFormattingRecord(cell, workbook);
            cell.Style = ApplyStyle(cell, handler, workbook);

            double columnWidth = handler.ColumnDescriptions.GetWidth(cell.Reference.ColumnAddress);
            // In right-to-left sheets the cursor marks the cell's right edge. Example: cursor
            // X=200, width 64 put the cell at X=136; left-to-right puts it at X=200.
            cell.BoundingBox.X = rightToLeft ? doc.Layout.RelativePosition.X - columnWidth : doc.Layout.RelativePosition.X;
            cell.BoundingBox.Y = doc.Layout.RelativePosition.Y;
            cell.BoundingBox.Width = columnWidth;
            cell.BoundingBox.Height = parent.Height;

            // The cursor moves by the full column width before the clamp below, so a clamped first
            // cell still advances the cursor by its unclamped width.
            doc.Layout.RelativePosition.X = rightToLeft ?
                doc.Layout.RelativePosition.X - cell.BoundingBox.Width :
                doc.Layout.RelativePosition.X + cell.BoundingBox.Width;

            /* find all the runs, add them into the cell */
            cell.Content = GeneralData.Implement(cell.BindingElement,
                Cell.FindFont(cell, workbook));

            // Only the first cell of a row (no cells added yet) is narrowed to the canvas width.
            if (parent.Cells.Count == 0)
                if (cell.BoundingBox.Width > doc.Layout.CanvasBounds.Width)
                    cell.BoundingBox.Width = doc.Layout.CanvasBounds.Width;

            /* find merged cell... */
            MergedCell mergedCell;

            // A cell that belongs to a merged range does not get its own text or gridlines; the
            // merged cell's master object receives the content instead.
            if ((mergedCell = handler.MergedCellDescriptions.Find(cell)) != null)
                {
                MergedCellMaster officeComponent = mergedCell.FindMaster(cell, doc, handler);

                // && binds tighter than ||: the master is filled and post-processed when this cell
                // is the master, or when it sits in the range's last column and on either the
                // merge's last row or the range's last row.
                if (mergedCell.IsMaster || cell.Reference.ColumnAddress == range.EndColumn &&
                    (cell.Reference.RowAddress == mergedCell.EndCell.RowAddress ||
                    cell.Reference.RowAddress == range.EndRow))
                    {
                    officeComponent.FindCellContents(workbook);
                    officeComponent.PostProcess(null, null, outputElement);
                    }

                // Merged cells return here, so the gridline border and FindCellContents below are
                // skipped for them.
                return cell;
                }


            /* add border */
            if (handler.Settings.ShowGridLines)
                Border.CreateDefaultBorder(cell.Border);
            // FindCellContents needs Content and OpenXmlCell, both set above on this path.
            cell.FindCellContents(workbook);

            return cell;
            }

        /*
         * Handle default columns (missing columns)
         */
        public static Cell Implement(
            uint column,
            Row parent,
            Sheet handler,
            Workbook workbook,
            ComponentElement outputElement)
            {
            // Overload for a column that has no c element in the row. It builds a styled,
            // positioned placeholder without Reference, OpenXmlCell or Content, and moves the
            // layout cursor exactly like the main overload.
            OutputDocument doc         = outputElement.BackgroundDoc;
            bool           rightToLeft = handler.Settings.RightToLeft;

            // Hard columns are skipped without moving the cursor, as in the other overload.
            if (handler.ColumnDescriptions.IsHardColumn(column) == true)
                return null;


            Cell cell = new Cell(doc.CreateElement("", CellTag, XMLNamespace) as ComponentElement);
            cell.ID = prefix + Convert.ToString(cellCounter++, System.Globalization.CultureInfo.InvariantCulture);
            cell.Parent = parent;
            // With no OpenXmlCell, the record comes from the row's style index when the row has a
            // custom format, else from index 0.
            cell.FormattingRecord = FindFormattingRecord(cell, workbook);
            cell.Style = ApplyStyle(cell, handler, workbook);

            double columnWidth = handler.ColumnDescriptions.GetWidth(column);

            cell.BoundingBox.X = rightToLeft ? doc.Layout.RelativePosition.X - columnWidth : doc.Layout.RelativePosition.X;
            cell.BoundingBox.Y = doc.Layout.RelativePosition.Y;
            cell.BoundingBox.Width = columnWidth;
            cell.BoundingBox.Height = parent.Height;

            doc.Layout.RelativePosition.X = rightToLeft ?
                doc.Layout.RelativePosition.X - cell.BoundingBox.Width :
                doc.Layout.RelativePosition.X + cell.BoundingBox.Width;

            /* add border */
            if (handler.Settings.ShowGridLines)
                Border.CreateDefaultBorder(cell.Border);

            // No Content is created, so PostProcess on this cell skips the content step and only
            // handles background and borders.
            return cell;
           
            }
        #endregion // Route Methods

        #region Utilities
        /// <summary>
        /// Restarts cell ID numbering at 0; IDs created after a reset can repeat earlier ones.
        /// </summary>
        internal static void ResetState()
            {
            cellCounter = 0;
            }

        /* style index of the cell, or of the row when the cell has none */
        private static CellFormatRecord FindFormattingRecord(Cell cell, Workbook workbook)
            {
            // Index 0 is the fallback when neither the cell nor the row supplies a usable style
            // index.
            uint styleIndex = 0;
            CellFormatRecord record = null;

            if (cell == null)
                return record;

            // The cell's own style index takes precedence over the row's, even when that index is
            // 0.
            if (cell.OpenXmlCell != null &&
                cell.OpenXmlCell.StyleIndex != null &&
                cell.OpenXmlCell.StyleIndex.HasValue)
                {
                styleIndex = cell.OpenXmlCell.StyleIndex.Value;
                }
            else if (cell.Parent != null)
                {
                // The row's index is used only when the row has a custom format and the index is
                // above 0. Example: a cell without a style in a row with a custom format and
                // StyleIndex 4 resolves to record 4.
                if (cell.Parent.HasCustomFormat)
                    {
                    if (cell.Parent.StyleIndex > 0)
                        styleIndex = cell.Parent.StyleIndex;
                    }
                }

            // The lookup itself is left to the workbook, so what an out-of-range index returns
            // depends on GetFormattingRecord.
            record = workbook.GetFormattingRecord(styleIndex);
            return record;
            }

        /// <summary>
        /// Builds the cell-level style (border, fill, number format) from the formatting record. A
        /// null record yields a null style, which the Style setter accepts.
        /// </summary>
        private static ComponentStyle ApplyStyle(Cell cell, Sheet handler, Workbook workbook)
            {
            CellFormatRecord record = null;
            if (cell.FormattingRecord == null)
                return null;

            record = cell.FormattingRecord;
            // The style Id is set only when the record's CellFormat carries a FormatId.
            ComponentStyle style = new ComponentStyle(record.CellFormat);
            // The Id is set only when FormatId has a value.
            if (record.CellFormat.FormatId != null && record.CellFormat.FormatId.HasValue)
                style.Id = record.CellFormat.FormatId.Value.ToString();

            if (record.Border != null)
                style.ApplyBorder(record.Border, handler, workbook);
            if (record.Fill != null)
                style.ApplyFill(record.Fill, workbook);

            double numberValue;
            // Number formats are chosen in order: an explicit NumberingFormat, then a non-zero
            // format index, then the default format for index 0.
            if (record.NumberingFormat != null)
                {
                style.ApplyNumberFormat(record.NumberingFormat, workbook);
                }
            else if (record.NumberingFormatIndex > 0)
                {
                style.ApplyNumberFormat(record.NumberingFormatIndex, workbook);
                }
            else if (record.NumberingFormatIndex == 0 && cell != null && cell.OpenXmlCell != null)
                {
                // The default number format applies only when the raw value parses as an
                // invariant-culture float. Example: "3.5" gets it, while "abc" or a missing value
                // gets no number format.
                if (cell.OpenXmlCell.CellValue != null)
                    {
                    if (Double.TryParse(cell.OpenXmlCell.CellValue.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out numberValue))
                        style.ApplyDefaultNumberFormat();
                    }
                }

            return style;
            }

        /// <summary>
        /// Builds the style passed to GeneralData.Implement for the text: the same CellFormat and
        /// Id as ApplyStyle, plus alignment and font rather than border and fill.
        /// </summary>
        private static ComponentStyle FindFont(Cell cell, Workbook workbook)
            {
            CellFormatRecord record = null;
            if (cell.FormattingRecord == null)
                return null;

            record = cell.FormattingRecord;
            ComponentStyle style = new ComponentStyle(record.CellFormat);
            if (record.CellFormat.FormatId != null && record.CellFormat.FormatId.HasValue)
                style.Id = record.CellFormat.FormatId.Value.ToString();

            if (record.Alignment != null)
                style.ApplyAlignment(record.Alignment);
            if (record.Font != null)
                style.ApplyFont(record.Font, workbook);

            // Right-to-left flow is added when the settings reached through Parent.Parent ask for
            // it; a cell without a row skips this check.
            if (cell.Parent != null)
                {
                if (cell.Parent.Parent != null)
                    {
                    if (cell.Parent.Parent.Settings.RightToLeft)
                        style.Setters.Add(SetterHelper.Create(GeneralData.FlowDirectionProperty, FlowDirection.RightToLeft));
                    }
                }

            return style;
            }
        #endregion // Utilities

        #region Cell Renderer

        /// <summary>
        /// Second pass after layout. It finishes the content, adds the background and borders, and
        /// attaches the cell to output only when it produced child nodes. otherCell is the
        /// horizontal neighbour and row is checked for cells directly below in DefaultBorder.
        /// </summary>
        internal void PostProcess(Cell otherCell, Row row, ComponentElement output)
            {
            if (Content != null)
                {
                // Content is post-processed first so its child count reflects the finished runs
                // before deciding whether to attach it.
                Content.PostProcess();
                if (Content.BindingElement.ChildNodes.Count > 0)
                    BindingElement.AppendChild(Content.BindingElement);
                }

            if (Style != null)
                {
                Brush background = null;
                // The background rectangle uses BorderlessBounds so it sits inside the border
                // lines.
                if (Style.TryGetValue<Brush, Cell>(BackgroundProperty, ref background))
                    {
                    // For a merged cell, the rectangle is parented to the master's element and
                    // stored in the master's OwnContent, so a merged range's backgrounds are
                    // gathered under one owner.
                    List<PresentationElement> target = MasterCell != null ? MasterCell.OwnContent : OwnContent;
                    ComponentElement owner = MasterCell != null ? MasterCell.BindingElement : BindingElement;
                    BackgroundRectangle rectangle = BackgroundRectangle.Implement(BorderlessBounds, background, owner);
                    // The suffix keeps the background's ID distinct from the cell's own ID.
                    rectangle.ID = ID + "_bg";
                    target.Add(rectangle);
                    }
                // Borders are reconciled and drawn only for styled cells.
                DefaultBorder(otherCell, row);
                }

            // Cells with no content, background or border elements are left out of the output.
            if (BindingElement.ChildNodes.Count > 0)
                output.AppendChild(BindingElement);
            }

        /* Data Serialization
         * 1. Glyph content is serialized
         * 2. Background is serialized
         */
        private void FindCellContents(Workbook formatter)
            {
            // Fills Content from the raw cell value. It expects OpenXmlCell and Content to be
            // non-null, as on the main Implement path, and dereferences both without checks.
            DocumentFormat.OpenXml.Spreadsheet.Cell rawCell = OpenXmlCell;

            GeneralData cellContent = Content;

            #region Manage Bounds
            // The content area is set to the borderless cell box so later measurements in
            // DesiredDecimalPlaces compare against the space inside the borders.
            OutputData cd = cellContent.BoundingBox;
            OutputData cb = BorderlessBounds;

            cd.X = cb.X;
            cd.Y = cb.Y;
            cd.Width = cb.Width;
            cd.Height = cb.Height;
            #endregion

            // Only the shared-string case sets this; other types set cellValue instead.
            SpreadsheetElement numericType = null;  // element built from a shared string index
            string cellValue = string.Empty;

            // extract data...
            // DateTime is not really a dataType in Excel, its interpreted as a
            // serialized number

            if (rawCell.DataType != null)
                {
                // Each data type yields either a display string or a shared-string element.
                // Number, date and no-type values also get the workbook's default number
                // justification unless the content style already has one inline.
                switch (rawCell.DataType.Value)
                    {
                    // The cell value is an index into the workbook's shared strings; a non-integer
                    // value makes Int32.Parse throw.
                    case CellValues.SharedString:
                        {
                        numericType = formatter.CreateNumericElement(
                            Int32.Parse(rawCell.CellValue.InnerText, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                        }
                    case CellValues.Number:
                        {
                        // The raw invariant text is kept; any display formatting is left to
                        // NumberFormat.Write later.
                        cellValue = rawCell.CellValue.InnerText;
                        if (cellContent.Style != null && null == cellContent.Style.GetInlineValue(GeneralData.JustificationProperty))
                            cellContent.Style.Setters.Add(SetterHelper.Create(GeneralData.JustificationProperty, formatter.Defaults.NumberJustification));
                        break;
                        }
                    case CellValues.Date:
                        {
                        // Serials below 60 count days from 1 January 1900, so serial 1 gives 1 Jan
                        // 1900 and 59 gives 28 Feb 1900. From 60 on, FromOADate is used, so 61
                        // gives 1 Mar 1900.
                        DateTime numeric = new DateTime(1900, 1, 1);
                        double serial;
                        // Text that is not a number is parsed as a date string with the invariant
                        // culture, keeping any time-zone kind it states; unparseable text makes
                        // DateTime.Parse throw.
                        if (Double.TryParse(rawCell.CellValue.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out serial))
                            numeric = serial < 60 ? numeric.AddDays(serial - 1) : DateTime.FromOADate(serial);
                        else
                            numeric = DateTime.Parse(rawCell.CellValue.InnerText, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);
                        // The parameterless ToString formats with the current culture, so the
                        // displayed date depends on the running thread's culture.
                        cellValue = numeric.ToString();
                        if (cellContent.Style != null && null == cellContent.Style.GetInlineValue(GeneralData.JustificationProperty))
                            cellContent.Style.Setters.Add(SetterHelper.Create(GeneralData.JustificationProperty, formatter.Defaults.NumberJustification));
                        break;
                        }
                    case CellValues.InlineString:
                        {
                        // Only InlineString.Text is read, so an inline string made of rich-text
                        // runs yields whatever that Text element holds.
                        cellValue = rawCell.InlineString.Text.Text;
                        break;
                        }
                    case CellValues.Boolean:
                        {
                        // Only "1" maps to True; any other value, including "true", shows False.
                        if (rawCell.CellValue.InnerText == "1")
                            cellValue = "True";
                        else
                            cellValue = "False";
                        if (cellContent.Style != null && null == cellContent.Style.GetInlineValue(GeneralData.JustificationProperty))
                            cellContent.Style.Setters.Add(SetterHelper.Create(GeneralData.JustificationProperty, formatter.Defaults.BooleanJustification));
                        break;
                        }
                    default:
                        // Other types use the raw value text as is, or stay empty when there is
                        // none.
                        cellValue = string.Empty;
                        if (rawCell.CellValue != null && rawCell.CellValue.InnerText != null)
                            cellValue = rawCell.CellValue.InnerText;
                        break;
                    }
                }
            else
                {
                // A cell with no type is treated as numeric: its value is kept and given number
                // justification when the style lacks one.
                if (rawCell.CellValue != null)
                    {
                    cellValue = rawCell.CellValue.InnerText;
                    if (cellContent.Style != null)
                        {
                        if (null == cellContent.Style.GetInlineValue(GeneralData.JustificationProperty))
                            cellContent.Style.Setters.Add(SetterHelper.Create(GeneralData.JustificationProperty, formatter.Defaults.NumberJustification));
                        }
                    }
                else
                    cellValue = string.Empty;
                }
            // Empty values create no run and skip the formatter; a shared string always proceeds.
            if (!string.IsNullOrEmpty(cellValue) || (numericType != null))
                {
                if (numericType != null)
                    {
                    numericType.Implement(cellContent, formatter);
                    }
                else
                    {
                    // Non-shared values become a single run with the content style.
                    PresentationRunElement contentItem = PresentationRunElement.Implement(cellContent, cellValue, cellContent.Style);
                    if (NumberFormat != null)
                        {
                        // Format Id 0 is taken as the general format, whose digits are fitted to
                        // the column before NumberFormat.Write runs.
                        if (NumberFormat.Id == 0)
                            DesiredDecimalPlaces(contentItem, cellContent, formatter);
                        NumberFormat.Write(contentItem, formatter);
                        }
                    cellContent.AddInlineItem(contentItem);
                    }
                // The workbook formatter lays out the finished content after any run is added.
                formatter.Formatter.Implement(cellContent);
                }
            }

        /* more complicated code to display appropriate amount of digits for numeric types */
        private void DesiredDecimalPlaces(PresentationRunElement contentItem, GeneralData cellContent, Workbook formatter)
            {
            // Rewrites numeric text in the run so it fits the content width. Integers that fit are
            // kept whole; values that do not fit are retried with fewer decimals, then replaced by
            // shrinking hash strings. Decimals that fit are rounded to a precision that depends on
            // their digit count.
            if (contentItem == null || cellContent == null)
                return;
            // Extra width added to every measurement before comparing with the content width, so
            // text must fit with this margin.
            const double buffer = 5.33;

            string      value,
                        format;

            int         wholeValue = 0,
                        maxSize = 0;
            double      numberValue = 0;

            TextMetrics measure;
            bool        needReduction = false,
                        wholeNumber = false;
            int         wholeNumberBitMask = 0,
                        numberLength = 0;
            // Each text piece is handled separately; pieces that parse as neither integer nor
            // float are left unchanged.
            foreach (BaseText item in contentItem.Content)
                {
                if (item.BindingElement != null)
                    {
                    value = item.BindingElement.InnerText;
                    /* whole number */
                    if (Int32.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out wholeValue))
                        {
                        // The integer branch wins over the float branch, so "42" is handled here
                        // and "42.5" below.
                        wholeNumber = true;

                        wholeNumberBitMask = 0;
                        numberLength = (int)(Math.Log10(Math.Abs(wholeValue))) + 1;
                        measure = formatter.Formatter.Measure(null, wholeValue.ToString(System.Globalization.CultureInfo.InvariantCulture), cellContent.Style);
                        /* fits perfectly? */
                        if (measure.Width + buffer <= cellContent.BoundingBox.Width)
                            {
                            /* no trimming */
                            item.BindingElement.InnerText = wholeValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            // A fitting integer is rewritten in invariant form and needs no
                            // further work.
                            continue;
                            }
                        else
                            {
                            // maxSize 5 starts the reduction loop at its widest pattern.
                            needReduction = true;
                            maxSize = 5;
                            }
                        }
                    else if (Double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out numberValue))
                        {
                        wholeNumber = false;
                        /* for calculate number of digits */
                        numberLength = (int)(Math.Log10(Math.Abs(numberValue))) + 1;
                        // The mask counts how many of ten digit places remain after the integer
                        // part. Example: 12345.678 has numberLength 5, so the mask is 5. For
                        // values under 1, the truncating cast gives numberLength 1 or less.
                        wholeNumberBitMask = 10 - numberLength;
                        /* measure the size of the number and fit it into the cell */
                        measure = formatter.Formatter.Measure(null, numberValue.ToString(System.Globalization.CultureInfo.InvariantCulture), cellContent.Style);
                        /* does fit? */
                        if (measure.Width + buffer <= cellContent.BoundingBox.Width)
                            {
                            // A fitting float still goes through the rounding loop below rather
                            // than being left as is.
                            needReduction = false;
                            }
                        else
                            {
                            needReduction = true;
                            maxSize = 5;
                            }
                        }
                    else
                        {
                        continue;
                        }

                    /* can't fit perfectly. Need reduction in steps */

                    if (needReduction == true)
                        {
                        string formatBuilder;
                        bool fitted = false;

                        do
                            {
                            // maxSize 5 gives "###,###,######.########" (8 optional decimals); 4,
                            // 3 and 2 give 6, 4 and 2; 1 and 0 leave only the trailing point. This
                            // makes six attempts, formatted with the current culture.
                            formatBuilder = string.Format(
                                "###,###,###{0}{0}{1}.{2}{2}{3}{3}{4}{4}{5}{5}",
                                maxSize > 0 ? "#" : string.Empty,
                                maxSize > 0 ? "#" : string.Empty,
                                maxSize > 1 ? "#" : string.Empty,
                                maxSize > 2 ? "#" : string.Empty,
                                maxSize > 3 ? "#" : string.Empty,
                                maxSize > 4 ? "#" : string.Empty);

                            format = formatBuilder;

                            if (wholeNumber)
                                value = wholeValue.ToString(format);
                            else
                                value = numberValue.ToString(format);

                            // Each candidate is measured with the same margin; the first that fits
                            // replaces the text.
                            measure = formatter.Formatter.Measure(null, value, cellContent.Style);
                            if (measure.Width + buffer <= cellContent.BoundingBox.Width)
                                {
                                item.BindingElement.InnerText = value;
                                fitted = true;
                                break; // breaks do ... while loop
                                }
                            } while (--maxSize >= 0);

                        // Only when every pattern is too wide does it fall back to the hash
                        // strings below.
                        if (fitted)
                            continue;

                        /* in the case when the number is longer than the maximum allowed */
                        string noFit = "#.#";
                        // Tries "#.#", then "#.", then "#", writing the first that fits. If none
                        // fits, the loop ends on an empty string and the text is cleared.
                        do
                            {
                            measure = formatter.Formatter.Measure(null, noFit, cellContent.Style);
                            if (measure.Width + buffer <= cellContent.BoundingBox.Width)
                                {
                                item.BindingElement.InnerText = noFit;
                                break; //break from do ... while loop
                                }
                            else
                                {
                                 noFit = noFit.Substring(0, noFit.Length - 1);
                                }
                            } while (!(noFit == string.Empty));
                        if (noFit == string.Empty)
                            {
                            item.BindingElement.InnerText = string.Empty;
                            }
                        }
                    else
                        {
                        string formatBuilder;
                        bool fitted = false;

                        do
                            {
                            // Each placeholder appears twice, so mask m gives 2 decimals for m>0
                            // plus 2 for each of m>1 through m>8. Example: mask 5 gives 12
                            // optional decimals, mask 1 gives 4, and mask 0 gives "0." with none.
                            formatBuilder = string.Format(
                                "0.{0}{0}{1}{1}{2}{2}{3}{3}{4}{4}{5}{5}{6}{6}{7}{7}{8}{8}{9}{9}",
                                wholeNumberBitMask > 0 ? "#" : string.Empty,
                                wholeNumberBitMask > 0 ? "#" : string.Empty,
                                wholeNumberBitMask > 1 ? "#" : string.Empty,
                                wholeNumberBitMask > 2 ? "#" : string.Empty,
                                wholeNumberBitMask > 3 ? "#" : string.Empty,
                                wholeNumberBitMask > 4 ? "#" : string.Empty,
                                wholeNumberBitMask > 5 ? "#" : string.Empty,
                                wholeNumberBitMask > 6 ? "#" : string.Empty,
                                wholeNumberBitMask > 7 ? "#" : string.Empty,
                                wholeNumberBitMask > 8 ? "#" : string.Empty
                                );

                            format = formatBuilder;
                            value = numberValue.ToString(format);
                            measure = formatter.Formatter.Measure(null, value, cellContent.Style);
                            /* actual replacement of the measured value */
                            if (measure.Width + buffer <= cellContent.BoundingBox.Width)
                                {
                                // The written value is rounded to mask-1 places, unlike the
                                // measured one. Example: 12345.6789012 with mask 5 fits on the
                                // first pattern and is written as 12345.6789.
                                item.BindingElement.InnerText = Math.Round(numberValue, Math.Max(0, wholeNumberBitMask - 1)).ToString(format);
                                fitted = true;
                                break; //escape from the do { } loop
                                }
                            } while (--wholeNumberBitMask >= 0);
                        /* remove the numbers (cell content too small) */
                        if (!fitted)
                            item.BindingElement.InnerText = string.Empty;
                        }
                    }
                }
            }

        #region Draw Border

        /*
         * Build table based on Cell's private BorderlessBounds
         * that reflects size of row and column
         *
         * Border is assigned to individual property (unless there is a parent border for default borders )
         */
        void DefaultBorder(Cell otherCell, Row row)
            {
            /* define indexers */
            bool leftToRight = !Parent.Parent.Settings.RightToLeft;
            // Reconciles this cell's borders with the horizontal neighbour and with an overlapping
            // cell below, then draws them. Parent and Parent.Parent must be non-null here since
            // the direction comes from their settings.
            Border thisCell = Border;
            Border cell = (otherCell != null ? otherCell.Border : null);
            Border drawable = null;

            // Cells without a border draw nothing and leave their neighbours' borders unchanged.
            if (thisCell == null)
                return;

            /* east-west border... */
            if (otherCell != null && cell != null)
                {
                // In left-to-right sheets this cell's right edge meets the neighbour's left edge;
                // right-to-left mirrors it. The winning border is cloned onto both sides and
                // marked Preempt.
                int compare;
                if (leftToRight)
                    {
                    if (cell.Left != null)
                        {
                        // A positive comparison means this cell's border wins and is copied to the
                        // neighbour; a tie or negative result copies the neighbour's border onto
                        // this cell.
                        compare = XmlUtils.CompareBorders(thisCell.Right, cell.Left);
                        if (compare > 0)
                            {
                            cell.Left = thisCell.Right.Clone();
                            cell.Left.Preempt = true;
                            }
                        else
                            {
                            thisCell.Right = cell.Left.Clone();
                            thisCell.Right.Preempt = true;
                            }
                        }
                    }
                else
                    {
                    if (cell.Right != null)
                        {
                        compare = XmlUtils.CompareBorders(thisCell.Left, cell.Right);
                        if (compare > 0)
                            {
                            cell.Right = thisCell.Left.Clone();
                            cell.Right.Preempt = true;
                            }
                        else
                            {
                            thisCell.Left = cell.Right.Clone();
                            thisCell.Left.Preempt = true;
                            }
                        }
                    }
                }

            // previous and following are cells in the row below that touch this cell's left or
            // right edge; target is one that overlaps it horizontally.
            Cell target = null;
            Cell previous = null;
            Cell following = null;

            /* find north-south border by comparing the next row */
            if (row != null)
                {
                if (row.Cells.Count > 0)
                    {
                    // Only a row whose first cell starts exactly at this cell's bottom edge is
                    // examined.
                    if (row.Cells[0].BoundingBox.Y == BoundingBox.Y + BoundingBox.Height)
                        {
                        /* reasonable to assume that the above condition is true always, strictness */
                        foreach (Cell rowCell in row.Cells)
                            {
                            // Edges are compared with exact double equality, so adjacency relies
                            // on positions computed from the same column widths.
                            Double left = rowCell.BoundingBox.X;
                            Double right = left + rowCell.BoundingBox.Width;

                            Double myLeft = BoundingBox.X;
                            Double myRight = myLeft + BoundingBox.Width;
                            
                            /* first, look for cells that directly stand adjacent to target cell */
                            /* right */
                            if (myLeft == right)
                                {
                                // A cell ending exactly at this cell's left edge becomes previous.
                                previous = rowCell;
                                continue;
                                }
                            /* left */
                            if (myRight == left)
                                {
                                // A cell starting exactly at this cell's right edge becomes
                                // following.
                                following = rowCell;
                                continue;
                                }
                            /* look for overlaps */
                            if ((left <= myLeft && right > myLeft) ||
                                (left < myRight && right >= myRight))
                                {
                                // Later overlapping cells overwrite earlier ones, so the last
                                // overlap scanned becomes target.
                                target = rowCell;
                                continue;
                                }

                            /* break if row is left-to-right and gone past the boundary */
                            if (leftToRight)
                                {
                                // The scan stops once a cell lies wholly past this cell in the
                                // row's direction.
                                if (myRight < left)
                                    break;
                                }
                            /* break if row is right-to-left and gone past the boundary */
                            else
                                {
                                if (right < myLeft)
                                    break;
                                }
                            }
                        }
                    }
                }

            /* for overlaps */
            if (target != null)
                {
                // The overlapping cell's top border is reconciled with this cell's bottom by the
                // same rule as the side edges.
                drawable = target.Border;
                if (drawable != null)
                    {
                    if (drawable.Top != null)
                        {
                        int weight = XmlUtils.CompareBorders(thisCell.Bottom, drawable.Top);
                        if (weight > 0)
                            {
                            drawable.Top = thisCell.Bottom.Clone();
                            drawable.Top.Preempt = true;
                            }
                        else
                            {
                            thisCell.Bottom = drawable.Top.Clone();
                            thisCell.Bottom.Preempt = true;
                            }
                        }
                    }
                }


            Border followingBorder = null;
            if (following != null)
                followingBorder = following.Border;

            Border previousBorder = null;
            if (previous != null)
                previousBorder = previous.Border;

            // Draws this cell's border lines into OwnContent, given the borders of the cells found
            // at the lower-left and lower-right.
            Border.DrawRectangle(thisCell, this, BoundingBox, OwnContent, previousBorder, followingBorder);
            }
        #endregion
        #endregion // Cell Renderer
        }
    } // ImageGearFormatsSdk.Excel
