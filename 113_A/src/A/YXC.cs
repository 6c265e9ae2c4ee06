#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace A
{
    /// <summary>
    /// The text style of a PowerPoint paragraph or run: the setters of the WPF properties of the text
    /// objects (BWC, XHD, DWC) that it sets, merged from the master, layout and local properties
    /// (the twin of LPC, which serves the spreadsheet text).
    /// </summary>
    internal class YXC : System.ICloneable
    {
        private YXC suppressedStyle;
        private SetterBaseCollection toggledOffSetters;
        private SetterBaseCollection toggledOffComplexScriptSetters;
        private YXC parent;
        private DocumentFormat.OpenXml.OpenXmlCompositeElement openXmlStyle;
        private DocumentFormat.OpenXml.Wordprocessing.StyleValues openXmlStyleType;
        private YXC basedOn;
        private bool isContextualSpacing;
        private string id;
        private SetterBaseCollection setters;
        private SetterBaseCollection complexScriptSetters;

        public YXC()
        {
            OpenXmlStyleType = DocumentFormat.OpenXml.Wordprocessing.StyleValues.Character;
            BasedOn = null;
            IsContextualSpacing = false;
            Id = null;
            Setters = new SetterBaseCollection();
            ComplexScriptSetters = new SetterBaseCollection();
            toggledOffSetters = new SetterBaseCollection();
            toggledOffComplexScriptSetters = new SetterBaseCollection();
        }

        /// <summary>
        /// The tab stops of the paragraph, null when it sets none.
        /// </summary>
        public System.Collections.Generic.List<FWC.EWC> ParagraphTabs { get; set; }

        /// <summary>
        /// The character formatting that the text itself takes rather than a setter: C hides the
        /// run, D sets it in capitals.
        /// </summary>
        public TextFormatting DirectFormatting { get; private set; } = new TextFormatting();

        public YXC(DocumentFormat.OpenXml.OpenXmlCompositeElement style) : this()
        {
            OpenXmlStyle = style;
        }

        public YXC Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public DocumentFormat.OpenXml.OpenXmlCompositeElement OpenXmlStyle
        {
            get { return openXmlStyle; }
            set { openXmlStyle = value; }
        }

        public DocumentFormat.OpenXml.Wordprocessing.StyleValues OpenXmlStyleType
        {
            get { return openXmlStyleType; }
            set { openXmlStyleType = value; }
        }

        public YXC BasedOn
        {
            get { return basedOn; }
            set { basedOn = value; }
        }

        public bool IsContextualSpacing
        {
            get { return isContextualSpacing; }
            set { isContextualSpacing = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public SetterBaseCollection Setters
        {
            get { return setters; }
            private set { setters = value; }
        }

        public SetterBaseCollection ComplexScriptSetters
        {
            get { return complexScriptSetters; }
            private set { complexScriptSetters = value; }
        }

        #region Merging

        public static YXC R(YXC first, YXC second, PowerPointCore context)
        {
            if (first == null)
                return second;
            if (second == null)
                return first;
            YXC baseStyle = first.BasedOn;
            if (baseStyle != null)
            {
                // An anonymous style takes the identity of its base, so the flattened result still
                // reports a style Id and type.
                if (first.Id == null)
                {
                    first.Id = baseStyle.Id;
                    first.OpenXmlStyleType = baseStyle.OpenXmlStyleType;
                }
                // BasedOn is cleared before recursing, so flattening the same object again does
                // not reapply its base. It also stops the recursion from walking the same link
                // forever.
                first.BasedOn = null;
                first = R(baseStyle, first, context);
            }
            baseStyle = second.BasedOn;
            if (baseStyle != null)
            {
                if (second.Id == null)
                {
                    second.Id = baseStyle.Id;
                    second.OpenXmlStyleType = baseStyle.OpenXmlStyleType;
                }
                second.BasedOn = null;
                second = R(baseStyle, second, context);
            }
            // The result keeps second's style type as well as its OpenXML element. The simple
            // overload leaves the type at its Character default.
            YXC result = new YXC(second.OpenXmlStyle);
            result.OpenXmlStyleType = second.OpenXmlStyleType;
            result.Id = second.Id ?? first.Id;
            result.IsContextualSpacing = first.IsContextualSpacing ? first.IsContextualSpacing : second.IsContextualSpacing;
            bool found;
            foreach (FormattingSetter firstSetter in first.Setters)
            {
                found = false;
                foreach (FormattingSetter secondSetter in second.Setters)
                {
                    if (firstSetter.Property.Name == secondSetter.Property.Name)
                        if (firstSetter.TargetType == secondSetter.TargetType)
                        {
                            // When both sides set this property, neither value reaches the result.
                            // Because found is still set, the copy from first is skipped as well,
                            // and the loop over second below also skips it. A value set on only
                            // one side still passes through.
                            if (firstSetter.Property.Name != BWC.L.Name)
                            {
                                // Indents are combined field by field through JUC.D instead of
                                // being overwritten as a whole.
                                if (firstSetter.Property.Name == XHD.BC.Name)
                                    result.Setters.Add(JUC.D(firstSetter, secondSetter));
                                else if (secondSetter.IsToggleProperty && !secondSetter.IsDirectFormatting && secondSetter.IsOff == firstSetter.IsOff)
                                    result.toggledOffSetters.Add(secondSetter.Copy());
                                else
                                    result.Setters.Add(secondSetter.Copy());
                            }
                            found = true;
                            break;
                        }
                }
                if (!found)
                    result.Setters.Add(firstSetter.Copy());
            }
            // This second pass adds setters that exist only in second. Matched pairs were already
            // handled above, so nothing is added twice.
            foreach (FormattingSetter secondSetter in second.Setters)
            {
                found = false;
                foreach (FormattingSetter firstSetter in first.Setters)
                {
                    if (secondSetter.Property.Name == firstSetter.Property.Name)
                        if (secondSetter.TargetType == firstSetter.TargetType)
                        {
                            found = true;
                            break;
                        }
                }
                if (!found)
                    result.Setters.Add(secondSetter.Copy());
            }
            // Complex-script setters match on property name alone, without target type, and apply
            // the same toggle cancel rule as the main setters.
            if (first.ComplexScriptSetters.Count != 0 || second.ComplexScriptSetters.Count != 0)
            {
                foreach (FormattingSetter firstSetter in first.ComplexScriptSetters)
                {
                    found = false;
                    foreach (FormattingSetter secondSetter in second.ComplexScriptSetters)
                    {
                        if (firstSetter.Property.Name == secondSetter.Property.Name)
                        {
                            if (secondSetter.IsToggleProperty && !secondSetter.IsDirectFormatting && secondSetter.IsOff == firstSetter.IsOff)
                                result.toggledOffComplexScriptSetters.Add(secondSetter.Copy());
                            else
                                result.ComplexScriptSetters.Add(secondSetter.Copy());
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        result.ComplexScriptSetters.Add(firstSetter.Copy());
                }
                foreach (FormattingSetter secondSetter in second.ComplexScriptSetters)
                {
                    found = false;
                    foreach (FormattingSetter firstSetter in first.ComplexScriptSetters)
                    {
                        if (secondSetter.Property.Name == firstSetter.Property.Name)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        result.ComplexScriptSetters.Add(secondSetter.Copy());
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Deep enough copy: each setter is duplicated via H(), so editing the clone's setters
        /// leaves this style alone. BasedOn, Parent and suppressedStyle are shared references and
        /// are not copied.
        /// </summary>
        public YXC S()
        {
            YXC clone = new YXC(OpenXmlStyle);
            clone.BasedOn = BasedOn;
            clone.OpenXmlStyleType = OpenXmlStyleType;
            clone.Parent = Parent;
            clone.IsContextualSpacing = IsContextualSpacing;
            clone.Id = Id;
            clone.ParagraphTabs = ParagraphTabs;
            clone.DirectFormatting.C = DirectFormatting.C;
            clone.DirectFormatting.D = DirectFormatting.D;
            clone.suppressedStyle = suppressedStyle;
            foreach (FormattingSetter setter in Setters)
                clone.Setters.Add(setter.Copy());
            if (ComplexScriptSetters.Count != 0)
                foreach (FormattingSetter setter in ComplexScriptSetters)
                    clone.ComplexScriptSetters.Add(setter.Copy());
            if (toggledOffSetters.Count != 0)
                foreach (FormattingSetter setter in toggledOffSetters)
                    clone.toggledOffSetters.Add(setter.Copy());
            if (toggledOffComplexScriptSetters.Count != 0)
                foreach (FormattingSetter setter in toggledOffComplexScriptSetters)
                    clone.toggledOffComplexScriptSetters.Add(setter.Copy());
            return clone;
        }

        object System.ICloneable.Clone()
        {
            return S();
        }

        /// marked IsOff is removed here and suppressed in parentStyle and its Parents. Every
        /// toggled-off setter collected during merging is also suppressed. The index-- keeps the
        /// loop correct after RemoveAt shifts later items down.
        /// </summary>
        public void T(UWC paragraph, NLD bodyProperties, bool ignoreSpacingBefore, bool ignoreIndent)
        {
            TextAlignment alignment;
            // When the body anchors text at the centre, that overrides the paragraph's own
            // alignment.
            if (bodyProperties != null && bodyProperties.AnchorCenter)
                alignment = TextAlignment.Center;
            else
                switch (paragraph.Alignment)
                {
                    case DocumentFormat.OpenXml.Drawing.TextAlignmentTypeValues.Center:
                        alignment = TextAlignment.Center;
                        break;
                    case DocumentFormat.OpenXml.Drawing.TextAlignmentTypeValues.Right:
                        alignment = TextAlignment.Right;
                        break;
                    case DocumentFormat.OpenXml.Drawing.TextAlignmentTypeValues.Justified:
                    case DocumentFormat.OpenXml.Drawing.TextAlignmentTypeValues.JustifiedLow:
                        alignment = TextAlignment.Justify;
                        break;
                    default:
                        alignment = TextAlignment.Left;
                        break;
                }
            Setters.Add(FormattingSetter.Create(XHD.AC, alignment));
            FlowDirection direction = paragraph.Direction == FlowDirection.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            Setters.Add(FormattingSetter.Create(XHD.YB, direction));
            if (!ignoreIndent)
            {
                JUC indent = new JUC();
                indent.Left = new QAD(TSC.EmuToDIPs(paragraph.MarginLeft), true);
                indent.Right = new QAD(TSC.EmuToDIPs(paragraph.MarginRight), true);
                // A paragraph with a bullet style (HasBullet set) gets no first-line indent unless the
                // indent is positive, so negative hanging indents are dropped for bulleted text.
                if (!paragraph.BulletStyle.HasBullet || paragraph.Indent > 0)
                    indent.FirstLine = new QAD(TSC.EmuToDIPs(paragraph.Indent), true);
                Setters.Add(FormattingSetter.Create(XHD.BC, indent));
            }
            // Line-space reduction is in percentage points. A percent spacing of 150 with a
            // reduction of 20 gives a TC value of (150 - 20) / 100 = 1.3.
            double lineSpaceReduction = bodyProperties != null ? bodyProperties.LineSpaceReduction : 0;
            double fullPercent = 100;
            if (paragraph.LineSpacingPoints.HasValue)
            {
                Setters.Add(FormattingSetter.Create(XHD.GC, DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Exact));
                Setters.Add(FormattingSetter.Create(XHD.FC, paragraph.LineSpacingPoints.Value));
            }
            else if (paragraph.LineSpacingPercent.HasValue)
            {
                Setters.Add(FormattingSetter.Create(XHD.GC, DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto));
                Setters.Add(FormattingSetter.Create(XHD.FC, (paragraph.LineSpacingPercent.Value - lineSpaceReduction) / 100));
            }
            else
            {
                Setters.Add(FormattingSetter.Create(XHD.GC, DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto));
                // With no explicit spacing, the base is 100%, reduced by the body's reduction
                // taken as a percent of 100. For example, a reduction of 10 gives (100 - 10) / 100
                // = 0.9.
                Setters.Add(FormattingSetter.Create(XHD.FC, (fullPercent - (lineSpaceReduction * fullPercent) / 100) / 100));
            }
            JZC spacing = new JZC();
            // Only strictly positive values produce before or after spacing. Points take priority
            // over percent, and a zero or missing value leaves that side at the JZC default.
            if (!ignoreSpacingBefore)
            {
                if (paragraph.SpacingBeforePoints.HasValue && paragraph.SpacingBeforePoints.Value > 0)
                {
                    spacing.Top.SpacingType = ZGD.B;
                    // Points are scaled by TSC.LeftRightRatio, the same factor used for font sizes. Percent
                    // values are stored as fractions, so 50 becomes 0.5.
                    spacing.Top.Value = TSC.LeftRightRatio * paragraph.SpacingBeforePoints.Value;
                }
                else if (paragraph.SpacingBeforePercent.HasValue && paragraph.SpacingBeforePercent.Value > 0)
                {
                    spacing.Top.SpacingType = ZGD.D;
                    spacing.Top.Value = paragraph.SpacingBeforePercent.Value / 100;
                }
            }
            if (paragraph.SpacingAfterPoints.HasValue && paragraph.SpacingAfterPoints.Value > 0)
            {
                spacing.Bottom.SpacingType = ZGD.B;
                spacing.Bottom.Value = TSC.LeftRightRatio * paragraph.SpacingAfterPoints.Value;
            }
            else if (paragraph.SpacingAfterPercent.HasValue && paragraph.SpacingAfterPercent.Value > 0)
            {
                spacing.Bottom.SpacingType = ZGD.D;
                spacing.Bottom.Value = paragraph.SpacingAfterPercent.Value / 100;
            }
            Setters.Add(FormattingSetter.Create(XHD.DC, spacing));
        }

        public void T(EED run, NLD bodyProperties)
        {
            // All capitals change the text itself, so they are kept apart from the setters.
            if (run.Cap == DocumentFormat.OpenXml.Drawing.TextCapsValues.All)
                DirectFormatting.D = true;

            double fontSize = run.FontSize;
            // FontScale is a percent that is applied only when positive. For example, an 18 pt run
            // at a scale of 50 becomes 9 pt before scaling by TSC.LeftRightRatio.
            if (bodyProperties != null && bodyProperties.FontScale > 0)
                fontSize *= bodyProperties.FontScale / 100;
            Setters.Add(FormattingSetter.Create(BWC.M, fontSize * TSC.LeftRightRatio));
            if (run.Kerning != 0)
                Setters.Add(FormattingSetter.Create(YAD.A, run.Kerning));
            Setters.Add(FormattingSetter.Create(BWC.Q, run.X()));
            DocumentFormat.OpenXml.Drawing.TextFontType font = run.Z();
            // The casts to object force reference null checks and avoid any overloaded equality on
            // these types.
            if ((object)font != null)
                if ((object)font.Typeface != null)
                {
                    string typeface = font.Typeface.Value;
                    if (!string.IsNullOrEmpty(typeface))
                        Setters.Add(FormattingSetter.Create(BWC.L, new System.Windows.Media.FontFamilyConverter().ConvertFromString(typeface)));
                }
            if (run.IsBold)
                Setters.Add(FormattingSetter.Create(true, BWC.P, FontWeights.Bold, false, true));
            if (run.IsItalic)
                Setters.Add(FormattingSetter.Create(true, BWC.O, FontStyles.Italic, false, true));
            if (run.Strike != DocumentFormat.OpenXml.Drawing.TextStrikeValues.NoStrike)
                Setters.Add(FormattingSetter.Create(true, DWC.U, TextDecorations.Strikethrough.Clone(), false, true));
            System.Windows.Media.Brush underlineBrush = run.Y();
            // An underline is added only when the run supplies an underline brush. The underline
            // kind then picks the pen width: 1 for heavy variants, 0.5 otherwise. It also picks
            // the dash pattern.
            if ((object)underlineBrush != null)
            {
                TextDecorationCollection decorations = new TextDecorationCollection(TextDecorations.Underline);
                if (decorations.Count > 0)
                {
                    // The shared TextDecorations.Underline entry is cloned before its Pen is
                    // changed, because the shared instance must not be changed.
                    TextDecoration underline = decorations[0].Clone();
                    switch (run.Underline)
                    {
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.Heavy:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, 1);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.Dotted:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, .5);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 2, 4 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.HeavyDotted:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, 1);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 1, 3 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.Dash:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, .5);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 12, 8 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.DashHeavy:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, 1);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 6, 4 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.DashLong:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, .5);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 24, 14 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.DashLongHeavy:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, 1);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 20, 10 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.DotDash:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, .5);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 2, 5, 12, 5 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.DotDashHeavy:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, 1);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 1, 4, 6, 4 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.DotDotDash:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, .5);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 2, 5, 2, 5, 12, 5 }, 0);
                            break;
                        case DocumentFormat.OpenXml.Drawing.TextUnderlineValues.DotDotDashHeavy:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, 1);
                            underline.Pen.DashStyle = new System.Windows.Media.DashStyle(new double[] { 1, 4, 1, 4, 6, 4 }, 0);
                            break;
                        default:
                            underline.Pen = new System.Windows.Media.Pen(underlineBrush, .5);
                            break;
                    }
                    decorations.Remove(decorations[0]);
                    decorations.Add(underline);
                    Setters.Add(FormattingSetter.Create(DWC.U, decorations));
                }
            }
            BaselineAlignment baseline = BaselineAlignment.Baseline;
            if (run.Baseline < 0)
                baseline = BaselineAlignment.Subscript;
            else if (run.Baseline > 0)
                baseline = BaselineAlignment.Superscript;
            Setters.Add(FormattingSetter.Create(DWC.T, baseline));
        }

        /// <summary>
        /// Moves switched-off settings out of this style and into the parent chain. Each setter
        /// marked IsOff is removed here and suppressed in parentStyle and its Parents. Every
        /// toggled-off setter collected during merging is also suppressed. The index-- keeps the
        /// loop correct after RemoveAt shifts later items down.
        /// </summary>

        public void U(YXC parentStyle)
        {
            for (int index = 0; index < Setters.Count; index++)
            {
                FormattingSetter setter = Setters[index] as FormattingSetter;
                if (setter.IsOff)
                {
                    if (parentStyle != null)
                        parentStyle.SuppressSetter(setter, false);
                    Setters.RemoveAt(index--);
                }
            }
            if (ComplexScriptSetters.Count != 0)
                for (int index = 0; index < ComplexScriptSetters.Count; index++)
                {
                    FormattingSetter setter = ComplexScriptSetters[index] as FormattingSetter;
                    if (setter.IsOff)
                    {
                        if (parentStyle != null)
                            parentStyle.SuppressSetter(setter, true);
                        ComplexScriptSetters.RemoveAt(index--);
                    }
                }
            // Without a parent, the toggled-off lists are kept, so they can still be applied once
            // a parent is known.
            if (parentStyle != null)
            {
                if (toggledOffSetters.Count != 0)
                {
                    foreach (FormattingSetter setter in toggledOffSetters)
                        parentStyle.SuppressSetter(setter, false);
                    toggledOffSetters.Clear();
                }
                if (toggledOffComplexScriptSetters.Count != 0)
                {
                    foreach (FormattingSetter setter in toggledOffComplexScriptSetters)
                        parentStyle.SuppressSetter(setter, true);
                    toggledOffComplexScriptSetters.Clear();
                }
            }
        }


        #region Style Accessors

        /// <summary>
        /// Gives the effective style for this node. Setters suppressed by a child's toggle-off are
        /// merged back underneath this style's own setters. The merge may change suppressedStyle
        /// and this object, because it clears their BasedOn.
        /// </summary>
        public YXC V(PowerPointCore context)
        {
            if (suppressedStyle != null)
                return R(suppressedStyle, this, context);
            return this;
        }

        /// <summary>
        /// Removes the first setter matching the given property name and target type from this
        /// style and from every Parent. Only one match per level is removed. The break also avoids
        /// changing the collection while the foreach is still running.
        /// </summary>
        public void W(FormattingSetter setter, bool complexScript)
        {
            if (setter == null)
                return;
            SetterBaseCollection collection = complexScript ? ComplexScriptSetters : Setters;
            if (collection.Count > 0)
                foreach (FormattingSetter existing in collection)
                    if (setter.Property.Name == existing.Property.Name)
                        if (setter.TargetType == existing.TargetType)
                        {
                            collection.Remove(existing);
                            break;
                        }
            if (Parent != null)
                Parent.W(setter, complexScript);
        }

        /// <summary>
        /// Copies the setter for property from the first inline whose style has one. With firstOnly, only the first styled inline is looked at. Returns false when
        /// nothing is found; inlines with no style are skipped even under firstOnly.
        /// </summary>
        public bool X(XHD paragraph, DependencyProperty property, bool firstOnly)
        {
            YXC style = null;
            FormattingSetter setter = null;
            foreach (BWC inline in paragraph.Inlines)
            {
                style = inline.Style;
                if (style != null)
                {
                    setter = style.Y(property);
                    if (setter != null)
                    {
                        Setters.Add(setter.Copy());
                        return true;
                    }
                    if (firstOnly)
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on the property's owner type as the target. Setters stored with a different
        /// TargetType for the same property are not found here; use the generic overload for those.
        /// </summary>
        public FormattingSetter Y(DependencyProperty property)
        {
            foreach (FormattingSetter setter in Setters)
                if (setter.Property.Name == property.Name)
                    if (setter.TargetType == property.OwnerType)
                        return setter;
            return null;
        }

        public FormattingSetter Y<TElement>(DependencyProperty property) where TElement : KRC
        {
            System.Type targetType = typeof(TElement);
            foreach (FormattingSetter setter in Setters)
                if (setter.Property.Name == property.Name)
                    if (setter.TargetType == targetType)
                        return setter;
            return null;
        }

        /// <summary>
        /// ref value is left untouched when no setter exists, so the caller's default survives. A
        /// stored value of an incompatible type throws InvalidCastException.
        /// </summary>
        public bool Z<TValue>(DependencyProperty property, ref TValue value)
        {
            FormattingSetter setter = Y(property);
            if (setter == null)
                return false;
            value = (TValue)setter.Value;
            return true;
        }

        public bool Z<TValue, TElement>(DependencyProperty property, ref TValue value) where TElement : KRC
        {
            FormattingSetter setter = Y<TElement>(property);
            if (setter == null)
                return false;
            value = (TValue)setter.Value;
            return true;
        }

        /// <summary>
        /// Updates a matching setter in place, which also changes any style that shares this setter
        /// instance, or else appends a new one.
        /// </summary>
        public void AB<TValue>(DependencyProperty property, TValue value)
        {
            FormattingSetter setter = Y(property);
            if (setter == null)
                Setters.Add(FormattingSetter.Create(property, value));
            else
                setter.Value = value;
        }

        /// <summary>
        /// Merges list-valued setters such as decoration collections. New items are appended to the
        /// existing list in place, skipping duplicates. If the stored value has a different runtime
        /// type, a second setter is appended instead of merging. A null Value on either setter
        /// throws.
        /// </summary>
        public void BB<TList>(FormattingSetter setter) where TList : System.Collections.IList
        {
            FormattingSetter existing = Y(setter.Property);
            if (existing == null || existing.Value.GetType() != setter.Value.GetType())
            {
                Setters.Add(setter);
                return;
            }
            TList existingList = (TList)existing.Value;
            TList newList = (TList)setter.Value;
            foreach (object item in newList)
                if (!existingList.Contains(item))
                    existingList.Add(item);
        }

        #endregion Style Accessors

        /// <summary>
        /// Folds complex-script setters into the main setters, matching by name only.
        /// Direct-formatting values already in Setters are kept and not overwritten. The
        /// complex-script setter objects themselves are moved in, not copied, and the list is then
        /// emptied.
        /// </summary>
        public void CB()
        {
            if (ComplexScriptSetters.Count == 0)
                return;
            bool found;
            int index;
            FormattingSetter setter;
            foreach (FormattingSetter complexScriptSetter in ComplexScriptSetters)
            {
                found = false;
                index = 0;
                while (index < Setters.Count)
                {
                    setter = Setters[index] as FormattingSetter;
                    if (setter.Property.Name == complexScriptSetter.Property.Name)
                    {
                        if (!setter.IsDirectFormatting)
                            setter.Value = complexScriptSetter.Value;
                        found = true;
                        break;
                    }
                    index++;
                }
                if (!found)
                    Setters.Add(complexScriptSetter);
            }
            ComplexScriptSetters.Clear();
        }


        /// <summary>
        /// Moves the first matching setter from this style into suppressedStyle, creating it on
        /// demand, and does the same up the Parent chain. R later merges these setters back in
        /// underneath this style's own ones.
        /// </summary>
        private void SuppressSetter(FormattingSetter setter, bool complexScript)
        {
            if (setter == null)
                return;
            SetterBaseCollection collection = complexScript ? ComplexScriptSetters : Setters;
            if (collection.Count > 0)
                foreach (FormattingSetter existing in collection)
                    if (setter.Property.Name == existing.Property.Name)
                        if (setter.TargetType == existing.TargetType)
                        {
                            if (suppressedStyle == null)
                                suppressedStyle = new YXC(OpenXmlStyle);
                            if (complexScript)
                                suppressedStyle.ComplexScriptSetters.Add(existing);
                            else
                                suppressedStyle.Setters.Add(existing);
                            collection.Remove(existing);
                            break;
                        }
            if (Parent != null)
                Parent.SuppressSetter(setter, complexScript);
        }
    
        /// <summary>
        /// Flags of the formatting a run's text takes itself; null when not set.
        /// </summary>
        internal class TextFormatting
        {
            public bool? C { get; set; }

            public bool? D { get; set; }
        }
    }
}
