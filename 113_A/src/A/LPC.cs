/*
 * Stores a text style as setter collections and merges, flattens and fills them from Open XML
 * drawing and spreadsheet formatting. Each LPC keeps regular and complex-script setters, plus
 * toggled-off lists that N fills when the same toggle is applied twice. Q later hands those
 * toggles, and any setter marked off, to a parent style. There SuppressSetter moves the matching
 * setter into a lazily built suppressedStyle, and R merges it back under the style. The define
 * above keeps the SuppressMessage attribute on the merge method, since that attribute is
 * conditional on CODE_ANALYSIS.
 */
#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;
using Drarivan.ImageGearOfficeSdk;
using System.Windows;

namespace A
{
    internal class LPC : System.ICloneable
    {
        /// <summary>
        /// Holds setters that SuppressSetter removed from this style. It stays null until the first
        /// suppression, and R merges it back beneath this style.
        /// </summary>
        private LPC suppressedStyle;
        /// <summary>
        /// Toggle setters that N found applied on both sides with the same on/off state. Q passes
        /// them to a parent style's SuppressSetter and then clears them.
        /// </summary>
        private SetterBaseCollection toggledOffSetters;
        private SetterBaseCollection toggledOffComplexScriptSetters;
        /// <summary>
        /// S and SuppressSetter repeat their removal on each style up this chain.
        /// </summary>
        private LPC parent;
        private DocumentFormat.OpenXml.OpenXmlCompositeElement openXmlStyle;
        private DocumentFormat.OpenXml.Wordprocessing.StyleValues openXmlStyleType;
        /// <summary>
        /// The three-argument N flattens this chain into a single style and sets it to null on the
        /// inputs it is given.
        /// </summary>
        private LPC basedOn;
        private bool isContextualSpacing;
        private string id;
        private SetterBaseCollection setters;
        private SetterBaseCollection complexScriptSetters;

        /// <summary>
        /// All four setter collections are created here, so later code never checks them for null.
        /// The type defaults to Character until a caller or a merge sets it.
        /// </summary>
        public LPC()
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
        /// Only the element reference is stored; the element is not read here.
        /// </summary>
        public LPC(DocumentFormat.OpenXml.OpenXmlCompositeElement style) : this()
        {
            OpenXmlStyle = style;
        }

        public LPC Parent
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

        public LPC BasedOn
        {
            get { return basedOn; }
            set { basedOn = value; }
        }

        public bool IsContextualSpacing
        {
            get { return isContextualSpacing; }
            set { isContextualSpacing = value; }
        }

