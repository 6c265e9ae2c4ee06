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

namespace ImageGear.Formats.Office
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    internal class TableView : BlockParentView
    {
        #region Fields

        private const string TableName = "t";

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        [ThreadStatic]
        private static int TableIndex;

        private TableBorders border;
        private List<RowView> rows;
        private ColumnGrid columnGrid;

        #endregion Fields

        #region Dependency Properties

        public static readonly DependencyProperty BorderProperty = DependencyProperty.Register(WPFX.Border, typeof(TableBorders), typeof(TableView), new PropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty CellSpacingProperty = DependencyProperty.Register(WPFX.CellSpacing, typeof(double), typeof(TableView), new PropertyMetadata(0.0));

        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register(WPFX.HorizontalAlignment, typeof(TextAlignment), typeof(TableView), new PropertyMetadata(TextAlignment.Left));

        public static readonly DependencyProperty IndentationProperty = DependencyProperty.Register(WPFX.Indentation, typeof(Thickness), typeof(TableView), new PropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty TableConditionalFormattingProperty = DependencyProperty.Register(WPFX.TableConditionalFormatting, typeof(TableConditionalFormatting), typeof(TableView), new PropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty LayoutTypeProperty = DependencyProperty.Register(WPFX.LayoutType, typeof(IGTableLayoutType), typeof(TableView), new PropertyMetadata(IGTableLayoutType.Auto));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(WPFX.Width, typeof(double), typeof(TableView), new PropertyMetadata(0.0));

        #endregion Dependency Properties

        #region Properties

        public TableBorders Border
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

        public double CellSpacing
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

        public Thickness Indentation
        {
            get
            {
                return (Thickness)this.GetValue(TableView.IndentationProperty);
            }

            private set
            {
                this.SetValue(TableView.IndentationProperty, value);
            }
        }

        public IGTableLayoutType LayoutType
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
        public override DocumentStyle Style
        {
            // Only properties the style actually resolves overwrite the current values. Unresolved
            // ones keep what they had. Border is a plain field and not the dependency property.
            set
            {
                base.Style = value;
                if (this.Style == null)
                    return;

                TableBorders border = null;
                if (this.Style.ResolveProperty(TableView.BorderProperty, ref border))
                    this.Border = border;
                double cellSpacing = 0.0;
                if (this.Style.ResolveProperty(TableView.CellSpacingProperty, ref cellSpacing))
                    this.CellSpacing = cellSpacing;
                TextAlignment horizontalAlignment = TextAlignment.Left;
                if (this.Style.ResolveProperty(TableView.HorizontalAlignmentProperty, ref horizontalAlignment))
                    this.HorizontalAlignment = horizontalAlignment;
                Thickness indentation = null;
                if (this.Style.ResolveProperty(TableView.IndentationProperty, ref indentation))
                    this.Indentation = indentation;
                IGTableLayoutType layoutType = IGTableLayoutType.Auto;
                if (this.Style.ResolveProperty(TableView.LayoutTypeProperty, ref layoutType))
                    this.LayoutType = layoutType;
                double width = 0.0;
                if (this.Style.ResolveProperty(TableView.WidthProperty, ref width))
                    this.Width = width;
            }
        }

        /// <inheritdoc/>
        public override bool IsEmpty
        {
            get
            {
                return this.Rows.Count == 0;
            }
        }

        public List<RowView> Rows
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

        public ColumnGrid ColumnGrid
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

        private TableView(BindingElementBase element)
            : base(element)
        {
            this.Rows = new List<RowView>();
            this.ColumnGrid = new ColumnGrid();
        }

        #endregion Constructors

        /// <summary>
        /// Restarts the table id counter for the calling thread only.
        /// </summary>
        public static void Reset()
        {
            TableView.TableIndex = 0;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static TableView Process(Table element, LayoutView previousView, double width, BindingElementBase parentElement, DocumentStyle style, ProcessData data)
        {
            // The document's default table style is the base. A style passed in by the caller is
            // merged over it, and the table's own properties are merged over both.
            DocumentStyle tableStyle = data.Defaults.TableStyleId != null ? data.GetStyle(data.Defaults.TableStyleId) : null;
            if (style != null)
                tableStyle = DocumentStyle.Merge(style, tableStyle, data);

            OpenXmlPage page = parentElement.Page;
            // A table laid out inside a cell moves to a new page when its start is already at or
            // below the bottom of the placement box. Only such tables, or those whose parent holds
            // a floating table in a cell, take row-margin compensation and grid sizing from the
            // first row.
            bool addNewTable = parentElement is TableCellView;
            bool pageIsLimitedByBoundingBox = false;
            if (!addNewTable)
            {
                BlockParentView parentView = parentElement.View as BlockParentView;
                if (parentView != null)
                    pageIsLimitedByBoundingBox = parentView.HasFlag(ViewFlags.FloatingTableInCell);
            }

            double spacingBefore = SpacingHelper.GetSpaceAfter(previousView, null, data);

            IGRectangle boundingBox = page.Placement.BoundingBox;
            if (addNewTable)
            {
                if (page.Placement.Position.Y + spacingBefore >= boundingBox.Y + boundingBox.Height)
                {
                    page = data.GetNewPage();
                    parentElement = page.RootElement as BindingElementBase;
                    // Spacing before is dropped at the top of a new page.
                    spacingBefore = 0.0;
                }
            }
            page.Placement.Position.Y += spacingBefore;

            double leftX = page.Placement.Position.X;

            TableView tableBindingView = new TableView(page.CreateElement(string.Empty, IGPTagName.Table, OpenXmlMainSchema.Wordprocessing) as BindingElementBase);
            // TableIndex is per thread and only grows until Reset is called, so ids stay unique
            // within one layout run on a thread.
            tableBindingView.Uuid = WPFX.T + TableView.TableIndex++.ToString(CultureInfo.InvariantCulture);
            // NegativeInfinity marks that no row has been laid out yet. The first TableRow
            // replaces it, so properties and the grid are applied before X is fixed.
            tableBindingView.BoundingBox.X = double.NegativeInfinity; // temporary
            tableBindingView.BoundingBox.Y = page.Placement.Position.Y;

            FlowDirection align = FlowDirection.LeftToRight;

            RowView lastRow = null;
            CellSpacing cellSpacing = null;
            XmlNode n = parentElement.AppendChild(tableBindingView.BindingElement);
            foreach (OpenXmlElement row in element.Elements())
            {
                TableProperties tableProperties = row as TableProperties;
                if (tableProperties != null)
                {
                    ushort tableLook;
                    tableStyle = DocumentStyle.Merge(tableStyle, TableView.Process(tableProperties, out tableLook, data), data);
                    // The table look from the properties sets which conditional formats the rows
                    // may apply. A CellSpacing stays null if no properties element comes before
                    // the rows.
                    cellSpacing = new CellSpacing(tableLook);
                    continue;
                }

                TableGrid tableGrid = row as TableGrid;
                if (tableGrid != null)
                {
                    tableBindingView.ProcessColumnWidths(tableGrid);
                    continue;
                }

                TableRow tableRow = row as TableRow;
                if (tableRow == null)
                    continue;

                if (tableBindingView.BoundingBox.X == double.NegativeInfinity)
                {
                    tableBindingView.Style = tableStyle;

                    align = data.GetFlowDirection(tableStyle);
                    Thickness indentation = tableBindingView.Indentation;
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
                                    // widens the width, which moves the right-hand anchor used
                                    // just below.
                                    page.Placement.Position.X += indentation.Left.Value;
                                    width -= indentation.Left.Value;
                                }
                            }
                        }
                        else
                        {
                            if (indentation.Right != null)
                            {
                                if (indentation.Right.Value != 0)
                                    width += indentation.Right.Value;
                            }
                        }
                    }
                    tableBindingView.BoundingBox.X = align == FlowDirection.LeftToRight ? page.Placement.Position.X : (page.Placement.Position.X + width);

                    if (addNewTable || pageIsLimitedByBoundingBox)
                    {
                        // The first row's outer cell margins are pulled outside the text column.
                        // Its left margin moves the table left and widens it, and its right margin
                        // widens it. For example, margins of 5.4 on both sides widen 400 to 410.8.
                        Thickness thickness = TableView.ProcessRowMargins(tableRow, tableStyle, cellSpacing, data);
                        if (thickness.Left != null)
                        {
                            page.Placement.Position.X -= thickness.Left.Value;
                            tableBindingView.BoundingBox.X -= thickness.Left.Value;
                            width += thickness.Left.Value;
                        }
                        if (thickness.Right != null)
                        {
                            width += thickness.Right.Value;
                        }

                        if (tableBindingView.LayoutType == IGTableLayoutType.Auto)
                            tableBindingView.ColumnGrid.SetColumnWidths(tableRow, ref width, tableBindingView.Width, tableBindingView.BoundingBox.X, boundingBox.X + boundingBox.Width, page.Placement.Top);
                    }
                }

                // Rows still need a style when there were neither defaults nor table properties,
                // so an empty one is built for the element.
                if (tableStyle == null)
                    tableStyle = new DocumentStyle(element);

                lastRow = RowView.Process(tableRow, width, lastRow, tableBindingView, tableStyle, cellSpacing, data);
                // Each row advances the position only vertically. X is reset to the table's left
                // edge before the next row, and restored to leftX after the loop.
                page.Placement.Position.X = tableBindingView.BoundingBox.X;
                tableBindingView.BoundingBox.Height += lastRow.BoundingBox.Height;
                if (lastRow.BoundingBox.Width > tableBindingView.BoundingBox.Width)
                    tableBindingView.BoundingBox.Width = lastRow.BoundingBox.Width;
            }
            page.Placement.Position.X = leftX;

            if (tableBindingView.Rows.Count == 0)
            {
                // A table with no rows leaves no element behind.
                XmlNode n2 = parentElement.RemoveChild(tableBindingView.BindingElement);
                return null;
            }

            // Top-level auto tables that came out too wide are narrowed by shrinking only their
            // empty columns.
            if (!pageIsLimitedByBoundingBox && !addNewTable)
            {
                if (tableBindingView.LayoutType == IGTableLayoutType.Auto)
                {
                    if (tableBindingView.BoundingBox.Width > width)
                        tableBindingView.SetColumnWidths(width);
                }
            }

            tableBindingView.HonorAlignment(align, width);

            // Only tables inside a cell are split here, against the placement box bottom.
            if (addNewTable)
            {
                double boundingBoxBottom = boundingBox.Y + boundingBox.Height;
                if (tableBindingView.ExtentBottom > boundingBoxBottom)
                {
                    tableBindingView = tableBindingView.SplitVertical(page, boundingBoxBottom, data, false);
                }
            }

            // Wrapping is redone after alignment and splitting, so merged cells use the final row
            // geometry.
            tableBindingView.CleanTextWrapping();

            return tableBindingView;
        }

        public static DocumentStyle Process(StyleTableProperties properties, ProcessData data)
        {
            DocumentStyle style = new DocumentStyle(properties);
            FlowDirection align = data.Defaults.FlowDirection;

            if (properties.Shading != null)
                style.SetPropertyFromType<LayoutView>(properties.Shading, data);

            if (properties.TableBorders != null)
                style.ProcessTableBorders(properties.TableBorders, align, data);

            if (properties.TableCellMarginDefault != null)
                TableView.ProcessCellMargins(style, properties.TableCellMarginDefault, align);

            if (properties.TableCellSpacing != null)
                TableView.ProcessCellSpacing(style, properties.TableCellSpacing);

            if (properties.TableIndentation != null)
                TableView.ProcessIndentation(style, properties.TableIndentation, align);

            if (properties.TableJustification != null)
                TableView.ProcessHorizontalAlignment(style, properties.TableJustification);

            return style;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DocumentStyle Process(TableProperties properties, out ushort tableLook, ProcessData data)
        {
            DocumentStyle resultingStyle = new DocumentStyle(properties);
            resultingStyle.OpenXmlStyleType = StyleValues.Table;
            FlowDirection align = data.Defaults.FlowDirection;
            tableLook = 0;

            if (properties.Shading != null)
                resultingStyle.SetPropertyFromType<LayoutView>(properties.Shading, data);

            if (properties.TableBorders != null)
                resultingStyle.ProcessTableBorders(properties.TableBorders, align, data);

            if (properties.TableCellMarginDefault != null)
                TableView.ProcessCellMargins(resultingStyle, properties.TableCellMarginDefault, align);

            if (properties.TableCellSpacing != null)
                TableView.ProcessCellSpacing(resultingStyle, properties.TableCellSpacing);

            if (properties.TableIndentation != null)
                TableView.ProcessIndentation(resultingStyle, properties.TableIndentation, align);
            if (properties.TableJustification != null)
                TableView.ProcessHorizontalAlignment(resultingStyle, properties.TableJustification);
            if (properties.TableLayout != null)
            {
                if ((properties.TableLayout.Type != null) && (properties.TableLayout.Type.Value == TableLayoutValues.Fixed))
                    resultingStyle.Setters.Add(SetterHelper.Create(LayoutTypeProperty, IGTableLayoutType.Fixed));
            }
            if (properties.TableLook != null)
                tableLook = TableView.Process(properties.TableLook);
            if (properties.TableStyle != null)
            {
                if (properties.TableStyle.Val != null)
                {
                    DocumentStyle baseStyle = data.GetStyle(properties.TableStyle.Val.Value);
                    if (baseStyle != null)
                    {
                        resultingStyle.Id = properties.TableStyle.Val.Value;
                        resultingStyle.OpenXmlStyleType = baseStyle.OpenXmlStyleType;
                        resultingStyle.BasedOn = baseStyle;
                    }
                }
            }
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
                                resultingStyle.Setters.Add(SetterHelper.Create(WidthProperty, Unit.ParseInt(properties.TableWidth.Width) / 20.0 * Unit.Point));
                        }
                    }
                }
            }

            return resultingStyle;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DocumentStyle Process(ConditionalFormatStyle properties, string id, CellSpacing mask, TableConditionalFormatting match, ProcessData data)
        {
            DocumentStyle baseStyle = data.GetStyle(id);
            if (baseStyle == null || baseStyle.OpenXmlStyle == null)
                return null;

            Style baseStyleElement = baseStyle.OpenXmlStyle.Parent as Style;
            if (baseStyleElement == null)
                return null;

            DocumentStyle resultingStyle = null;  // this variable will hold resulting style.

            TableConditionalFormatting conditionalFormatting = new TableConditionalFormatting(properties);
            if (conditionalFormatting.FirstRow && mask.FirstRow)
            {
                resultingStyle = TableView.Process(baseStyleElement, TableStyleOverrideValues.FirstRow, data);
            }

            if (conditionalFormatting.LastRow)
            {
                if (mask.LastRow)
                {
                    resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.LastRow, data), data);
                }
            }

            if (conditionalFormatting.FirstColumn)
            {
                if (mask.FirstColumn)
                {
                    resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.FirstColumn, data), data);
                }
            }

            if (conditionalFormatting.LastColumn && mask.LastColumn)
            {
                resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.LastColumn, data), data);
            }

            // When horizontal banding is off, a vertical band that carries top or bottom borders
            // has its inner horizontal edges cleared. The horizontal bands mirror this for left
            // and right borders.
            if (conditionalFormatting.OddVerticalBand && !mask.NoVerticalBand)
            {
                resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.Band1Vertical, data), data);
                CellBorders borders = null;
                // resultingStyle is never null here, because the Merge just above produced it.
                resultingStyle.ResolveProperty(CellView.BorderProperty, ref borders);
                if (borders != null)
                {
                    if (mask.NoHorizontalBand)
                    {
                        if ((borders.Top != null) || (borders.Bottom != null))
                            borders.ClearInnerEdges(false);
                    }
                }
            }

            if (conditionalFormatting.EvenVerticalBand && !mask.NoVerticalBand)
            {
                resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.Band2Vertical, data), data);
                CellBorders borders = null;
                resultingStyle.ResolveProperty(CellView.BorderProperty, ref borders);
                if (borders != null)
                {
                    if (mask.NoHorizontalBand)
                    {
                        if ((borders.Top != null) || (borders.Bottom != null))
                            borders.ClearInnerEdges(false);
                    }
                }
            }

            if (conditionalFormatting.OddHorizontalBand)
            {
                if (!mask.NoHorizontalBand)
                {
                    resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.Band1Horizontal, data), data);
                    CellBorders borders = null;
                    resultingStyle.ResolveProperty(CellView.BorderProperty, ref borders);
                    if (borders != null && mask.NoVerticalBand)
                    {
                        if ((borders.Left != null) || (borders.Right != null))
                            borders.ClearInnerEdges(true);
                    }
                }
            }

            if (conditionalFormatting.EvenHorizontalBand)
            {
                if (!mask.NoHorizontalBand)
                {
                    resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.Band2Horizontal, data), data);
                    CellBorders borders = null;
                    resultingStyle.ResolveProperty(CellView.BorderProperty, ref borders);
                    if (borders != null && mask.NoVerticalBand)
                    {
                        if ((borders.Left != null) || (borders.Right != null))
                            borders.ClearInnerEdges(true);
                    }
                }
            }

            if (conditionalFormatting.NorthEastCell)
            {
                resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.NorthEastCell, data), data);
            }

            if (conditionalFormatting.NorthWestCell)
            {
                resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.NorthWestCell, data), data);
            }

            if (conditionalFormatting.SouthEastCell)
            {
                resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.SouthEastCell, data), data);
            }

            if (conditionalFormatting.SouthWestCell)
            {
                resultingStyle = DocumentStyle.Merge(resultingStyle, TableView.Process(baseStyleElement, TableStyleOverrideValues.SouthWestCell, data), data);
            }

            if (resultingStyle != null)
            {
                // When the cell also lies in a first/last row or column of the table, the inner
                // edges are cleared the same way, depending on which band kinds are disabled.
                if (match != null)
                {
                    CellBorders tableBorders = null;
                    resultingStyle.ResolveProperty(CellView.BorderProperty, ref tableBorders);
                    if (tableBorders != null)
                    {
                        if (mask.NoVerticalBand)
                        {
                            if (match.FirstRow || match.LastRow)
                            {
                                if ((tableBorders.Left != null) || (tableBorders.Right != null))
                                    tableBorders.ClearInnerEdges(true);
                            }
                        }
                        if (mask.NoHorizontalBand)
                        {
                            if (match.FirstColumn || match.LastColumn)
                            {
                                if ((tableBorders.Top != null) || (tableBorders.Bottom != null))
                                    tableBorders.ClearInnerEdges(false);
                            }
                        }
                    }
                }
                // The matched formats are stored on the style, so later cells can read them as
                // parentMask.
                resultingStyle.Setters.Add(SetterHelper.Create(TableConditionalFormattingProperty, conditionalFormatting));
            }

            return resultingStyle;
        }

        /// <summary>
        /// Spacing is kept only when it is in twentieths of a point, or untyped, and is positive.
        /// For example, 40 becomes 2 points.
        /// </summary>
        public static void ProcessCellSpacing(DocumentStyle resultingStyle, TableCellSpacing info)
        {
            if (info.Width != null)
            {
                if ((info.Width.HasValue) && (info.Type == null || info.Type.Value == TableWidthUnitValues.Dxa))
                {
                    double cellSpacing = Unit.ParseInt(info.Width) / 20.0 * Unit.Point;
                    if (cellSpacing > 0)
                        resultingStyle.Setters.Add(SetterHelper.Create(CellSpacingProperty, cellSpacing));
                }
            }
        }

        // Works for style elements table cell margins as well as for table cells margins.
        // The only difference is the set of the properties - style supports start and end
        // margins while cell supports left and right margins only.
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static void ProcessCellMargins(DocumentStyle resultingStyle, TableCellMarginDefault margins, FlowDirection direction)
        {
            int marginsCount = 0;
            Thickness padding = new Thickness(0);// holder for new setter value

            if (margins.TableCellLeftMargin != null)
                if (margins.TableCellLeftMargin.Width != null)
                    if (margins.TableCellLeftMargin.Width.HasValue)
                        if ((margins.TableCellLeftMargin.Type == null) || (margins.TableCellLeftMargin.Type.Value == TableWidthValues.Dxa))
                        {
                            padding.Left = (((short)margins.TableCellLeftMargin.Width) / 20) * Unit.Point;
                            ++marginsCount;
                        }

            if (margins.StartMargin != null)
                if (margins.StartMargin.Width != null)
                    if (margins.StartMargin.Width.HasValue)
                        if ((margins.StartMargin.Type == null) || (margins.StartMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            ++marginsCount;
                            if (direction == FlowDirection.LeftToRight)
                                padding.Left = ((double)Unit.ParseInt(margins.StartMargin.Width) / 20) * Unit.Point;
                            else
                                padding.Right = ((double)Unit.ParseInt(margins.StartMargin.Width) / 20) * Unit.Point;
                        }

            if (margins.TopMargin != null)
                if (margins.TopMargin.Width != null)
                    if (margins.TopMargin.Width.HasValue)
                        if ((margins.TopMargin.Type == null) || (margins.TopMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            padding.Top = ((double)Unit.ParseInt(margins.TopMargin.Width) / 20) * Unit.Point;
                            ++marginsCount;
                        }

            if (margins.TableCellRightMargin != null)
                if (margins.TableCellRightMargin.Width != null)
                    if (margins.TableCellRightMargin.Width.HasValue)
                        if ((margins.TableCellRightMargin.Type == null) || (margins.TableCellRightMargin.Type.Value == TableWidthValues.Dxa))
                        {
                            padding.Right = (((short)margins.TableCellRightMargin.Width) / 20) * Unit.Point;
                            ++marginsCount;
                        }

            if (margins.EndMargin != null)
                if (margins.EndMargin.Width != null)
                    if (margins.EndMargin.Width.HasValue)
                        if ((margins.EndMargin.Type == null) || (margins.EndMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            ++marginsCount;
                            if (direction == FlowDirection.LeftToRight)
                                padding.Right = ((double)Unit.ParseInt(margins.EndMargin.Width) / 20) * Unit.Point;
                            else
                                padding.Left = ((double)Unit.ParseInt(margins.EndMargin.Width) / 20) * Unit.Point;
                        }

            if (margins.BottomMargin != null)
                if (margins.BottomMargin.Width != null)
                    if (margins.BottomMargin.Width.HasValue)
                        if ((margins.BottomMargin.Type == null) || (margins.BottomMargin.Type.Value == TableWidthUnitValues.Dxa))
                        {
                            padding.Bottom = ((double)Unit.ParseInt(margins.BottomMargin.Width) / 20) * Unit.Point;
                            ++marginsCount;
                        }

            if (marginsCount != 0)
                resultingStyle.Setters.Add(SetterHelper.Create(CellView.PaddingProperty, padding));
        }

        public static void ProcessHorizontalAlignment(DocumentStyle resultingStyle, TableJustification justification)
        {
            if (justification.Val == null)
                return;

            // Any other justification value resolves to Left.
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

            resultingStyle.Setters.Add(SetterHelper.Create(HorizontalAlignmentProperty, align));
        }

        // Works for styles and for table cells in the same way: converts indentation by display direction.
        public static void ProcessIndentation(DocumentStyle resultingStyle, TableIndentation indentation, FlowDirection direction)
        {
            if (indentation.Width != null)
            {
                if (indentation.Width.HasValue)
                {
                    if (indentation.Type != null)
                    {
                        if (indentation.Type.Value != TableWidthUnitValues.Dxa)
                            return;
                    }
                    Thickness indent = new Thickness(0);
                    switch (direction)
                    {
                        case FlowDirection.LeftToRight:
                            indent.Left = ((int)indentation.Width / 20) * Unit.Point;
                            break;

                        case FlowDirection.RightToLeft:
                            indent.Right = ((int)indentation.Width / 20) * Unit.Point;
                            break;

                        default:
                            return;
                    }
                    resultingStyle.Setters.Add(SetterHelper.Create(IndentationProperty, indent));
                }
            }
        }

        /// <summary>
        /// Builds the table look bit mask. A hex Val wins over the individual flags and is returned
        /// as is, even when parsing fails. In that case the result is 0. Without Val, each flag set
        /// to true adds its bit.
        /// </summary>
        public static ushort Process(TableLook tableLook)
        {
            ushort look = 0;

            if (tableLook.Val != null)
            {
                if (tableLook.Val.HasValue)
                {
                    try
                    {
                        // The value is parsed as base 16. Text that is not hex or exceeds 0xFFFF
                        // leaves look at 0.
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
        public override OpenXmlViewPart Clone(OpenXmlPage page)
        {
            TableView newTable = new TableView(page.CreateElement(string.Empty, IGPTagName.Table, OpenXmlMainSchema.Wordprocessing) as BindingElementBase);

            RowView lastRow = null;
            foreach (RowView row in rows)
            {
                RowView newRow = row.Clone(page) as RowView;
                if (newRow != null)
                {
                    newRow.Prepare(lastRow, newTable);
                    newTable.AddRow(newRow);
                    lastRow = newRow;
                }
            }
            newTable.ColumnGrid = new ColumnGrid(this.ColumnGrid);
            if (Style != null)
                newTable.Style = Style.Clone();

            newTable.Uuid = this.Uuid;
            newTable.BoundingBox.X = this.BoundingBox.X;
            newTable.BoundingBox.Y = this.BoundingBox.Y;
            newTable.BoundingBox.Width = this.BoundingBox.Width;
            newTable.BoundingBox.Height = this.BoundingBox.Height;
            return newTable;
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public override void CleanTextWrapping()
        {
            foreach (RowView row in rows)
            {
                foreach (CellView cell in row.Cells)
                {
                    switch (cell.VerticalMergeType)
                    {
                        case IGTableCellVerticalMergeType.None:
                            cell.ArrangeContent();
                            break;

                        case IGTableCellVerticalMergeType.Restart:
                            // A restart cell in the last row that is taller than its row is also
                            // padded. The difference is negative there, so the padding reduces it.
                            if ((cell.BoundingBox.Height < row.BoundingBox.Height) || ((row.Next == null) && (cell.BoundingBox.Height > row.BoundingBox.Height)))
                                cell.AppendMargins(0, 0, 0, row.BoundingBox.Height - cell.BoundingBox.Height);
                            cell.ArrangeContent();
                            break;

                        case IGTableCellVerticalMergeType.Continue:
                        default:
                            cell.ExtendPlacement();
                            RowView previousRow = row.Previous as RowView;
                            if (previousRow != null)
                            {
                                int column = cell.Column;
                                // height sums the rows covered so far, from this row up through
                                // the row where the restart is found.
                                double height = row.BoundingBox.Height + previousRow.BoundingBox.Height;
                                CellView restart = previousRow.GetCellAt(column);
                                // Walks up through continue cells until a restart cell is found.
                                // Reaching the first row without one leaves restart null, so the
                                // column is not adjusted.
                                while (restart != null && restart.VerticalMergeType != IGTableCellVerticalMergeType.Restart)
                                {
                                    previousRow = restart.Parent.Previous as RowView;
                                    if (previousRow == null)
                                    {
                                        restart = null;
                                        break;
                                    }
                                    height += previousRow.BoundingBox.Height;
                                    restart = previousRow.GetCellAt(column);
                                }
                                if (restart != null)
                                {
                                    double cellBottom = restart.BoundingBox.Y + restart.BoundingBox.Height;
                                    double rowBottom = row.BoundingBox.Y + row.BoundingBox.Height;
                                    if (rowBottom > cellBottom)
                                    {
                                        restart.AppendMargins(0, 0, 0, rowBottom - cellBottom);
                                    }
                                    else if (restart.BoundingBox.Height > height)
                                    {
                                        RowView nextRow = row.Next as RowView;
                                        if (nextRow != null)
                                        {
                                            CellView nextCell = nextRow.GetCellAt(column);
                                            // The growth is applied only at the last continue cell
                                            // of the merge, so that a span of several rows grows
                                            // once and not once per row.
                                            if (nextCell == null || nextCell.VerticalMergeType != IGTableCellVerticalMergeType.Continue)
                                                nextRow = null;
                                        }
                                        if (nextRow == null)
                                        {
                                            double delta = restart.BoundingBox.Height - height;
                                            // The row, the table, and the page flow position all
                                            // grow by the same delta, so the later content on the
                                            // page stays below the table.
                                            row.Height.Value += delta;
                                            row.BoundingBox.Height += delta;
                                            BoundingBox.Height += delta;
                                            this.BindingElement.Page.Placement.Position.Y += delta;
                                            // Cells to the left in this row are padded by delta.
                                            // For a continue cell there, the padding goes onto its
                                            // own restart cell, found by walking up the rows as
                                            // above.
                                            for (CellView previousCell = cell.Previous as CellView; previousCell != null; previousCell = previousCell.Previous as CellView)
                                            {
                                                if (previousCell.VerticalMergeType != IGTableCellVerticalMergeType.Continue)
                                                {
                                                    previousCell.AppendMargins(0, 0, 0, delta);
                                                    previousCell.ArrangeContent();
                                                }
                                                else
                                                {
                                                    RowView ownerRow = row.Previous as RowView;
                                                    int previousColumn = previousCell.Column;
                                                    CellView previousRestart = ownerRow.GetCellAt(previousColumn);
                                                    while (previousRestart != null && previousRestart.VerticalMergeType != IGTableCellVerticalMergeType.Restart)
                                                    {
                                                        ownerRow = previousRestart.Parent.Previous as RowView;
                                                        if (ownerRow == null)
                                                        {
                                                            previousRestart = null;
                                                            break;
                                                        }
                                                        previousRestart = ownerRow.GetCellAt(previousColumn);
                                                    }
                                                    if (previousRestart != null)
                                                    {
                                                        previousRestart.AppendMargins(0, 0, 0, delta);
                                                        previousRestart.ArrangeContent();
                                                    }
                                                }
                                            }
                                            // Cells to the right are padded but not re-arranged
                                            // here. They are arranged when the outer loop reaches
                                            // them.
                                            for (CellView followingCell = cell.Next as CellView; followingCell != null; followingCell = followingCell.Next as CellView)
                                            {
                                                followingCell.AppendMargins(0, 0, 0, delta);
                                            }
                                            for (RowView followingRow = row.Next as RowView; followingRow != null; followingRow = followingRow.Next as RowView)
                                            {
                                                followingRow.Translate(0, delta);
                                            }
                                        }
                                    }

                                    // A restart cell with no bottom border takes the bottom border
                                    // of its continue cell, because the merged cell's visible
                                    // bottom edge is drawn in the lower row.
                                    if (restart.Border != null && cell.Border != null)
                                    {
                                        if (BorderHelper.IsEmpty(restart.Border.Bottom))
                                        {
                                            if (!BorderHelper.IsEmpty(cell.Border.Bottom))
                                                restart.Border.Bottom = cell.Border.Bottom;
                                        }
                                    }

                                    restart.ArrangeContent();
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public override void Translate(double dx, double dy)
        {
            base.Translate(dx, dy);
            foreach (RowView row in rows)
            {
                row.Translate(dx, dy);
            }
        }

        /// <inheritdoc/>
        public override void Translate(double x, double y, double absoluteX, double absoluteY, double width, FlowDirection direction, ProcessData data)
        {
            if (direction == FlowDirection.RightToLeft)
            {
                x -= BoundingBox.Width;
                direction = FlowDirection.LeftToRight;
            }
            double deltaX = x - BoundingBox.X;
            double deltaY = y - BoundingBox.Y;
            BoundingBox.X = x;
            BoundingBox.Y = y;
            foreach (RowView row in rows)
            {
                row.Translate(deltaX, deltaY);
            }
        }

        /// <inheritdoc/>
        public override bool MergeNext(BlockParentView nextView, double parentBottom, out double move)
        {
            move = 0.0;
            TableView nextPart = nextView as TableView;
            if (nextPart == null)
                return false;

            // State should be the same in both tables for merging.
            if ((Rows.Count != nextPart.Rows.Count) || (BoundingBox.X != nextPart.BoundingBox.X) || (BoundingBox.Y != nextPart.BoundingBox.Y))
                return false;

            List<Tuples.Pair<int, int>> cellsWithMergeCandidatesRows = null;

            for (int rowIndex = 0; rowIndex < Rows.Count; rowIndex++)
            {
                RowView row = Rows[rowIndex];

                if ((row.Flags & RowViewFlags.HasMergeCandidates) != 0)
                    TableView.AppendCellsWithMergeCandidate(ref cellsWithMergeCandidatesRows, rowIndex, parentBottom, row);

                double bottom = row.ContentBottom;
                if (bottom <= parentBottom && !row.HasFlag(ViewFlags.RepeatedRow))
                    continue;

                RowView nextRow = nextPart.Rows[rowIndex];

                row.MergeNext(nextRow, parentBottom, out move);
                row.Next = null;

                if (cellsWithMergeCandidatesRows != null)
                    this.ProcessMergeCandidates(cellsWithMergeCandidatesRows, row, rowIndex, parentBottom, nextRow, nextPart);

                int nextRowIndex = rowIndex + 1;
                if (row.HasFlag(ViewFlags.HeaderRow))
                {
                    nextRowIndex--;
                    if (row.Previous != null)
                        row.Previous.Next = null;
                }

                while (nextRowIndex < Rows.Count)
                {
                    row = Rows[nextRowIndex];
                    BoundingBox.Height -= row.BoundingBox.Height;
                    this.BindingElement.RemoveChild(row.BindingElement);
                    Rows.RemoveAt(nextRowIndex);
                }

                OptimizeRow(parentBottom);
                CleanTextWrapping();
                move = -BoundingBox.Height;

                // Mirrors SplitVertical: a header continuation row means one more leading row is
                // dropped from the next part.
                if (nextRow.HasFlag(ViewFlags.HeaderRow))
                    rowIndex++;

                int remove = 0;
                for (; rowIndex > 0; rowIndex--)
                {
                    nextPart.BindingElement.RemoveChild(nextPart.Rows[remove].BindingElement);
                    nextPart.Rows.RemoveAt(remove);
                }

                // Remove stays at zero, so this is the first remaining row of the next part. It
                // becomes the head of that part, so its back link is cleared.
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
        public override bool SupportsFlag(ViewFlags flag)
        {
            return HasFlag(flag);
        }

        /// <inheritdoc/>
        public override bool StretchVertically(double bottomLimit, out double stretching)
        {
            double bottom = ExtentBottom;
            if (bottom <= bottomLimit)
            {
                stretching = 0.0;
                return false;
            }

            stretching = bottom - bottomLimit;
            return !MergeNext(Clone(this.BindingElement.Page) as TableView, bottomLimit, out bottom);
        }

        public void AddRow(RowView row)
        {
            Rows.Add(row);
            XmlNode n = this.BindingElement.AppendChild(row.BindingElement);
        }

        /// <summary>
        /// Returns the first table style properties block of the given override type, merged from
        /// paragraph, run, table, row and cell settings in that order. The result is null if the
        /// style has no such block.
        /// </summary>
        private static DocumentStyle Process(Style extendsStyle, TableStyleOverrideValues overrideType, ProcessData context)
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
                            DocumentStyle result = new DocumentStyle(properties);
                            if (properties.StyleParagraphProperties != null)
                                result = DocumentStyle.Merge(result, LayoutView.GetStyle(properties.StyleParagraphProperties, context), context);
                            if (properties.RunPropertiesBaseStyle != null)
                                result = DocumentStyle.Merge(result, TextView.GetStyle(properties.RunPropertiesBaseStyle, context), context);

                            if (properties.TableStyleConditionalFormattingTableProperties != null)
                            {
                                TableStyleConditionalFormattingTableProperties tsProperties = properties.TableStyleConditionalFormattingTableProperties;
                                FlowDirection direction = context.Defaults.FlowDirection;
                                if (tsProperties.Shading != null)
                                    result.SetPropertyFromType<LayoutView>(tsProperties.Shading, context);

                                if (tsProperties.TableBorders != null)
                                    result.ProcessTableBorders(tsProperties.TableBorders, direction, context);

                                if (tsProperties.TableCellMarginDefault != null)
                                    TableView.ProcessCellMargins(result, tsProperties.TableCellMarginDefault, direction);

                                if (tsProperties.TableCellSpacing != null)
                                    TableView.ProcessCellSpacing(result, tsProperties.TableCellSpacing);

                                if (tsProperties.TableIndentation != null)
                                    TableView.ProcessIndentation(result, tsProperties.TableIndentation, direction);

                                if (tsProperties.TableJustification != null)
                                    TableView.ProcessHorizontalAlignment(result, tsProperties.TableJustification);
                            }

                            if (properties.TableStyleConditionalFormattingTableRowProperties != null)
                                result = DocumentStyle.Merge(result, RowView.Process(properties.TableStyleConditionalFormattingTableRowProperties), context);

                            if (properties.TableStyleConditionalFormattingTableCellProperties != null)
                                result = DocumentStyle.Merge(result, CellView.Process(properties.TableStyleConditionalFormattingTableCellProperties, context), context);

                            result.OpenXmlStyleType = StyleValues.Table;
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the left cell margin of the first cell and the right cell margin of the last
        /// cell in the row, after row, exception and cell styles are applied. Left and Right stay
        /// null when the row has no cells or no padding resolves. A non-zero table look in the
        /// exceptions replaces the mask for the cells that follow.
        /// </summary>
        private static Thickness ProcessRowMargins(TableRow element, DocumentStyle mapStyle, CellSpacing mask, ProcessData data)
        {
            Thickness margins = new Thickness(null);
            DocumentStyle resultStyle = mapStyle != null ? mapStyle.Clone() : new DocumentStyle(element);
            bool firstRow = true;

            foreach (OpenXmlElement e in element.Elements())
            {
                TableRowProperties rowProperties = e as TableRowProperties;
                if (rowProperties != null)
                {
                    resultStyle = DocumentStyle.Merge(resultStyle, RowView.Process(rowProperties, mapStyle, mask, data), data);

                    continue;
                }

                TablePropertyExceptions e2 = e as TablePropertyExceptions;
                if (e2 != null)
                {
                    ushort tableLook;
                    resultStyle = DocumentStyle.Merge(resultStyle, RowView.Process(e2, out tableLook, data), data);
                    if (tableLook != 0)
                        mask = new CellSpacing(tableLook);

                    continue;
                }

                TableCell cell = e as TableCell;
                if (cell != null)
                {
                    if (resultStyle == null)
                        resultStyle = new DocumentStyle(element);

                    if (cell.TableCellProperties != null)
                    {
                        TableConditionalFormatting parentMask = null;
                        resultStyle.ResolveProperty(TableView.TableConditionalFormattingProperty, ref parentMask);

                        resultStyle = DocumentStyle.Merge(resultStyle, CellView.Process(cell.TableCellProperties, mapStyle != null ? mapStyle.Id : null, mask, parentMask, data), data);
                    }

                    Thickness cellMargins = null;
                    resultStyle.ResolveProperty(CellView.PaddingProperty, ref cellMargins);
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
        /// Collects (row, column) pairs for non-empty restart cells whose content bottom lies below
        /// parentBottom. The list is created lazily, so null means no candidates. Callers test for
        /// null before processing.
        /// </summary>
        private static void AppendCellsWithMergeCandidate(ref List<Tuples.Pair<int, int>> cellsWithMergeCandidatesRows, int rowIndex, double parentBottom, RowView row)
        {
            double cellBottom;
            CellView cell;
            for (int columnIndex = 0; columnIndex < row.Cells.Count; ++columnIndex)
            {
                cell = row.Cells[columnIndex];

                if (cell.VerticalMergeType != IGTableCellVerticalMergeType.Restart || cell.IsEmpty)
                    continue;

                cellBottom = cell.ContentBounds.Y + cell.ContentBounds.Height;

                if (cellBottom <= parentBottom)
                    continue;

                if (cellsWithMergeCandidatesRows == null)
                    cellsWithMergeCandidatesRows = new List<Tuples.Pair<int, int>>();
                cellsWithMergeCandidatesRows.Add(new Tuples.Pair<int, int>(rowIndex, columnIndex));
            }
        }

        // Split a table that does not fit to the page vertically.
        private TableView SplitVertical(OpenXmlPage page, double bottom, ProcessData data, bool isContinuation)
        {
            List<Tuples.Pair<int, int>> cellsWithMergeCandidatesRows = null;
            for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
            {
                RowView row = this.Rows[rowIndex];
                if ((row.Flags & RowViewFlags.HasMergeCandidates) != 0)
                    TableView.AppendCellsWithMergeCandidate(ref cellsWithMergeCandidatesRows, rowIndex, bottom, row);

                // Rows that fit keep scanning. A repeated row forces a split even if it fits, so
                // its content can be carried onto the continuation part.
                if (row.ContentBottom <= bottom && !row.HasFlag(ViewFlags.RepeatedRow))
                    continue;

                page = data.GetNewPage(); // Create new page

                // The clone is made before any rows are removed, so its row indexes match this
                // table's indexes at the moment of the split. MergeNext and ProcessMergeCandidates
                // rely on that match.
                TableView tableCopy = this.Clone(page) as TableView;
                BindingElementBase pageRoot = page.RootElement as BindingElementBase;
                pageRoot.AppendChild(tableCopy.BindingElement);

                RowView rowCopy = tableCopy.Rows[rowIndex];
                double move = 0.0;
                // Lets the row divide its content at bottom between itself and its copy on the
                // next page. Unlinking Next afterwards makes this row the last one of the first
                // part.
                row.MergeNext(rowCopy, bottom, out move);
                row.Next = null;
                if (cellsWithMergeCandidatesRows != null)
                    this.ProcessMergeCandidates(cellsWithMergeCandidatesRows, row, rowIndex, bottom, rowCopy, tableCopy);

                // Everything after the split row is dropped from this part. A header row is
                // dropped as well, together with the link from the row before it, because a header
                // cannot end a page.
                int rowsToDelete = rowIndex + 1;
                if (row.HasFlag(ViewFlags.HeaderRow))
                {
                    rowsToDelete--;
                    if (row.Previous != null)
                        row.Previous.Next = null;
                }

                while (rowsToDelete < this.Rows.Count)
                {
                    row = this.Rows[rowsToDelete];
                    // The height bookkeeping is kept in step with each removal, so
                    // BoundingBox.Height stays equal to the sum of the remaining rows.
                    this.BoundingBox.Height -= row.BoundingBox.Height;
                    this.BindingElement.RemoveChild(row.BindingElement);
                    this.Rows.RemoveAt(rowsToDelete);
                }

                // Fills the gap between the last kept row and bottom before wrapping is redone, so
                // merged cells and the filler see the final row set.
                this.OptimizeRow(bottom);
                this.CleanTextWrapping();
                // When the continuation row is a header, one extra leading row is removed from the
                // copy. The loop below removes rowIndex rows from the front of the copy, and this
                // increment adds that extra one.
                if (rowCopy.HasFlag(ViewFlags.HeaderRow))
                    rowIndex++;

                rowsToDelete = 0;
                for (; rowIndex > 0; rowIndex--)
                {
                    tableCopy.BindingElement.RemoveChild(tableCopy.Rows[rowsToDelete].BindingElement);
                    tableCopy.Rows.RemoveAt(rowsToDelete);
                }
                // The split row had nothing left to carry over, so no continuation is produced and
                // this part is the result. The new page has still been requested from data.
                if (tableCopy.Rows.Count == 0) // the rest of the table on the new page is empty
                    return this;

                row = tableCopy.Rows[rowsToDelete];
                row.Previous = null;
                tableCopy.BoundingBox.Y = row.BoundingBox.Y;
                // The remainder keeps its old coordinates after cloning. It is shifted so that its
                // first row starts at the top of the new page's placement box.
                move = page.Placement.BoundingBox.Y - tableCopy.BoundingBox.Y;
                tableCopy.Translate(0, move);

                // The height is rebuilt from the remaining rows rather than adjusted, because the
                // copy started with the full height of the original table.
                tableCopy.BoundingBox.Height = 0;
                for (rowsToDelete = 0; rowsToDelete < tableCopy.Rows.Count; rowsToDelete++)
                {
                    tableCopy.BoundingBox.Height += tableCopy.Rows[rowsToDelete].BoundingBox.Height;
                }
                IGRectangle area = page.Placement.BoundingBox;
                bottom = area.Y + area.Height;
                if (tableCopy.ExtentBottom > bottom)
                {
                    // A continuation that overflows again is split recursively on yet another
                    // page. Recursion stops only when this call is itself a continuation and this
                    // part is empty, which keeps an empty part from producing pages endlessly.
                    if (!isContinuation || !IsEmpty)
                        return tableCopy.SplitVertical(page, bottom, data, true);
                    return tableCopy;
                }

                // Only the last part that fits advances the flow position. Earlier parts end their
                // pages.
                page.Placement.Position.Y += tableCopy.BoundingBox.Height;
                return tableCopy;
            }
            return this;
        }

        /// <summary>
        /// Moves the table within width according to its justification. Left in right-to-left flow
        /// and Right in left-to-right flow shift it by the free space. Center shifts it by half.
        /// For example, a width of 500 and a table of 400 gives a centre shift of 50. Nothing moves
        /// when the table is as wide as, or wider than, width.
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
                            Translate(-delta, 0);
                    }
                    break;

                case TextAlignment.Center:
                    delta = (width - BoundingBox.Width) / 2;
                    if (delta > 0)
                        Translate(delta, 0);
                    break;

                case TextAlignment.Right:
                    if (align == FlowDirection.LeftToRight)
                    {
                        delta = width - BoundingBox.Width;
                        if (delta > 0)
                            Translate(delta, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Grid column widths are in twentieths of a point. For example, 2880 becomes 144 points.
        /// Columns without a width are skipped, so later columns shift down one index.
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
                        ColumnGrid.Add(Unit.ParseInt(column.Width.Value) / 20.0 * Unit.Point);
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks an auto-layout table that came out wider than the available width by narrowing
        /// only the columns whose cells are empty in every row. Each such column loses an equal
        /// share of the overflow. For example, an overflow of 30 across 3 empty columns takes 10
        /// off each. Columns with content keep their width. This reads Rows[0].Cells.Count and
        /// indexes Cells[cellNo] in every row, so it relies on each row having at least as many
        /// cells as the first row.
        /// </summary>
        private void SetColumnWidths(double width)
        {
            List<int> emptyColumns = null;
            for (int cellNo = 0; cellNo < this.Rows[0].Cells.Count; ++cellNo)
            {
                int numberOfEmptyCells = 0;
                for (int j = 0; j < this.Rows.Count; j++)
                {
                    if (this.Rows[j].Cells[cellNo].IsEmpty)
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
                CellView cell;
                // emptyColumns is only non-null after at least one column was added, so this
                // division never divides by zero.
                double delta = (BoundingBox.Width - width) / emptyColumns.Count;
                double moveRight = 0;
                // Each narrowed column shifts every later narrowed column left by the width
                // already removed. moveRight grows more negative, by delta per column, as the loop
                // goes on. The first column is not moved, only narrowed.
                foreach (int cellNo in emptyColumns)
                {
                    for (int j = 0; j < Rows.Count; j++)
                    {
                        cell = this.Rows[j].Cells[cellNo];
                        cell.BoundingBox.Width -= delta;
                        // Cells in the first narrowed column only shrink in place. Later ones are
                        // also translated by the accumulated shift.
                        if (moveRight != 0)
                            cell.Translate(moveRight, 0);
                        cell.CleanTextWrapping();
                    }
                    moveRight -= delta;
                }
            }
        }

        /// <summary>
        /// After a split, restart cells in earlier rows whose content also crosses bottom are
        /// divided too. Their overflow moves into the continued cell in the same column on the next
        /// part. Pairs hold (row index, column index). The row being split is skipped because its
        /// own MergeNext already handled it. Columns beyond the continuation row's cell count are
        /// skipped to avoid indexing past its end.
        /// </summary>
        private void ProcessMergeCandidates(List<Tuples.Pair<int, int>> cellsWithMergeCandidatesRows, RowView row, int rowIndex, double bottom, RowView nextRow, TableView nextPart)
        {
            foreach (Tuples.Pair<int, int> row_columnPair in cellsWithMergeCandidatesRows)
            {
                if (row_columnPair.First == rowIndex || row_columnPair.Second >= nextRow.Cells.Count)
                    continue;

                RowView rowCandidate = this.Rows[row_columnPair.First];
                RowView nextRowCandidate = nextPart.Rows[row_columnPair.First];
                CellView cellCandidate = rowCandidate.Cells[row_columnPair.Second];
                CellView nextCellCandidate = nextRowCandidate.Cells[row_columnPair.Second];
                CellView continuedCell = nextRow.Cells[row_columnPair.Second];
                // For a header split row, a restart cell directly above it is left alone when
                // GetDeltaYForMerging reports -1 for it.
                if (row.HasFlag(ViewFlags.HeaderRow))
                {
                    if (rowIndex == row_columnPair.First + 1 && cellCandidate.GetDeltaYForMerging(bottom, false) == -1)
                        continue;
                }

                double move;
                if (cellCandidate.MergeNext(nextCellCandidate, bottom, out move))
                {
                    // A header at the top of the next part is repeated rather than continued, so
                    // the overflow goes into the row after it. The overflow is only moved if that
                    // row's cell in the same column is a continue cell.
                    if (nextRow.HasFlag(ViewFlags.HeaderRow))
                    {
                        RowView followingRow = nextRow.Next as RowView;
                        if (followingRow == null)
                            continue;

                        continuedCell = followingRow.Cells[row_columnPair.Second];
                        if (continuedCell.VerticalMergeType != IGTableCellVerticalMergeType.Continue)
                            continue;
                    }

                    CellView.TransformCellsWithMergeCandidateVerticallyMerged(nextCellCandidate, row_columnPair.Second, continuedCell, row_columnPair.Second);

                    if (row.HasFlag(ViewFlags.HeaderRow))
                    {
                        // The restart cell sits in a repeated header, so its row grows to the
                        // cell's height. The cell then drops its merge-candidate state and is
                        // treated as unmerged.
                        if (rowCandidate.ExtentBottom > bottom) // then the vertically merged cell in repeated rows must be fixed
                        {
                            rowCandidate.BoundingBox.Height += cellCandidate.BoundingBox.Height - rowCandidate.BoundingBox.Height; // make the repeated row higher
                            cellCandidate.ClearCellWithMergeCandidateFlag(cellCandidate.ExtentBottom, IGTableCellVerticalMergeType.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the last row can stretch more than half a unit down toward bottom, and the stretch
        /// still fits, a filler view covers that gap below the row.
        /// </summary>
        private void OptimizeRow(double bottom)
        {
            if (Rows.Count == 0)
                return;

            double stretching = 0.0;
            RowView lastRow = Rows[Rows.Count - 1];
            lastRow.StretchVertically(bottom, out stretching);
            if (stretching > 0.5 && stretching <= bottom - lastRow.ExtentBottom)
            {
                ViewBounds area = new ViewBounds(BoundingBox.X, lastRow.ExtentBottom, BoundingBox.Width, stretching);
                FillerView filler = FillerView.Create(this.BindingElement.Page, null, area, ProcessData.ForPage(this.BindingElement.Page));
                filler.Uuid = WPFX.Filler;
                XmlNode n = this.BindingElement.AppendChild(filler.BindingElement);
            }
        }
    }
}
