/*
 * Converts an Open XML wordprocessing table into a laid-out table element and can later split it
 * across pages. SG is the entry point: it merges the default, parent and own table styles, reads
 * the grid, and converts each TableRow through DAD.SG while building up the table's bounding box.
 * It then drops empty tables, fits and aligns the result, divides it when it overruns the page,
 * and finally runs GE to settle vertically merged cells. The static TG, VH, WH, EH, XH and YH
 * helpers turn Open XML properties into NRC setters keyed by this class's dependency properties,
 * which the Style setter reads back. EE, PE, QE, Divide, DivideMergedCells and AddFiller together
 * clone a table and split its rows at a fence, keeping the Rows list and the XML binding element
 * in step.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office.Wordprocessing
{
    /// <summary>
    /// Represents a table element converted from a wordprocessing table.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    internal class UVC : WPC
    {
        private const string TextTag = "t";

        /// <summary>
        /// Marked ThreadStatic, so each thread numbers its tables separately, starting from zero;
        /// QG resets only the calling thread's counter.
        /// </summary>
        [ThreadStatic]
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        private static int tableCounter;

        /// <summary>
        /// Backs the Border property in a plain field rather than in the QB dependency property; QB
        /// serves only as the key the Style setter uses to read a border from a style.
        /// </summary>
        private XED border;

        /// <summary>
        /// Rows in layout order. ZH adds to this list and to the binding element together, and PE
        /// and Divide remove from both, so the list and the XML children must stay in the same
        /// order.
        /// </summary>
        private System.Collections.Generic.List<DAD> rows;

        /// <summary>
        /// Column widths appended by LoadColumnGrid from the table grid; EE gives each clone its
        /// own copy through the OCD copy constructor.
        /// </summary>
        private OCD columnGrid;

        /// <summary>
        /// Private, so instances come only from SG and EE, each passing a newly created binding
        /// element; rows and grid start empty, which keeps NE true until a row is added.
        /// </summary>
        private UVC(JJD bindingElement)
            : base(bindingElement)
        {
            this.Rows = new System.Collections.Generic.List<DAD>();
            this.ColumnGrid = new OCD();
        }

        /// <summary>
        /// Identifies the <see cref="UVC.Border"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty QB = System.Windows.DependencyProperty.Register(WFD.B(15553), typeof(XED), typeof(UVC), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="UVC.RH"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty HC = System.Windows.DependencyProperty.Register(WFD.B(15576), typeof(double), typeof(UVC), new PropertyMetadata(0.0));

        /// <summary>
        /// Identifies the <see cref="UVC.SH"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IC = System.Windows.DependencyProperty.Register(WFD.B(15599), typeof(System.Windows.TextAlignment), typeof(UVC), new PropertyMetadata(System.Windows.TextAlignment.Left));

        /// <summary>
        /// Identifies the <see cref="UVC.TH"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty JC = System.Windows.DependencyProperty.Register(WFD.B(15638), typeof(XUC), typeof(UVC), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the table row flags dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty KC = System.Windows.DependencyProperty.Register(WFD.B(15651), typeof(MPC), typeof(UVC), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="UVC.UH"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty LC = System.Windows.DependencyProperty.Register(WFD.B(15686), typeof(IGTableLayoutType), typeof(UVC), new PropertyMetadata(IGTableLayoutType.Auto));

        /// <summary>
        /// Identifies the <see cref="UVC.BG"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MC = System.Windows.DependencyProperty.Register(WFD.B(15707), typeof(double), typeof(UVC), new PropertyMetadata(0.0));

        /// <summary>
        /// Gets the border properties of the Table.
        /// </summary>
        /// <value>The <see cref="XED"/> object providing table border properties.</value>
        public XED Border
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
        /// Converted cell spacing, taken from the HC setter that VH adds only for positive Dxa
        /// values; stays 0.0 otherwise.
        /// </summary>
        public double RH { get { return (double)this.GetValue(HC); } private set { this.SetValue(HC, value); } }

        /// <summary>
        /// Horizontal justification set by EH; AlignHorizontally switches on it, and the Left
        /// default leaves a left-to-right table where SG placed it.
        /// </summary>
        public System.Windows.TextAlignment SH { get { return (System.Windows.TextAlignment)this.GetValue(IC); } private set { this.SetValue(IC, value); } }

        /// <summary>
        /// Indentation set by XH, with Left filled for left-to-right text and Right for
        /// right-to-left; SG reads it once, before the first row, to move the start position and
        /// narrow the available width.
        /// </summary>
        public XUC TH { get { return (XUC)this.GetValue(JC); } private set { this.SetValue(JC, value); } }

        /// <summary>
        /// Gets the layout type of the Table.
        /// </summary>
        /// <value>The layout type of the Table.</value>
        public IGTableLayoutType UH { get { return (IGTableLayoutType)this.GetValue(LC); } private set { this.SetValue(LC, value); } }

        /// <summary>
        /// Preferred width from a Dxa TableWidth, width divided by 20 and multiplied by WUC.B; SG
        /// passes it to ColumnGrid.D for auto-layout tables.
        /// </summary>
        public double BG { get { return (double)this.GetValue(MC); } private set { this.SetValue(MC, value); } }

        /// <summary>
        /// Gets or sets the style of the element.
        /// </summary>
        /// <value>The <see cref="NRC"/> object derived from the <see cref="System.Windows.Style"/> class.</value>
        public override NRC Style
        {
            set
            {
                // The base setter runs first so the getter below returns the new style; a null
                // style returns early and leaves the six table values as they were.
                base.Style = value;
                if (this.Style == null)
                {
                    return;
                }

                // Each Y<T> call reports whether the style carries that property. The local value
                // is copied only on true, so properties the style lacks keep their current or
                // default values.
                XED xed = null;
                if (this.Style.Y<XED>(QB, ref xed))
                {
                    this.Border = xed;
                }

                double num = 0.0;
                if (this.Style.Y<double>(HC, ref num))
                {
                    this.RH = num;
                }

                System.Windows.TextAlignment textAlignment = System.Windows.TextAlignment.Left;
                if (this.Style.Y<System.Windows.TextAlignment>(IC, ref textAlignment))
                {
                    this.SH = textAlignment;
                }

                XUC xuc = null;
                if (this.Style.Y<XUC>(JC, ref xuc))
                {
                    this.TH = xuc;
                }

                // UH becomes Fixed only when TG(TableProperties) added an LC setter for a Fixed
                // TableLayout; any other case leaves Auto.
                IGTableLayoutType IG = IGTableLayoutType.Auto;
                if (this.Style.Y<IGTableLayoutType>(LC, ref IG))
                {
                    this.UH = IG;
                }

                num = 0.0;
                if (this.Style.Y<double>(MC, ref num))
                {
                    this.BG = num;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the element is empty.
        /// </summary>
        /// <value><b>True</b> if the table contains no rows; otherwise <b>false</b>.</value>
        public override bool NE
        {
            get
            {
                // SG relies on this after its row loop: a table that produced no rows is detached
                // from its parent and SG returns null.
                return this.Rows.Count == 0;
            }
        }

        /// <summary>
        /// Gets the table rows that contained in the element.
        /// </summary>
        /// <value>List of objects derived from the <see cref="DAD"/> class.</value>
        public System.Collections.Generic.List<DAD> Rows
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

        public OCD ColumnGrid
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

        /// <summary>
        /// Set the default static values.
        /// </summary>
        public static void QG()
        {
            // Resets this thread's counter so GF identifiers built in SG restart from zero.
            UVC.tableCounter = 0;
        }

        /// <summary>
        /// Creates the <see cref="UVC"/> object from the <see cref="DocumentFormat.OpenXml.Wordprocessing.Table"/> object.
        /// </summary>
        /// <param name="table">Source table object.</param>
        /// <param name="owner">Object that owns the table.</param>
        /// <param name="maxWidth">Maximum available width for the table.</param>
        /// <param name="element">Object provided parent for creating the converted element.</param>
        /// <param name="parentTableStyle">Table style of parent table that contains current table.</param>
        /// <param name="context">Context for element converting.</param>
        /// <returns>Created element.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static UVC SG(DocumentFormat.OpenXml.Wordprocessing.Table table, SQC owner, double maxWidth, JJD element, NRC parentTableStyle, WQC context)
        {
            // Starts from the document's default table style if one is named. For a nested table
            // the parent table's style is merged in through NRC.Q, and the table's own
            // TableProperties are merged over this later in the loop.
            NRC tableStyle = (context.Defaults.TableStyleId != null) ? context.AB(context.Defaults.TableStyleId) : null;
            if (parentTableStyle != null)
            {
                tableStyle = NRC.Q(parentTableStyle, tableStyle, context);
            }

            // flag is true when the parent element is an NPD; only then does SG check page space
            // and divide across pages. flag2 is true when the parent's CQ is a WPC reporting
            // ETC.J. Either flag enables the cell-margin widening at the first row.
            CCE state = element.SP;
            bool flag = element is NPD;
            bool flag2 = false;
            WPC converter;
            if (!flag)
            {
                converter = (element.CQ as WPC);
                if (converter != null)
                {
                   flag2 = converter.EG(ETC.J);
                }
            }

            double reserve = BBD.E(owner, null, context);
            BTD pageLayout = state.XO.O;
            if (flag && ((state.XO.N.Y + reserve) >= (pageLayout.G + pageLayout.I)))
            {
                // The is no free space to host table, start new page.
                state = context.GB();
                // The parent element also switches to the new page's WO, so the table is attached
                // on that page.
                element = (state.WO as JJD);
                reserve = 0;
            }

            // The page check is made before this addition, so the reserve moves the start down
            // only when the table stays on the current page.
            state.XO.N.Y += reserve;
            // Saves the cursor X, which the row loop moves; it is restored after the loop.
            double num = state.XO.N.X;
            // The state is used as an XmlDocument, so the table's binding element is created in
            // the same document as its parent.
            UVC table2 = new UVC(((XmlDocument)state).CreateElement(string.Empty, WFD.B(2603), WFD.B(2175)) as JJD);
            // Post-increment: the first table on a thread gets counter 0, the next 1, and so on,
            // each appended to the same prefix.
            table2.GF = WFD.B(3938) + Convert.ToString(UVC.tableCounter++, CultureInfo.InvariantCulture);
            // NegativeInfinity means no TableRow has been seen yet. The first row replaces it, so
            // the style, indentation and margin setup below runs once, at the first row.
            table2.BoundingBox.X = double.NegativeInfinity;
            // The table's top is the cursor Y after any reserve has been added.
            table2.BoundingBox.Y = state.XO.N.Y;
            FlowDirection dir = FlowDirection.LeftToRight;
            DAD row = null;
            MRC state2 = null;
            // Attached before the rows are converted; if no row results it is removed again and SG
            // returns null.
            XmlNode oldChild = element.AppendChild(table2.BindingElement);
            // Children are handled in document order. A TableProperties or TableGrid that came
            // after the first row would miss the one-time setup, because the style and grid are
            // applied when the first row arrives.
            foreach (OpenXmlElement item in table.Elements())
            {
                TableProperties obj = item as TableProperties;
                if (obj != null)
                {

                    ushort flags;
                    // Merges the table's own properties over the inherited style; the look flags
                    // returned by TG go into an MRC that is passed to margin lookup and to row
                    // conversion.
                    tableStyle = NRC.Q(tableStyle, TG(obj, out flags, context), context);
                    state2 = new MRC(flags);
                }
                else
                {

                    TableGrid tableGrid = item as TableGrid;
                    if (tableGrid != null)
                    {
                        
                        // Grid widths are appended to ColumnGrid for the auto-layout sizing call
                        // made at the first row.
                        table2.LoadColumnGrid(tableGrid);
                    }
                    else
                    {

                        TableRow row2 = item as TableRow;
                        if (row2 != null)
                        {
                            if (table2.BoundingBox.X == double.NegativeInfinity)
                            {
                                
                                // Applying the merged style here fills RH, SH, TH, UH and BG
                                // before TH and UH are read below.
                                table2.Style = tableStyle;
                                
                                // context.DB takes the flow direction from the merged style; it
                                // decides which indentation side applies and which box edge the
                                // table starts from.
                                dir = context.DB(tableStyle);
                                XUC tableIndentation;
                                tableIndentation = table2.TH;
                                if (tableIndentation != null)
                                {
                                    if (dir == FlowDirection.LeftToRight)
                                    {
                                        if (tableIndentation.Left != null && tableIndentation.Left.Value != 0.0)
                                        {
                                            // Example: cursor X 72, maxWidth 468 and a left indent
                                            // of 18 give X 90 and maxWidth 450; a zero indent
                                            // changes nothing.
                                            state.XO.N.X += tableIndentation.Left.Value;
                                            maxWidth -= tableIndentation.Left.Value;
                                        }
                                    }
                                    else if (tableIndentation.Right != null && tableIndentation.Right.Value != 0.0)
                                    {
                                        // For right-to-left tables the right indent is taken off
                                        // maxWidth, which moves the right edge inward.
                                        maxWidth -= tableIndentation.Right.Value;
                                    }
                                }
                                
                                // For right-to-left tables the box X is the right edge, cursor X
                                // plus the available width, rather than the left edge.
                                table2.BoundingBox.X = (dir == FlowDirection.LeftToRight) ? state.XO.N.X : (state.XO.N.X + maxWidth);

                                // Margin widening runs only for NPD parents or ETC.J converters.
                                // GetCellMargins returns the first cell's left margin and the last
                                // cell's right margin for this first row.
                                if (flag || flag2)
                                {
                                    XUC cellMargin;
                                    cellMargin = GetCellMargins(row2, tableStyle, state2, context);
                                    if (cellMargin.Left != null)
                                    {
                                        // Example: a left margin of 5.4 at X 90 moves both the
                                        // cursor and the box to 84.6; with a right margin of 5.4,
                                        // maxWidth grows from 450 to 460.8.
                                        state.XO.N.X -= cellMargin.Left.Value;
                                        table2.BoundingBox.X -= cellMargin.Left.Value;
                                        maxWidth += cellMargin.Left.Value;
                                    }

                                    if (cellMargin.Right != null)
                                    {
                                        maxWidth += cellMargin.Right.Value;
                                    }

                                    if (table2.UH == IGTableLayoutType.Auto)
                                    {
                                        // Only auto-layout tables call ColumnGrid.D. It receives
                                        // maxWidth by reference, so it may change it, together
                                        // with BG, the left edge, F plus H of the page layout and
                                        // state.XO.L.
                                        table2.ColumnGrid.D(row2, ref maxWidth, table2.BG, table2.BoundingBox.X, pageLayout.F + pageLayout.H, state.XO.L);
                                    }
                                }
                            }

                            if (tableStyle == null)
                            {
                                
                                // Ensures DAD.SG always gets a non-null style when neither the
                                // defaults, a parent table nor the table properties supplied one.
                                tableStyle = new NRC(table);
                            }

                            // Each converted row is passed back in as the previous row for the
                            // next call, so rows are linked in document order.
                            row = DAD.SG(row2, maxWidth, row, table2, flag, tableStyle, state2, context);
                            // Brings the cursor X back to the table's left edge before the next
                            // row.
                            state.XO.N.X = table2.BoundingBox.X;
                            // The height is the sum of the row heights and the width is the widest
                            // row; for example, rows 300 and 320 wide give a table width of 320.
                            table2.BoundingBox.Height += row.BoundingBox.Height;
                            if (row.BoundingBox.Width > table2.BoundingBox.Width)
                            {
                                table2.BoundingBox.Width = row.BoundingBox.Width;
                            }
                        }
                    }
                }
            }

            // Restores the cursor X saved before the loop.
            state.XO.N.X = num;
            // Happens when the table has no TableRow children; callers must handle the null
            // result.
            if (table2.Rows.Count == 0)
            {
                // Remove empty table.
                XmlNode child = element.RemoveChild(table2.BindingElement);
                return null;
            }

            // Shrinking applies only when neither flag nor flag2 is set, the layout is Auto, and
            // the table came out wider than maxWidth.
            if (!flag && !flag2)
            {
                if (table2.UH == IGTableLayoutType.Auto)
                {
                    if (table2.BoundingBox.Width > maxWidth)
                    {
                        // Only columns whose cells are all empty are narrowed, so the result can
                        // still be wider than maxWidth.
                        table2.FitToWidth(maxWidth);
                    }
                }
            }

            // Alignment uses maxWidth as changed by indentation and margins, and the direction
            // chosen at the first row.
            table2.AlignHorizontally(dir, maxWidth);

            if (flag)
            {
                double num2 = pageLayout.G + pageLayout.I;
                if (table2.ME > num2)
                {
                    // The table is larger than the page, so we need to divide it.
                    table2 = table2.Divide(state, num2, context, false);
                }
            }

            // GE runs last, on whichever piece is returned, to settle vertically merged cells.
            table2.GE();
            return table2;
        }

        /// <summary>
        /// Creates a <see cref="NRC"/> object from the <see cref="DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties"/> object.
        /// </summary>
        /// <param name="styleTableProperties">Source style table properties.</param>
        /// <param name="context">Context for element converting.</param>
        /// <returns>Created style.</returns>
        public static NRC TG(DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties styleTableProperties, WQC context)
        {
            // Builds a style from table-style properties, using the document's default flow
            // direction for borders, margins and indentation; each part is converted only when
            // present.
            NRC nRC = new NRC(styleTableProperties);
            // Despite the name this holds a FlowDirection, which WH, XH and IB use to map start
            // and end sides to left and right.
            FlowDirection textAlignment = context.Defaults.FlowDirection;
            if (styleTableProperties.Shading != null)
            {
                nRC.GB<SQC>(styleTableProperties.Shading, context);
            }

            if (styleTableProperties.TableBorders != null)
            {
                nRC.IB(styleTableProperties.TableBorders, textAlignment, context);
            }

            if (styleTableProperties.TableCellMarginDefault != null)
            {
                WH(nRC, styleTableProperties.TableCellMarginDefault, textAlignment);
            }

            if (styleTableProperties.TableCellSpacing != null)
            {
                VH(nRC, styleTableProperties.TableCellSpacing);
            }

            if (styleTableProperties.TableIndentation != null)
            {
                XH(nRC, styleTableProperties.TableIndentation, textAlignment);
            }

            if (styleTableProperties.TableJustification != null)
            {
                EH(nRC, styleTableProperties.TableJustification);
            }

            DocumentFormat.OpenXml.Wordprocessing.TableStyleColumnBandSize tableStyleColumnBandSize = styleTableProperties.TableStyleColumnBandSize;
            DocumentFormat.OpenXml.Wordprocessing.TableStyleRowBandSize tableStyleRowBandSize = styleTableProperties.TableStyleRowBandSize;
            return nRC;
        }

        /// <summary>
        /// Creates a <see cref="NRC"/> object from the <see cref="DocumentFormat.OpenXml.Wordprocessing.TableProperties"/> object.
        /// </summary>
        /// <param name="tableProperties">Source table properties.</param>
        /// <param name="flags">Returns the calculated table style look bit flags.</param>
        /// <param name="context">Context for element converting.</param>
        /// <returns>Created style.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static NRC TG(DocumentFormat.OpenXml.Wordprocessing.TableProperties tableProperties, out ushort flags, WQC context)
        {
            // Typed as a Table style. If a referenced style resolves below, its style type
            // replaces this one.
            NRC nRC = new NRC(tableProperties);
            nRC.OpenXmlStyleType = DocumentFormat.OpenXml.Wordprocessing.StyleValues.Table;
            FlowDirection textAlignment = context.Defaults.FlowDirection;
            // flags stays 0 unless a TableLook is present; SG passes the value to the MRC
            // constructor.
            flags = 0;
            DocumentFormat.OpenXml.Wordprocessing.BiDiVisual bidiVisual = tableProperties.BiDiVisual;
            if (tableProperties.Shading != null)
            {
                nRC.GB<SQC>(tableProperties.Shading, context);
            }

            if (tableProperties.TableBorders != null)
            {
                nRC.IB(tableProperties.TableBorders, textAlignment, context);
            }

            DocumentFormat.OpenXml.Wordprocessing.TableCaption tableCaption = tableProperties.TableCaption;
            if (tableProperties.TableCellMarginDefault != null)
            {
                WH(nRC, tableProperties.TableCellMarginDefault, textAlignment);
            }

            if (tableProperties.TableCellSpacing != null)
            {
                VH(nRC, tableProperties.TableCellSpacing);
            }

            DocumentFormat.OpenXml.Wordprocessing.TableDescription tableDescription = tableProperties.TableDescription;
            if (tableProperties.TableIndentation != null)
            {
                XH(nRC, tableProperties.TableIndentation, textAlignment);
            }

            if (tableProperties.TableJustification != null)
            {
                EH(nRC, tableProperties.TableJustification);
            }

            if (tableProperties.TableLayout != null)
            {
                if (tableProperties.TableLayout.Type != null && tableProperties.TableLayout.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableLayoutValues.Fixed)
                {
                    // Only Fixed is recorded; any other layout type, or none, leaves UH at its
                    // Auto default.
                    nRC.Setters.Add(GYC.F(LC, IGTableLayoutType.Fixed));
                }
            }

            if (tableProperties.TableLook != null)
            {
                // YH builds the look bit mask from the hexadecimal Val or from the separate
                // boolean attributes.
                flags = YH(tableProperties.TableLook);
            }

            DocumentFormat.OpenXml.Wordprocessing.TableOverlap tableOverlap = tableProperties.TableOverlap;
            DocumentFormat.OpenXml.Wordprocessing.TablePositionProperties tablePositionProperties = tableProperties.TablePositionProperties;
            DocumentFormat.OpenXml.Wordprocessing.TablePropertiesChange tablePropertiesChange = tableProperties.TablePropertiesChange;
            // A style id that context.AB cannot resolve is ignored. A resolved one becomes the
            // BasedOn parent and gives this style its id and style type.
            if (tableProperties.TableStyle != null && tableProperties.TableStyle.Val != null)
            {
                NRC nRC2 = context.AB(tableProperties.TableStyle.Val.Value);
                if (nRC2 != null)
                {
                    nRC.Id = tableProperties.TableStyle.Val.Value;
                    nRC.OpenXmlStyleType = nRC2.OpenXmlStyleType;
                    nRC.BasedOn = nRC2;
                }
            }

            // Only Dxa widths are kept, since Dxa is twentieths of a point. Example: 9360 gives
            // 468, which is multiplied by WUC.B, stored under MC and read back as BG.
            if (tableProperties.TableWidth != null && tableProperties.TableWidth.Type != null && tableProperties.TableWidth.Type.HasValue)
            {
                TableWidthUnitValues tableWidthUnitValues = tableProperties.TableWidth.Type.Value;
                if (tableWidthUnitValues == TableWidthUnitValues.Dxa && tableProperties.TableWidth.Width != null && tableProperties.TableWidth.Width.HasValue)
                {
                    nRC.Setters.Add(GYC.F(MC, (WUC.E(tableProperties.TableWidth.Width) / 20.0) * WUC.B));
                }
            }

            return nRC;
        }

        /// <summary>
        /// Creates a <see cref="NRC"/> object from the <see cref="DocumentFormat.OpenXml.Wordprocessing.ConditionalFormatStyle"/> object.
        /// </summary>
        /// <param name="conditionalFormatStyle">Source style to convert.</param>
        /// <param name="parentTableStyleId">Table style ID of the parent table that contains this style.</param>
        /// <param name="tableLook">Look flags set on the parent table that contains this style.</param>
        /// <param name="tableRowFlags">Table row flags.</param>
        /// <param name="context">Context for element converting.</param>
        /// <returns>Created conditional style.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static NRC TG(DocumentFormat.OpenXml.Wordprocessing.ConditionalFormatStyle conditionalFormatStyle, string parentTableStyleId, MRC tableLook, MPC tableRowFlags, WQC context)
        {
            // The parent table style must resolve and carry an OpenXmlStyle whose parent is a Word
            // Style element; otherwise there is nothing to search for overrides and null is
            // returned.
            NRC nRC = context.AB(parentTableStyleId);
            if (nRC == null || nRC.OpenXmlStyle == null)
            {
                return null;
            }

            DocumentFormat.OpenXml.Wordprocessing.Style style = nRC.OpenXmlStyle.Parent as DocumentFormat.OpenXml.Wordprocessing.Style;
            if (style == null)
            {
                return null;
            }

            NRC nRC2 = null;
            // mPC holds the conditional regions this element belongs to. Each region's override is
            // used only when tableLook also enables it.
            MPC mPC = new MPC(conditionalFormatStyle);
            if (mPC.N && tableLook.H)
            {
                // Assigned rather than merged because nRC2 is still null. Later regions merge over
                // the result in a fixed order: last row, first column, last column, vertical
                // bands, horizontal bands, then the four corner cells.
                nRC2 = TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.FirstRow, context);
            }

            if (mPC.O && tableLook.I)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.LastRow, context), context);
            }

            if (mPC.P && tableLook.J)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.FirstColumn, context), context);
            }

            if (mPC.Q && tableLook.K)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.LastColumn, context), context);
            }

            // Vertical banding is skipped when tableLook.M is set. If tableLook.L is also set and
            // the merged border object has a top or bottom side, M(false) is called on it.
            if (mPC.R && !tableLook.M)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.Band1Vertical, context), context);
                CTC cTC = null;
                nRC2.Y<CTC>(YDD.QB, ref cTC);
                if (cTC != null && tableLook.L && (cTC.Top != null || cTC.Bottom != null))
                {
                    cTC.M(false);
                }
            }

            if (mPC.S && !tableLook.M)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.Band2Vertical, context), context);
                CTC cTC2 = null;
                nRC2.Y<CTC>(YDD.QB, ref cTC2);
                if (cTC2 != null && tableLook.L && (cTC2.Top != null || cTC2.Bottom != null))
                {
                    cTC2.M(false);
                }
            }

            // Horizontal banding mirrors the vertical case with L and M swapped, calling M(true)
            // when the border object has a left or right side.
            if (mPC.T && !tableLook.L)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.Band1Horizontal, context), context);
                CTC cTC3 = null;
                nRC2.Y<CTC>(YDD.QB, ref cTC3);
                if (cTC3 != null && tableLook.M && (cTC3.Left != null || cTC3.Right != null))
                {
                    cTC3.M(true);
                }
            }

            if (mPC.U && !tableLook.L)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.Band2Horizontal, context), context);
                CTC cTC4 = null;
                nRC2.Y<CTC>(YDD.QB, ref cTC4);
                if (cTC4 != null && tableLook.M && (cTC4.Left != null || cTC4.Right != null))
                {
                    cTC4.M(true);
                }
            }

            // The four corner-cell overrides depend only on mPC, not on tableLook.
            if (mPC.V)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.NorthEastCell, context), context);
            }

            if (mPC.W)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.NorthWestCell, context), context);
            }

            if (mPC.X)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.SouthEastCell, context), context);
            }

            if (mPC.Y)
            {
                nRC2 = NRC.Q(nRC2, TG(style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues.SouthWestCell, context), context);
            }

            // nRC2 is still null when no region matched, and then no KC setter is added.
            if (nRC2 != null)
            {
                if (tableRowFlags != null)
                {
                    CTC cTC5 = null;
                    nRC2.Y<CTC>(YDD.QB, ref cTC5);
                    if (cTC5 != null)
                    {
                        // Applies the same border calls for row flags. With tableLook.M and row
                        // flag N or O, a left or right side triggers M(true); with tableLook.L and
                        // P or Q, a top or bottom side triggers M(false).
                        if (tableLook.M && (tableRowFlags.N || tableRowFlags.O) && (cTC5.Left != null || cTC5.Right != null))
                        {
                            cTC5.M(true);
                        }

                        if (tableLook.L && (tableRowFlags.P || tableRowFlags.Q) && (cTC5.Top != null || cTC5.Bottom != null))
                        {
                            cTC5.M(false);
                        }
                    }
                }

                // Stores mPC under KC; GetCellMargins reads it back from the accumulated style and
                // passes it to YDD.TG.
                nRC2.Setters.Add(GYC.F(KC, mPC));
            }

            return nRC2;
        }

        /// <summary>
        /// Applies converted cell spacing to the specified style.
        /// </summary>
        /// <param name="nested">Style to apply.</param>
        /// <param name="tableCellSpacing">Source cell spacing.</param>
        public static void VH(NRC nested, DocumentFormat.OpenXml.Wordprocessing.TableCellSpacing tableCellSpacing)
        {
            // Accepts Dxa or a missing type. Example: 144 gives 7.2 times WUC.B. A zero or
            // negative result adds no setter, so RH stays 0.0.
            if (tableCellSpacing.Width != null && tableCellSpacing.Width.HasValue && (tableCellSpacing.Type == null || tableCellSpacing.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa))
            {
                double num = (WUC.E(tableCellSpacing.Width) / 20.0) * WUC.B;
                if (num > 0.0)
                {
                    nested.Setters.Add(GYC.F(HC, num));
                }
            }
        }

        // Add style for cell margin, include left, right, top, bottom margin
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static void WH(NRC style, DocumentFormat.OpenXml.Wordprocessing.TableCellMarginDefault tableCellMarginDefault, FlowDirection textDirection)
        {
            // num counts the sides that were read. The YDD.LD setter is added only when at least
            // one was read, and unread sides stay as XUC(0.0) made them.
            int num = 0;
            XUC cellMargin = new XUC(0.0);
            if (tableCellMarginDefault.TableCellLeftMargin != null && tableCellMarginDefault.TableCellLeftMargin.Width != null && tableCellMarginDefault.TableCellLeftMargin.Width.HasValue && (tableCellMarginDefault.TableCellLeftMargin.Type == null || tableCellMarginDefault.TableCellLeftMargin.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthValues.Dxa))
            {
                cellMargin.Left = (((short)tableCellMarginDefault.TableCellLeftMargin.Width) / 20.0) * WUC.B;
                num++;
            }

            // Start and End map to Left and Right for left-to-right text and swap for
            // right-to-left. Start is read after the left margin, so in left-to-right text it wins
            // when both are present.
            if (tableCellMarginDefault.StartMargin != null && tableCellMarginDefault.StartMargin.Width != null && tableCellMarginDefault.StartMargin.Width.HasValue && (tableCellMarginDefault.StartMargin.Type == null || tableCellMarginDefault.StartMargin.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa))
            {
                num++;
                if (textDirection == FlowDirection.LeftToRight)
                {
                    cellMargin.Left = (WUC.E(tableCellMarginDefault.StartMargin.Width) / 20.0) * WUC.B;
                }
                else
                {
                    cellMargin.Right = (WUC.E(tableCellMarginDefault.StartMargin.Width) / 20.0) * WUC.B;
                }
            }

            if (tableCellMarginDefault.TopMargin != null && tableCellMarginDefault.TopMargin.Width != null && tableCellMarginDefault.TopMargin.Width.HasValue && (tableCellMarginDefault.TopMargin.Type == null || tableCellMarginDefault.TopMargin.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa))
            {
                cellMargin.Top = (WUC.E(tableCellMarginDefault.TopMargin.Width) / 20.0) * WUC.B;
                num++;
            }

            // In right-to-left text this overwrites the Right value that Start has just set.
            if (tableCellMarginDefault.TableCellRightMargin != null && tableCellMarginDefault.TableCellRightMargin.Width != null && tableCellMarginDefault.TableCellRightMargin.Width.HasValue && (tableCellMarginDefault.TableCellRightMargin.Type == null || tableCellMarginDefault.TableCellRightMargin.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthValues.Dxa))
            {
                cellMargin.Right = (((short)tableCellMarginDefault.TableCellRightMargin.Width) / 20.0) * WUC.B;
                num++;
            }

            if (tableCellMarginDefault.EndMargin != null && tableCellMarginDefault.EndMargin.Width != null && tableCellMarginDefault.EndMargin.Width.HasValue && (tableCellMarginDefault.EndMargin.Type == null || tableCellMarginDefault.EndMargin.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa))
            {
                // In left-to-right text End is read after the right margin, so End wins when both
                // are present.
                num++;
                if (textDirection == FlowDirection.LeftToRight)
                {
                    cellMargin.Right = (WUC.E(tableCellMarginDefault.EndMargin.Width) / 20.0) * WUC.B;
                }
                else
                {
                    cellMargin.Left = (WUC.E(tableCellMarginDefault.EndMargin.Width) / 20.0) * WUC.B;
                }
            }

            // Top and bottom do not depend on direction.
            if (tableCellMarginDefault.BottomMargin != null && tableCellMarginDefault.BottomMargin.Width != null && tableCellMarginDefault.BottomMargin.Width.HasValue && (tableCellMarginDefault.BottomMargin.Type == null || tableCellMarginDefault.BottomMargin.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa))
            {
                cellMargin.Bottom = (WUC.E(tableCellMarginDefault.BottomMargin.Width) / 20.0) * WUC.B;
                num++;
            }

            if (num != 0)
            {
                style.Setters.Add(GYC.F(YDD.LD, cellMargin));
            }
        }

        public static void EH(NRC style, DocumentFormat.OpenXml.Wordprocessing.TableJustification tableJustification)
        {
            // A justification without a value adds nothing, leaving SH at its Left default.
            if (tableJustification.Val == null)
            {
                return;
            }

            System.Windows.TextAlignment value = System.Windows.TextAlignment.Left;
            // Center and Right map directly and any other value becomes Left; a setter is added
            // whichever value results.
            switch (tableJustification.Val.Value)
            {
                case DocumentFormat.OpenXml.Wordprocessing.TableRowAlignmentValues.Center:
                    value = System.Windows.TextAlignment.Center;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.TableRowAlignmentValues.Right:
                    value = System.Windows.TextAlignment.Right;
                    break;
            }

            style.Setters.Add(GYC.F(IC, value));
        }

        public static void XH(NRC nested, DocumentFormat.OpenXml.Wordprocessing.TableIndentation tableIndentation, FlowDirection textDirection)
        {
            // Only Dxa or untyped widths count. Example: 720 gives 36 times WUC.B, stored as Left
            // for left-to-right text or Right for right-to-left, which matches the side SG reads.
            if (tableIndentation.Width != null && tableIndentation.Width.HasValue && (tableIndentation.Type == null || tableIndentation.Type.Value == DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa))
            {
                XUC xUC = new XUC(0.0);
                switch (textDirection)
                {
                    case FlowDirection.LeftToRight:
                        xUC.Left = ((double)tableIndentation.Width / 20.0) * WUC.B;
                        break;
                    case FlowDirection.RightToLeft:
                        xUC.Right = ((double)tableIndentation.Width / 20.0) * WUC.B;
                        break;
                    // Any other direction returns without adding a setter.
                    default:
                        return;
                }

                nested.Setters.Add(GYC.F(JC, xUC));
            }
        }

        public static ushort YH(DocumentFormat.OpenXml.Wordprocessing.TableLook tableLook)
        {
            ushort num = 0;
            // A Val attribute takes priority and is parsed as hexadecimal. A malformed or
            // out-of-range string is caught and leaves 0. Example: 04A0 gives 0x04A0, which sets
            // the 0x20, 0x80 and 0x400 bits.
            if (tableLook.Val != null && tableLook.Val.HasValue)
            {
                try
                {
                    num = Convert.ToUInt16(tableLook.Val.Value, 16);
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
            }
            else
            {
                // Without Val, each true attribute sets one bit: first row 0x20, last row 0x40,
                // first column 0x80, last column 0x100, no horizontal band 0x200, no vertical band
                // 0x400. Example: first row plus no vertical band gives 0x420.
                if (tableLook.FirstRow != null && tableLook.FirstRow.Value)
                {
                    num |= 0x20;
                }

                if (tableLook.LastRow != null && tableLook.LastRow.Value)
                {
                    num |= 0x40;
                }

                if (tableLook.FirstColumn != null && tableLook.FirstColumn.Value)
                {
                    num |= 0x80;
                }

                if (tableLook.LastColumn != null && tableLook.LastColumn.Value)
                {
                    num |= 0x100;
                }

                if (tableLook.NoHorizontalBand != null && tableLook.NoHorizontalBand.Value)
                {
                    num |= 0x200;
                }

                if (tableLook.NoVerticalBand != null && tableLook.NoVerticalBand.Value)
                {
                    num |= 0x400;
                }
            }

            return num;
        }

        /// <summary>
        /// Clones the table element.
        /// </summary>
        /// <param name="state">State object operating cloning.</param>
        /// <returns>Cloned table element.</returns>
        public override UPC EE(CCE state)
        {
            // The clone gets a new binding element in the state's document and is not attached
            // anywhere; Divide appends it to the new page itself.
            UVC o = new UVC(((XmlDocument)state).CreateElement(string.Empty, WFD.B(2603), WFD.B(2175)) as JJD);
            DAD previous = null;
            foreach (DAD row in this.Rows)
            {
                // Each row clone is relinked to the previous clone through RI and added with ZH,
                // so the clone's Rows and binding element match. A clone that is not a DAD is
                // skipped.
                DAD clone = row.EE(state) as DAD;
                if (clone != null)
                {
                    clone.RI(previous, o);
                    o.ZH(clone);
                    previous = clone;
                }
            }

            // The grid is copied rather than shared, so later changes to either table's grid do
            // not affect the other.
            o.ColumnGrid = new OCD(this.ColumnGrid);
            if (this.Style != null)
            {
                // Going through the Style setter makes the clone re-read Border, RH, SH, TH, UH
                // and BG from the copied style instead of copying the values.
                o.Style = this.Style.S();
            }

            // GF and the whole bounding box are copied, so a fresh clone passes PE's check for
            // equal row count and position.
            o.GF = this.GF;
            o.BoundingBox.X = this.BoundingBox.X;
            o.BoundingBox.Y = this.BoundingBox.Y;
            o.BoundingBox.Width = this.BoundingBox.Width;
            o.BoundingBox.Height = this.BoundingBox.Height;
            return o;
        }

        /// <summary>
        /// Arranges the cells in the rows to ensure that the vertical merge occurs correctly.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public override void GE()
        {
            // Rows and cells are visited from the top, so each restart cell is processed before
            // the continuation cells below it.
            foreach (DAD row in this.Rows)
            {
                foreach (YDD cell in row.Cells)
                {
                    switch (cell.QJ)
                    {
                        case ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.None:
                            cell.FE();
                            break;
                        case ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Restart:
                            // A restart cell shorter than its row, or taller than its row when
                            // that row is the last, is given row height minus cell height through
                            // WJ. Example: row 30 and cell 20 give 10; in the last row a cell 40
                            // high gives -10.
                            if (cell.BoundingBox.Height < row.BoundingBox.Height || (row.Next == null && cell.BoundingBox.Height > row.BoundingBox.Height))
                            {
                                cell.WJ(0.0, 0.0, 0.0, row.BoundingBox.Height - cell.BoundingBox.Height);
                            }
                            cell.FE();
                            break;
                        case ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Continue:
                        default:
                            {
                                // For a continuation cell, walk upward through column index SJ row
                                // by row to find its restart cell, while num sums the heights of
                                // the rows passed. Example: restart two rows up with rows of 30
                                // each gives num 90.
                                cell.XJ();
                                DAD otherRow = row.Previous as DAD;
                                if (otherRow == null)
                                {
                                    // A continuation in the first row has nothing above it and
                                    // moves on to the next cell.
                                    continue;
                                }

                                int sJ = cell.SJ;
                                double num = row.BoundingBox.Height + otherRow.BoundingBox.Height;
                                YDD yDD = otherRow.QI(sJ);
                                while (yDD != null && yDD.QJ != ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Restart)
                                {
                                    otherRow = yDD.Parent.Previous as DAD;
                                    if (otherRow == null)
                                    {
                                        yDD = null;
                                        break;
                                    }

                                    num += otherRow.BoundingBox.Height;
                                    yDD = otherRow.QI(sJ);
                                }

                                // If the column has no restart cell above, this cell is skipped.
                                if (yDD == null)
                                {
                                    continue;
                                }

                                // When the merge's bottom lies above this row's bottom, the
                                // restart cell grows by the gap. Example: restart ends at 160 and
                                // the row ends at 190, so it grows by 30.
                                double num2 = yDD.BoundingBox.Y + yDD.BoundingBox.Height;
                                double num3 = row.BoundingBox.Y + row.BoundingBox.Height;
                                if (num3 > num2)
                                {
                                    yDD.WJ(0.0, 0.0, 0.0, num3 - num2);
                                }
                                else if (yDD.BoundingBox.Height > num)
                                {
                                    // Otherwise, when the restart cell is taller than the rows it
                                    // spans, the excess is handled only at the last continuation,
                                    // meaning the next row is missing or lacks a Continue cell in
                                    // this column.
                                    otherRow = row.Next as DAD;
                                    if (otherRow != null)
                                    {
                                        YDD yDD2 = otherRow.QI(sJ);
                                        if (yDD2 == null || yDD2.QJ != ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Continue)
                                        {
                                            otherRow = null;
                                        }
                                    }

                                    if (otherRow == null)
                                    {
                                        // The merged cell is last, align it height
                                        double num4 = yDD.BoundingBox.Height - num;
                                        // num4 is the excess. Example: a restart cell 100 high
                                        // over rows totalling 60 gives 40, which is added to this
                                        // row's height, its box, the table height and the page
                                        // cursor Y.
                                        row.Height.Value += num4;
                                        row.BoundingBox.Height += num4;
                                        BoundingBox.Height += num4;
                                        BindingElement.SP.XO.N.Y += num4;
                                        // Earlier cells in the row grow by the same amount:
                                        // ordinary cells directly, continuation cells through
                                        // their own restart cell, found by the same upward walk.
                                        YDD yDD2 = (cell.Previous as YDD);
                                        while (yDD2 != null)
                                        {
                                            if (yDD2.QJ != ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Continue)
                                            {
                                                yDD2.WJ(0.0, 0.0, 0.0, num4);
                                                yDD2.FE();
                                            }
                                            else
                                            {
                                                otherRow = row.Previous as DAD;
                                                int num5 = yDD2.SJ;
                                                YDD yDD3 = otherRow.QI(num5);
                                                while (yDD3 != null && yDD3.QJ != ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Restart)
                                                {
                                                    otherRow = yDD3.Parent.Previous as DAD;
                                                    if (otherRow == null)
                                                    {
                                                        yDD3 = null;
                                                        break;
                                                    }

                                                    yDD3 = otherRow.QI(num5);
                                                }

                                                if (yDD3 != null)
                                                {
                                                    yDD3.WJ(0.0, 0.0, 0.0, num4);
                                                    yDD3.FE();
                                                }
                                            }

                                            yDD2 = (yDD2.Previous as YDD);
                                        }

                                        // Following rows should be moved down.
                                        yDD2 = (cell.Next as YDD);
                                        while (yDD2 != null)
                                        {
                                            // Later cells in this row receive the same amount
                                            // through WJ.
                                            yDD2.WJ(0.0, 0.0, 0.0, num4);
                                            yDD2 = (yDD2.Next as YDD);
                                        }

                                        // Every following row is shifted down by num4 through JE.
                                        otherRow = row.Next as DAD;
                                        while (otherRow != null)
                                        {
                                            otherRow.JE(0.0, num4);
                                            otherRow = (otherRow.Next as DAD);
                                        }
                                    }
                                }

                                // When the restart cell's bottom border passes WVC.P and this
                                // cell's bottom border does not, this cell's bottom border is
                                // copied to the restart cell.
                                if (yDD.Border != null && cell.Border != null && WVC.P(yDD.Border.Bottom) && !WVC.P(cell.Border.Bottom))
                                {
                                    yDD.Border.Bottom = cell.Border.Bottom;
                                }

                                // FE runs on the restart cell for every continuation that found
                                // one, after any height change above.
                                yDD.FE();
                                break;
                            }
                    }
                }
            }
        }

        public override void JE(double dx, double dy)
        {
            // Moves the table box through the base, then moves each row by the same offsets.
            base.JE(dx, dy);
            foreach (DAD row in this.Rows)
            {
                row.JE(dx, dy);
            }
        }

        /// <summary>
        /// Invokes when this element has been asked to occupy a layout and provides free layout area.
        /// </summary>
        public override void KE(double x, double y, double width, double height, double rowFenceEnd, FlowDirection textDirection, WQC context)
        {
            // For right-to-left placement x is taken as the right edge, so the width is subtracted
            // to get the left edge, and layout continues as left-to-right.
            if (textDirection == FlowDirection.RightToLeft)
            {
                x -= this.BoundingBox.Width;
                textDirection = FlowDirection.LeftToRight;
            }

            // The box is set directly and only the rows are shifted, by the difference from the
            // old position. Example: a box at (100, 50) placed at (150, 80) moves each row by (50,
            // 30).
            double num = x - this.BoundingBox.X;
            double num2 = y - this.BoundingBox.Y;
            this.BoundingBox.X = x;
            this.BoundingBox.Y = y;
            foreach (DAD row in this.Rows)
            {
                row.JE(num, num2);
            }
        }

        /// <summary>
        /// Determines whether the free layout area is enough to host this element up to a specified position. If not, divide the element.
        /// </summary>
        /// <param name="next">Element that receives the part after the divider.</param>
        /// <param name="position">Divider position.</param>
        /// <param name="amount">Calculated height required to host the divided part.</param>
        /// <returns><b>True</b> if the element has been divided; otherwise <b>false</b>.</returns>
        public override bool PE(WPC next, double position, out double amount)
        {
            // Returns false with amount 0 unless next is a UVC with the same row count and the
            // same box position, which a fresh EE clone satisfies.
            amount = 0.0;
            UVC nextTable = next as UVC;
            if (nextTable == null)
            {
                return false;
            }

            if (this.Rows.Count != nextTable.Rows.Count || this.BoundingBox.X != nextTable.BoundingBox.X || this.BoundingBox.Y != nextTable.BoundingBox.Y)
            {
                return false;
            }

            System.Collections.Generic.List<LRC.JRC<int, int>> mergedCells = null;
            // Scans rows from the top for the first whose PI exceeds the position or that reports
            // ETC.B. Merged cells in ATC.D rows up to and including that row are collected first.
            for (int i = 0; i < this.Rows.Count; i++)
            {
                DAD row = this.Rows[i];
                if ((row.Flags & ATC.D) != 0)
                {
                    CollectMergedCells(ref mergedCells, i, position, row);
                }

                double num = row.PI;
                if (!(num > position) && !row.EG(ETC.B))
                {
                    continue;
                }

                DAD nextRow = nextTable.Rows[i];
                // That row is divided into next's matching row, and its link to the following row
                // is cut.
                bool result = row.PE(nextRow, position, out amount);
                row.Next = null;
                if (mergedCells != null)
                {
                    this.DivideMergedCells(mergedCells, row, i, position, nextRow, nextTable);
                }

                // Rows after the dividing row are removed from the list and the binding element,
                // and their heights subtracted. If the row reports ETC.E it is removed too and its
                // predecessor's link is cut. Example: five rows divided at index 2 keep rows 0 to
                // 2 here.
                int j = i + 1;
                if (row.EG(ETC.E))
                {
                    j--;
                    if (row.Previous != null)
                    {
                        row.Previous.Next = null;
                    }
                }

                while (j < this.Rows.Count)
                {
                    row = this.Rows[j];
                    this.BoundingBox.Height -= row.BoundingBox.Height;
                    this.BindingElement.RemoveChild(row.BindingElement);
                    this.Rows.RemoveAt(j);
                }

                // A filler is added up to the position, then GE settles merges in the trimmed
                // table.
                this.AddFiller(position);
                this.GE();

                // We need to continue this element on the next page.
                amount = 0.0 - this.BoundingBox.Height;

                // Move two rows to next element, because row spanning multiple pages is divided.
                if (nextRow.EG(ETC.E))
                {
                    i++;
                }

                // The first i rows of next are dropped, one more when its divided row reports
                // ETC.E. Example: dividing at index 2 leaves next with its rows 2 to 4, headed by
                // the divided part.
                j = 0;
                for (int num2 = i; num2 > 0; num2--)
                {
                    nextTable.BindingElement.RemoveChild(nextTable.Rows[j].BindingElement);
                    nextTable.Rows.RemoveAt(j);
                }

                // The first remaining row of next, if any, loses its link back.
                if (nextTable.Rows.Count != 0)
                {
                    row = nextTable.Rows[j];
                    row.Previous = null;
                }
                // next's height is rebuilt as the sum of its remaining rows.
                nextTable.BoundingBox.Height = 0.0;
                for (j = 0; j < nextTable.Rows.Count; j++)
                {
                    nextTable.BoundingBox.Height += nextTable.Rows[j].BoundingBox.Height;
                }

                return true;
            }

            return false;
        }

        public override bool QE(ETC flag)
        {
            // Delegates to EG with the same flag.
            return EG(flag);
        }

        /// <summary>
        /// Queries whether the portion of element can be divided after the specified height.
        /// </summary>
        /// <param name="position">Divider position.</param>
        /// <param name="amount">Calculated height required to host a portion before the specified position.</param>
        /// <returns><b>True</b> if the portion of element can be divided after the specified height; otherwise <b>false</b>.</returns>
        public override bool QE(double position, out double amount)
        {
            // When ME is at most the position nothing needs dividing: amount is 0 and the result
            // is false.
            double me = this.ME;
            if (me <= position)
            {
                amount = 0.0;
                return false;
            }

            // amount is the overflow, for example ME 900 and position 800 give 100. PE then runs
            // on this table against a new clone, so a successful division changes this table in
            // place; the result is true only when PE could not divide.
            amount = me - position;
            return !this.PE(this.EE(this.BindingElement.SP) as UVC, position, out me);
        }

        /// <summary>
        /// Appends the row to the end of the row list.
        /// </summary>
        public void ZH(DAD row)
        {
            // Keeps the Rows list and the binding element's children in the same order.
            this.Rows.Add(row);
            this.BindingElement.AppendChild(row.BindingElement);
        }

        private static NRC TG(DocumentFormat.OpenXml.Wordprocessing.Style style, DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues typeFlag, WQC context)
        {
            DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties tableStyleProperties = null;
            // Uses the first TableStyleProperties whose Type matches the requested region and
            // returns null when the style has none.
            foreach (DocumentFormat.OpenXml.OpenXmlElement item in style.Elements())
            {
                DocumentFormat.OpenXml.OpenXmlElement openXmlElement = item;
                tableStyleProperties = (openXmlElement as DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties);
                if (tableStyleProperties != null && tableStyleProperties.Type != null && tableStyleProperties.Type.Value == typeFlag)
                {
                    NRC nRC = new NRC(tableStyleProperties);
                    if (tableStyleProperties.StyleParagraphProperties != null)
                    {
                        // Paragraph, run, table, row and cell parts are layered in that order. The
                        // table part reuses the same helpers as TG(TableProperties), with the
                        // document's default direction.
                        nRC = NRC.Q(nRC, SQC.TG(tableStyleProperties.StyleParagraphProperties, context), context);
                    }

                    if (tableStyleProperties.RunPropertiesBaseStyle != null)
                    {
                        nRC = NRC.Q(nRC, ZDD.TG(tableStyleProperties.RunPropertiesBaseStyle, context), context);
                    }

                    if (tableStyleProperties.TableStyleConditionalFormattingTableProperties != null)
                    {
                        DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableProperties tableStyleConditionalFormattingProperties = tableStyleProperties.TableStyleConditionalFormattingTableProperties;
                        FlowDirection documentDirection = context.Defaults.FlowDirection;
                        if (tableStyleConditionalFormattingProperties.Shading != null)
                        {
                            nRC.GB<SQC>(tableStyleConditionalFormattingProperties.Shading, context);
                        }

                        if (tableStyleConditionalFormattingProperties.TableBorders != null)
                        {
                            nRC.IB(tableStyleConditionalFormattingProperties.TableBorders, documentDirection, context);
                        }

                        if (tableStyleConditionalFormattingProperties.TableCellMarginDefault != null)
                        {
                            WH(nRC, tableStyleConditionalFormattingProperties.TableCellMarginDefault, documentDirection);
                        }

                        if (tableStyleConditionalFormattingProperties.TableCellSpacing != null)
                        {
                            VH(nRC, tableStyleConditionalFormattingProperties.TableCellSpacing);
                        }

                        if (tableStyleConditionalFormattingProperties.TableIndentation != null)
                        {
                            XH(nRC, tableStyleConditionalFormattingProperties.TableIndentation, documentDirection);
                        }

                        if (tableStyleConditionalFormattingProperties.TableJustification != null)
                        {
                            EH(nRC, tableStyleConditionalFormattingProperties.TableJustification);
                        }
                    }

                    if (tableStyleProperties.TableStyleConditionalFormattingTableRowProperties != null)
                    {
                        nRC = NRC.Q(nRC, DAD.TG(tableStyleProperties.TableStyleConditionalFormattingTableRowProperties), context);
                    }

                    if (tableStyleProperties.TableStyleConditionalFormattingTableCellProperties != null)
                    {
                        nRC = NRC.Q(nRC, YDD.TG(tableStyleProperties.TableStyleConditionalFormattingTableCellProperties, context), context);
                    }

                    // Set after the merges, so the result is typed as a Table style whatever the
                    // merges produced.
                    nRC.OpenXmlStyleType = DocumentFormat.OpenXml.Wordprocessing.StyleValues.Table;
                    return nRC;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the table cell default margin from table row exceptions.
        /// </summary>
        /// <param name="tableRow">Source <see cref="DocumentFormat.OpenXml.Wordprocessing.TableRow"/> object.</param>
        /// <param name="tableStyle">Style of the parent table.</param>
        /// <param name="tableLook">Conditional flags provide table look and feel in parent table.</param>
        /// <param name="context">Context for element converting.</param>
        /// <returns>Gets the table cell default margin in <see cref="XUC"/> structure.</returns>
        private static XUC GetCellMargins(DocumentFormat.OpenXml.Wordprocessing.TableRow tableRow, NRC tableStyle, MRC tableLook, WQC context)
        {
            // result is built from a null double?, and only Left and Right are assigned below.
            XUC result = new XUC(default(double?));
            // The working style starts as a copy of the table style made through S(), or as a new
            // style for the row when there is no table style.
            NRC nRC = (tableStyle != null) ? tableStyle.S() : new NRC(tableRow);
            bool flag = true;
            MPC mPC2;
            foreach (OpenXmlElement item in tableRow.Elements())
            {
                OpenXmlElement openXmlElement = item;
                DocumentFormat.OpenXml.Wordprocessing.TableRowProperties tableRowProperties = openXmlElement as DocumentFormat.OpenXml.Wordprocessing.TableRowProperties;
                if (tableRowProperties != null)
                {
                    // Row properties and property exceptions are merged in as they appear;
                    // exceptions with non-zero look flags replace tableLook for the cells that
                    // follow.
                    nRC = NRC.Q(nRC, DAD.TG(tableRowProperties, tableStyle, tableLook, context), context);
                    continue;
                }

                DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions tablePropertyExceptions = openXmlElement as DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions;
                if (tablePropertyExceptions != null)
                {
                    ushort flags = 0;
                    nRC = NRC.Q(nRC, DAD.TG(tablePropertyExceptions, out flags, context), context);
                    if (flags != 0)
                    {
                        tableLook = new MRC(flags);
                    }

                    continue;
                }

                DocumentFormat.OpenXml.Wordprocessing.TableCell tableCell = openXmlElement as DocumentFormat.OpenXml.Wordprocessing.TableCell;
                if (tableCell == null)
                {
                    continue;
                }

                // Recreated from the row if the working style is null at this point.
                if (nRC == null)
                {
                    nRC = new NRC(tableRow);
                }

                if (tableCell.TableCellProperties != null)
                {
                    mPC2 = null;
                    // The KC region flags carried by the working style are passed to YDD.TG. Cell
                    // properties merge cumulatively, so each later cell also sees the settings of
                    // earlier cells.
                    nRC.Y<MPC>(KC, ref mPC2);
                    nRC = NRC.Q(nRC, YDD.TG(tableCell.TableCellProperties, (tableStyle != null) ? tableStyle.Id : null, tableLook, mPC2, context), context);
                }

                XUC xUC = null;
                nRC.Y<XUC>(YDD.LD, ref xUC);
                // The first cell supplies Left, and every later cell overwrites Right, so the last
                // cell's right margin wins. Example: right margins 5 and 7 give Right 7; a
                // one-cell row never assigns Right.
                if (flag)
                {
                    flag = false;
                    result.Left = (xUC?.Left);
                }
                else
                {
                    result.Right = (xUC?.Right);
                }
            }

            return result;
        }

        // Collects the vertically merged cells of the row that extend beyond the fence
        private static void CollectMergedCells(ref System.Collections.Generic.List<LRC.JRC<int, int>> list, int rowIndex, double rowFenceEnd, DAD row)
        {
            // Records a (row index, cell index) pair for each non-empty restart cell whose AE box
            // bottom lies past the fence. Example: AE at Y 700 with height 150 and a fence at 800
            // ends at 850 and is recorded.
            for (int i = 0; i < row.Cells.Count; i++)
            {
                YDD yDD = row.Cells[i];
                if (yDD.QJ != ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Restart || yDD.NE)
                {
                    continue;
                }

                XDD aE = yDD.AE;
                double num = aE.Y + aE.Height;
                if (num > rowFenceEnd)
                {
                    // The list is created only on the first match, so it stays null when nothing
                    // is recorded and callers test it for null.
                    if (list == null)
                    {
                        list = new System.Collections.Generic.List<LRC.JRC<int, int>>();
                    }

                    list.Add(new LRC.JRC<int, int>(rowIndex, i));
                }
            }
        }

        /// <summary>
        /// Divides the table element.
        /// </summary>
        /// <param name="state">State object operating dividing.</param>
        /// <param name="fence">Divider position.</param>
        /// <param name="context">Context for element converting.</param>
        /// <param name="containerVerticalDivided">Divide palpable element after or before.</param>
        /// <returns>All of divided elements.</returns>
        private UVC Divide(CCE state, double fence, WQC context, bool containerVerticalDivided)
        {
            DAD row;
            double num;
            System.Collections.Generic.List<LRC.JRC<int, int>> list = null;
            // Uses the same row scan and trimming as PE, except that the remainder goes to a clone
            // placed on a new page.
            for (int i = 0; i < this.Rows.Count; i++)
            {
                row = this.Rows[i];
                if ((row.Flags & ATC.D) != 0)
                {
                    CollectMergedCells(ref list, i, fence, row);
                }

                num = row.PI;
                if (!(num > fence) && !row.EG(ETC.B))
                {
                    continue;
                }

                // Each division takes a new page state from context.GB, clones this table into it
                // with EE and appends the clone to that page's WO element, so the clone starts
                // with every row.
                state = context.GB();
                UVC nextTable = this.EE(state) as UVC;
                JJD oldChild = state.WO as JJD;
                oldChild.AppendChild(nextTable.BindingElement);
                DAD nextRow = nextTable.Rows[i];
                double amount = 0.0;
                bool num2 = row.PE(nextRow, fence, out amount);
                row.Next = null;
                if (list != null)
                {
                    this.DivideMergedCells(list, row, i, fence, nextRow, nextTable);
                }

                int j = i + 1;
                if (row.EG(ETC.E))
                {
                    j--;
                    if (row.Previous != null)
                    {
                        row.Previous.Next = null;
                    }
                }

                while (j < this.Rows.Count)
                {
                    row = this.Rows[j];
                    this.BoundingBox.Height -= row.BoundingBox.Height;
                    this.BindingElement.RemoveChild(row.BindingElement);
                    this.Rows.RemoveAt(j);
                }

                this.AddFiller(fence);
                this.GE();

                // Move two rows to next element, because row spanning multiple pages is divided.
                if (nextRow.EG(ETC.E))
                {
                    i++;
                }

                j = 0;
                for (int num3 = i; num3 > 0; num3--)
                {
                    nextTable.BindingElement.RemoveChild(nextTable.Rows[j].BindingElement);
                    nextTable.Rows.RemoveAt(j);
                }

                // If trimming leaves next with no rows, this table is returned as the last piece.
                if (nextTable.Rows.Count == 0)
                {
                    return this;
                }

                // The first remaining row loses its back link, and next is moved so that row's top
                // lands at O.G of the new page. Example: a first row at Y 700 with G 72 shifts
                // everything by -628.
                row = nextTable.Rows[j];
                row.Previous = null;

                // Get the bounding rectangle
                nextTable.BoundingBox.Y = row.BoundingBox.Y;
                amount = state.XO.O.G - nextTable.BoundingBox.Y;
                nextTable.JE(0.0, amount);
                nextTable.BoundingBox.Height = 0.0;
                for (j = 0; j < nextTable.Rows.Count; j++)
                {
                    nextTable.BoundingBox.Height += nextTable.Rows[j].BoundingBox.Height;
                }

                // If the remainder still exceeds the fence it is divided again with
                // containerVerticalDivided true; when that flag is already set and this table
                // reports NE, next is returned undivided. Otherwise only the final piece advances
                // the new page's cursor Y by its height.
                if (nextTable.ME > fence)
                {
                    // If we have 1 row whose height exceeds the page then:
                    // If this is the nested table don't check for NE property to 
                    // allow table partition.
                    // If this is standalone table some rows present, that are written already, 
                    // so no need to check for NE property.
                    if (containerVerticalDivided && this.NE)
                    {
                        return nextTable;
                    }

                    return nextTable.Divide(state, fence, context, true);
                }

                // Correct aligment for newly created div
                state.XO.N.Y += nextTable.BoundingBox.Height;
                return nextTable;
            }

            // No row crossed the fence, so the table is returned whole.
            return this;
        }

        private void AlignHorizontally(FlowDirection direction, double availableWidth)
        {
            // The table moves by the spare width, available minus table width, and only when that
            // is positive. Left moves left by the spare only in right-to-left flow, Right moves
            // right only in left-to-right flow, and Center moves by half in either. Example:
            // available 468 and width 300 give 168, or 84 centred.
            switch (this.SH)
            {
                case System.Windows.TextAlignment.Left:
                    if (direction == FlowDirection.RightToLeft)
                    {
                        double num = availableWidth - this.BoundingBox.Width;
                        if (num > 0.0)
                        {
                            this.JE(0.0 - num, 0.0);
                            return;
                        }
                    }
                    break;
                case System.Windows.TextAlignment.Center:
                    {
                        double num2 = (availableWidth - this.BoundingBox.Width) / 2.0;
                        if (num2 > 0.0)
                        {
                            this.JE(num2, 0.0);
                            return;
                        }
                        break;
                    }
                case System.Windows.TextAlignment.Right:
                    if (direction == FlowDirection.LeftToRight)
                    {
                        double num3 = availableWidth - this.BoundingBox.Width;
                        if (num3 > 0.0)
                        {
                            this.JE(num3, 0.0);
                        }
                    }
                    break;
            }
        }

        private void LoadColumnGrid(DocumentFormat.OpenXml.Wordprocessing.TableGrid tableGrid)
        {
            // Appends each GridColumn width in document order, dividing twentieths of a point by
            // 20 and multiplying by WUC.B; for example 2880 gives 144 times WUC.B. Columns without
            // a width are skipped, so later entries move down one index.
            foreach (OpenXmlElement item in tableGrid.Elements())
            {
                DocumentFormat.OpenXml.OpenXmlElement openXmlElement = item;
                DocumentFormat.OpenXml.Wordprocessing.GridColumn gridColumn = openXmlElement as DocumentFormat.OpenXml.Wordprocessing.GridColumn;
                if (gridColumn != null && gridColumn.Width != null && gridColumn.Width.HasValue)
                {
                    this.ColumnGrid.Add(WUC.E(gridColumn.Width.Value) / 20.0 * WUC.B);
                }
            }
        }

        /// <summary>
        /// Reduces the width of the columns whose cells are all empty so the table fits the width of the parent element.
        /// </summary>
        /// <param name="availableWidth">Available width.</param>
        private void FitToWidth(double availableWidth)
        {
            System.Collections.Generic.List<int> list = null;
            // The column count comes from the first row, so every row must have at least that many
            // cells. A column qualifies only when the cell in every row reports NE.
            for (int i = 0; i < this.Rows[0].Cells.Count; i++)
            {
                int num = 0;
                for (int j = 0; j < this.Rows.Count; j++)
                {
                    if (this.Rows[j].Cells[i].NE)
                    {
                        num++;
                    }
                }

                if (num == this.Rows.Count)
                {
                    if (list == null)
                    {
                        list = new System.Collections.Generic.List<int>();
                    }

                    list.Add(i);
                }
            }

            if (list != null)
            {
                // The excess width is shared equally by the qualifying columns, and each later one
                // is also shifted left by the reductions already made. Example: width 500,
                // available 460 and two empty columns: each shrinks by 20 and the second moves by
                // -20. With no qualifying column nothing changes.
                double num2 = (this.BoundingBox.Width - availableWidth) / (double)list.Count;
                double num3 = 0.0;
                foreach (int item in list)
                {
                    for (int k = 0; k < this.Rows.Count; k++)
                    {
                        YDD cell = this.Rows[k].Cells[item];
                        cell.BoundingBox.Width -= num2;
                        if (num3 != 0.0)
                        {
                            cell.JE(num3, 0.0);
                        }

                        // GE runs on each narrowed cell after its width and position change.
                        cell.GE();
                    }

                    num3 -= num2;
                }
            }
        }

        private void DivideMergedCells(System.Collections.Generic.List<LRC.JRC<int, int>> vsm, DAD row, int rowIndex, double rowFenceEnd, DAD divideRow, UVC nestedTable)
        {
            foreach (LRC.JRC<int, int> item in vsm)
            {
                LRC.JRC<int, int> jRC = item;
                // Skips merges that start in the dividing row itself, and columns the divided row
                // does not have.
                if (jRC.First == rowIndex || jRC.Second >= divideRow.Cells.Count)
                {
                    continue;
                }

                // yDD is the restart cell in this table, yDD2 its copy in the next table, and yDD3
                // the divided row's cell in the same column.
                DAD firstRow = this.Rows[jRC.First];
                DAD nestedRow = nestedTable.Rows[jRC.First];
                YDD yDD = firstRow.Cells[jRC.Second];
                YDD yDD2 = nestedRow.Cells[jRC.Second];
                YDD yDD3 = divideRow.Cells[jRC.Second];
                // When the dividing row reports ETC.E and the merge starts directly above it, a -1
                // from OE skips the merge.
                if (row.EG(ETC.E))
                {
                    if (rowIndex == jRC.First + 1 && yDD.OE(rowFenceEnd, false) == -1)
                    {
                        continue;
                    }
                }

                // The restart cell is divided into its copy; a merge whose cell does not divide is
                // skipped.
                if (!yDD.PE(yDD2, rowFenceEnd, out double _))
                {
                    continue;
                }

                // If the divided row reports ETC.E, the target becomes the same column in the
                // following row, which must exist and hold a Continue cell.
                if (divideRow.EG(ETC.E))
                {
                    DAD next = divideRow.Next as DAD;
                    if (next == null)
                    {
                        continue;
                    }

                    yDD3 = next.Cells[jRC.Second];
                    if (yDD3.QJ != ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.Continue)
                    {
                        continue;
                    }
                }

                // YDD.VJ is called with the copy and the target, both at the merge's column index.
                YDD.VJ(yDD2, jRC.Second, yDD3, jRC.Second);
                // Only for an ETC.E dividing row whose first merge row has ME past the fence: that
                // row's height is set equal to the restart cell's height, for example 30 becomes
                // 80, and AK is called with None.
                if (!row.EG(ETC.E) || !(firstRow.ME > rowFenceEnd))
                {
                    continue;
                }

                firstRow.BoundingBox.Height += yDD.BoundingBox.Height - firstRow.BoundingBox.Height;
                yDD.AK(yDD.ME, ImageGear.Formats.Office.Wordprocessing.IGTableCellVerticalMergeType.None);
            }
        }

        private void AddFiller(double fence)
        {
            // A table with no rows gets no filler.
            if (this.Rows.Count == 0)
            {
                return;
            }

            double amount = 0.0;
            DAD lastRow = this.Rows[this.Rows.Count - 1];
            // The amount comes from the last row's QE at the fence. A positive amount adds a VPC
            // covering the table width, from the last row's ME down by that amount, appended to
            // the table's binding element.
            lastRow.QE(fence, out amount);
            if (amount > 0.0)
            {
                XDD bounds = new XDD(this.BoundingBox.X, lastRow.ME, this.BoundingBox.Width, amount);
                VPC filler = VPC.DG(this.BindingElement.SP, null, bounds, WQC.V(this.BindingElement.SP));
                XmlNode XmlNode2 = this.BindingElement.AppendChild(filler.BindingElement);
            }
        }
    }
}
