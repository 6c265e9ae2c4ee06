using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using ImageGear.Formats.Office.Wordprocessing;
using FontFamily = System.Windows.Media.FontFamily;
using TextAlignment = System.Windows.TextAlignment;

namespace A
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    internal class LXC : DQC, JWC
    {
        #region Dependency Properties

        /// <summary>
        /// Controls the reading direction of the text.
        /// </summary>
        public static readonly DependencyProperty QC = DependencyProperty.Register("FlowDirection", typeof(FlowDirection), typeof(LXC), new PropertyMetadata(FlowDirection.LeftToRight));

        /// <summary>
        /// Determines the location for text associated with a small inline graphic or other object
        /// in the selected formatting element. 
        /// </summary>
        public static readonly DependencyProperty HC = DependencyProperty.Register("VerticalTextAlignmentProperty", typeof(VerticalTextAlignmentValues), typeof(LXC), new PropertyMetadata(VerticalTextAlignmentValues.Baseline));

        /// <summary>
        /// Specifies the horizontal alignment for the paragraph.
        /// </summary>
        public static readonly DependencyProperty RC = DependencyProperty.Register("HorizontalAlignment", typeof(TextAlignment), typeof(LXC), new PropertyMetadata(TextAlignment.Left));

        /// <summary>
        /// Specifies the indentation settings of the paragraph.
        /// </summary>
        public static readonly DependencyProperty SC = DependencyProperty.Register("AppliedProperties", typeof(MWC), typeof(LXC), new PropertyMetadata(null));

        /// <summary>
        /// Determines whether a page break is placed before the paragraph.
        /// </summary>
        public static readonly DependencyProperty TC = DependencyProperty.Register("DropCapped", typeof(bool), typeof(LXC), new PropertyMetadata(false));

        /// <summary>
        /// Specifies the spacing settings of the paragraph.
        /// </summary>
        public static readonly DependencyProperty UC = DependencyProperty.Register("Frame", typeof(EID), typeof(LXC), new PropertyMetadata(null));

        /// <summary>
        /// Defines the border that shall be displayed around the paragraph.
        /// </summary>
        public static readonly DependencyProperty VB = DependencyProperty.Register("Shading", typeof(BorderState), typeof(LXC), new PropertyMetadata(null));

        /// <summary>
        /// The margin of the paragraph.
        /// </summary>
        public static readonly DependencyProperty VC = DependencyProperty.Register("Margin", typeof(double), typeof(LXC), new PropertyMetadata(0.0));

        /// <summary>
        /// The line spacing rule; auto, At Least or Exact values.
        /// </summary>
        public static readonly DependencyProperty WC = DependencyProperty.Register("LineRule", typeof(LineSpacingRuleValues), typeof(LXC), new PropertyMetadata(LineSpacingRuleValues.Auto));

        /// <summary>
        /// The current font family to be used.
        /// </summary>
        public static readonly DependencyProperty XC = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(LXC), new PropertyMetadata(SpecificTextProperties.A.FontFamily));

        /// <summary>
        /// The current font size to be used.
        /// </summary>
        public static readonly DependencyProperty YC = DependencyProperty.Register("FontSize", typeof(double), typeof(LXC), new PropertyMetadata(SpecificTextProperties.B));

        /// <summary>
        /// Specifies the frame properties of the paragraph.
        /// </summary>
        public static readonly DependencyProperty ZC = DependencyProperty.Register("ParagraphBorders", typeof(BJD), typeof(LXC), new PropertyMetadata(null));

        #endregion

        [ThreadStatic]
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        private static int globalUniqueID;

        #region Fields

        private const string paragraphElement = "p";

        private const string shadingIdPrefix = "shd";

        private JSD bindingElementSubstitution;

        private List<FQC> inlines;

        private List<CQC> ownContent;

        private EDD firstLineMetrics;

        private double lastLineHeight;

        private double actualWidth;

        private List<GCD> floaterGaps;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LXC"/> class.
        /// </summary>
        /// <param name="element">The markup element that contains the formatting information.</param>
        private LXC(JSD element)
          : base(element)
        {
            this.BindingElementSubstitution = null;
            this.Inlines = new List<FQC>();
            this.OwnContent = new List<CQC>();
            this.FirstLineMetrics = null;
            this.LastLineHeight = 0.0;
            this.ActualWidth = 0.0;
        }

        #region Properties

        /// <summary>
        /// Gets the markup element associated with this element.
        /// </summary>
        public override JSD BindingElement
        {
            get { return this.BindingElementSubstitution ?? base.BindingElement; }
        }

        /// <summary>
        /// Gets a value indicating whether this block is empty.
        /// </summary>
        public override bool PE
        {
            get { return this.Inlines.Count == 0; }
        }

        /// <summary>
        /// Alternative binding element when doing splits.
        /// </summary>
        public JSD BindingElementSubstitution
        {
            get { return this.bindingElementSubstitution; }
            set { this.bindingElementSubstitution = value; }
        }

        /// <summary>
        /// Gets or sets the inline content of this paragraph.
        /// </summary>
        public List<FQC> Inlines
        {
            get { return this.inlines; }
            private set { this.inlines = value; }
        }

        /// <summary>
        /// Gets the length of the unicode text content of this paragraph.
        /// </summary>
        public int OJ
        {
            get
            {
                int all = 0;
                foreach (var i in this.Inlines)
                {
                    all += i.UE;
                }

                return all;
            }
        }

        /// <summary>
        /// The frame properties for this paragraph.
        /// </summary>
        public BJD PJ
        {
            get
            {
                if (this.Style == null)
                {
                    return null;
                }

                BJD frame = null;
                this.Style.Y(ZC, ref frame);
                return frame;
            }
        }

        /// <summary>
        /// Gets the bounding box of this element.
        /// </summary>
        public override RZC CE
        {
            get
            {
                if (this.Inlines.Count == 0 || this.Style == null)
                {
                    return base.CE;
                }

                double firstLineY = -1;
                double maxAscent = -1;
                //// determine the highest Ascent on the first line
                foreach (var inlineItem in this.Inlines)
                {
                    if (inlineItem.WE)
                    {
                        continue;
                    }

                    firstLineY = inlineItem.BoundingBox.Y;
                    maxAscent = inlineItem.CE.Y;
                    break;
                }

                if (firstLineY == -1)
                {
                    return base.CE;
                }

                foreach (var inlineItem in this.Inlines)
                {
                    if (inlineItem.WE)
                    {
                        continue;
                    }

                    if (firstLineY != inlineItem.BoundingBox.Y)
                    {
                        break;
                    }

                    var inlineBoundingBox = inlineItem.CE;
                    if (inlineBoundingBox.Y < maxAscent)
                    {
                        maxAscent = inlineBoundingBox.Y;
                    }
                }

                var bbox = new RZC(this.BoundingBox.X, maxAscent, this.BoundingBox.Width, this.BoundingBox.Height);

                SRC indentationFirstLine = null;
                if (this.Style.Y(ListNode.B, ref indentationFirstLine))
                {
                    if (indentationFirstLine.Offset != 0.0)
                    {
                        FlowDirection flowDir = FlowDirection.LeftToRight;
                        this.Style.Y(QC, ref flowDir);
                        if (flowDir == FlowDirection.LeftToRight)
                        {
                            bbox.X -= indentationFirstLine.Offset;
                        }

                        bbox.Width += indentationFirstLine.Offset;
                    }
                }

                BorderState borders = null;
                if (this.Style.Y(VB, ref borders))
                {
                    borders.O(bbox, false);
                }

                return bbox;
            }
        }

        /// <summary>
        /// Gets the bounding box of this element by enforcing a minimum height for empty paragraphs.
        /// </summary>
        public override RZC DE
        {
            get { return this.CE; }
        }

        /// <summary>
        /// Gets or sets the line metrics of the line this paragraph shall be placed on.
        /// </summary>
        public EDD FirstLineMetrics
        {
            get { return this.firstLineMetrics; }
            set { this.firstLineMetrics = value; }
        }

        /// <summary>
        /// Gets or sets the height of the last line of this paragraph,
        /// once formatted.
        /// </summary>
        public double LastLineHeight
        {
            get { return this.lastLineHeight; }
            set { this.lastLineHeight = value; }
        }

        /// <summary>
        /// Gets or sets the width of the area in which this paragraph is laid out in.
        /// </summary>
        public double ActualWidth
        {
            get { return this.actualWidth; }
            set { this.actualWidth = value; }
        }

        /// <summary>
        /// Gets or sets gaps in place of floaters from previous paragraphs.
        /// </summary>
        public List<GCD> FloaterGaps
        {
            get { return this.floaterGaps; }
            set { this.floaterGaps = value; }
        }

        /// <summary>
        /// Gets or sets own content.
        /// </summary>
        private List<CQC> OwnContent
        {
            get { return this.ownContent; }
            set { this.ownContent = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets the UniqueID prefix.
        /// </summary>
        public static void ZH()
        {
            globalUniqueID = 0;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="LXC"/> class.
        /// </summary>
        /// <param name="doc">The document to which the new instance belongs.</param>
        /// <returns>The newly created instance.</returns>
        public static LXC JF(OIE doc)
        {
            LXC p = new LXC(doc.CreateElement(string.Empty, "p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main") as JSD);
            p.OF = "Para_" + System.Convert.ToString(globalUniqueID++, CultureInfo.InvariantCulture);
            return p;
        }

        /// <summary>
        /// Allows easy construction on LXC objects.
        /// </summary>
        /// <param name="src">The original OXML paragraph to duplicate.</param>
        /// <param name="previous">The previous paragraph to this one, null if this is the first one.</param>
        /// <param name="pn">The element that holds this paragraph (section or table cell).</param>
        /// <param name="layoutWidth">The width in which the layout occurs in.</param>
        /// <param name="direct">The direct formatting to be applied.</param>
        /// <param name="d">The WordCore instance.</param>
        /// <returns>The newly constructed paragraph.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static LXC UG(Paragraph src, LXC previous, JSD pn, double layoutWidth, DGD direct, WordCore d)
        {
            // This is the formatting that we use in formatting the paragraph
            DGD p = direct != null ? DGD.Q(d.Defaults.Q, direct, d) : d.Defaults.Q;

            // Check for override on ParagraphStyleID and Formatting
            if (d.Defaults.ParagraphStyleId != null)
            {
                p = DGD.Q(p, d.BB(d.Defaults.ParagraphStyleId), d);
            }

            ParagraphProperties paragraphProp = src.ParagraphProperties;
            if (null != paragraphProp)
            {
                p = DGD.Q(p, LXC.AI(paragraphProp, d), d);
            }

            OIE doc = pn.SP;

            LXC lx = new LXC(doc.CreateElement(string.Empty, "p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main") as JSD);
            lx.BoundingBox.Width = layoutWidth;
            lx.OF = "Para_" + System.Convert.ToString(globalUniqueID++, CultureInfo.InvariantCulture);

            if (previous != null)
            {
                lx.Previous = previous;
                previous.Next = lx;
            }

            bool header = pn is UME;
            bool emptyParagraph = false;
            bool pageBreakBefore = false;

            lx.OG(OWC.J, header);

            if (!header)
            {
                DQC lxToCheck = pn.CQ as DQC;
                if (lxToCheck != null)
                {
                    lx.OG(OWC.J, lxToCheck.NG(OWC.J));
                    lx.OG(OWC.K, lxToCheck.NG(OWC.K));
                }
            }

            LXC.RH(src.Elements(), lx, p, d);

            MKD listItem = null;
            DGD listItemStyle = null;
            double l = doc.TN.N.Y;
            OTD layout = doc.TN.O;
            BJD frame = null;

            if (p != null)
            {
                // Empty paragraph without a run and if has background style must have at least a text run to add a background rectangle.
                if (lx.BindingElement.ChildNodes.Count == 0)
                {
                    if (lx.NG(OWC.H))
                    {
                        if (header)
                        {
                            return lx;
                        }

                        p.V(p.X(LXC.VB), false);
                    }

                    emptyParagraph = true;
                    if (p.X(DQC.K) == null && p.X(YC) == null)
                    {
                        switch (p.OpenXmlStyleType)
                        {
                            case StyleValues.Character:
                            case StyleValues.Paragraph:
                                p = DGD.Q(p, d.Defaults.P, d);
                                break;
                        }
                    }

                    if (LXC.AK(p))
                    {
                        lx.RJ(listItem = MKD.GH(lx, string.Empty, p));
                    }
                }

                if (null != p.NumberingStyle)
                {
                    listItemStyle = p.NumberingStyle.NumberingStyle(p, d);
                    MYC.RemoveFirstLineIfShiftedOnLeftForSelectedText(p, listItemStyle);
                    p = DGD.Q(p, listItemStyle, d);
                }

                p.Y(ZC, ref frame);

                lx.Style = p;
                // Check for page break before to split the paragraph.
                if (null != previous || l > layout.G)
                {
                    p.Y(LXC.TC, ref pageBreakBefore);
                }
            }

            lx.BK();

            if (frame == null && previous != null && previous.FloaterGaps != null)
            {
                // Add gap obstructions from surrounding paragraphs (from a previous paragraph).
                foreach (GCD gap in previous.FloaterGaps)
                {
                    if (gap.H >= l)
                    {
                        if (lx.FloaterGaps == null)
                        {
                            lx.FloaterGaps = new List<GCD>();
                        }

                        lx.FloaterGaps.Add(gap);
                    }
                }
            }

            double space = (!emptyParagraph && (previous == null || !previous.NG(OWC.D))) || (l != layout.G) ? EID.E(previous, lx, d) : 0.0;

            var paragraphHeight = l + space;
            var reserved = layout.G + layout.I;

            if (paragraphHeight >= reserved || pageBreakBefore)
            {
                // We have to split the paragraph.
                LXC n;
                if (header)
                {
                    doc = d.HB();
                    pn = doc.SN as JSD;
                    n = new LXC(doc.CreateElement(string.Empty, "p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main") as JSD);

                    lx.JI(0, true, n);
                    n.BoundingBox.Width = layoutWidth;
                    lx = n;

                    if (!pageBreakBefore)
                    {
                        space = 0.0;
                    }

                    if (previous != null)
                    {
                        lx.Previous = previous;
                        previous.Next = lx;
                    }
                }
                else if (pageBreakBefore)
                {
                    lx.TextFlags |= OWC.B;
                }
            }

            // Framed paragraphs without drop caps are laid out by their frame.
            if (frame != null && frame.DropCap == DropCapLocationValues.None)
            {
                lx.BoundingBox.X = doc.TN.N.X;
                lx.BoundingBox.Y = doc.TN.N.Y;
                return frame.Q(pn, previous, lx, listItemStyle, listItem, src.NextSibling() as Paragraph, space, d);
            }

            doc.TN.N.Y += space;
            lx.BoundingBox.X = doc.TN.N.X;
            lx.BoundingBox.Y = doc.TN.N.Y;

            d.Formatter.I(lx);
            if (header)
            {
                if (lx.BoundingBox.Y != doc.TN.N.Y)
                {
                    doc.TN.N.Y = lx.BoundingBox.Y;
                }
            }

            if (lx.NG(OWC.G))
            {
                HQC numbering = new HQC(pn);
                foreach (FQC i in lx.Inlines)
                {
                    numbering.G(i);
                }

                numbering.H(doc.SN);
            }

            int splitPoint = -1;
            if (listItemStyle != null)
            {
                d.Numberer.H(lx, listItemStyle, d);
                splitPoint = 0;
            }

            if (lx.Inlines.Count != 0)
            {
                if (lx.Inlines[lx.Inlines.Count - 1] is AJD)
                {
                    lx.BoundingBox.Height += lx.LastLineHeight;
                }

                bool split = false;
                if (lx.NG(OWC.C))
                {
                    int element;
                    for (element = 0; element < lx.Inlines.Count; element++)
                    {
                        if (lx.Inlines[element] is LDD)
                        {
                            lx.TJ(element);
                            break;
                        }
                    }

                    lx.TextFlags &= ~OWC.C;

                    if (lx.Inlines.Count == 0)
                    {
                        if (header)
                        {
                            OIE oxmlPackage = d.HB();
                        }

                        XmlNode inserted = pn.AppendChild(lx.BindingElement);

                        lx.TextFlags |= OWC.D;
                        return lx;
                    }
                    else if (element == lx.Inlines.Count)
                    {
                        lx.HE();
                        if (listItem != null)
                        {
                            bool removed = lx.SJ(listItem);
                        }

                        if (header)
                        {
                            d.HB();
                        }

                        pn.AppendChild(lx.BindingElement);

                        lx.TextFlags |= OWC.D;
                        return lx;
                    }

                    if (element > 0)
                    {
                        element--;
                    }

                    splitPoint = element;
                    split = true;
                }

                paragraphHeight = doc.TN.N.Y;
                if (header)
                {
                    if (paragraphHeight + lx.BoundingBox.Height > reserved || split)
                    {
                        if (listItem != null)
                        {
                            lx.SJ(listItem);
                            listItem = null;
                        }

                        // Move the lx to new area
                        lx = lx.JI(ref doc, ref pn, reserved, splitPoint, d, false);
                        if (split && splitPoint == 0 && space != 0.0)
                        {
                            lx.LE(0.0, space);
                            doc.TN.N.Y += space;
                        }
                    }
                }
            }

            lx.HE();
            doc.TN.N.Y += lx.BoundingBox.Height;

            if (listItem != null)
            {
                lx.SJ(listItem);
            }

            if (previous != null && space != 0.0)
            {
                previous.CK(lx, space);
            }

            // Add to document
            pn.AppendChild(lx.BindingElement);
            return lx;
        }

        /// <summary>
        /// Makes a direct reading of properties found in paragraph property element 
        /// and creates a formatting instance from it.
        /// </summary>
        /// <param name="props">The paragraph property element.</param>
        /// <param name="d">The WordCore instance.</param>
        /// <returns>The direct formatting object that has been constructed.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(ParagraphPropertiesBaseStyle props, WordCore d)
        {
            DGD direct = new DGD(props);
            FlowDirection dir = d.Defaults.FlowDirection;

            if (null != props.TextDirection)
            {
                if (null != props.TextDirection.Val)
                {
                    if (props.TextDirection.Val.Value == TextDirectionValues.BottomToTopLeftToRight)
                    {
                        direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                    }
                }
            }

            if (null != props.BiDi)
            {
                if (null == props.BiDi.Val || props.BiDi.Val.Value)
                {
                    direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                }
            }

            if (null != props.ContextualSpacing)
            {
                if (null == props.ContextualSpacing.Val || !props.ContextualSpacing.Val.HasValue)
                {
                    direct.IsContextualSpacing = true;
                }
                else
                {
                    direct.IsContextualSpacing = props.ContextualSpacing.Val.Value;
                }
            }

            if (null != props.Indentation)
            {
                MWC.E(direct, props.Indentation, dir, false);
            }

            if (null != props.Justification)
            {
                LXC.DI(direct, props.Justification, dir);
            }
            else
            {
                switch (d.Defaults.Justification)
                {
                    case TextAlignment.Left:
                        direct.Setters.Add(BHD.F(LXC.RC, dir == FlowDirection.LeftToRight ? d.Defaults.Justification : TextAlignment.Right));
                        break;
                    case TextAlignment.Right:
                        direct.Setters.Add(BHD.F(LXC.RC, dir == FlowDirection.RightToLeft ? d.Defaults.Justification : TextAlignment.Left));
                        break;
                    default:
                        direct.Setters.Add(BHD.F(LXC.RC, d.Defaults.Justification));
                        break;
                }
            }

            if (null != props.NumberingProperties)
            {
                direct.JB(props.NumberingProperties, d);
            }

            if (null != props.PageBreakBefore)
            {
                if (null == props.PageBreakBefore.Val || props.PageBreakBefore.Val.Value)
                {
                    direct.Setters.Add(BHD.F(LXC.TC, true));
                }
            }

            if (null != props.ParagraphBorders)
            {
                direct.IB(props.ParagraphBorders, d);
            }

            if (null != props.Shading)
            {
                direct.GB<LXC>(props.Shading, d);
            }

            if (null != props.SpacingBetweenLines)
            {
                direct.EB(props.SpacingBetweenLines);
            }

            if (null != props.TextAlignment)
            {
                FJ(direct, props.TextAlignment);
            }

            if (null != props.Tabs)
            {
                direct.KB(props.Tabs);
            }

            if (null != props.FrameProperties)
            {
                direct.Setters.Add(BHD.F(ZC, new BJD(props.FrameProperties)));
            }

            return direct;
        }

        /// <summary>
        /// Makes a direct reading of properties found in paragraph property element 
        /// and creates a formatting instance from it.
        /// </summary>
        /// <param name="props">The paragraph property element.</param>
        /// <param name="d">The WordCore instance.</param>
        /// <returns>The direct formatting object that has been constructed.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static DGD AI(ParagraphProperties props, WordCore d)
        {
            DGD direct = new DGD(props);
            FlowDirection dir = d.Defaults.FlowDirection;

            foreach (OpenXmlElement child in props.Elements())
            {
                TextDirection textDirection = child as TextDirection;
                if (null != textDirection)
                {
                    if (null != textDirection.Val)
                    {
                        if (textDirection.Val.Value == TextDirectionValues.BottomToTopLeftToRight)
                        {
                            direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                        }
                    }

                    continue;
                }

                BiDi bidi = child as BiDi;
                if (null != bidi)
                {
                    if (null == bidi.Val || bidi.Val.Value)
                    {
                        direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                    }

                    continue;
                }

                ContextualSpacing contextSpacing = child as ContextualSpacing;
                if (null != contextSpacing)
                {
                    if (null == contextSpacing.Val || !contextSpacing.Val.HasValue)
                    {
                        direct.IsContextualSpacing = true;
                    }
                    else
                    {
                        direct.IsContextualSpacing = contextSpacing.Val.Value;
                    }

                    continue;
                }

                Indentation indentation = child as Indentation;
                if (null != indentation)
                {
                    MWC.E(direct, indentation, dir, true);
                    continue;
                }

                Justification justification = child as Justification;
                if (null != justification)
                {
                    LXC.DI(direct, justification, dir);
                    continue;
                }

                NumberingProperties numPr = child as NumberingProperties;
                if (null != numPr)
                {
                    direct.JB(numPr, d);
                    continue;
                }

                PageBreakBefore pageBreak = child as PageBreakBefore;
                if (null != pageBreak)
                {
                    if (null == pageBreak.Val || pageBreak.Val.Value)
                    {
                        direct.Setters.Add(BHD.F(LXC.TC, true));
                    }

                    continue;
                }

                ParagraphBorders paragraphBorders = child as ParagraphBorders;
                if (null != paragraphBorders)
                {
                    direct.IB(paragraphBorders, d);
                    continue;
                }

                ParagraphStyleId styleId = child as ParagraphStyleId;
                if (null != styleId)
                {
                    if (null != styleId.Val)
                    {
                        DGD style = d.BB(styleId.Val.Value);
                        if (style != null)
                        {
                            direct.Id = styleId.Val.Value;
                            direct.OpenXmlStyleType = style.OpenXmlStyleType;
                            direct.BasedOn = style;
                        }
                    }

                    continue;
                }

                SectionProperties secProps = child as SectionProperties;
                if (null != secProps)
                {
                    ZJ(direct, secProps);
                    continue;
                }

                Shading shading = child as Shading;
                if (null != shading)
                {
                    direct.GB<LXC>(shading, d);
                    continue;
                }

                SpacingBetweenLines spacingLines = child as SpacingBetweenLines;
                if (null != spacingLines)
                {
                    direct.EB(spacingLines);
                    continue;
                }

                DocumentFormat.OpenXml.Wordprocessing.TextAlignment textAlignment = child as DocumentFormat.OpenXml.Wordprocessing.TextAlignment;
                if (null != textAlignment)
                {
                    FJ(direct, textAlignment);
                    continue;
                }

                ParagraphMarkRunProperties runProps = child as ParagraphMarkRunProperties;
                if (null != runProps)
                {
                    foreach (OpenXmlElement runChild in runProps.Elements())
                    {
                        RunFonts fonts = runChild as RunFonts;
                        if (null != fonts)
                        {
                            DGD font = new DGD(props);
                            font.DB(fonts, d);
                            FontFamily family = null;
                            if (font.Y(DQC.J, ref family))
                            {
                                direct.Setters.Add(BHD.F(LXC.XC, family));
                            }
                        }
                        else
                        {
                            FontSize fontSize = runChild as FontSize;
                            if (null != fontSize)
                            {
                                if (null != fontSize.Val)
                                {
                                    if (fontSize.Val.HasValue)
                                    {
                                        double size = JDD.C(fontSize.Val.Value);
                                        if (size > 0)
                                        {
                                            direct.Setters.Add(BHD.F(LXC.YC, size, false, true));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    continue;
                }

                Tabs tabs = child as Tabs;
                if (null != tabs)
                {
                    direct.KB(tabs);
                    continue;
                }

                FrameProperties frameProps = child as FrameProperties;
                if (null != frameProps)
                {
                    direct.Setters.Add(BHD.F(ZC, new BJD(frameProps)));
                    continue;
                }
            }

            return direct;
        }

        /// <summary>
        /// Makes a direct reading of properties found in paragraph properties style
        /// and creates a formatting instance from it.
        /// </summary>
        /// <param name="props">The paragraph property style.</param>
        /// <param name="d">The WordCore instance.</param>
        /// <returns>The direct formatting object that has been constructed.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(StyleParagraphProperties props, WordCore d)
        {
            DGD direct = new DGD(props);
            FlowDirection dir = d.Defaults.FlowDirection;

            if (null != props.TextDirection)
            {
                if (null != props.TextDirection.Val)
                {
                    if (props.TextDirection.Val.Value == TextDirectionValues.BottomToTopLeftToRight)
                    {
                        direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                    }
                }
            }

            if (null != props.BiDi)
            {
                if (null == props.BiDi.Val || props.BiDi.Val.Value)
                {
                    direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                }
            }

            if (null != props.ContextualSpacing)
            {
                if (null == props.ContextualSpacing.Val || !props.ContextualSpacing.Val.HasValue)
                {
                    direct.IsContextualSpacing = true;
                }
                else
                {
                    direct.IsContextualSpacing = props.ContextualSpacing.Val.Value;
                }
            }

            if (null != props.Indentation)
            {
                MWC.E(direct, props.Indentation, dir, false);
            }

            if (null != props.Justification)
            {
                LXC.DI(direct, props.Justification, dir);
            }

            if (null != props.NumberingProperties)
            {
                direct.JB(props.NumberingProperties, d);
            }

            if (null != props.PageBreakBefore)
            {
                if (null == props.PageBreakBefore.Val || props.PageBreakBefore.Val.Value)
                {
                    direct.Setters.Add(BHD.F(LXC.TC, true));
                }
            }

            if (null != props.ParagraphBorders)
            {
                direct.IB(props.ParagraphBorders, d);
            }

            if (null != props.Shading)
            {
                direct.GB<LXC>(props.Shading, d);
            }

            if (null != props.SpacingBetweenLines)
            {
                direct.EB(props.SpacingBetweenLines);
            }

            if (null != props.TextAlignment)
            {
                FJ(direct, props.TextAlignment);
            }

            if (null != props.Tabs)
            {
                direct.KB(props.Tabs);
            }

            if (null != props.FrameProperties)
            {
                direct.Setters.Add(BHD.F(ZC, new BJD(props.FrameProperties)));
            }

            return direct;
        }

        /// <summary>
        /// Makes a direct reading of properties found in paragraph properties element
        /// and creates a formatting instance from it.
        /// </summary>
        /// <param name="props">The paragraph property element.</param>
        /// <param name="d">The WordCore instance.</param>
        /// <returns>The direct formatting object that has been constructed.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(PreviousParagraphProperties props, WordCore d)
        {
            DGD direct = new DGD(props);
            FlowDirection dir = d.Defaults.FlowDirection;

            if (null != props.TextDirection && null != props.TextDirection.Val)
            {
                if (props.TextDirection.Val.Value == TextDirectionValues.BottomToTopLeftToRight)
                {
                    direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                }
            }

            if (null != props.BiDi)
            {
                if (null == props.BiDi.Val || props.BiDi.Val.Value)
                {
                    direct.Setters.Add(BHD.F(LXC.QC, dir = FlowDirection.RightToLeft));
                }
            }

            if (null != props.ContextualSpacing)
            {
                if (null == props.ContextualSpacing.Val || !props.ContextualSpacing.Val.HasValue)
                {
                    direct.IsContextualSpacing = true;
                }
                else
                {
                    direct.IsContextualSpacing = props.ContextualSpacing.Val.Value;
                }
            }

            if (null != props.Indentation)
            {
                MWC.E(direct, props.Indentation, dir, false);
            }

            if (null != props.Justification)
            {
                LXC.DI(direct, props.Justification, dir);
            }

            if (null != props.NumberingProperties)
            {
                direct.JB(props.NumberingProperties, d);
            }

            if (null != props.PageBreakBefore)
            {
                if (null == props.PageBreakBefore.Val || props.PageBreakBefore.Val.Value)
                {
                    direct.Setters.Add(BHD.F(LXC.TC, true));
                }
            }

            if (null != props.ParagraphBorders)
            {
                direct.IB(props.ParagraphBorders, d);
            }

            if (null != props.ParagraphStyleId)
            {
                if (null != props.ParagraphStyleId.Val)
                {
                    DGD style = d.BB(props.ParagraphStyleId.Val.Value);
                    if (style != null)
                    {
                        direct.Id = props.ParagraphStyleId.Val.Value;
                        direct.OpenXmlStyleType = style.OpenXmlStyleType;
                        direct.BasedOn = style;
                    }
                }
            }

            if (null != props.Shading)
            {
                direct.GB<LXC>(props.Shading, d);
            }

            if (null != props.SpacingBetweenLines)
            {
                direct.EB(props.SpacingBetweenLines);
            }

            if (null != props.TextAlignment)
            {
                FJ(direct, props.TextAlignment);
            }

            if (null != props.Tabs)
            {
                direct.KB(props.Tabs);
            }

            if (null != props.FrameProperties)
            {
                direct.Setters.Add(BHD.F(ZC, new BJD(props.FrameProperties)));
            }

            return direct;
        }
        #endregion

        #region Operations

        /// <summary>
        /// Clones the visual element. No binding element is cloned; the binding element is shared.
        /// </summary>
        /// <param name="doc">The OXML document to associate the new element to.</param>
        /// <returns>The newly created cloned element.</returns>
        public override CQC GE(OIE doc)
        {
            LXC clone = new LXC(doc.CreateElement(string.Empty, "p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main") as JSD);

            this.JI(0, false, clone);

            clone.TextFlags = this.TextFlags;

            clone.BoundingBox.X = this.BoundingBox.X;
            clone.BoundingBox.Y = this.BoundingBox.Y;
            clone.BoundingBox.Width = this.BoundingBox.Width;
            clone.BoundingBox.Height = this.BoundingBox.Height;
            return clone;
        }

        /// <summary>
        /// Formatter post-processing method, fills in missing elements that need to wait
        /// until the entire paragraph has been formatted and positioned.
        /// </summary>
        public override void HE()
        {
            if (this.Style == null)
            {
                return;
            }

            Brush shadingBackground = null;
            if (this.Style.Y<Brush, LXC>(DQC.H, ref shadingBackground))
            {
                this.DK<FJD>(LXC.shadingIdPrefix);

                JSD first = this.BindingElement.FirstChild as JSD;
                FJD fR = FJD.GH(this.BindingElement.SP, first, this.CE, shadingBackground);

                if (first == null)
                {
                    this.BindingElement.AppendChild(fR.BindingElement);
                }

                fR.OF = LXC.shadingIdPrefix;
                this.OwnContent.Add(fR);
            }

            CachedColorsShading borderSettings = null;
            if (this.Style.Y<CachedColorsShading, LXC>(DQC.I, ref borderSettings))
            {
                JQC borders = Background.Create(this.BindingElement.SP, borderSettings, false);
                if (borders != null)
                {
                    // The border rectangle replaces the shading one under the same id, so it
                    // carries the shading fill.
                    this.DK<FJD>(LXC.shadingIdPrefix);

                    JSD first = this.BindingElement.FirstChild as JSD;
                    FJD fR = FJD.GH(this.BindingElement.SP, first, this.CE, shadingBackground);

                    if (first == null)
                    {
                        this.BindingElement.AppendChild(fR.BindingElement);
                    }

                    borders.EF(this, fR);
                    fR.OF = LXC.shadingIdPrefix;
                    this.OwnContent.Add(fR);
                }
            }

            BorderState borderStyle = null;
            if (this.Style.Y(LXC.VB, ref borderStyle))
            {
                this.WJ(borderStyle);
            }
        }

        /// <summary>
        /// Does adjustments to the position of this element.
        /// </summary>
        /// <param name="xoff">Horizontal offset of the translation.</param>
        /// <param name="yoff">Vertical offset of the translation.</param>
        public override void LE(double xoff, double yoff)
        {
            base.LE(xoff, yoff);

            foreach (FQC item in this.Inlines)
            {
                item.LE(xoff, yoff);
            }

            foreach (CQC item in this.OwnContent)
            {
                item.LE(xoff, yoff);
            }

            if (yoff < 0)
            {
                this.BoundingBox.Y = this.CE.Y;
            }
        }

        /// <summary>
        /// Performs the actual arrangement of elements.
        /// </summary>
        /// <param name="x">Horizontal offset.</param>
        /// <param name="y">Vertical offset.</param>
        /// <param name="width">The width to process.</param>
        /// <param name="height">The height to process.</param>
        /// <param name="avail">The total height available.</param>
        /// <param name="flow">The flowing direction to process.</param>
        /// <param name="d">The WordCore owning this element.</param>
        public override void ME(double x, double y, double width, double height, double avail, FlowDirection flow, WordCore d)
        {
            var offsetX = x - this.BoundingBox.X;
            var offsetY = y - this.BoundingBox.Y;
            this.BoundingBox.X = x;
            this.BoundingBox.Y = y;

            double xPos;
            foreach (FQC item in this.Inlines)
            {
                xPos = item.EE;
                if (xPos == -1)
                {
                    xPos = item.BoundingBox.X;
                }

                item.ME(xPos + offsetX, item.BoundingBox.Y + offsetY, 0, height, avail, flow, d);
            }

            foreach (CQC item in this.OwnContent)
            {
                item.IE();
                item.ME(item.BoundingBox.X + offsetX, item.BoundingBox.Y + offsetY, 0, height, avail, flow, d);
            }
        }

        /// <summary>
        /// Sets the bounding box of this element.
        /// </summary>
        /// <param name="bbox">The new boundary of the element; can be null.</param>
        public override void NE(RZC bbox)
        {
            CQC hdr;
            FJD header;

            foreach (CQC item in this.OwnContent)
            {
                hdr = item;

                header = hdr as FJD;
                if (header != null)
                {
                    if (header.OF == LXC.shadingIdPrefix)
                    {
                        if (bbox == null)
                        {
                            this.OwnContent.Remove(header);
                            header.BindingElement.ParentNode.RemoveChild(header.BindingElement);
                            break;
                        }

                        if (bbox.X != header.BoundingBox.X)
                        {
                            header.EE = header.BoundingBox.X = bbox.X;
                        }

                        if (bbox.Y != header.BoundingBox.Y)
                        {
                            header.FE = header.BoundingBox.Y = bbox.Y;
                        }

                        if (bbox.Width != header.BoundingBox.Width)
                        {
                            header.YH = header.BoundingBox.Width = bbox.Width;
                        }

                        if (bbox.Height != header.BoundingBox.Height)
                        {
                            header.DL = header.BoundingBox.Height = bbox.Height;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if this paragraph fits a given height.
        /// </summary>
        /// <param name="yoff">The height to check.</param>
        /// <param name="root">True if this element is allowed to split.</param>
        /// <returns>0 if the element split, 1 if it fits, -1 if it does not fit.</returns>
        public override int QE(double yoff, bool root)
        {
            if (this.Inlines.Count == 0)
            {
                // An empty paragraph is never split to multiple cells or pages; it is placed whole.
                if (this.NG(OWC.B) || this.OE > yoff)
                {
                    if (this.BoundingBox.Height > this.BindingElement.SP.TN.O.I)
                    {
                        return -1;
                    }

                    return !root ? -1 : 0;
                }

                return 1;
            }

            int lineCount = 0;
            double y;
            double prevY = double.NegativeInfinity;
            FQC item;

            for (int i = 0; i < this.Inlines.Count; i++)
            {
                item = this.Inlines[i];
                if (item.WE)
                {
                    continue;
                }
                else if (!item.IsFormatted)
                {
                    continue;
                }

                y = item.PG;
                if (y > prevY)
                {
                    lineCount++;
                    prevY = y;
                }

                y = item.OE;
                if (item.NG(OWC.B) || y > yoff)
                {
                    if (item.BoundingBox.Height > this.BindingElement.SP.TN.O.I)
                    {
                        // Line is too high.
                        return -1;
                    }

                    if (lineCount != 1)
                    {
                        return 0;
                    }

                    return !root ? -1 : 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// Splits this element at the given height into the given next element.
        /// </summary>
        /// <param name="next">The next element to compare against.</param>
        /// <param name="yoff">The height to check.</param>
        /// <param name="adjust">By how much we need to adjust re-layout.</param>
        /// <returns>True if the element was split, false otherwise.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public override bool RE(DQC next, double yoff, out double adjust)
        {
            adjust = 0.0;
            LXC paragraph = next as LXC;

            if (null == paragraph)
            {
                return false;
            }

            if (this.Inlines.Count != paragraph.Inlines.Count ||
              this.BoundingBox.X != paragraph.BoundingBox.X ||
              this.BoundingBox.Y != paragraph.BoundingBox.Y ||
              this.OJ != paragraph.OJ)
            {
                return false;
            }

            if (this.Inlines.Count == 0)
            {
                // An empty paragraph is never split to multiple cells or pages; it is placed whole.
                if (this.NG(OWC.B) || this.OE > yoff)
                {
                    if (this.BoundingBox.Height > paragraph.BindingElement.SP.TN.O.I)
                    {
                        this.TextFlags |= OWC.F;
                        return false;
                    }

                    this.TextFlags |= OWC.E;
                    return true;
                }

                return false;
            }

            int hidden = 0;
            double ty;
            FQC item;

            for (int element = 0; element < this.Inlines.Count; element++)
            {
                item = this.Inlines[element];
                if (item.WE)
                {
                    hidden++;
                    continue;
                }

                ty = item.OE;
                if (item.NG(OWC.B) || ty > yoff)
                {
                    if (item.BoundingBox.Height > paragraph.BindingElement.SP.TN.O.I)
                    {
                        if (ty > yoff)
                        {
                            this.BoundingBox.Height -= ty - yoff;

                            for (element = 0; element < this.Inlines.Count; element++)
                            {
                                item = this.Inlines[element];
                                if (item.WE)
                                {
                                    continue;
                                }

                                RZC ibox = item.CE;
                                if (ibox.Y >= yoff)
                                {
                                    this.TJ(element--);
                                }
                            }
                        }

                        this.TextFlags |= OWC.F;
                        return false;
                    }

                    double remaining = this.BoundingBox.Height;
                    ty -= item.BoundingBox.Height;

                    if (System.Math.Round(ty, 12) > System.Math.Round(this.BoundingBox.Y, 12))
                    {
                        this.BoundingBox.Height = ty - this.BoundingBox.Y;
                        remaining -= this.BoundingBox.Height;
                        adjust = -this.BoundingBox.Height;
                    }

                    while (paragraph.Inlines.Count != 0)
                    {
                        paragraph.TJ(0);
                    }

                    while (paragraph.OwnContent.Count != 0)
                    {
                        CQC own = paragraph.OwnContent[0];
                        own.BindingElement.ParentNode.RemoveChild(own.BindingElement);
                        paragraph.OwnContent.RemoveAt(0);
                    }

                    if (hidden != 0)
                    {
                        int ln = item.Line;
                        for (int prev = element - 1; prev >= 0; prev--)
                        {
                            item = this.Inlines[prev];
                            if (item.WE && item.Line == ln)
                            {
                                element = prev;
                            }
                        }
                    }

                    this.JI(element, true, paragraph);
                    this.HE();

                    this.Next = paragraph;
                    paragraph.Previous = this;
                    paragraph.BoundingBox.Height = remaining;
                    paragraph.HE();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the elements according to the given formatting restrictions.
        /// </summary>
        /// <param name="p">The formatting restrictions for creating fragments.</param>
        /// <returns>True if split was performed.</returns>
        public override bool SE(OWC p)
        {
            while (this.Inlines.Count > 0)
            {
                this.TJ(0);
            }

            return false;
        }

        /// <summary>
        /// Removes the elements according to the given formatting restrictions.
        /// </summary>
        /// <param name="yoff">The height to check.</param>
        /// <param name="adjust">By how much we need to adjust re-layout.</param>
        /// <returns>True if empty.</returns>
        public override bool SE(double yoff, out double adjust)
        {
            adjust = 0.0;
            double height = System.Math.Round(yoff, 12) - System.Math.Round(this.OE, 12);

            if (height >= -1)
            {
                return false;
            }

            double d;
            int numbering = 0;
            FQC item;
            RZC ibox;

            for (int element = 0; element < this.Inlines.Count; element++)
            {
                item = this.Inlines[element];
                if (item.WE)
                {
                    numbering++;
                    continue;
                }

                ibox = item.CE;

                if (ibox.Y >= yoff)
                {
                    this.TJ(element--);
                    continue;
                }

                d = ibox.Y + ibox.Height - yoff;
                if (d > adjust)
                {
                    adjust = d;
                }
            }

            return (this.Inlines.Count - numbering) == 0;
        }

        /// <summary>
        /// Adds visual instruction that are formatted.
        /// </summary>
        /// <param name="line">The visual line to add.</param>
        /// <param name="secondary">If true add secondary content else the primary.</param>
        public void KF(CQC line, bool secondary)
        {
            if (secondary)
            {
                this.OwnContent.Add(line);
                this.BindingElement.AppendChild(line.BindingElement);
            }
            else
            {
                this.OwnContent.Insert(0, line);
                this.BindingElement.PrependChild(line.BindingElement);
            }
        }

        /// <summary>
        /// Tries to find the visual instruction.
        /// </summary>
        /// <param name="id">The id of the instruction to find.</param>
        /// <returns>The found instruction or null if not found.</returns>
        public CQC LF(string id)
        {
            foreach (CQC c in this.OwnContent)
            {
                if (c.PF == id)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the given visual instruction.
        /// </summary>
        /// <param name="line">The instruction to remove.</param>
        /// <returns>True if removed, false otherwise.</returns>
        public bool MF(CQC line)
        {
            foreach (CQC c in this.OwnContent)
            {
                if (c == line)
                {
                    this.OwnContent.Remove(c);
                    this.BindingElement.RemoveChild(c.BindingElement);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called by the rendering pipeline when fetching a text run at the given position.
        /// </summary>
        /// <param name="index">The absolute text position at which TextRun is requested.</param>
        /// <returns>The requested object.</returns>
        public TextRun VE(int index)
        {
            int currentPos = 0;
            int pos;

            for (pos = 0; pos < this.Inlines.Count; pos++)
            {
                FQC item = this.Inlines[pos];

                if (currentPos == index)
                {
                    item.Position = index;
                    return item.VE();
                }
                else if (currentPos > index)
                {
                    item = this.Inlines[--pos];
                    MKD currentRun = item as MKD;
                    MKD newRun = currentRun.JI(item.UE - (currentPos - index));

                    item.BindingElement.ParentNode.InsertAfter(newRun.BindingElement, item.BindingElement);
                    this.Inlines.Insert(++pos, newRun);

                    newRun.Position = index;
                    return newRun.VE();
                }

                currentPos = currentPos + item.UE;
            }

            if (currentPos > index)
            {
                // Concatenate the text to this run.
                FQC item = this.Inlines[--pos];
                MKD currentRun = item as MKD;

                MKD newRun = currentRun.JI(item.UE - (currentPos - index));

                XmlNode node = item.BindingElement.ParentNode.InsertAfter(newRun.BindingElement, item.BindingElement);

                this.Inlines.Insert(++pos, newRun);

                newRun.Position = index;
                return newRun.VE();
            }

            return new TextEndOfParagraph(1);
        }

        /// <summary>
        /// Adds a laid out inline instruction at the end of the paragraph.
        /// </summary>
        /// <param name="e">The instruction to add.</param>
        public void QJ(FQC e)
        {
            if (e.BindingElement != null)
            {
                XmlNode x = this.BindingElement.AppendChild(e.BindingElement);
            }

            this.Inlines.Add(e);
        }

        /// <summary>
        /// Adds a laid out inline instruction at the beginning of the paragraph.
        /// </summary>
        /// <param name="e">The instruction to add.</param>
        public void RJ(FQC e)
        {
            if (e.BindingElement != null)
            {
                XmlNode x = this.BindingElement.PrependChild(e.BindingElement);
            }

            this.Inlines.Insert(0, e);
        }

        /// <summary>
        /// Remvoes the given inline instruction.
        /// </summary>
        /// <param name="e">The instruction to remove.</param>
        /// <returns>True if removed, false otherwise.</returns>
        public bool SJ(FQC e)
        {
            if (this.Inlines.Remove(e))
            {
                if (e.BindingElement != null)
                {
                    e.KE();

                    // When 2 insert consecutive tracked changes (one deletion and one insertion)
                    // they'll be put togheter in the same w:del/del, causing the binding element
                    // to partent to something different than our binding element.
                    if (e.BindingElement.ParentNode != this.BindingElement)
                    {
                        // We don't need the child only the the parent, deletion for now or others types in the future
                        this.BindingElement.RemoveChild(e.BindingElement.ParentNode);
                    }
                    else
                    {
                        XmlNode x = this.BindingElement.RemoveChild(e.BindingElement);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the inline instruction at the given pos.
        /// </summary>
        /// <param name="pos">The position at which to remove the instruction.</param>
        public void TJ(int pos)
        {
            FQC e = this.Inlines[pos];
            if (e.BindingElement != null)
            {
                e.KE();

                // When removing a formatted element of a paragraph after one or tracked changes (deletion or insertion)
                // that results in moving that element, when binding the element does not have this element as parent but
                // rather a w:ins container or a w:del container.
                if (e.BindingElement.ParentNode != this.BindingElement)
                {
                    // We don't need the child only the the parent, deletion for now or others types in the future
                    this.BindingElement.RemoveChild(e.BindingElement.ParentNode);
                }
                else
                {
                    this.BindingElement.RemoveChild(e.BindingElement);
                }
            }

            this.Inlines.RemoveAt(pos);
        }

        /// <summary>
        /// Updates the inline instruction at a given position.
        /// </summary>
        /// <param name="pos">The index at which to update.</param>
        /// <param name="e">The instruction to update to.</param>
        public void UJ(int pos, FQC e)
        {
            FQC old = this.Inlines[pos];
            if (old.BindingElement != null)
            {
                // When removing a formatted element of a paragraph after one or tracked changes (deletion or insertion)
                // that results in moving that element, when binding the element does not have this element as parent but
                // rather a w:ins container or a w:del container.
                if (old.BindingElement.ParentNode != this.BindingElement)
                {
                    this.BindingElement.ReplaceChild(e.BindingElement, old.BindingElement.ParentNode);
                }
                else
                {
                    this.BindingElement.ReplaceChild(e.BindingElement, old.BindingElement);
                }
            }

            this.Inlines[pos] = e;
        }

        /// <summary>
        /// Inserts a laid out paragraph element before the given position.
        /// </summary>
        /// <param name="pos">The index at which to insert.</param>
        /// <param name="e">The element to insert.</param>
        public void VJ(int pos, FQC e)
        {
            if (this.Inlines.Count == 0)
            {
                this.QJ(e);
                return;
            }

            if (e.BindingElement != null)
            {
                FQC old = this.Inlines[pos];

                if (old.BindingElement != null)
                {
                    // When removing a formatted element of a paragraph after one or tracked changes (deletion or insertion)
                    // that results in moving that element, when binding the element does not have this element as parent but
                    // rather a w:ins container or a w:del container.
                    if (old.BindingElement.ParentNode != this.BindingElement)
                    {
                        this.BindingElement.InsertBefore(e.BindingElement, old.BindingElement.ParentNode);
                    }
                    else
                    {
                        XmlNode x = this.BindingElement.InsertBefore(e.BindingElement, old.BindingElement);
                    }
                }
                else
                {
                    this.BindingElement.AppendChild(e.BindingElement);
                }
            }

            this.Inlines.Insert(pos, e);
        }

        /// <summary>
        /// Applies the given border formatting to this paragraph.
        /// </summary>
        /// <param name="wrt">The border settings of the paragraph.</param>
        public void WJ(BorderState wrt)
        {
            BorderState.K(wrt, this, this.CE, this.OwnContent);
        }

        /// <summary>
        /// Applies the given visual element as first line indentation feature
        /// to this paragraph.
        /// </summary>
        /// <param name="artificialSpace">The visual element to implement the feature with,
        /// typically the app's drop cap mechanism, with the elements X offset equal to the Y offset of this
        /// paragraph.</param>
        /// <param name="firstLineSpace">The space to add to the left indentation of this paragraph
        /// that will generate the first line indentation feature.</param>
        /// <param name="d">The WordCore instance. Required for relayout.</param>
        public void XJ(CQC artificialSpace, SRC firstLineSpace, WordCore d)
        {
            if (artificialSpace.BoundingBox.Width > firstLineSpace.Offset)
            {
                // An artificial space is positioned to left of the first line / word of this paragraph.
                // Now inset the text so we get a indentation impression.
                if (null != this.Style)
                {
                    FlowDirection flow = d.EB(this.Style);
                    bool leftToRight = flow == FlowDirection.LeftToRight;
                    double firstWordBegin = leftToRight ? artificialSpace.BoundingBox.X + artificialSpace.BoundingBox.Width : artificialSpace.BoundingBox.X;
                    if (leftToRight ? firstWordBegin > this.FirstLineMetrics.Start : firstWordBegin < this.FirstLineMetrics.Start)
                    {
                        double border = leftToRight ? this.BindingElement.SP.TN.O.F : this.BindingElement.SP.TN.O.F + this.BindingElement.SP.TN.O.H;
                        border = TZC.NK(firstWordBegin, border, flow);

                        MWC indent = null;
                        this.Style.Y(SC, ref indent);
                        if (indent == null)
                        {
                            indent = new MWC();
                            this.Style.Setters.Add(BHD.F(SC, indent));
                        }

                        double aw = System.Math.Abs(border - this.FirstLineMetrics.Start);
                        if (leftToRight)
                        {
                            if (indent.Left != null)
                            {
                                aw -= indent.Left.Value;
                            }
                        }
                        else
                        {
                            if (indent.Right != null)
                            {
                                aw -= indent.Right.Value;
                            }
                        }

                        if (indent.FirstLine == null)
                        {
                            indent.FirstLine = new BFD(0.0, true);
                        }

                        indent.FirstLine.Value += aw;

                        this.YJ(false); // By starting from scratch we avoid one pass.
                        d.Formatter.I(this);
                    }
                }
            }

            // All done.
            this.KF(artificialSpace, true);
        }

        /// <summary>
        /// Removes all formatted info of this paragraph.
        /// </summary>
        /// <param name="full">True to fully reset, false to keep layout information.</param>
        public void YJ(bool full)
        {
            if (full)
            {
                this.FirstLineMetrics = null;
                this.BoundingBox.X = this.BindingElement.SP.TN.N.X;
                this.BoundingBox.Y = this.BindingElement.SP.TN.N.Y;
            }

            if (this.Inlines.Count == 0)
            {
                return; // Not really required but saves on XML access.
            }

            this.BoundingBox.Height = 0.0;
            foreach (FQC item in this.Inlines)
            {
                item.IsFormatted = false;
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Convert the inline instructions into their equivalent representation.
        /// </summary>
        /// <param name="elements">The inline instructions to convert.</param>
        /// <param name="p">The paragraph to which add the converted instructions.</param>
        /// <param name="m">The direct formatting for the inline items.</param>
        /// <param name="d">The WordCore instance.</param>
        private static void RH(IEnumerable<OpenXmlElement> elements, LXC p, DGD m, WordCore d)
        {
            foreach (OpenXmlElement elem in elements)
            {
                if (elem is ParagraphProperties)
                {
                    continue;
                }

                Run run = elem as Run;
                if (run != null)
                {
                    MKD u = MKD.UG(run, p, m, d);

                    continue;
                }

                SimpleField field = elem as SimpleField;
                if (field != null)
                {
                    NWC.A(field, p, m, d);

                    continue;
                }

                Hyperlink hyperlink = elem as Hyperlink;
                if (hyperlink != null)
                {
                    ZPC.A(hyperlink, p, m, d);

                    continue;
                }

                SdtRun embeddedObject = elem as SdtRun;
                if (embeddedObject != null)
                {
                    GFD.A(embeddedObject, p, m, d);

                    continue;
                }

                AlternateContent alt = elem as AlternateContent;
                if (alt != null)
                {
                    OpenXmlCompositeElement child = CQC.ZF(alt);

                    if (child != null)
                    {
                        LXC.RH(child.Elements(), p, m, d);
                    }
                }
            }
        }

        /// <summary>
        /// Handles processing of justification settings.
        /// </summary>
        /// <param name="direct">The direct format to append setting to.</param>
        /// <param name="just">The justification element.</param>
        /// <param name="dir">The flowing direction setting.</param>
        private static void DI(DGD direct, Justification just, FlowDirection dir)
        {
            if (null == just.Val)
            {
                return;
            }

            switch (just.Val.Value)
            {
                case JustificationValues.Left:
                    direct.Setters.Add(BHD.F(LXC.RC, TextAlignment.Left));
                    break;
                case JustificationValues.Center:
                    direct.Setters.Add(BHD.F(LXC.RC, TextAlignment.Center));
                    break;
                case JustificationValues.Right:
                    direct.Setters.Add(BHD.F(LXC.RC, TextAlignment.Right));
                    break;
                case JustificationValues.Both:
                    direct.Setters.Add(BHD.F(LXC.RC, TextAlignment.Justify));
                    break;
                case JustificationValues.Start:
                    direct.Setters.Add(BHD.F(LXC.RC, dir == FlowDirection.RightToLeft ? TextAlignment.Right : TextAlignment.Left));
                    break;
                case JustificationValues.End:
                    direct.Setters.Add(BHD.F(LXC.RC, dir == FlowDirection.RightToLeft ? TextAlignment.Left : TextAlignment.Right));
                    break;
            }
        }

        /// <summary>
        /// Handles processing of text alignment settings.
        /// </summary>
        /// <param name="direct">The direct format to append setting to.</param>
        /// <param name="align">The text alignment element.</param>
        private static void FJ(DGD direct, DocumentFormat.OpenXml.Wordprocessing.TextAlignment align)
        {
            if (null == align.Val)
            {
                return;
            }

            direct.Setters.Add(BHD.F(LXC.HC, align.Val.Value));
        }

        /// <summary>
        /// Handles processing of text section properties we can actually map to paragraphs.
        /// </summary>
        /// <param name="direct">The direct format to append setting to.</param>
        /// <param name="props">The section properties to examine.</param>
        private static void ZJ(DGD direct, SectionProperties props)
        {
            foreach (var child in props.Elements())
            {
                var textDirection = child as TextDirection;
                if (textDirection != null)
                {
                    if (textDirection.Val == null)
                    {
                        continue;
                    }

                    switch (textDirection.Val.Value)
                    {
                        case TextDirectionValues.LefToRightTopToBottom:
                        case TextDirectionValues.TopToBottomRightToLeft:
                            direct.Setters.Add(BHD.F(LXC.QC, FlowDirection.LeftToRight));
                            continue;
                        case TextDirectionValues.BottomToTopLeftToRight:
                        case TextDirectionValues.LefttoRightTopToBottomRotated:
                            direct.Setters.Add(BHD.F(LXC.QC, FlowDirection.RightToLeft));
                            continue;
                        default:
                            continue;
                    }
                }

                var bidi = child as BiDi;
                if (bidi != null)
                {
                    if (bidi.Val == null || bidi.Val.Value)
                    {
                        direct.Setters.Add(BHD.F(LXC.QC, FlowDirection.RightToLeft));
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the given formatting holds properties that need to insert drawings.
        /// </summary>
        /// <param name="direct">The format to check.</param>
        /// <returns>True if drawings need to be rendered, false otherwise.</returns>
        private static bool AK(DGD direct)
        {
            Brush back = null;
            if (direct.Y<Brush, LXC>(DQC.H, ref back))
            {
                return true;
            }

            BorderState border = null;
            if (direct.Y(LXC.VB, ref border))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Links the inline items of this paragraph to each other.
        /// </summary>
        private void BK()
        {
            if (this.Inlines.Count == 0)
            {
                return;
            }

            FQC prev = null;

            foreach (FQC item in this.Inlines)
            {
                if (null != prev)
                {
                    prev.Next = item;
                    item.Previous = prev;
                }

                prev = item;
            }
        }

        /// <summary>
        /// This method moves all inlines of this paragraph from the specified index on to the given paragraph.
        /// </summary>
        /// <param name="index">The index of the first inline to move.</param>
        /// <param name="remove">True to remove the moved inlines from this paragraph.</param>
        /// <param name="c">The paragraph to create or update.</param>
        private void JI(int index, bool remove, LXC c)
        {
            bool restoreSubstitution;
            int inlinedLine = 0;

            if (index < this.Inlines.Count)
            {
                inlinedLine = this.Inlines[index].Line;
            }

            int elementStart;
            for (elementStart = index; elementStart < this.Inlines.Count; elementStart++)
            {
                restoreSubstitution = false;
                FQC item = this.Inlines[elementStart];

                if (item.BindingElement != null)
                {
                    if (item.BindingElement.ParentNode != this.BindingElement)
                    {
                        restoreSubstitution = true; // Could be a revision block, use mine instead!
                        this.BindingElementSubstitution = item.BindingElement.ParentNode as JSD;

                        JSD element = c.BindingElement.SP.ImportNode(this.BindingElement, false) as JSD;
                        c.BindingElement.AppendChild(element);
                        c.BindingElementSubstitution = element;
                    }
                }

                if (item.Previous != null)
                {
                    item.Previous.Next = null;
                }

                if (remove)
                {
                    this.TJ(elementStart--);
                }

                int diff = item.Line - inlinedLine;
                item = item.GE(c.BindingElement.SP) as FQC;
                item.Line = diff;
                c.QJ(item);

                if (item.BindingElement != null)
                {
                    item.JE(item.BindingElement.ParentNode, item.BindingElement);
                }

                if (restoreSubstitution)
                {
                    this.BindingElementSubstitution = c.BindingElementSubstitution = null;
                }
            }

            c.OF = this.OF;
            c.LastLineHeight = this.LastLineHeight;
            c.ActualWidth = this.ActualWidth;

            if (this.Style != null)
            {
                c.Style = this.Style.S();

                if (index != 0)
                {
                    // Clear out bottom border and spacing when we're split.
                    BorderState border = null;
                    if (this.Style.Y(VB, ref border))
                    {
                        border.Bottom = null;
                    }

                    if (c.Style.Y(VB, ref border))
                    {
                        border.Top = null;
                    }
                }
            }

            // Go through self contained content (shading etc.)
            for (int i = 0; i < this.OwnContent.Count; i++)
            {
                CQC hdr = this.OwnContent[i];
                bool add, del, ass;

                ass = add = del = false;

                if (hdr.OF == LXC.shadingIdPrefix)
                {
                    if (index == 0)
                    {
                        add = true;
                        ass = remove;
                    }
                }
                else if (hdr.OF == LXC.shadingIdPrefix || hdr is JQC)
                {
                    add = del = true;
                }

                if (add)
                {
                    c.KF(hdr.GE(c.BindingElement.SP), !del);
                    if (ass)
                    {
                        this.OwnContent.RemoveAt(i--);
                        this.BindingElement.RemoveChild(hdr.BindingElement);
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the content of this element collides with the page height, and splits as needed.
        /// </summary>
        /// <param name="doc">The document we're in.</param>
        /// <param name="out2">The document section.</param>
        /// <param name="limit">The vertical limit.</param>
        /// <param name="self">The element splitting us that we currently examine (-1 if none).</param>
        /// <param name="d">The WordCore instance.</param>
        /// <param name="floaterSplit">To kick in an extra rule if we are being called as a result of a floater split.</param>
        /// <returns>The new paragraph we split at.</returns>
        private LXC JI(ref OIE doc, ref JSD out2, double limit, int self, WordCore d, bool floaterSplit)
        {
            double hb;
            bool obstructedFloaters = false;

            for (int i = 0; i < this.Inlines.Count; i++)
            {
                FQC inline = this.Inlines[i];
                hb = inline.OE;

                if (self == i || hb > limit)
                {
                    if (inline.IsFloater && self != i)
                    {
                        if (inline.Wrapping != null && inline.Wrapping.C)
                        {
                            if (hb <= doc.TN.K)
                            {
                                obstructedFloaters = true;
                                continue;
                            }
                            else
                            {
                                inline.LE(0.0, doc.TN.K - hb - 0.5);
                                this.YJ(true);
                                d.Formatter.I(this);
                                return this.JI(ref doc, ref out2, limit, self, d, floaterSplit);
                            }
                        }
                    }

                    double origHeight = this.BoundingBox.Height;
                    double obs = doc.TN.O.G - this.BoundingBox.Y;
                    hb -= inline.BoundingBox.Height;

                    if (System.Math.Round(hb, 12) > System.Math.Round(this.BoundingBox.Y, 12))
                    {
                        this.BoundingBox.Height = hb - this.BoundingBox.Y;
                        origHeight -= this.BoundingBox.Height;
                        obs -= this.BoundingBox.Height;
                    }
                    else if (obs == 0 && i == 0 && self != i)
                    {
                        this.SE(limit);

                        if (++i == this.Inlines.Count)
                        {
                            return this;
                        }
                    }

                    JSD bindingParent = out2;

                    doc = d.HB();
                    out2 = doc.SN as JSD;
                    LXC c = new LXC(doc.CreateElement(string.Empty, "p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main") as JSD);
                    c.Previous = this;
                    this.Next = c;

                    this.JI(i, true, c);

                    if (this.Inlines.Count > 0)
                    {
                        this.HE();
                        XmlNode appended = bindingParent.AppendChild(this.BindingElement);
                    }

                    c.BoundingBox.X = this.BoundingBox.X;
                    c.BoundingBox.Y = this.BoundingBox.Y;
                    c.BoundingBox.Width = this.BoundingBox.Width;
                    c.BoundingBox.Height = origHeight;

                    c.LE(0.0, obs);

                    if (obstructedFloaters)
                    {
                        c.YJ(true);
                        d.Formatter.I(c);
                    }

                    if (doc.TN.N.Y + c.BoundingBox.Height > limit)
                    {
                        c.HE();
                        XmlNode newParent = out2.AppendChild(c.BindingElement);

                        if (this.PE)
                        {
                            if (floaterSplit)
                            {
                                return c.SE(limit);
                            }

                            // This can be the case if the paragraph is empty and the worst case happens to us (i.e. we are
                            // at minimum height, no further to footer, and split like any text otherwise would = infinite loop).
                            OTD layout = doc.TN.O;
                            if (c.BoundingBox.Y <= layout.G)
                            {
                                if (c.BoundingBox.Height > layout.I)
                                {
                                    return c.SE(limit);
                                }
                            }
                        }

                        return c.JI(ref doc, ref out2, limit, -1, d, true);
                    }

                    return c;
                }
            }

            return this;
        }

        /// <summary>
        /// Does cutting of the given element to fit the given limit.
        /// </summary>
        /// <param name="limit">The limit to chop by.</param>
        /// <returns>The reference to this element.</returns>
        private LXC SE(double limit)
        {
            double preserve = System.Math.Min(this.OE, this.BindingElement.SP.TN.K) - limit;
            if (preserve > 0)
            {
                double xend = this.BoundingBox.X + this.BoundingBox.Width;
                double width = this.BoundingBox.Width;
                double r;
                foreach (FQC item in this.Inlines)
                {
                    if (item.HasFixedSize)
                    {
                        r = item.BoundingBox.X + item.BoundingBox.Width;

                        if (r > xend)
                        {
                            width += r - xend;
                            xend = r;
                        }
                    }
                }

                RZC rect = new RZC(this.BoundingBox.X - 1, limit, width + 2, preserve);
                FJD f = FJD.GH(this.BindingElement.SP, null, rect, WordCore.W(this.BindingElement.SP));
                this.KF(f, true);
            }

            return this;
        }

        /// <summary>
        /// Updates compensated element to compensate for height changes.
        /// </summary>
        /// <param name="formerNPLine">The following paragraph.</param>
        /// <param name="diff">The height difference to add.</param>
        private void CK(LXC formerNPLine, double diff)
        {
            FJD orig = formerNPLine.EK<FJD>(LXC.shadingIdPrefix);
            if (null != orig)
            {
                FJD back = this.EK<FJD>(LXC.shadingIdPrefix);
                if (null != back)
                {
                    double oy = orig.FE;
                    double by = back.FE + back.DL;
                    if (by < oy)
                    {
                        back.DL += diff;
                    }
                }
            }

            if (null != this.Style)
            {
                BorderState borders = null;
                if (this.Style.Y(VB, ref borders))
                {
                    if (null != formerNPLine.Style)
                    {
                        BorderState previousBorders = null;
                        if (formerNPLine.Style.Y(VB, ref previousBorders))
                        {
                            RZC rect = null;
                            if (!PKD.P(borders.Left))
                            {
                                if (!PKD.P(previousBorders.Left))
                                {
                                    rect = this.CE;
                                    rect.Height += diff;
                                    BorderState.L(borders, IGBorderEdgeType.Left, this, rect, this.OwnContent);
                                }
                            }

                            if (!PKD.P(borders.Right))
                            {
                                if (!PKD.P(previousBorders.Right))
                                {
                                    if (null == rect)
                                    {
                                        rect = this.CE;
                                        rect.Height += diff;
                                    }

                                    BorderState.L(borders, IGBorderEdgeType.Right, this, rect, this.OwnContent);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes an element from the 'own' content list.
        /// </summary>
        /// <typeparam name="T">The type of element to remove.</typeparam>
        /// <param name="id">The unique ID of the element in the list to remove.</param>
        private void DK<T>(string id) where T : CQC
        {
            if (this.OwnContent.Count == 0)
            {
                return;
            }

            foreach (CQC c in this.OwnContent)
            {
                T hdr = c as T;
                if (hdr != null && hdr.OF == id)
                {
                    this.OwnContent.Remove(hdr);
                    hdr.BindingElement.ParentNode.RemoveChild(hdr.BindingElement);
                    break;
                }
            }
        }

        /// <summary>
        /// Tries to find an existing element of the given type in the 'own' content list.
        /// </summary>
        /// <typeparam name="T">The element type to search after.</typeparam>
        /// <param name="id">The unique ID of the element in the list to look for.</param>
        /// <returns>The found element, or null if not found.</returns>
        private T EK<T>(string id) where T : CQC
        {
            if (this.OwnContent.Count == 0)
            {
                return default(T);
            }

            foreach (CQC c in this.OwnContent)
            {
                T hdr = c as T;

                if (null != hdr)
                {
                    if (hdr.OF == id)
                    {
                        return hdr;
                    }
                }
            }

            return default(T);
        }
        #endregion
    }
}
