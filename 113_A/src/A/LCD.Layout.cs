namespace A
{
    using System.Collections.Generic;
    using System.Windows;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using ImageGear.Formats.Office.Wordprocessing;
    using Style = DocumentFormat.OpenXml.Wordprocessing.Style;

    /// <summary>
    /// The layout part of the Word core: the styles and numbering definitions the layout engine
    /// looks up (BB, GetNumberingStyle) and the flow direction a style gives (EB). Written after
    /// DocumentCore, another version's LCD (Initialize, InitializeNumberingDefinitionsPart,
    /// GetStyle, GetNumberingInstanceRef, EvaluateFlowDirection), on this map's style DGD, whose
    /// builders are the AI methods of the table ZUC, row LYC, cell KWC, paragraph LXC and run MKD,
    /// and its numbering MYC.
    /// </summary>
    internal partial class LCD
    {
        private readonly Dictionary<string, DGD> styles = new Dictionary<string, DGD>();
        private readonly Dictionary<int, MYC> numberings = new Dictionary<int, MYC>();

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
                    result = ZUC.AI(style.StyleTableProperties, this);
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
