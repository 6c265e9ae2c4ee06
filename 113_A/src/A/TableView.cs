/*
 * Lays out one Open XML table as a positioned view that holds a list of row views, a column grid
 * and properties taken from its style, and splits it across pages when it runs past a bottom
 * limit. UG is the entry point: it resolves the table style, walks the table's children in
 * document order, builds each row through LYC.UG, fixes width and alignment, and, when
 * parentElement.CQ is a KWC, splits the result with SplitVertical before a final IE pass over
 * vertically merged cells. The static AI, BI, CI, DI, EI and FI helpers turn table, style and
 * conditional-format properties into DGD setters keyed by this class's dependency properties. GE
 * clones a table onto another page, while RE and SplitVertical cut a table at a bottom limit and
 * trim rows from both parts by matching row indexes. The only static state is a per-thread counter
 * used to number table ids.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using ImageGear.Formats.Office.Wordprocessing;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;
using TextAlignment = System.Windows.TextAlignment;

namespace A
{
    /// <summary>
    /// Row views are held both in Rows and as child XML nodes under BindingElement. GI, RE and
    /// SplitVertical each change both together, so the list and the XML children stay in the same
    /// order.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    internal class TableView : DQC
    {
        #region Fields

        /// <summary>
        /// Prefix of each table view id. UG appends the per-thread counter to it, so ids read t0,
        /// t1, t2 and so on.
        /// </summary>
        private const string TableName = "t";

        /// <summary>
        /// Each thread starts its own count at zero, so ids can repeat across threads. GE copies
        /// the source table's id instead of drawing a new one.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        [ThreadStatic]
        private static int TableIndex;

        /// <summary>
        /// Backing store of Border. It is written only by the Style setter, when the style yields a
        /// value for VB.
        /// </summary>
        private AFD border;
        /// <summary>
        /// Row views in top-to-bottom order. The constructor creates the list and nothing replaces
        /// it afterwards; it is only added to or trimmed.
        /// </summary>
        private List<LYC> rows;
        /// <summary>
        /// Column widths from the table grid, already converted by ProcessColumnWidths. GE gives
        /// each clone its own CellList built from this one.
        /// </summary>
        private CellList columnGrid;

        #endregion Fields

        #region Dependency Properties

        /// <summary>
        /// Key under which a DGD carries the table border. The Border property does not read this
        /// value back from the view; it keeps the value in the border field instead.
        /// </summary>
        public static readonly DependencyProperty VB = DependencyProperty.Register("Border", typeof(AFD), typeof(TableView), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Cell spacing as converted by BI. It stays zero when no spacing is given, because BI adds
        /// only positive values.
        /// </summary>
        public static readonly DependencyProperty CellSpacingProperty = DependencyProperty.Register("CellSpacing", typeof(double), typeof(TableView), new PropertyMetadata(0.0));

        /// <summary>
        /// Set from the table justification by DI and read by HonorAlignment. It is Left unless the
        /// style yields Center or Right.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(TextAlignment), typeof(TableView), new PropertyMetadata(TextAlignment.Left));

        /// <summary>
        /// Indentation built by EI, with only the side that matches the flow direction filled. UG
        /// uses it to shift and narrow the table before the first row is laid out.
        /// </summary>
        public static readonly DependencyProperty IndentationProperty = DependencyProperty.Register("Indentation", typeof(ZED), typeof(TableView), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Holds the PRC flags that a conditional style was built for. The conditional AI overload
        /// adds this setter, and ProcessRowMargins reads it back as the parent mask for each cell.
        /// </summary>
        public static readonly DependencyProperty ZB = DependencyProperty.Register("TableConditionalFormatting", typeof(PRC), typeof(TableView), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Auto by default. The TableProperties overload of AI only ever sets Fixed, and UG and the
        /// later width pass adjust columns only under Auto.
        /// </summary>
        public static readonly DependencyProperty LayoutTypeProperty = DependencyProperty.Register("LayoutType", typeof(IGTableLayoutType), typeof(TableView), new PropertyMetadata(IGTableLayoutType.Auto));

        /// <summary>
        /// Preferred width taken from a dxa table width, zero when none is given. UG passes it to
        /// ValidateCellWidth.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(TableView), new PropertyMetadata(0.0));

        #endregion Dependency Properties

        #region Properties

        public AFD Border
        {
            get
            {
                return this.border;
            }

            private set
            {
                this.border = value;
            }
        }

        /// <summary>
        /// UH reads and writes CellSpacingProperty. Its private setter is reached only through the
        /// Style setter.
        /// </summary>
        public double UH
        {
            get
            {
                return (double)this.GetValue(TableView.CellSpacingProperty);
            }

            private set
            {
                this.SetValue(TableView.CellSpacingProperty, value);
            }
        }

        public TextAlignment HorizontalAlignment
        {
            get
            {
                return (TextAlignment)this.GetValue(TableView.HorizontalAlignmentProperty);
            }

            private set
            {
                this.SetValue(TableView.HorizontalAlignmentProperty, value);
            }
        }

        public ZED Indentation
        {
            get
            {
                return (ZED)this.GetValue(TableView.IndentationProperty);
            }

            private set
            {
                this.SetValue(TableView.IndentationProperty, value);
            }
        }

        /// <summary>
        /// XH reads and writes LayoutTypeProperty. UG checks it to decide whether column widths may
        /// be adjusted.
        /// </summary>
        public IGTableLayoutType XH
        {
            get
            {
                return (IGTableLayoutType)this.GetValue(TableView.LayoutTypeProperty);
            }

            private set
            {
                this.SetValue(TableView.LayoutTypeProperty, value);
            }
        }

        public double Width
        {
            get
            {
                return (double)this.GetValue(TableView.WidthProperty);
            }

            private set
            {
                this.SetValue(TableView.WidthProperty, value);
            }
        }

        /// <inheritdoc/>
        public override DGD Style
        {
            // Assigning a style copies each table value it yields onto the matching property. When
            // Y returns false for a key, that property keeps its current value, so this path never
            // clears a value set earlier. A null style returns right after the base setter and
            // leaves every property as it was.
            set
            {
                base.Style = value;
                if (this.Style == null)
                    return;

                AFD border = null;
                if (this.Style.Y(TableView.VB, ref border))
                    this.Border = border;
                double cellSpacing = 0.0;
                if (this.Style.Y(TableView.CellSpacingProperty, ref cellSpacing))
                    this.UH = cellSpacing;
                TextAlignment horizontalAlignment = TextAlignment.Left;
                if (this.Style.Y(TableView.HorizontalAlignmentProperty, ref horizontalAlignment))
                    this.HorizontalAlignment = horizontalAlignment;
                ZED indentation = null;
                if (this.Style.Y(TableView.IndentationProperty, ref indentation))
                    this.Indentation = indentation;
                IGTableLayoutType layoutType = IGTableLayoutType.Auto;
                if (this.Style.Y(TableView.LayoutTypeProperty, ref layoutType))
                    this.XH = layoutType;
                double width = 0.0;
                if (this.Style.Y(TableView.WidthProperty, ref width))
                    this.Width = width;
            }
        }

        /// <inheritdoc/>
        public override bool PE
        {
            // True when no row was laid out. UG discards such a table, and SplitVertical checks
            // this flag to end its recursion.
            get
            {
                return this.Rows.Count == 0;
            }
        }

        public List<LYC> Rows
        {
            get
            {
                return this.rows;
            }

            private set
            {
                this.rows = value;
            }
        }

        public CellList ColumnGrid
        {
            get
            {
                return this.columnGrid;
            }

            private set
            {
                this.columnGrid = value;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Only UG and GE create table views, each passing a fresh element from page.CreateElement.
        /// Rows and grid start empty.
        /// </summary>
        private TableView(JSD element)
            : base(element)
        {
            this.Rows = new List<LYC>();
            this.ColumnGrid = new CellList();
        }

        #endregion Constructors

        /// <summary>
        /// Builds the view for a Table element at the page's current position and returns it, or
        /// returns null when the element has no rows. The caller's style, if one is given, is
        /// passed through DGD.Q with the document default table style before any table properties
        /// are applied. The returned view may be the last part of a split table rather than the
        /// first, because SplitVertical's result replaces it. The page cursor X is restored before
        /// returning. The cursor Y moves by the spacing before the table, and also by a part's
        /// height when a split happens.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static TableView UG(Table element, LXC previousView, double width, JSD parentElement, DGD style, WordCore data)
        {
            // With no default table style id the base is null, so DGD.Q receives a null second
            // argument whenever a caller style exists.
            DGD tableStyle = data.Defaults.TableStyleId != null ? data.BB(data.Defaults.TableStyleId) : null;
            if (style != null)
                tableStyle = DGD.Q(style, tableStyle, data);

            // page and parentElement may be swapped for a new page below. The table element is
            // attached to whichever parentElement holds at that point.
            OIE page = parentElement.SP;
            // A table laid out inside a cell moves to a new page when its start is already at or
            // below the bottom of the placement box. Only such tables take row-margin compensation
            // and grid sizing from the first row.
            bool addNewTable = parentElement.CQ is KWC;

            // The spacing before the table comes from the previous view. It is added to the cursor
            // Y below, or dropped when the table starts on a new page.
            double spacingBefore = EID.E(previousView, null, data);

            OTD boundingBox = page.TN.O;
            if (addNewTable)
            {
                // Example: cursor Y 700, spacing 12 and a box bottom (G + I) of 710 give 712 >=
                // 710, so the table moves to a new page with zero spacing.
                if (page.TN.N.Y + spacingBefore >= boundingBox.G + boundingBox.I)
                {
                    page = data.HB();
                    parentElement = page.SN as JSD;
                    spacingBefore = 0.0;
                }
            }
            page.TN.N.Y += spacingBefore;

            // Rows are placed by moving the cursor X, and this saved value restores it after the
            // loop.
            double leftX = page.TN.N.X;

            TableView tableBindingView = new TableView(page.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            // TableIndex is per thread and only grows, so ids stay unique on a thread.
            tableBindingView.OF = TableName + TableView.TableIndex++.ToString(CultureInfo.InvariantCulture);
            // Negative infinity marks that no row has been seen yet. The first TableRow applies
            // the style and sets the real X, and every later row skips that block.
            tableBindingView.BoundingBox.X = double.NegativeInfinity; // temporary
            tableBindingView.BoundingBox.Y = page.TN.N.Y;

            // The flow direction stays LeftToRight unless a row is reached and EB returns another
            // value.
            FlowDirection align = FlowDirection.LeftToRight;

            LYC lastRow = null;
            LKD cellSpacing = null;
            // The table element is attached before any row is built, and it is detached again if
            // no row turns up.
            XmlNode n = parentElement.AppendChild(tableBindingView.BindingElement);
            // Children are read in document order. A TableProperties element that comes after the
            // first row still changes tableStyle for the rows that follow, but not the view's own
            // Style, which is set only once.
            foreach (OpenXmlElement row in element.Elements())
            {
                TableProperties tableProperties = row as TableProperties;
                if (tableProperties != null)
                {
                    ushort tableLook;
                    // Each TableProperties is passed through DGD.Q with the style gathered so far,
                    // so repeated properties elements stack in document order.
                    tableStyle = DGD.Q(tableStyle, TableView.AI(tableProperties, out tableLook, data), data);
                    // The table look from the properties sets which conditional formats the rows
                    // may apply. The look (LKD) stays null if no properties element comes before
                    // the rows.
                    cellSpacing = new LKD(tableLook);
                    continue;
                }

                TableGrid tableGrid = row as TableGrid;
                if (tableGrid != null)
                {
                    // Grid widths are appended to ColumnGrid, so a second tblGrid element adds
                    // more columns after the first set.
                    tableBindingView.ProcessColumnWidths(tableGrid);
                    continue;
                }

                TableRow tableRow = row as TableRow;
                if (tableRow == null)
                    continue;

                if (tableBindingView.BoundingBox.X == double.NegativeInfinity)
                {
                    tableBindingView.Style = tableStyle;

                    // EB picks the flow direction from the resolved table style. That direction
                    // decides which indentation side applies and which edge the box X marks.
                    align = data.EB(tableStyle);
                    ZED indentation = tableBindingView.Indentation;
                    if (indentation != null)
                    {
                        if ((align == FlowDirection.LeftToRight))
                        {
                            if (indentation.Left != null)
                            {
                                if (indentation.Left.Value != 0)
                                {
                                    // For left-to-right, the left indentation moves the start and
                                    // narrows the width. For right-to-left, the right indentation
                                    // narrows the width, which moves the right-hand anchor used
                                    // just below inward.
                                    page.TN.N.X += indentation.Left.Value;
                                    width -= indentation.Left.Value;
                                }
                            }
                        }
                        else
                        {
                            if (indentation.Right != null)
                            {
                                if (indentation.Right.Value != 0)
                                    width -= indentation.Right.Value;
                            }
                        }
                    }
                    // Example: cursor X 72 and width 468, right to left with a right indentation
                    // of 36, give width 432 and X 504, the right edge. Left to right with a left
                    // indentation of 36, the cursor X becomes 108, the width 432, and the box X
                    // 108.
                    tableBindingView.BoundingBox.X = align == FlowDirection.LeftToRight ? page.TN.N.X : (page.TN.N.X + width);

                    if (addNewTable)
                    {
                        // The first cell's left margin pulls the table left and widens the width,
                        // and the last cell's right margin widens it as well. Example: X 72 with
                        // left and right margins of 5.4 gives X 66.6 and a width of 478.8 instead
                        // of 468.
                        ZED thickness = TableView.ProcessRowMargins(tableRow, tableStyle, cellSpacing, data);
                        if (thickness.Left != null)
                        {
                            page.TN.N.X -= thickness.Left.Value;
                            tableBindingView.BoundingBox.X -= thickness.Left.Value;
                            width += thickness.Left.Value;
                        }
                        if (thickness.Right != null)
                        {
                            width += thickness.Right.Value;
                        }

                        // Only auto layout lets the grid check cell widths, and the width may come
                        // back changed through ref.
                        if (tableBindingView.XH == IGTableLayoutType.Auto)
                            tableBindingView.ColumnGrid.ValidateCellWidth(tableRow, ref width, tableBindingView.Width, tableBindingView.BoundingBox.X, boundingBox.F + boundingBox.H, page.TN.L);
                    }
                }

                // Rows need a style, so the table element seeds an empty one when nothing
                // resolved. This runs after the view's Style was assigned, so in that case the
                // view keeps a null Style.
                if (tableStyle == null)
                    tableStyle = new DGD(element);

                // Each row builds its view and then becomes the previous row for the next one.
                lastRow = LYC.UG(tableRow, width, lastRow, tableBindingView, tableStyle, cellSpacing, data);
                // Every row starts again at the table's left X. The box grows by each row's height
                // and takes the width of the widest row.
                page.TN.N.X = tableBindingView.BoundingBox.X;
                tableBindingView.BoundingBox.Height += lastRow.BoundingBox.Height;
                if (lastRow.BoundingBox.Width > tableBindingView.BoundingBox.Width)
                    tableBindingView.BoundingBox.Width = lastRow.BoundingBox.Width;
            }
            page.TN.N.X = leftX;

            // A table with no TableRow children is removed from its parent again, and UG returns
            // null.
            if (tableBindingView.Rows.Count == 0)
            {
                XmlNode n2 = parentElement.RemoveChild(tableBindingView.BindingElement);
                return null;
            }

            // When parentElement.CQ was not a KWC and the layout is Auto, a table wider than the
            // available width has its all-empty columns narrowed by SetColumnWidths.
            if (!addNewTable)
            {
                if (tableBindingView.XH == IGTableLayoutType.Auto)
                {
                    if (tableBindingView.BoundingBox.Width > width)
                        tableBindingView.SetColumnWidths(width);
                }
            }

            // HonorAlignment moves the whole table sideways by the slack between width and the box
            // width.
            tableBindingView.HonorAlignment(align, width);

            if (addNewTable)
            {
                // Only tables laid out under a KWC are split here. The part returned becomes the
                // view, and it lies on the newest page.
                double boundingBoxBottom = boundingBox.G + boundingBox.I;
                if (tableBindingView.OE > boundingBoxBottom)
                {
                    tableBindingView = tableBindingView.SplitVertical(page, boundingBoxBottom, data, false);
                }
            }

            // IE runs once, after all rows exist, on the view being returned, to even out
            // vertically merged cells.
            tableBindingView.IE();

            return tableBindingView;
        }

        /// <summary>
        /// Converts a style's table properties into a new DGD in the document's default flow
        /// direction. Shading, borders, cell margins, spacing, indentation and justification are
        /// read as in the TableProperties overload. Layout, look, style link and width are not read
        /// here.
        /// </summary>
        public static DGD AI(StyleTableProperties properties, WordCore data)
        {
            DGD style = new DGD(properties);
            FlowDirection align = data.Defaults.FlowDirection;

            if (properties.Shading != null)
                style.GB<LXC>(properties.Shading, data);

            if (properties.TableBorders != null)
                style.IB(properties.TableBorders, align, data);

            if (properties.TableCellMarginDefault != null)
                TableView.CI(style, properties.TableCellMarginDefault, align);

            if (properties.TableCellSpacing != null)
                TableView.BI(style, properties.TableCellSpacing);

            if (properties.TableIndentation != null)
                TableView.EI(style, properties.TableIndentation, align);

            if (properties.TableJustification != null)
                TableView.DI(style, properties.TableJustification);

            return style;
        }

        /// <summary>
        /// Converts a table's own properties into a DGD typed as a table style, and reports the
        /// table look through tableLook, which stays 0 when no look element is present. Each
        /// property adds a setter only when its element is present.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(TableProperties properties, out ushort tableLook, WordCore data)
        {
            DGD resultingStyle = new DGD(properties);
            resultingStyle.OpenXmlStyleType = StyleValues.Table;
            FlowDirection align = data.Defaults.FlowDirection;
            tableLook = 0;

            if (properties.Shading != null)
                resultingStyle.GB<LXC>(properties.Shading, data);

            if (properties.TableBorders != null)
                resultingStyle.IB(properties.TableBorders, align, data);

            if (properties.TableCellMarginDefault != null)
                TableView.CI(resultingStyle, properties.TableCellMarginDefault, align);

            if (properties.TableCellSpacing != null)
                TableView.BI(resultingStyle, properties.TableCellSpacing);

            if (properties.TableIndentation != null)
                TableView.EI(resultingStyle, properties.TableIndentation, align);
            if (properties.TableJustification != null)
                TableView.DI(resultingStyle, properties.TableJustification);
            if (properties.TableLayout != null)
            {
                // Only Fixed adds a setter. An autofit layout or a missing type relies on the Auto
                // default of LayoutTypeProperty.
                if ((properties.TableLayout.Type != null) && (properties.TableLayout.Type.Value == TableLayoutValues.Fixed))
                    resultingStyle.Setters.Add(BHD.F(LayoutTypeProperty, IGTableLayoutType.Fixed));
            }
            if (properties.TableLook != null)
                tableLook = TableView.FI(properties.TableLook);
            // A linked style id is kept only when BB finds that style. The result then takes its
            // id and type and is based on it. An unknown id leaves the result as an unnamed table
            // style.
            if (properties.TableStyle != null)
            {
                if (properties.TableStyle.Val != null)
                {
                    DGD baseStyle = data.BB(properties.TableStyle.Val.Value);
                    if (baseStyle != null)
                    {
                        resultingStyle.Id = properties.TableStyle.Val.Value;
                        resultingStyle.OpenXmlStyleType = baseStyle.OpenXmlStyleType;
                        resultingStyle.BasedOn = baseStyle;
                    }
                }
            }
            // Only dxa widths are used, so pct, auto or nil widths add nothing. Dxa is twentieths
            // of a point, so 9360 becomes 468 before the JDD.B scale.
            if (properties.TableWidth != null)
            {
                if (properties.TableWidth.Type != null)
                {
                    if (properties.TableWidth.Type.HasValue)
                    {
                        TableWidthUnitValues type = properties.TableWidth.Type.Value;
                        if (type == TableWidthUnitValues.Dxa && (properties.TableWidth.Width != null))
                        {
                            if (properties.TableWidth.Width.HasValue)
                                resultingStyle.Setters.Add(BHD.F(WidthProperty, JDD.E(properties.TableWidth.Width) / 20.0 * JDD.B));
                        }
                    }
                }
            }

            return resultingStyle;
        }

        /// <summary>
        /// Builds the style for an element that carries cnfStyle flags, by pulling the matching
        /// tblStylePr overrides out of the style with the given id. Returns null when the id is
        /// unknown, when that style has no parent Style element, or when no flag applies. Flags are
        /// taken in a fixed order: first and last row, first and last column, vertical bands,
        /// horizontal bands, then the four corner cells. Each override is passed through DGD.Q with
        /// the result so far.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(ConditionalFormatStyle properties, string id, LKD mask, PRC match, WordCore data)
        {
            DGD baseStyle = data.BB(id);
            if (baseStyle == null || baseStyle.OpenXmlStyle == null)
                return null;

            Style baseStyleElement = baseStyle.OpenXmlStyle.Parent as Style;
            if (baseStyleElement == null)
                return null;

            DGD resultingStyle = null;  // this variable will hold resulting style.

            PRC conditionalFormatting = new PRC(properties);
            // Row, column and band overrides need both the element's flag and the table look in
            // mask. The corner cells further down are checked against the element's flag alone.
            if (conditionalFormatting.FirstRow && mask.FirstRow)
            {
                resultingStyle = TableView.AI(baseStyleElement, TableStyleOverrideValues.FirstRow, data);
            }

            if (conditionalFormatting.LastRow)
            {
                if (mask.LastRow)
                {
                    resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.LastRow, data), data);
                }
            }

            if (conditionalFormatting.FirstColumn)
            {
                if (mask.FirstColumn)
                {
                    resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.FirstColumn, data), data);
                }
            }

            if (conditionalFormatting.LastColumn && mask.LastColumn)
            {
                resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.LastColumn, data), data);
            }

            // Band overrides apply unless the look turns that banding off. When horizontal banding
            // is off, M(false) is called on the resulting borders if they have a top or bottom.
            // The horizontal band blocks below mirror this, calling M(true) for a left or right
            // edge when vertical banding is off.
            if (conditionalFormatting.OddVerticalBand && !mask.NoVerticalBand)
            {
                resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.Band1Vertical, data), data);
                DID borders = null;
                resultingStyle.Y(KWC.VB, ref borders);
                if (borders != null)
                {
                    if (mask.NoHorizontalBand)
                    {
                        if ((borders.Top != null) || (borders.Bottom != null))
                            borders.M(false);
                    }
                }
            }

            if (conditionalFormatting.EvenVerticalBand && !mask.NoVerticalBand)
            {
                resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.Band2Vertical, data), data);
                DID borders = null;
                resultingStyle.Y(KWC.VB, ref borders);
                if (borders != null)
                {
                    if (mask.NoHorizontalBand)
                    {
                        if ((borders.Top != null) || (borders.Bottom != null))
                            borders.M(false);
                    }
                }
            }

            if (conditionalFormatting.OddHorizontalBand)
            {
                if (!mask.NoHorizontalBand)
                {
                    resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.Band1Horizontal, data), data);
                    DID borders = null;
                    resultingStyle.Y(KWC.VB, ref borders);
                    if (borders != null && mask.NoVerticalBand)
                    {
                        if ((borders.Left != null) || (borders.Right != null))
                            borders.M(true);
                    }
                }
            }

            if (conditionalFormatting.EvenHorizontalBand)
            {
                if (!mask.NoHorizontalBand)
                {
                    resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.Band2Horizontal, data), data);
                    DID borders = null;
                    resultingStyle.Y(KWC.VB, ref borders);
                    if (borders != null && mask.NoVerticalBand)
                    {
                        if ((borders.Left != null) || (borders.Right != null))
                            borders.M(true);
                    }
                }
            }

            if (conditionalFormatting.NorthEastCell)
            {
                resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.NorthEastCell, data), data);
            }

            if (conditionalFormatting.NorthWestCell)
            {
                resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.NorthWestCell, data), data);
            }

            if (conditionalFormatting.SouthEastCell)
            {
                resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.SouthEastCell, data), data);
            }

            if (conditionalFormatting.SouthWestCell)
            {
                resultingStyle = DGD.Q(resultingStyle, TableView.AI(baseStyleElement, TableStyleOverrideValues.SouthWestCell, data), data);
            }

            // match is a second set of flags. For a first or last row match with vertical banding
            // off, borders that have a left or right edge get M(true). For a first or last column
            // match with horizontal banding off, borders that have a top or bottom get M(false).
            if (resultingStyle != null)
            {
                if (match != null)
                {
                    DID tableBorders = null;
                    resultingStyle.Y(KWC.VB, ref tableBorders);
                    if (tableBorders != null)
                    {
                        if (mask.NoVerticalBand)
                        {
                            if (match.FirstRow || match.LastRow)
                            {
                                if ((tableBorders.Left != null) || (tableBorders.Right != null))
                                    tableBorders.M(true);
                            }
                        }
                        if (mask.NoHorizontalBand)
                        {
                            if (match.FirstColumn || match.LastColumn)
                            {
                                if ((tableBorders.Top != null) || (tableBorders.Bottom != null))
                                    tableBorders.M(false);
                            }
                        }
                    }
                }
                // Storing the flags under ZB lets ProcessRowMargins pass them on as the parent
                // mask of later cells.
                resultingStyle.Setters.Add(BHD.F(ZB, conditionalFormatting));
            }

            return resultingStyle;
        }

        /// <summary>
        /// Sets cell spacing when the width is in dxa or has no type; zero or negative values add
        /// nothing. Example: 108 dxa is 5.4 points before the JDD.B scale.
        /// </summary>
        public static void BI(DGD resultingStyle, TableCellSpacing info)
        {
            if (info.Width != null)
            {
                if ((info.Width.HasValue) && (info.Type == null || info.Type.Value == TableWidthUnitValues.Dxa))
                {
                    double cellSpacing = JDD.E(info.Width) / 20.0 * JDD.B;
                    if (cellSpacing > 0)
                        resultingStyle.Setters.Add(BHD.F(CellSpacingProperty, cellSpacing));
                }
            }
        }

        // Works for style elements table cell margins as well as for table cells margins.
        // The only difference is the set of the properties - style supports start and end
        // margins while cell supports left and right margins only.
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static void CI(DGD resultingStyle, TableCellMarginDefault margins, FlowDirection direction)
        {
            // Counts the sides actually read. The padding setter is added only when at least one
            // side was read.
            int marginsCount = 0;
            ZED padding = new ZED(0);// holder for new setter value

            // Sides are read in the order left, start, top, right, end, bottom, and a later side
            // overwrites an earlier one. Left to right, start wins over left and end wins over
            // right. Right to left, start fills Right but an explicit right margin then overwrites
            // it, and end wins over left.
            if (margins.TableCellLeftMargin != null)
                if (margins.TableCellLeftMargin.Width != null)
                    if (margins.TableCellLeftMargin.Width.HasValue)
                        if ((margins.TableCellLeftMargin.Type == null) || (margins.TableCellLeftMargin.Type.Value == TableWidthValues.Dxa))
                        {
                            // The short cast makes this an integer division, so 115 becomes 5, not
                            // 5.75, before the JDD.B scale. Start, end, top and bottom divide as
                            // doubles.
                            padding.Left = (((short)margins.TableCellLeftMargin.Width) / 20) * JDD.B;
                            ++marginsCount;
                        }

            if (margins.StartMargin != null)
                if (margins.StartMargin.Width != null)
                    if (margins.StartMargin.Width.HasValue)
                        if ((margins.StartMargin.Type == null) || (margins.StartMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            ++marginsCount;
                            if (direction == FlowDirection.LeftToRight)
                                padding.Left = ((double)JDD.E(margins.StartMargin.Width) / 20) * JDD.B;
                            else
                                padding.Right = ((double)JDD.E(margins.StartMargin.Width) / 20) * JDD.B;
                        }

            if (margins.TopMargin != null)
                if (margins.TopMargin.Width != null)
                    if (margins.TopMargin.Width.HasValue)
                        if ((margins.TopMargin.Type == null) || (margins.TopMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            padding.Top = ((double)JDD.E(margins.TopMargin.Width) / 20) * JDD.B;
                            ++marginsCount;
                        }

            if (margins.TableCellRightMargin != null)
                if (margins.TableCellRightMargin.Width != null)
                    if (margins.TableCellRightMargin.Width.HasValue)
                        if ((margins.TableCellRightMargin.Type == null) || (margins.TableCellRightMargin.Type.Value == TableWidthValues.Dxa))
                        {
                            padding.Right = (((short)margins.TableCellRightMargin.Width) / 20) * JDD.B;
                            ++marginsCount;
                        }

            if (margins.EndMargin != null)
                if (margins.EndMargin.Width != null)
                    if (margins.EndMargin.Width.HasValue)
                        if ((margins.EndMargin.Type == null) || (margins.EndMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            ++marginsCount;
                            if (direction == FlowDirection.LeftToRight)
                                padding.Right = ((double)JDD.E(margins.EndMargin.Width) / 20) * JDD.B;
                            else
                                padding.Left = ((double)JDD.E(margins.EndMargin.Width) / 20) * JDD.B;
                        }

            if (margins.BottomMargin != null)
                if (margins.BottomMargin.Width != null)
                    if (margins.BottomMargin.Width.HasValue)
                        if ((margins.BottomMargin.Type == null) || (margins.BottomMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            padding.Bottom = ((double)JDD.E(margins.BottomMargin.Width) / 20) * JDD.B;
                            ++marginsCount;
                        }

            if (marginsCount != 0)
                resultingStyle.Setters.Add(BHD.F(KWC.GC, padding));
        }

        /// <summary>
        /// Maps the table justification to an alignment. Center and Right carry over, and every
        /// other value gives Left. A missing value adds no setter.
        /// </summary>
        public static void DI(DGD resultingStyle, TableJustification justification)
        {
            if (justification.Val == null)
                return;

            TextAlignment align = TextAlignment.Left;
            switch (justification.Val.Value)
            {
                case TableRowAlignmentValues.Center:
                    align = TextAlignment.Center;
                    break;

                case TableRowAlignmentValues.Right:
                    align = TextAlignment.Right;
                    break;
            }

            resultingStyle.Setters.Add(BHD.F(HorizontalAlignmentProperty, align));
        }

        // Works for styles and for table cells in the same way: converts indentation by display direction.
        public static void EI(DGD resultingStyle, TableIndentation indentation, FlowDirection direction)
        {
            // A missing type counts as dxa, and any other type adds nothing. The int cast divides
            // as integers, so 730 dxa gives 36, not 36.5, before scaling. Left to right fills Left
            // and right to left fills Right; the other side is not set here.
            if (indentation.Width != null)
            {
                if (indentation.Width.HasValue)
                {
                    if (indentation.Type != null)
                    {
                        if (indentation.Type.Value != TableWidthUnitValues.Dxa)
                            return;
                    }
                    ZED indent = new ZED(0);
                    switch (direction)
                    {
                        case FlowDirection.LeftToRight:
                            indent.Left = ((int)indentation.Width / 20) * JDD.B;
                            break;

                        case FlowDirection.RightToLeft:
                            indent.Right = ((int)indentation.Width / 20) * JDD.B;
                            break;

                        default:
                            return;
                    }
                    resultingStyle.Setters.Add(BHD.F(IndentationProperty, indent));
                }
            }
        }

        /// <summary>
        /// Packs the table look into the bit mask that LKD is built from. A Val attribute is parsed
        /// as hex and returned at once, so the boolean attributes are used only when Val is absent.
        /// A Val that fails to parse gives 0. Example: 04A0 gives 0x0400 + 0x0080 + 0x0020, the
        /// same bits this method sets for no vertical band, first column and first row.
        /// </summary>
        public static ushort FI(TableLook tableLook)
        {
            ushort look = 0;

            if (tableLook.Val != null)
            {
                if (tableLook.Val.HasValue)
                {
                    try
                    {
                        look = Convert.ToUInt16(tableLook.Val.Value, 16);
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                    return look;
                }
            }

            if (tableLook.FirstRow != null)
                if (tableLook.FirstRow.Value)
                    look |= 0x0020;

            if (tableLook.LastRow != null)
                if (tableLook.LastRow.Value)
                    look |= 0x0040;

            if (tableLook.FirstColumn != null)
                if (tableLook.FirstColumn.Value)
                    look |= 0x0080;

            if (tableLook.LastColumn != null)
                if (tableLook.LastColumn.Value)
                    look |= 0x0100;

            if (tableLook.NoHorizontalBand != null)
                if (tableLook.NoHorizontalBand.Value)
                    look |= 0x0200;

            if (tableLook.NoVerticalBand != null)
                if (tableLook.NoVerticalBand.Value)
                    look |= 0x0400;

            return look;
        }

        /// <inheritdoc/>
        public override CQC GE(OIE page)
        {
            // Clones the table onto page with a fresh element. Each row is cloned through its own
            // GE and relinked to the new table, the column grid and style are copied, and the id
            // and box are taken over unchanged. The clone is not attached to the page here.
            TableView newTable = new TableView(page.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);

            // lastRow links each cloned row to the clone before it, as in UG.
            LYC lastRow = null;
            foreach (LYC row in rows)
            {
                // A row whose clone is not an LYC is left out of the copy.
                LYC newRow = row.GE(page) as LYC;
                if (newRow != null)
                {
                    newRow.ZI(lastRow, newTable);
                    newTable.GI(newRow);
                    lastRow = newRow;
                }
            }
            newTable.ColumnGrid = new CellList(this.ColumnGrid);
            // Assigning a copy of the style runs the Style setter again, which refills border,
            // spacing, alignment, indentation, layout and width on the clone.
            if (Style != null)
                newTable.Style = Style.S();

            // The clone keeps the source id, so both parts of a split share one id.
            newTable.OF = this.OF;
            newTable.BoundingBox.X = this.BoundingBox.X;
            newTable.BoundingBox.Y = this.BoundingBox.Y;
            newTable.BoundingBox.Width = this.BoundingBox.Width;
            newTable.BoundingBox.Height = this.BoundingBox.Height;
            return newTable;
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public override void IE()
        {
            // Evens out vertically merged cells after the rows are placed. A cell with no vertical
            // merge only gets HE. A restart cell is resized to its row's height when it is shorter
            // than the row, or when it is taller and its row is the last. A continue cell finds
            // its restart cell higher up in the same column and grows it when the current row ends
            // lower. When it is the last continue cell in that column, it instead grows the
            // current row until the spanned rows are as tall as the restart cell.
            foreach (LYC row in rows)
            {
                foreach (KWC cell in row.Cells)
                {
                    switch (cell.QI)
                    {
                        case IGTableCellVerticalMergeType.None:
                            cell.HE();
                            break;

                        case IGTableCellVerticalMergeType.Restart:
                            // Example: a row height of 30 and a cell height of 24 give XI a bottom
                            // value of 6. In the last row, a cell of 40 gives -10.
                            if ((cell.BoundingBox.Height < row.BoundingBox.Height) || ((row.Next == null) && (cell.BoundingBox.Height > row.BoundingBox.Height)))
                                cell.XI(0, 0, 0, row.BoundingBox.Height - cell.BoundingBox.Height);
                            cell.HE();
                            break;

                        case IGTableCellVerticalMergeType.Continue:
                        default:
                            cell.HE();
                            LYC previousRow = row.Previous as LYC;
                            if (previousRow != null)
                            {
                                int column = cell.TI;
                                // height sums the rows from this one up to the restart row.
                                // Example: with three rows of 20 and the restart in the first,
                                // height starts at 40 and the walk adds 20, giving 60.
                                double height = row.BoundingBox.Height + previousRow.BoundingBox.Height;
                                KWC restart = previousRow.FK(column);
                                // The walk stops at a Restart cell. It gives null when it runs out
                                // of rows or when FK finds no cell in the column.
                                while (restart != null && restart.QI != IGTableCellVerticalMergeType.Restart)
                                {
                                    previousRow = restart.Parent.Previous as LYC;
                                    if (previousRow == null)
                                    {
                                        restart = null;
                                        break;
                                    }
                                    height += previousRow.BoundingBox.Height;
                                    restart = previousRow.FK(column);
                                }
                                if (restart != null)
                                {
                                    double cellBottom = restart.BoundingBox.Y + restart.BoundingBox.Height;
                                    double rowBottom = row.BoundingBox.Y + row.BoundingBox.Height;
                                    // If the current row ends below the restart cell, the restart
                                    // cell is extended down to the row's bottom.
                                    if (rowBottom > cellBottom)
                                    {
                                        restart.XI(0, 0, 0, rowBottom - cellBottom);
                                    }
                                    else if (restart.BoundingBox.Height > height)
                                    {
                                        // Otherwise, when the restart cell is taller than the
                                        // spanned rows, only the last continue cell in the column
                                        // takes up the difference, so a Continue cell in the next
                                        // row passes the work down. Example: restart content of 80
                                        // over rows totalling 60 gives delta 20.
                                        LYC nextRow = row.Next as LYC;
                                        if (nextRow != null)
                                        {
                                            KWC nextCell = nextRow.FK(column);
                                            if (nextCell == null || nextCell.QI != IGTableCellVerticalMergeType.Continue)
                                                nextRow = null;
                                        }
                                        if (nextRow == null)
                                        {
                                            double delta = restart.BoundingBox.Height - height;
                                            // The row, the table box and the page cursor Y all
                                            // grow by delta, so content after the table starts
                                            // lower.
                                            row.Height.Value += delta;
                                            row.BoundingBox.Height += delta;
                                            BoundingBox.Height += delta;
                                            this.BindingElement.SP.TN.N.Y += delta;
                                            // Cells to the left grow by delta. A continue cell
                                            // among them grows its own restart cell instead, found
                                            // by the same upward walk.
                                            for (KWC previousCell = cell.Previous as KWC; previousCell != null; previousCell = previousCell.Previous as KWC)
                                            {
                                                if (previousCell.QI != IGTableCellVerticalMergeType.Continue)
                                                {
                                                    previousCell.XI(0, 0, 0, delta);
                                                    previousCell.HE();
                                                }
                                                else
                                                {
                                                    LYC ownerRow = row.Previous as LYC;
                                                    int previousColumn = previousCell.TI;
                                                    KWC previousRestart = ownerRow.FK(previousColumn);
                                                    while (previousRestart != null && previousRestart.QI != IGTableCellVerticalMergeType.Restart)
                                                    {
                                                        ownerRow = previousRestart.Parent.Previous as LYC;
                                                        if (ownerRow == null)
                                                        {
                                                            previousRestart = null;
                                                            break;
                                                        }
                                                        previousRestart = ownerRow.FK(previousColumn);
                                                    }
                                                    if (previousRestart != null)
                                                    {
                                                        previousRestart.XI(0, 0, 0, delta);
                                                        previousRestart.HE();
                                                    }
                                                }
                                            }
                                            // Cells to the right grow without an HE call here, and
                                            // the rows below move down by delta.
                                            for (KWC followingCell = cell.Next as KWC; followingCell != null; followingCell = followingCell.Next as KWC)
                                            {
                                                followingCell.XI(0, 0, 0, delta);
                                            }
                                            for (LYC followingRow = row.Next as LYC; followingRow != null; followingRow = followingRow.Next as LYC)
                                            {
                                                followingRow.LE(0, delta);
                                            }
                                        }
                                    }

                                    // When PKD.P holds for the restart cell's bottom border but
                                    // not for this cell's, the restart cell takes this cell's
                                    // bottom border before HE runs on it.
                                    if (restart.Border != null && cell.Border != null)
                                    {
                                        if (PKD.P(restart.Border.Bottom))
                                        {
                                            if (!PKD.P(cell.Border.Bottom))
                                                restart.Border.Bottom = cell.Border.Bottom;
                                        }
                                    }

                                    restart.HE();
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public override void LE(double dx, double dy)
        {
            // Moves the table box through the base class, then moves each row by the same offset.
            base.LE(dx, dy);
            foreach (LYC row in rows)
            {
                row.LE(dx, dy);
            }
        }

        /// <inheritdoc/>
        public override void ME(double x, double y, double width, double height, double baseline, FlowDirection direction, WordCore data)
        {
            // Right to left, the given x is taken as the right edge, so the width is subtracted to
            // get the left edge. Rows are moved by the change in box position rather than laid out
            // again. Example: x 540, width 300 and box X 200 give a new X of 240, and the rows
            // move by 40.
            if (direction == FlowDirection.RightToLeft)
            {
                x -= BoundingBox.Width;
                direction = FlowDirection.LeftToRight;
            }
            double deltaX = x - BoundingBox.X;
            double deltaY = y - BoundingBox.Y;
            BoundingBox.X = x;
            BoundingBox.Y = y;
            foreach (LYC row in rows)
            {
                row.LE(deltaX, deltaY);
            }
        }

        /// <inheritdoc/>
        public override bool RE(DQC nextView, double parentBottom, out double move)
        {
            // Cuts this table at parentBottom, using nextView as the part that continues. nextView
            // must be a TableView with the same row count and box position, such as a clone from
            // GE; otherwise nothing changes and false is returned. The first row whose SI lies
            // below parentBottom, or that NG(OWC.B) marks, is split against its twin. Later rows
            // leave this table and earlier rows leave the copy. Returns false with move 0 when no
            // row crosses.
            move = 0.0;
            TableView nextPart = nextView as TableView;
            if (nextPart == null)
                return false;

            // State should be the same in both tables for merging.
            if ((Rows.Count != nextPart.Rows.Count) || (BoundingBox.X != nextPart.BoundingBox.X) || (BoundingBox.Y != nextPart.BoundingBox.Y))
                return false;

            List<ValueTuples.Pair<int, int>> cellsWithMergeCandidatesRows = null;

            for (int rowIndex = 0; rowIndex < Rows.Count; rowIndex++)
            {
                LYC row = Rows[rowIndex];

                // Restart cells in rows flagged RowFlags.D that cross the bottom are collected as
                // the loop passes them, so rows above the split row are included.
                if ((row.Flags & RowFlags.D) != 0)
                    TableView.AppendCellsWithMergeCandidate(ref cellsWithMergeCandidatesRows, rowIndex, parentBottom, row);

                double bottom = row.SI;
                if (bottom <= parentBottom && !row.NG(OWC.B))
                    continue;

                LYC nextRow = nextPart.Rows[rowIndex];

                // The split row is cut against its twin, then unlinked from the rows after it,
                // which are removed below.
                row.RE(nextRow, parentBottom, out move);
                row.Next = null;

                if (cellsWithMergeCandidatesRows != null)
                    this.ProcessMergeCandidates(cellsWithMergeCandidatesRows, row, rowIndex, parentBottom, nextRow, nextPart);

                int nextRowIndex = rowIndex + 1;
                // A row marked NG(OWC.E) is not kept on this part. The index falls back so the
                // removal loop drops that row too, and the row before it loses its forward link.
                if (row.NG(OWC.E))
                {
                    nextRowIndex--;
                    if (row.Previous != null)
                        row.Previous.Next = null;
                }

                // Example: with five rows and row 2 crossing, this part keeps rows 0 to 2 and the
                // copy keeps its rows 2 to 4. If row 2 is marked E, this part keeps only rows 0
                // and 1.
                while (nextRowIndex < Rows.Count)
                {
                    row = Rows[nextRowIndex];
                    BoundingBox.Height -= row.BoundingBox.Height;
                    this.BindingElement.RemoveChild(row.BindingElement);
                    Rows.RemoveAt(nextRowIndex);
                }

                // The last kept row is stretched toward parentBottom and merged cells are evened
                // out again before the part's height is reported through move.
                OptimizeRow(parentBottom);
                IE();
                move = -BoundingBox.Height;

                // If the copy's split row is marked E, that row is dropped from the copy as well,
                // taking one more row off the front.
                if (nextRow.NG(OWC.E))
                    rowIndex++;

                int remove = 0;
                for (; rowIndex > 0; rowIndex--)
                {
                    nextPart.BindingElement.RemoveChild(nextPart.Rows[remove].BindingElement);
                    nextPart.Rows.RemoveAt(remove);
                }

                // The copy's new first row loses its backward link, and the copy's height is
                // summed again from its rows.
                row = nextPart.Rows[remove];
                row.Previous = null;
                nextPart.BoundingBox.Height = 0;
                for (remove = 0; remove < nextPart.Rows.Count; remove++)
                {
                    nextPart.BoundingBox.Height += nextPart.Rows[remove].BoundingBox.Height;
                }
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public override bool SE(OWC flag)
        {
            // Reports the flag through NG on the table itself.
            return NG(flag);
        }

        /// <inheritdoc/>
        public override bool SE(double bottomLimit, out double stretching)
        {
            // Reports how far the table runs past bottomLimit. Returns true only when the table
            // overflows and RE, run against a fresh clone, finds no row to cut. When RE succeeds,
            // this table is trimmed as a side effect. Example: a bottom of 800 and a limit of 720
            // give stretching 80.
            double bottom = OE;
            if (bottom <= bottomLimit)
            {
                stretching = 0.0;
                return false;
            }

            stretching = bottom - bottomLimit;
            return !RE(GE(this.BindingElement.SP) as TableView, bottomLimit, out bottom);
        }

        /// <summary>
        /// Adds a row at the end of both Rows and the XML element, keeping the two in the same
        /// order.
        /// </summary>
        public void GI(LYC row)
        {
            Rows.Add(row);
            XmlNode n = this.BindingElement.AppendChild(row.BindingElement);
        }

        /// <summary>
        /// Finds the first tblStylePr child of the style whose type equals overrideType and turns
        /// it into a table-typed DGD. Returns null when none matches. Only direct children are
        /// scanned, so overrides held in a BasedOn style are not reached here.
        /// </summary>
        private static DGD AI(Style extendsStyle, TableStyleOverrideValues overrideType, WordCore context)
        {
            TableStyleProperties properties = null;

            foreach (OpenXmlElement e in extendsStyle.Elements())
            {
                properties = e as TableStyleProperties;
                if (properties != null)
                {
                    if (properties.Type != null)
                    {
                        if (properties.Type.Value == overrideType)
                        {
                            DGD result = new DGD(properties);
                            if (properties.StyleParagraphProperties != null)
                                result = DGD.Q(result, LXC.AI(properties.StyleParagraphProperties, context), context);
                            if (properties.RunPropertiesBaseStyle != null)
                                result = DGD.Q(result, MKD.AI(properties.RunPropertiesBaseStyle, context), context);

                            // Table-level parts are written straight into result, while paragraph,
                            // run, row and cell parts go through DGD.Q, whose return value
                            // replaces result each time.
                            if (properties.TableStyleConditionalFormattingTableProperties != null)
                            {
                                TableStyleConditionalFormattingTableProperties tsProperties = properties.TableStyleConditionalFormattingTableProperties;
                                FlowDirection direction = context.Defaults.FlowDirection;
                                if (tsProperties.Shading != null)
                                    result.GB<LXC>(tsProperties.Shading, context);

                                if (tsProperties.TableBorders != null)
                                    result.IB(tsProperties.TableBorders, direction, context);

                                if (tsProperties.TableCellMarginDefault != null)
                                    TableView.CI(result, tsProperties.TableCellMarginDefault, direction);

                                if (tsProperties.TableCellSpacing != null)
                                    TableView.BI(result, tsProperties.TableCellSpacing);

                                if (tsProperties.TableIndentation != null)
                                    TableView.EI(result, tsProperties.TableIndentation, direction);

                                if (tsProperties.TableJustification != null)
                                    TableView.DI(result, tsProperties.TableJustification);
                            }

                            if (properties.TableStyleConditionalFormattingTableRowProperties != null)
                                result = DGD.Q(result, LYC.AI(properties.TableStyleConditionalFormattingTableRowProperties), context);

                            if (properties.TableStyleConditionalFormattingTableCellProperties != null)
                                result = DGD.Q(result, KWC.AI(properties.TableStyleConditionalFormattingTableCellProperties, context), context);

                            result.OpenXmlStyleType = StyleValues.Table;
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Works out the outer cell margins of a row for UG without building the row. Row
        /// properties, property exceptions and cell properties are layered in document order onto a
        /// copy of mapStyle, so each cell also sees the properties of the cells before it. Left
        /// comes from the first cell and Right from the last cell. A single-cell row leaves Right
        /// at the value given by new ZED(null).
        /// </summary>
        private static ZED ProcessRowMargins(TableRow element, DGD mapStyle, LKD mask, WordCore data)
        {
            ZED margins = new ZED(null);
            DGD resultStyle = mapStyle != null ? mapStyle.S() : new DGD(element);
            bool firstRow = true;

            foreach (OpenXmlElement e in element.Elements())
            {
                TableRowProperties rowProperties = e as TableRowProperties;
                if (rowProperties != null)
                {
                    resultStyle = DGD.Q(resultStyle, LYC.AI(rowProperties, mapStyle, mask, data), data);

                    continue;
                }

                TablePropertyExceptions e2 = e as TablePropertyExceptions;
                if (e2 != null)
                {
                    ushort tableLook;
                    resultStyle = DGD.Q(resultStyle, LYC.AI(e2, out tableLook, data), data);
                    // A property exception with a nonzero look replaces the table's look for the
                    // cells that follow.
                    if (tableLook != 0)
                        mask = new LKD(tableLook);

                    continue;
                }

                TableCell cell = e as TableCell;
                if (cell != null)
                {
                    if (resultStyle == null)
                        resultStyle = new DGD(element);

                    if (cell.TableCellProperties != null)
                    {
                        PRC parentMask = null;
                        // The ZB flags in the style built so far are passed to KWC.AI as the
                        // parent mask.
                        resultStyle.Y(TableView.ZB, ref parentMask);

                        resultStyle = DGD.Q(resultStyle, KWC.AI(cell.TableCellProperties, mapStyle != null ? mapStyle.Id : null, mask, parentMask, data), data);
                    }

                    ZED cellMargins = null;
                    resultStyle.Y(KWC.GC, ref cellMargins);
                    // firstRow marks the first cell here. Example: a row of three cells takes Left
                    // from cell one and Right from cell three; cell two's Right is overwritten by
                    // cell three's.
                    if (firstRow)
                    {
                        firstRow = false;
                        margins.Left = cellMargins != null ? cellMargins.Left : null;
                    }
                    else
                    {
                        margins.Right = cellMargins != null ? cellMargins.Right : null;
                    }
                }
            }

            return margins;
        }

        /// <summary>
        /// Adds a (row index, column index) pair for each Restart cell in the row whose PE is false
        /// and whose CE bottom lies below parentBottom. The list is created with the first pair, so
        /// it stays null when no cell qualifies.
        /// </summary>
        private static void AppendCellsWithMergeCandidate(ref List<ValueTuples.Pair<int, int>> cellsWithMergeCandidatesRows, int rowIndex, double parentBottom, LYC row)
        {
            double cellBottom;
            KWC cell;
            for (int columnIndex = 0; columnIndex < row.Cells.Count; ++columnIndex)
            {
                cell = row.Cells[columnIndex];

                if (cell.QI != IGTableCellVerticalMergeType.Restart || cell.PE)
                    continue;

                cellBottom = cell.CE.Y + cell.CE.Height;

                if (cellBottom <= parentBottom)
                    continue;

                if (cellsWithMergeCandidatesRows == null)
                    cellsWithMergeCandidatesRows = new List<ValueTuples.Pair<int, int>>();
                cellsWithMergeCandidatesRows.Add(new ValueTuples.Pair<int, int>(rowIndex, columnIndex));
            }
        }

        // Split a table that does not fit to the page vertically.
        private TableView SplitVertical(OIE page, double bottom, WordCore data, bool isContinuation)
        {
            // Makes the same cut as RE, but the continuation is a GE clone on a new page from
            // data.HB, attached under that page's root. Returns this when no row crosses bottom or
            // when the remainder is empty. Otherwise it returns the last part, recursing while a
            // part still overflows its page.
            List<ValueTuples.Pair<int, int>> cellsWithMergeCandidatesRows = null;
            for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
            {
                LYC row = this.Rows[rowIndex];
                if ((row.Flags & RowFlags.D) != 0)
                    TableView.AppendCellsWithMergeCandidate(ref cellsWithMergeCandidatesRows, rowIndex, bottom, row);

                if (row.SI <= bottom && !row.NG(OWC.B))
                    continue;

                // The new page is created as soon as a crossing row is found, even if the
                // remainder later turns out empty.
                page = data.HB(); // Create new page

                // The clone is made before any rows are removed, so its row indexes match this
                // table's indexes at the moment of the split. RE and ProcessMergeCandidates
                // rely on that match.
                TableView tableCopy = this.GE(page) as TableView;
                JSD pageRoot = page.SN as JSD;
                pageRoot.AppendChild(tableCopy.BindingElement);

                // rowCopy is the copy's twin of the crossing row, at the same index.
                LYC rowCopy = tableCopy.Rows[rowIndex];
                double move = 0.0;
                row.RE(rowCopy, bottom, out move);
                row.Next = null;
                if (cellsWithMergeCandidatesRows != null)
                    this.ProcessMergeCandidates(cellsWithMergeCandidatesRows, row, rowIndex, bottom, rowCopy, tableCopy);

                // Rows after the split row are dropped from this part. A split row marked E is
                // dropped as well, as in RE.
                int rowsToDelete = rowIndex + 1;
                if (row.NG(OWC.E))
                {
                    rowsToDelete--;
                    if (row.Previous != null)
                        row.Previous.Next = null;
                }

                while (rowsToDelete < this.Rows.Count)
                {
                    row = this.Rows[rowsToDelete];
                    this.BoundingBox.Height -= row.BoundingBox.Height;
                    this.BindingElement.RemoveChild(row.BindingElement);
                    this.Rows.RemoveAt(rowsToDelete);
                }

                // Stretches the last kept row to bottom before wrapping is redone, so merged cells
                // see the final row set.
                this.OptimizeRow(bottom);
                this.IE();
                if (rowCopy.NG(OWC.E))
                    rowIndex++;

                rowsToDelete = 0;
                for (; rowIndex > 0; rowIndex--)
                {
                    tableCopy.BindingElement.RemoveChild(tableCopy.Rows[rowsToDelete].BindingElement);
                    tableCopy.Rows.RemoveAt(rowsToDelete);
                }
                if (tableCopy.Rows.Count == 0) // the rest of the table on the new page is empty
                    return this;

                row = tableCopy.Rows[rowsToDelete];
                row.Previous = null;
                // The copy's top is set to its first remaining row, then the copy moves with its
                // rows so it starts at G of the new page's box. Example: a first row at Y 700 and
                // a G of 72 give a move of -628.
                tableCopy.BoundingBox.Y = row.BoundingBox.Y;
                move = page.TN.O.G - tableCopy.BoundingBox.Y;
                tableCopy.LE(0, move);

                tableCopy.BoundingBox.Height = 0;
                for (rowsToDelete = 0; rowsToDelete < tableCopy.Rows.Count; rowsToDelete++)
                {
                    tableCopy.BoundingBox.Height += tableCopy.Rows[rowsToDelete].BoundingBox.Height;
                }
                OTD area = page.TN.O;
                bottom = area.Y + area.Height;
                // A copy that still overflows the new page is split again as a continuation. In a
                // continuation, when this part has no rows, the copy is returned as it is instead,
                // which ends the recursion.
                if (tableCopy.OE > bottom)
                {
                    if (!isContinuation || !PE)
                        return tableCopy.SplitVertical(page, bottom, data, true);
                    return tableCopy;
                }

                // Only a part that fits advances the new page's cursor Y, by its own height.
                page.TN.N.Y += tableCopy.BoundingBox.Height;
                return tableCopy;
            }
            return this;
        }

        /// <summary>
        /// Shifts the whole table sideways by the slack between width and the box width; a table as
        /// wide as width or wider stays put. Left to right, Left does nothing, Center moves the
        /// table right by half the slack, and Right moves it by all of it. Right to left, Left
        /// moves it left by the full slack, Center moves it right by half, and Right does nothing.
        /// Justify does nothing in either direction. Example: a width of 468 and a box of 300 give
        /// a centre shift of 84.
        /// </summary>
        private void HonorAlignment(FlowDirection align, double width)
        {
            double delta;
            switch (HorizontalAlignment)
            {
                case TextAlignment.Left:
                    if (align == FlowDirection.RightToLeft)
                    {
                        delta = width - BoundingBox.Width;
                        if (delta > 0)
                            LE(-delta, 0);
                    }
                    break;

                case TextAlignment.Center:
                    delta = (width - BoundingBox.Width) / 2;
                    if (delta > 0)
                        LE(delta, 0);
                    break;

                case TextAlignment.Right:
                    if (align == FlowDirection.LeftToRight)
                    {
                        delta = width - BoundingBox.Width;
                        if (delta > 0)
                            LE(delta, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Appends one converted width for each gridCol that has a width. A gridCol without one
        /// adds nothing, so the widths after it move up one position. Example: 2340 dxa is 117
        /// points before the JDD.B scale.
        /// </summary>
        private void ProcessColumnWidths(TableGrid grid)
        {
            foreach (OpenXmlElement child in grid.Elements())
            {
                GridColumn column = child as GridColumn;
                if (column == null)
                    continue;

                if (column.Width != null)
                {
                    if (column.Width.HasValue)
                    {
                        ColumnGrid.Add(JDD.E(column.Width.Value) / 20.0 * JDD.B);
                    }
                }
            }
        }

        /// <summary>
        /// Takes back the overflow only from columns whose cells are all PE. Every row needs at
        /// least as many cells as the first row for the indexing to hold. The overflow is split
        /// evenly: a box of 520, a width of 468 and two empty columns give 26 each. Cells in the
        /// first empty column narrow by 26, and those in the second narrow by 26 and move left by
        /// 26. With no empty column, nothing changes.
        /// </summary>
        private void SetColumnWidths(double width)
        {
            List<int> emptyColumns = null;
            for (int cellNo = 0; cellNo < this.Rows[0].Cells.Count; ++cellNo)
            {
                int numberOfEmptyCells = 0;
                for (int j = 0; j < this.Rows.Count; j++)
                {
                    if (this.Rows[j].Cells[cellNo].PE)
                        numberOfEmptyCells++;
                }

                if (numberOfEmptyCells == this.Rows.Count)
                {
                    if (emptyColumns == null)
                        emptyColumns = new List<int>();
                    emptyColumns.Add(cellNo);
                }
            }

            if (emptyColumns != null)
            {
                KWC cell;
                double delta = (BoundingBox.Width - width) / emptyColumns.Count;
                double moveRight = 0;
                foreach (int cellNo in emptyColumns)
                {
                    for (int j = 0; j < Rows.Count; j++)
                    {
                        cell = this.Rows[j].Cells[cellNo];
                        cell.BoundingBox.Width -= delta;
                        if (moveRight != 0)
                            cell.LE(moveRight, 0);
                        cell.IE();
                    }
                    moveRight -= delta;
                }
            }
        }

        /// <summary>
        /// After a split, restart cells in earlier rows whose content also crosses bottom are
        /// divided too. Their overflow moves into the continued cell in the same column on the next
        /// part. Pairs hold (row index, column index). The row being split is skipped because its
        /// own RE already handled it. Columns beyond the continuation row's cell count are
        /// skipped to avoid indexing past its end.
        /// </summary>
        private void ProcessMergeCandidates(List<ValueTuples.Pair<int, int>> cellsWithMergeCandidatesRows, LYC row, int rowIndex, double bottom, LYC nextRow, TableView nextPart)
        {
            foreach (ValueTuples.Pair<int, int> row_columnPair in cellsWithMergeCandidatesRows)
            {
                if (row_columnPair.First == rowIndex || row_columnPair.Second >= nextRow.Cells.Count)
                    continue;

                LYC rowCandidate = this.Rows[row_columnPair.First];
                LYC nextRowCandidate = nextPart.Rows[row_columnPair.First];
                KWC cellCandidate = rowCandidate.Cells[row_columnPair.Second];
                KWC nextCellCandidate = nextRowCandidate.Cells[row_columnPair.Second];
                KWC continuedCell = nextRow.Cells[row_columnPair.Second];
                // For a header split row, a restart cell directly above it is left alone when
                // QE reports -1 for it.
                if (row.NG(OWC.E))
                {
                    if (rowIndex == row_columnPair.First + 1 && cellCandidate.QE(bottom, false) == -1)
                        continue;
                }

                double move;
                // Only a candidate that RE actually divides passes its overflow on. When the
                // copy's split row is marked E, the target is the Continue cell of the row after
                // it, and the candidate is skipped when that row or cell is missing.
                if (cellCandidate.RE(nextCellCandidate, bottom, out move))
                {
                    if (nextRow.NG(OWC.E))
                    {
                        LYC followingRow = nextRow.Next as LYC;
                        if (followingRow == null)
                            continue;

                        continuedCell = followingRow.Cells[row_columnPair.Second];
                        if (continuedCell.QI != IGTableCellVerticalMergeType.Continue)
                            continue;
                    }

                    // WI receives the copy's candidate cell and the continued cell, both at the
                    // same column index.
                    KWC.WI(nextCellCandidate, row_columnPair.Second, continuedCell, row_columnPair.Second);

                    if (row.NG(OWC.E))
                    {
                        // A repeated candidate row that still ends below bottom is made as tall as
                        // its cell, and the cell is passed to CJ with merge type None.
                        if (rowCandidate.OE > bottom) // then the vertically merged cell in repeated rows must be fixed
                        {
                            rowCandidate.BoundingBox.Height += cellCandidate.BoundingBox.Height - rowCandidate.BoundingBox.Height; // make the repeated row higher
                            cellCandidate.CJ(cellCandidate.OE, IGTableCellVerticalMergeType.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The last row is stretched down toward bottom. The Word map's row grows its own cells to
        /// the limit (LYC.SE), so no filler element covers the gap below it.
        /// </summary>
        private void OptimizeRow(double bottom)
        {
            // An empty table has no row to stretch. Only the last row goes through SE, and the
            // rows above keep their heights.
            if (Rows.Count == 0)
                return;

            double stretching = 0.0;
            LYC lastRow = Rows[Rows.Count - 1];
            lastRow.SE(bottom, out stretching);
        }
    }
}
