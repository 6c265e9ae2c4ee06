namespace A
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using ImageGear.Formats.Office.Wordprocessing;
    using Style = DocumentFormat.OpenXml.Wordprocessing.Style;

    /// <summary>
    /// The layout part of the Word core: the styles and numbering definitions the layout engine
    /// looks up (BB, GetNumberingStyle), the flow direction a style gives (EB), the pages (Z lays
    /// the body out, HB starts a new page, W gives a page's background), the list numbering
    /// (Numberer) and the render options (IB). Written after DocumentCore, another version's WordCore (Initialize,
    /// InitializeNumberingDefinitionsPart, GetStyle, GetNumberingInstanceRef,
    /// EvaluateFlowDirection, Layout, LoadDocumentContent, NewPage, NewEmptyPage,
    /// GetDocumentBackground), on this map's style DGD, whose builders are the AI methods of the
    /// table TableView, row LYC, cell KWC, paragraph LXC and run MKD, its numbering MYC and its page OIE,
    /// made as the PowerPoint core PowerPointCore makes a slide's page (CreateEmptySlide, GetBackgroundColor).
    /// Each new page takes its header PTC and footer EGD, which nothing else builds. Z starts and
    /// ends the text formatter (Formatter) as DocumentCore's Layout does; a page size below the
    /// formatter's measured minimum (DocumentCore's IGWordPaginationException) is not checked.
    /// </summary>
    internal partial class WordCore
    {
        private readonly Dictionary<string, DGD> styles = new Dictionary<string, DGD>();
        private readonly Dictionary<int, MYC> numberings = new Dictionary<int, MYC>();
        private readonly List<OIE> pages = new List<OIE>();
        private Size layoutSize;
        private ImGearWordRenderOptions renderOptions;
        private DocumentNumberer numberer;
        private DocumentFormatter formatter;

        /// <summary>
        /// Formats and measures the paragraphs of the layout.
        /// </summary>
        public DocumentFormatter Formatter
        {
            get
            {
                if (formatter == null)
                {
                    formatter = new DocumentFormatter(this);
                }

                return formatter;
            }
        }

        /// <summary>
        /// Numbers the list paragraphs of the layout.
        /// </summary>
        public DocumentNumberer Numberer
        {
            get
            {
                if (numberer == null)
                {
                    numberer = new DocumentNumberer();
                }

                return numberer;
            }
        }

        /// <summary>
        /// The background brush of a page: the fill of the first element under its root, white
        /// when there is none.
        /// </summary>
        public static Brush W(OIE page)
        {
            return new SolidColorBrush(PowerPointCore.GetBackgroundColor(page));
        }

        /// <summary>
        /// Lays the body out on pages of the given size (the document's own when it is empty),
        /// with the given render options; null when no document is loaded.
        /// </summary>
        public OIE[] Z(Size size, ImGearWordRenderOptions options)
        {
            if (WordDocument == null)
            {
                return null;
            }

            renderOptions = options;
            pages.Clear();
            Numberer.Clear();
            Formatter.BeginLayout();
            pages.Add(NewPage(size, true));

            LXC previous = null;
            foreach (OpenXmlElement element in WordDocument.MainDocumentPart.Document.Body.Elements())
            {
                // Content always goes onto the newest page; the layout appends pages through HB.
                OIE page = pages[pages.Count - 1];
                JSD root = page.SN as JSD;
                double width = page.TN.O.H;

                Paragraph paragraph = element as Paragraph;
                if (paragraph != null)
                {
                    previous = LXC.UG(paragraph, previous, root, width, null, this);
                    continue;
                }

                Table table = element as Table;
                if (table != null)
                {
                    TableView.UG(table, previous, width, root, null, this);
                    // A table breaks the chain: the element after it has no previous paragraph.
                    previous = null;
                    continue;
                }

                SdtBlock block = element as SdtBlock;
                if (block != null)
                {
                    MCD content = MCD.UG(block, previous, root, width, null, this);
                    previous = content != null ? content.BL : null;
                }
            }

            // The formatter is disposed after each layout, and BeginLayout is called again on the
            // next one.
            Formatter.Dispose();

            return pages.ToArray();
        }

        /// <summary>
        /// Starts a new page of the layout's size and makes it the page content goes on.
        /// </summary>
        public OIE HB()
        {
            OIE page = NewPage(layoutSize, false);
            pages.Add(page);
            return page;
        }

        /// <summary>
        /// Whether the layout was asked for the given render option.
        /// </summary>
        public bool IB(ImGearWordRenderOptions option)
        {
            return (renderOptions & option) == option;
        }

        /// <summary>
        /// A copy of the style of the given id, so changes made while laying out one paragraph do
        /// not reach the shared style; null for an unknown id.
        /// </summary>
        public DGD BB(string id)
        {
            DGD style;
            if (id == null || !styles.TryGetValue(id, out style))
            {
                return null;
            }

            return style.S();
        }

        /// <summary>
        /// The numbering of the given instance at the given level; null for an unknown instance.
        /// </summary>
        public MYC GetNumberingStyle(int id, int level)
        {
            MYC numbering;
            if (!numberings.TryGetValue(id, out numbering))
            {
                return null;
            }

            return numbering.ChangeLevelIndex(level);
        }

        /// <summary>
        /// The flow direction the style gives, or the documents' default.
        /// </summary>
        public FlowDirection EB(DGD style)
        {
            FlowDirection direction = Defaults.FlowDirection;
            if (style != null)
            {
                style.Y(LXC.QC, ref direction);
            }

            return direction;
        }

        partial void LoadStyles()
        {
            styles.Clear();
            numberings.Clear();
            Defaults.Q = null;
            Defaults.P = null;
            Defaults.TableStyleId = Defaults.ParagraphStyleId = Defaults.NumberingStyleId = Defaults.RunStyleId = null;
            if (WordDocument == null || WordDocument.MainDocumentPart == null)
            {
                return;
            }

            // Numbering comes first, as paragraph styles may name a numbering.
            LoadNumbering(WordDocument.MainDocumentPart.NumberingDefinitionsPart);

            StyleDefinitionsPart part = WordDocument.MainDocumentPart.StyleDefinitionsPart;
            if (part == null || part.Styles == null)
            {
                return;
            }

            // BasedOn links are resolved after all styles are read, because a style may name a
            // parent that appears later in the part.
            List<KeyValuePair<DGD, string>> basedOn = new List<KeyValuePair<DGD, string>>();
            foreach (OpenXmlElement element in part.Styles)
            {
                DocDefaults docDefaults = element as DocDefaults;
                if (docDefaults != null)
                {
                    ParagraphPropertiesDefault paragraphDefault = docDefaults.ParagraphPropertiesDefault;
                    if (paragraphDefault != null && paragraphDefault.ParagraphPropertiesBaseStyle != null)
                    {
                        Defaults.Q = LXC.AI(paragraphDefault.ParagraphPropertiesBaseStyle, this);
                    }

                    RunPropertiesDefault runDefault = docDefaults.RunPropertiesDefault;
                    if (runDefault != null && runDefault.RunPropertiesBaseStyle != null)
                    {
                        Defaults.P = MKD.AI(runDefault.RunPropertiesBaseStyle, this);
                    }

                    continue;
                }

                Style style = element as Style;
                if (style == null || style.StyleId == null || !style.StyleId.HasValue)
                {
                    continue;
                }

                // Only styles marked default set the default ids; if several of one type are
                // marked, the last one wins.
                if (style.Default != null && style.Default.Value && style.Type != null && style.Type.HasValue)
                {
                    switch (style.Type.Value)
                    {
                        case StyleValues.Table:
                            Defaults.TableStyleId = style.StyleId.Value;
                            break;
                        case StyleValues.Paragraph:
                            Defaults.ParagraphStyleId = style.StyleId.Value;
                            break;
                        case StyleValues.Numbering:
                            Defaults.NumberingStyleId = style.StyleId.Value;
                            break;
                        case StyleValues.Character:
                            Defaults.RunStyleId = style.StyleId.Value;
                            break;
                    }
                }

                // A style's property groups are merged in this order: table, row, cell,
                // paragraph, run.
                DGD result = null;
                if (style.StyleTableProperties != null)
                {
                    result = TableView.AI(style.StyleTableProperties, this);
                }

                if (style.TableStyleConditionalFormattingTableRowProperties != null)
                {
                    result = Join(result, LYC.AI(style.TableStyleConditionalFormattingTableRowProperties));
                }

                if (style.StyleTableCellProperties != null)
                {
                    result = Join(result, KWC.AI(style.StyleTableCellProperties, this));
                }

                if (style.StyleParagraphProperties != null)
                {
                    result = Join(result, LXC.AI(style.StyleParagraphProperties, this));
                }

                if (style.StyleRunProperties != null)
                {
                    result = Join(result, MKD.AI(style.StyleRunProperties, this));
                }

                // A style with no property groups still gets an entry, so it can be found by id
                // and be a parent.
                if (result == null)
                {
                    result = new DGD(style);
                }

                result.Id = style.StyleId.Value;
                if (style.Type != null && style.Type.HasValue)
                {
                    result.OpenXmlStyleType = style.Type.Value;
                }

                // A repeated id keeps the first style.
                if (!styles.ContainsKey(result.Id))
                {
                    styles.Add(result.Id, result);
                }

                if (style.BasedOn != null && style.BasedOn.Val != null && style.BasedOn.Val.HasValue)
                {
                    basedOn.Add(new KeyValuePair<DGD, string>(result, style.BasedOn.Val.Value));
                }
            }

            // Each style is linked to its own copy of the parent; unknown parents are ignored.
            foreach (KeyValuePair<DGD, string> link in basedOn)
            {
                DGD parent = BB(link.Value);
                if (parent != null)
                {
                    link.Key.BasedOn = parent;
                }
            }
        }

        /// <summary>
        /// A page with the section's margins: the first of a layout takes the size asked for (the
        /// document's own when it is empty, which then stays the document's page size), the others
        /// the first one's. The page is an svg root with a background rectangle of the document's
        /// background colour (the system window colour when it has none), as PowerPointCore makes a slide's
        /// page; its header and footer are laid out on it.
        /// </summary>
        private OIE NewPage(Size size, bool setDocPageSize)
        {
            NDE margins = null;
            if (sectionPageMargin != null)
            {
                margins = new NDE();
                margins.Left = MarginToPixels(sectionPageMargin.Left);
                margins.Top = sectionPageMargin.Top != null && sectionPageMargin.Top.HasValue ? System.Math.Max(0, sectionPageMargin.Top.Value / 20d * TSC.LeftRightRatio) : 0;
                margins.Right = MarginToPixels(sectionPageMargin.Right);
                margins.Bottom = sectionPageMargin.Bottom != null && sectionPageMargin.Bottom.HasValue ? System.Math.Max(0, sectionPageMargin.Bottom.Value / 20d * TSC.LeftRightRatio) : 0;
                margins.Gutter = MarginToPixels(sectionPageMargin.Gutter);
            }

            if (setDocPageSize)
            {
                if (size.IsEmpty || size.Width == 0 || size.Height == 0)
                {
                    documentProperties.PageSize = null;
                    size = U;
                }
                else
                {
                    documentProperties.PageSize = new CGD.AGD<double, double>(size.Width, size.Height);
                }

                layoutSize = size;
            }

            GIE settings = new HIE(size.Width, size.Height, null);
            settings.M = margins;
            OIE page = new OIE(settings);
            page.AppendChild(page.CreateXmlDeclaration(WLD.B(22586), null, WLD.B(22593)));
            UME root = page.CreateElement(string.Empty, WLD.B(22600), WLD.B(1738)) as UME;
            STD width = new STD(WLD.B(14107), root, PTD.PageWidth, WLD.B(22607));
            width.I = size.Width;
            XmlAttribute widthAttribute = page.CreateAttribute(width.N);
            widthAttribute.Value = width.K;
            root.Attributes.Append(widthAttribute);
            STD height = new STD(WLD.B(14118), root, PTD.PageHeight, WLD.B(22607));
            height.I = size.Height;
            XmlAttribute heightAttribute = page.CreateAttribute(height.N);
            heightAttribute.Value = height.K;
            root.Attributes.Append(heightAttribute);
            XmlAttribute viewBox = page.CreateAttribute(WLD.B(22614));
            viewBox.Value = string.Format(CultureInfo.InvariantCulture, WLD.B(7780), size.Width, size.Height);
            root.Attributes.Append(viewBox);

            // The background must be the root's first child, as W reads only that one.
            JSD background = page.CreateElement(string.Empty, WLD.B(14131), WLD.B(1738)) as JSD;
            XmlAttribute attribute = page.CreateAttribute(WLD.B(674));
            attribute.Value = WLD.B(22607);
            background.Attributes.Append(attribute);
            attribute = page.CreateAttribute(WLD.B(677));
            attribute.Value = WLD.B(22607);
            background.Attributes.Append(attribute);
            attribute = page.CreateAttribute(WLD.B(14107));
            attribute.Value = widthAttribute.Value;
            background.Attributes.Append(attribute);
            attribute = page.CreateAttribute(WLD.B(14118));
            attribute.Value = heightAttribute.Value;
            background.Attributes.Append(attribute);
            attribute = page.CreateAttribute(WLD.B(799));
            attribute.Value = TSC.StringFromColor(documentProperties.Background.HasValue ? documentProperties.Background.Value : SystemColors.WindowColor, false);
            background.Attributes.Append(attribute);
            attribute = page.CreateAttribute(WLD.B(710));
            attribute.Value = WLD.B(723);
            background.Attributes.Append(attribute);
            root.AppendChild(background);
            page.AppendChild(root);

            // The page number is set before the header and footer are laid out, so they and their
            // fields see the number of the page being built; the page is not yet in the list.
            CurrentPageNumber = pages.Count + 1;
            PTC.UG(page, this);
            EGD.UG(page, this);

            // The header and footer made their parts active; body content resolves relationships
            // against the main document part again.
            ActivePart = WordDocument.MainDocumentPart;
            return page;
        }

        private DGD Join(DGD first, DGD second)
        {
            return first == null ? second : (second == null ? first : DGD.Q(first, second, this));
        }

        /// <summary>
        /// Each numbering instance is registered under its id with the first abstract definition
        /// of its abstract id; instances whose abstract id matches none are left out.
        /// </summary>
        private void LoadNumbering(NumberingDefinitionsPart part)
        {
            if (part == null || part.Numbering == null)
            {
                return;
            }

            foreach (NumberingInstance instance in part.Numbering.Elements<NumberingInstance>())
            {
                if (instance.NumberID == null || !instance.NumberID.HasValue || instance.AbstractNumId == null ||
                    instance.AbstractNumId.Val == null || !instance.AbstractNumId.Val.HasValue)
                {
                    continue;
                }

                foreach (AbstractNum abstractNum in part.Numbering.Elements<AbstractNum>())
                {
                    if (abstractNum.AbstractNumberId != null && abstractNum.AbstractNumberId.Value == instance.AbstractNumId.Val.Value)
                    {
                        if (!numberings.ContainsKey(instance.NumberID.Value))
                        {
                            numberings.Add(instance.NumberID.Value, new MYC(instance, abstractNum));
                        }

                        break;
                    }
                }
            }
        }
    }
}