        /// <summary>
        /// Computed by ZFD.D on every read; nothing is cached.
        /// </summary>
        public bool M
        {
            get { return ZFD.D(this); }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Only the constructor assigns the collection, so callers change a style by adding to or
        /// removing from this instance.
        /// </summary>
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

        /// <summary>
        /// Merges two styles with second overriding first, and walks first's setters in matching
        /// order. If either argument is null, the other is returned as the same instance, not a new
        /// style. The result takes second's OpenXmlStyle, but its OpenXmlStyleType keeps the
        /// constructor default.
        /// </summary>
        public static LPC N(LPC first, LPC second)
        {
            if (first == null)
                return second;
            if (second == null)
                return first;
            LPC result = new LPC(second.OpenXmlStyle);
            // Second's Id wins, and first's is used only when second has none.
            result.Id = second.Id ?? first.Id;
            // The result is true if either side has contextual spacing.
            result.IsContextualSpacing = first.IsContextualSpacing ? first.IsContextualSpacing : second.IsContextualSpacing;
            bool found;
            foreach (XFD firstSetter in first.Setters)
            {
                found = false;
                foreach (XFD secondSetter in second.Setters)
                {
                    // Setters match only when both the property name and the target type agree.
                    if (firstSetter.Property.Name == secondSetter.Property.Name)
                        if (firstSetter.TargetType == secondSetter.TargetType)
                        {
                            // For the border property, both values are combined by
                            // MsoBorder.Merge. Any border setter already on the result is removed
                            // through S, so the result holds one border setter.
                            if (firstSetter.Property.Name == GWC.HB.Name)
                            {
                                MsoBorder border = MsoBorder.Merge((MsoBorder)firstSetter.Value, (MsoBorder)secondSetter.Value);
                                result.S(result.U(GWC.HB), false);
                                result.Setters.Add(XFD.G(GWC.HB, border));
                            }
                            else if (secondSetter.IsToggleProperty && !secondSetter.IsDirectFormatting && secondSetter.IsOff == firstSetter.IsOff)
                                result.toggledOffSetters.Add(secondSetter.H());
                            else
                                result.Setters.Add(secondSetter.H());
                            found = true;
                            break;
                        }
                }
                // A setter set only in first is carried over as its H() result.
                if (!found)
                    result.Setters.Add(firstSetter.H());
            }
            return result;
        }

        /// <summary>
        /// Full merge with second overriding first, and the one that flattens BasedOn chains first.
        /// Both inputs are changed: a missing Id and the style type are taken from the base, and
        /// BasedOn is set to null. For example, if first has no Id and is based on B with Id
        /// Heading, first gets Id Heading and becomes N(B, first), with B's setters underneath.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static LPC N(LPC first, LPC second, ExcelCore context)
        {
            if (first == null)
                return second;
            if (second == null)
                return first;
            LPC baseStyle = first.BasedOn;
            if (baseStyle != null)
            {
                if (first.Id == null)
                {
                    first.Id = baseStyle.Id;
                    first.OpenXmlStyleType = baseStyle.OpenXmlStyleType;
                }
                // BasedOn is cleared before recursing, so the flattened style does not point back
                // to its base. The recursion ends at a base whose BasedOn is null.
                first.BasedOn = null;
                first = N(baseStyle, first, context);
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
                second = N(baseStyle, second, context);
            }
            // The element and style type come from second, the overriding side.
            LPC result = new LPC(second.OpenXmlStyle);
            result.OpenXmlStyleType = second.OpenXmlStyleType;
            result.Id = second.Id ?? first.Id;
            result.IsContextualSpacing = first.IsContextualSpacing ? first.IsContextualSpacing : second.IsContextualSpacing;
            bool found;
            foreach (XFD firstSetter in first.Setters)
            {
                found = false;
                foreach (XFD secondSetter in second.Setters)
                {
                    if (firstSetter.Property.Name == secondSetter.Property.Name)
                        if (firstSetter.TargetType == secondSetter.TargetType)
                        {
                            // When both sides set the font family, the value from second is
                            // taken as a whole. Because found is still set, the copy from first
                            // is skipped, and the loop over second below also skips it. A value
                            // set on only one side still passes through.
                            if (firstSetter.Property.Name != PPC.J.Name)
                            {
                                // For the KB property both setters are passed to ZAD.D, and its
                                // combined setter is used in place of either one.
                                if (firstSetter.Property.Name == GWC.KB.Name)
                                    result.Setters.Add(ZAD.D(firstSetter, secondSetter));
                                else if (secondSetter.IsToggleProperty && !secondSetter.IsDirectFormatting && secondSetter.IsOff == firstSetter.IsOff)
                                    result.toggledOffSetters.Add(secondSetter.H());
                                else
                                    result.Setters.Add(secondSetter.H());
                            }
                            else
                                result.Setters.Add(secondSetter.H());
                            found = true;
                            break;
                        }
                }
                if (!found)
                    result.Setters.Add(firstSetter.H());
            }
            // Second pass adds setters that exist only in second. Setters present on both sides
            // were already handled above, so they are skipped here.
            foreach (XFD secondSetter in second.Setters)
            {
                found = false;
                foreach (XFD firstSetter in first.Setters)
                {
                    if (secondSetter.Property.Name == firstSetter.Property.Name)
                        if (secondSetter.TargetType == firstSetter.TargetType)
                        {
                            found = true;
                            break;
                        }
                }
                if (!found)
                    result.Setters.Add(secondSetter.H());
            }
            // Complex-script setters match by property name alone, without the target-type check
            // used for regular setters. The block is skipped when both lists are empty.
            if (first.ComplexScriptSetters.Count != 0 || second.ComplexScriptSetters.Count != 0)
            {
                foreach (XFD firstSetter in first.ComplexScriptSetters)
                {
                    found = false;
                    foreach (XFD secondSetter in second.ComplexScriptSetters)
                    {
                        if (firstSetter.Property.Name == secondSetter.Property.Name)
                        {
                            if (secondSetter.IsToggleProperty && !secondSetter.IsDirectFormatting && secondSetter.IsOff == firstSetter.IsOff)
                                result.toggledOffComplexScriptSetters.Add(secondSetter.H());
                            else
                                result.ComplexScriptSetters.Add(secondSetter.H());
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        result.ComplexScriptSetters.Add(firstSetter.H());
                }
                foreach (XFD secondSetter in second.ComplexScriptSetters)
                {
                    found = false;
                    foreach (XFD firstSetter in first.ComplexScriptSetters)
                    {
                        if (secondSetter.Property.Name == firstSetter.Property.Name)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        result.ComplexScriptSetters.Add(secondSetter.H());
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Clones the style. BasedOn, Parent and suppressedStyle are shared references, not
        /// duplicated. Every setter in the four collections is added to the clone as its H()
        /// result.
        /// </summary>
        public LPC O()
        {
            LPC clone = new LPC(OpenXmlStyle);
            clone.BasedOn = BasedOn;
            clone.OpenXmlStyleType = OpenXmlStyleType;
            clone.Parent = Parent;
            clone.IsContextualSpacing = IsContextualSpacing;
            clone.Id = Id;
            clone.suppressedStyle = suppressedStyle;
            foreach (XFD setter in Setters)
                clone.Setters.Add(setter.H());
            if (ComplexScriptSetters.Count != 0)
                foreach (XFD setter in ComplexScriptSetters)
                    clone.ComplexScriptSetters.Add(setter.H());
            if (toggledOffSetters.Count != 0)
                foreach (XFD setter in toggledOffSetters)
                    clone.toggledOffSetters.Add(setter.H());
            if (toggledOffComplexScriptSetters.Count != 0)
                foreach (XFD setter in toggledOffComplexScriptSetters)
                    clone.toggledOffComplexScriptSetters.Add(setter.H());
            return clone;
        }

        /// <summary>
        /// The ICloneable entry point returns the same result as O.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return O();
        }

        #region Helper Functions

        /// <summary>
        /// Appends setters translated from a drawing paragraph: alignment, direction, indent, line
        /// spacing and spacing. It only adds and never replaces, so setters already present for
        /// these properties stay, and U returns the earlier one. The two flags skip the indent
        /// setter and the space before.
        /// </summary>
        public void P(UWC paragraph, NLD bodyProperties, bool ignoreSpacingBefore, bool ignoreIndent)
        {
            TextAlignment alignment;
            // Body properties anchored at the center override the paragraph's own alignment.
            // Justified and JustifiedLow map to Justify, and any alignment not listed falls back
            // to Left.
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
            Setters.Add(XFD.G(GWC.QC, alignment));
            // Only RightToLeft is kept, and every other direction becomes LeftToRight.
            FlowDirection direction = paragraph.Direction == FlowDirection.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            Setters.Add(XFD.G(GWC.OC, direction));
            if (!ignoreIndent)
            {
                ZAD indent = new ZAD();
                indent.Left = new HDD(XAD.C(paragraph.MarginLeft), true);
                indent.Right = new HDD(XAD.C(paragraph.MarginRight), true);
                // The first-line indent is set only when there is no bullet or the indent is
                // positive. A bulleted paragraph with zero or negative indent leaves FirstLine at
                // its default.
                if (!paragraph.BulletStyle.HasBullet || paragraph.Indent > 0)
                    indent.FirstLine = new HDD(XAD.C(paragraph.Indent), true);
                Setters.Add(XFD.G(GWC.KB, indent));
            }
            // Points take priority and give an Exact rule. A percentage gives Auto with (percent −
            // reduction) / 100, so 150 with a reduction of 10 gives 1.4. With neither, the value
            // is (100 − reduction) / 100, so 20 gives 0.8, and with no body properties it gives
            // 1.0.
            double lineSpaceReduction = bodyProperties != null ? bodyProperties.LineSpaceReduction : 0;
            double fullPercent = 100;
            if (paragraph.LineSpacingPoints.HasValue)
            {
                Setters.Add(XFD.G(GWC.UC, DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Exact));
                Setters.Add(XFD.G(GWC.TC, paragraph.LineSpacingPoints.Value));
            }
            else if (paragraph.LineSpacingPercent.HasValue)
            {
                Setters.Add(XFD.G(GWC.UC, DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto));
                Setters.Add(XFD.G(GWC.TC, (paragraph.LineSpacingPercent.Value - lineSpaceReduction) / 100));
            }
            else
            {
                Setters.Add(XFD.G(GWC.UC, DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto));
                Setters.Add(XFD.G(GWC.TC, (fullPercent - (lineSpaceReduction * fullPercent) / 100) / 100));
            }
            // For each side, points win over percent, and zero or negative values leave that side
            // unset. Points are scaled by XAD.B, and a percent of 50 becomes 0.5. The spacing
            // setter is added even when both sides stay unset.
            ZFD spacing = new ZFD();
            if (!ignoreSpacingBefore)
            {
                if (paragraph.SpacingBeforePoints.HasValue && paragraph.SpacingBeforePoints.Value > 0)
                {
                    spacing.Top.SpacingType = ZGD.B;
                    spacing.Top.Value = XAD.B * paragraph.SpacingBeforePoints.Value;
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
                spacing.Bottom.Value = XAD.B * paragraph.SpacingAfterPoints.Value;
            }
            else if (paragraph.SpacingAfterPercent.HasValue && paragraph.SpacingAfterPercent.Value > 0)
            {
                spacing.Bottom.SpacingType = ZGD.D;
                spacing.Bottom.Value = paragraph.SpacingAfterPercent.Value / 100;
            }
            Setters.Add(XFD.G(GWC.SC, spacing));
        }

        /// <summary>
        /// Appends character setters taken from a drawing run. A positive FontScale is a
        /// percentage, so size 18 at scale 75 becomes 13.5 before scaling by XAD.B. Kerning is
        /// added only when nonzero, and the family only when a typeface element with a non-empty
        /// value exists.
        /// </summary>
        public void P(EED run, NLD bodyProperties)
        {
            double fontSize = run.FontSize;
            if (bodyProperties != null && bodyProperties.FontScale > 0)
                fontSize *= bodyProperties.FontScale / 100;
            Setters.Add(XFD.G(PPC.K, fontSize * XAD.B));
            if (run.Kerning != 0)
                Setters.Add(XFD.G(YAD.A, run.Kerning));
            Setters.Add(XFD.G(PPC.O, run.X()));
            DocumentFormat.OpenXml.Drawing.TextFontType font = run.Z();
            if ((object)font != null)
                if ((object)font.Typeface != null)
                {
                    string typeface = font.Typeface.Value;
                    if (!string.IsNullOrEmpty(typeface))
                        Setters.Add(XFD.G(PPC.J, new System.Windows.Media.FontFamilyConverter().ConvertFromString(typeface)));
                }
            // Bold, italic and strike use the XFD.G overload with a leading true and two trailing
            // flags. Each is added only when the run sets it.
            if (run.IsBold)
                Setters.Add(XFD.G(true, PPC.N, FontWeights.Bold, false, true));
            if (run.IsItalic)
                Setters.Add(XFD.G(true, PPC.M, FontStyles.Italic, false, true));
            if (run.Strike != DocumentFormat.OpenXml.Drawing.TextStrikeValues.NoStrike)
                Setters.Add(XFD.G(true, RPC.S, TextDecorations.Strikethrough.Clone(), false, true));
            System.Windows.Media.Brush underlineBrush = run.Y();
            // The underline is built only when run.Y() returns a brush. The first decoration of a
            // fresh underline collection is cloned and its pen replaced, so the shared
            // TextDecorations.Underline is never changed.
            if ((object)underlineBrush != null)
            {
                TextDecorationCollection decorations = new TextDecorationCollection(TextDecorations.Underline);
                if (decorations.Count > 0)
                {
                    TextDecoration underline = decorations[0].Clone();
                    // Heavy variants use a pen width of 1 and the others 0.5. The DashStyle arrays
                    // are in multiples of the pen thickness, and any underline kind not listed
                    // gets a solid 0.5 pen.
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
                    Setters.Add(XFD.G(RPC.S, decorations));
                }
            }
            // The sign of the baseline picks the alignment: negative gives Subscript, positive
            // gives Superscript and zero gives Baseline. The setter is always added.
            BaselineAlignment baseline = BaselineAlignment.Baseline;
            if (run.Baseline < 0)
                baseline = BaselineAlignment.Subscript;
            else if (run.Baseline > 0)
                baseline = BaselineAlignment.Superscript;
            Setters.Add(XFD.G(RPC.R, baseline));
        }

        /// <summary>
        /// Removes every setter marked off from this style and, when a parent style is given,
        /// suppresses the matching setter there and up its Parent chain. The toggled-off lists are
        /// sent and cleared only when parentStyle is non-null; otherwise they stay, and O still
        /// copies them.
        /// </summary>
        public void Q(LPC parentStyle)
        {
            for (int index = 0; index < Setters.Count; index++)
            {
                XFD setter = Setters[index] as XFD;
                if (setter.IsOff)
                {
                    if (parentStyle != null)
                        parentStyle.SuppressSetter(setter, false);
                    // Decrementing after RemoveAt makes the loop look at the element that shifted
                    // into this slot, so consecutive off setters are all removed.
                    Setters.RemoveAt(index--);
                }
            }
            if (ComplexScriptSetters.Count != 0)
                for (int index = 0; index < ComplexScriptSetters.Count; index++)
                {
                    XFD setter = ComplexScriptSetters[index] as XFD;
                    if (setter.IsOff)
                    {
                        if (parentStyle != null)
                            parentStyle.SuppressSetter(setter, true);
                        ComplexScriptSetters.RemoveAt(index--);
                    }
                }
            if (parentStyle != null)
            {
                if (toggledOffSetters.Count != 0)
                {
                    foreach (XFD setter in toggledOffSetters)
                        parentStyle.SuppressSetter(setter, false);
                    toggledOffSetters.Clear();
                }
                if (toggledOffComplexScriptSetters.Count != 0)
                {
                    foreach (XFD setter in toggledOffComplexScriptSetters)
                        parentStyle.SuppressSetter(setter, true);
                    toggledOffComplexScriptSetters.Clear();
                }
            }
        }

        #endregion Helper Functions

        #region Style Accessors

        /// <summary>
        /// If setters were suppressed, returns a new style that merges them beneath this one, so
        /// this style's own values win. Otherwise returns this same instance. The merge may set
        /// this.BasedOn to null and fill this.Id from its base.
        /// </summary>
        public LPC R(ExcelCore context)
        {
            if (suppressedStyle != null)
                return N(suppressedStyle, this, context);
            return this;
        }

        /// <summary>
        /// Removes the first setter that matches in name and target type from the chosen
        /// collection, then does the same on each style up the Parent chain. The break is needed
        /// because removing during a foreach over this collection would make the next step of the
        /// enumerator throw. A null setter changes nothing, including on the parents.
        /// </summary>
        public void S(XFD setter, bool complexScript)
        {
            if (setter == null)
                return;
            SetterBaseCollection collection = complexScript ? ComplexScriptSetters : Setters;
            if (collection.Count > 0)
                foreach (XFD existing in collection)
                    if (setter.Property.Name == existing.Property.Name)
                        if (setter.TargetType == existing.TargetType)
                        {
                            collection.Remove(existing);
                            break;
                        }
            if (Parent != null)
                Parent.S(setter, complexScript);
        }

        /// <summary>
        /// Copies onto this style the first setter for the property, targeted at TElement, found in
        /// an inline style of the paragraph, and returns true. Inlines with no style are always
        /// skipped. With firstOnly, the search stops at the first styled inline even when that
        /// style lacks the setter.
        /// </summary>
        public bool T<TElement>(GWC paragraph, DependencyProperty property, bool firstOnly) where TElement : OPC
        {
            LPC style = null;
            XFD setter = null;
            foreach (RPC inline in paragraph.Inlines)
            {
                style = inline.Style;
                if (style != null)
                {
                    setter = style.U<TElement>(property);
                    if (setter != null)
                    {
                        Setters.Add(setter.H());
                        return true;
                    }
                    if (firstOnly)
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// The target type must equal the property's owner type, so a setter stored for another
        /// element type is found only through U&lt;TElement&gt;. The first match wins.
        /// </summary>
        public XFD U(DependencyProperty property)
        {
            foreach (XFD setter in Setters)
                if (setter.Property.Name == property.Name)
                    if (setter.TargetType == property.OwnerType)
                        return setter;
            return null;
        }

        public XFD U<TElement>(DependencyProperty property) where TElement : OPC
        {
            System.Type targetType = typeof(TElement);
            foreach (XFD setter in Setters)
                if (setter.Property.Name == property.Name)
                    if (setter.TargetType == targetType)
                        return setter;
            return null;
        }

        /// <summary>
        /// Returns false and leaves value unchanged when no setter exists. The cast is a plain
        /// unboxing, so asking for a type other than the stored one, such as int for a stored
        /// double, throws InvalidCastException.
        /// </summary>
        public bool V<TValue>(DependencyProperty property, ref TValue value)
        {
            XFD setter = U(property);
            if (setter == null)
                return false;
            value = (TValue)setter.Value;
            return true;
        }

        public bool V<TValue, TElement>(DependencyProperty property, ref TValue value) where TElement : OPC
        {
            XFD setter = U<TElement>(property);
            if (setter == null)
                return false;
            value = (TValue)setter.Value;
            return true;
        }

        /// <summary>
        /// Updates the first matching setter in place, or appends a new setter when there is none.
        /// </summary>
        public void W<TValue>(DependencyProperty property, TValue value)
        {
            XFD setter = U(property);
            if (setter == null)
                Setters.Add(XFD.G(property, value));
            else
                setter.Value = value;
        }

        /// <summary>
        /// Merges a list-valued setter into an existing one. If none exists, or the runtime types
        /// differ, the new setter is appended as is, so two setters can then coexist. Otherwise
        /// each item not already contained is added to the existing list, which is changed in
        /// place, and the passed setter is not stored.
        /// </summary>
        public void X<TList>(XFD setter) where TList : System.Collections.IList
        {
            XFD existing = U(setter.Property);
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
        /// Folds complex-script setters into the regular ones, matching by property name only. A
        /// matching regular setter takes the complex-script value unless it is direct formatting,
        /// and an unmatched complex-script setter is appended as the same instance. The
        /// complex-script list is always empty afterwards.
        /// </summary>
        public void Y()
        {
            if (ComplexScriptSetters.Count == 0)
                return;
            bool found;
            int index;
            XFD setter;
            foreach (XFD complexScriptSetter in ComplexScriptSetters)
            {
                found = false;
                index = 0;
                while (index < Setters.Count)
                {
                    setter = Setters[index] as XFD;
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

        #region Excel Settings

        /// <summary>
        /// Maps a spreadsheet cell alignment to setters. Horizontal values not listed add no
        /// alignment setter, and Distributed is treated as Justify.
        /// </summary>
        public void Z(DocumentFormat.OpenXml.Spreadsheet.Alignment alignment)
        {
            if (alignment.Horizontal != null)
                switch (alignment.Horizontal.Value)
                {
                    case DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Left:
                        Setters.Add(XFD.G(GWC.QC, TextAlignment.Left));
                        break;
                    case DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Center:
                        Setters.Add(XFD.G(GWC.QC, TextAlignment.Center));
                        break;
                    case DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Right:
                        Setters.Add(XFD.G(GWC.QC, TextAlignment.Right));
                        break;
                    case DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Justify:
                    case DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Distributed:
                        Setters.Add(XFD.G(GWC.QC, TextAlignment.Justify));
                        break;
                }
            // The indent level is multiplied by 3 as an unsigned value, so level 2 stores 6.
            if (alignment.Indent != null && alignment.Indent.HasValue)
                Setters.Add(XFD.G(NRC.KB, alignment.Indent.Value * 3u));
            // The vertical value is stored as the raw spreadsheet enum, not converted to a WPF
            // type.
            if (alignment.Vertical != null)
                Setters.Add(XFD.G(GWC.PC, alignment.Vertical.Value));
            // Wrapping is added only when WrapText is present and true; false adds nothing.
            if (alignment.WrapText != null)
                if (alignment.WrapText.Value)
                    Setters.Add(XFD.G(GWC.XC, TextWrapping.Wrap));
        }

        public System.Windows.Media.Brush AB(DocumentFormat.OpenXml.Spreadsheet.Color color, ExcelCore context)
        {
            return ColorHelper.GetBrush(color, this, context);
        }

        /// <summary>
        /// Passes the fill, this style and the context to ColorHelper.GetBrush&lt;NRC&gt;; any
        /// brush it returns is not kept here.
        /// </summary>
        public void BB(DocumentFormat.OpenXml.Spreadsheet.Fill fill, ExcelCore context)
        {
            ColorHelper.GetBrush<NRC>(fill, this, context);
        }

        /// <summary>
        /// Adds setters from a spreadsheet font. The brush is computed before the underline step
        /// because NZC.A receives it, and it stays null when the font has no color. For bold,
        /// italic and strike, only the presence of the element is checked.
        /// </summary>
        public void CB(DocumentFormat.OpenXml.Spreadsheet.Font font, ExcelCore context)
        {
            System.Windows.Media.Brush brush = null;
            if (font.Bold != null)
                Setters.Add(XFD.G(true, PPC.N, FontWeights.Bold, false));
            if (font.Color != null)
                brush = AB(font.Color, context);
            if (font.FontSize != null && font.FontSize.Val != null && font.FontSize.Val.HasValue)
                Setters.Add(XFD.G(PPC.K, font.FontSize.Val.Value * XAD.B));
            if (font.Italic != null)
                Setters.Add(XFD.G(true, PPC.M, FontStyles.Italic, false));
            // A font name the converter cannot parse throws NotSupportedException, which is
            // swallowed, so no family setter is added.
            if (font.FontName != null)
                try
                {
                    Setters.Add(XFD.G(PPC.J, new System.Windows.Media.FontFamilyConverter().ConvertFromInvariantString(font.FontName.Val.Value)));
                }
                catch (System.NotSupportedException)
                {
                }
            // Strike goes through X, so it joins an existing decoration collection of the same
            // type instead of adding a second decoration setter.
            if (font.Strike != null)
                X<TextDecorationCollection>(XFD.G(true, RPC.S, TextDecorations.Strikethrough.Clone(), false));
            if (font.Underline != null)
                NZC.A(this, font.Underline, brush, context);
            if (font.VerticalTextAlignment != null)
                ApplyVerticalTextAlignment(font.VerticalTextAlignment);
        }

        /// <summary>
        /// Border, number format, FB and GB work is passed on to WFD, VID and IDD with this style
        /// as the target.
        /// </summary>
        public void DB(DocumentFormat.OpenXml.Spreadsheet.Border border, GXC target, ExcelCore context)
        {
            WFD.L(border, this, target, context);
        }

        public void EB(DocumentFormat.OpenXml.Spreadsheet.NumberingFormat format, ExcelCore context)
        {
            VID.G(format, this, context);
        }

        public void EB(uint formatId, ExcelCore context)
        {
            VID.G(formatId, this, context);
        }

        public void FB()
        {
            VID.H(this);
        }

        public void GB()
        {
            IDD.AddClipEffect(this);
        }

        /// <summary>
        /// Only Subscript and Superscript map to their own alignments, and any other value gives
        /// Baseline.
        /// </summary>
        private void ApplyVerticalTextAlignment(DocumentFormat.OpenXml.Spreadsheet.VerticalTextAlignment alignment)
        {
            switch (alignment.Val.Value)
            {
                case DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentRunValues.Subscript:
                    Setters.Add(XFD.G(RPC.R, BaselineAlignment.Subscript));
                    break;
                case DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentRunValues.Superscript:
                    Setters.Add(XFD.G(RPC.R, BaselineAlignment.Superscript));
                    break;
                default:
                    Setters.Add(XFD.G(RPC.R, BaselineAlignment.Baseline));
                    break;
            }
        }

        #endregion Excel Settings

        /// <summary>
        /// Like S, but the removed setter is kept in suppressedStyle, which is created with this
        /// style's element on first use, so R can restore it beneath this style. Only the first
        /// match is moved, and the call then repeats up the Parent chain.
        /// </summary>
        private void SuppressSetter(XFD setter, bool complexScript)
        {
            if (setter == null)
                return;
            SetterBaseCollection collection = complexScript ? ComplexScriptSetters : Setters;
            if (collection.Count > 0)
                foreach (XFD existing in collection)
                    if (setter.Property.Name == existing.Property.Name)
                        if (setter.TargetType == existing.TargetType)
                        {
                            if (suppressedStyle == null)
                                suppressedStyle = new LPC(OpenXmlStyle);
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
    }
}
