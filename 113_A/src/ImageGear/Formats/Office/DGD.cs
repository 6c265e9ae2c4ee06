/*
 * Represents one set of formatting as lists of setters, each identified by its property Name and
 * TargetType, together with side objects (run fonts, line spacing, tabs, numbering) that some
 * setters depend on. Q merges two such styles after flattening each one's BasedOn chain, and the
 * second argument wins wherever both carry a setter. T and the private TransferParentFormatting
 * move setters that this style turns off or holds back into a run style's lazily built
 * parentStyle, and U later merges that parent back under the run's own setters. X and its overload
 * are the lookup behind Y, Z, AB, CB and P, while R and W pull a setter from the styles of a
 * paragraph's inlines.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
    /// <summary>
    /// Cloning through ICloneable goes to S, so a copy made either way is built the same way.
    /// </summary>
    internal class DGD : ICloneable
    {
        /// <summary>
        /// Holds setters moved out of this style by TransferParentFormatting(BHD, bool). It is
        /// created on the first move, shares this style's OpenXmlStyle, and is merged back only by
        /// U; S hands the same instance to the copy.
        /// </summary>
        private DGD parentStyle;

        /// <summary>
        /// Holds setters from Q whose toggle state matched on both sides. They never enter Setters;
        /// T forwards them to a run style and then clears the list.
        /// </summary>
        private Collection<SetterBase> paragraphSetters;
        private Collection<SetterBase> runSetters;
        /// <summary>
        /// Complex-script counterpart of paragraphSetters, filled by Q's complex-script pass and
        /// emptied by T.
        /// </summary>
        private Collection<SetterBase> paragraphComplexScriptSetters;
        /// <summary>
        /// BB folds this list into the run list and empties it.
        /// </summary>
        private Collection<SetterBase> runComplexScriptSetters;

        private OpenXmlCompositeElement openXmlStyle;
        private StyleValues openXmlStyleType;
        private DGD basedOn;
        private RunFonts runFonts;
        private SpacingBetweenLines paragraphSpacing;
        private VZC paragraphTabs;
        private bool isContextualSpacing;
        private MYC numberingStyle;
        private string id;

        /// <summary>
        /// Starts as a Character style with no basis, side objects or id, and four empty setter
        /// lists. Only the constructor assigns the two run lists, so Setters and
        /// ComplexScriptSetters do not return null.
        /// </summary>
        public DGD(OpenXmlCompositeElement openXmlStyle)
        {
            this.OpenXmlStyle = openXmlStyle;
            this.OpenXmlStyleType = StyleValues.Character;
            this.BasedOn = null;
            this.RunFonts = null;
            this.ParagraphSpacing = null;
            this.ParagraphTabs = null;
            this.IsContextualSpacing = false;
            this.Id = null;

            this.Setters = new Collection<SetterBase>();
            this.ComplexScriptSetters = new Collection<SetterBase>();
            this.paragraphSetters = new Collection<SetterBase>();
            this.paragraphComplexScriptSetters = new Collection<SetterBase>();
        }

        public OpenXmlCompositeElement OpenXmlStyle
        {
            get
            {
                return openXmlStyle;
            }
            set
            {
                openXmlStyle = value;
            }
        }

        public StyleValues OpenXmlStyleType
        {
            get
            {
                return openXmlStyleType;
            }
            set
            {
                openXmlStyleType = value;
            }
        }

        public DGD BasedOn
        {
            get
            {
                return basedOn;
            }
            set
            {
                basedOn = value;
            }
        }

        public RunFonts RunFonts
        {
            get
            {
                return runFonts;
            }
            set
            {
                runFonts = value;
            }
        }

        public SpacingBetweenLines ParagraphSpacing
        {
            get
            {
                return paragraphSpacing;
            }
            set
            {
                paragraphSpacing = value;
            }
        }

        /// <summary>
        /// Settable only inside the class: KB builds it from Open XML tabs, Q combines both sides
        /// with TZC.LK, and S copies it through D().
        /// </summary>
        public VZC ParagraphTabs
        {
            get
            {
                return paragraphTabs;
            }
            private set
            {
                paragraphTabs = value;
            }
        }

        public bool IsContextualSpacing
        {
            get
            {
                return isContextualSpacing;
            }
            set
            {
                isContextualSpacing = value;
            }
        }

        public MYC NumberingStyle
        {
            get
            {
                return numberingStyle;
            }
            set
            {
                numberingStyle = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public Collection<SetterBase> Setters
        {
            get
            {
                return runSetters;
            }
            private set
            {
                runSetters = value;
            }
        }

        public Collection<SetterBase> ComplexScriptSetters
        {
            get
            {
                return runComplexScriptSetters;
            }
            private set
            {
                runComplexScriptSetters = value;
            }
        }

        /// <summary>
        /// Culture taken from the language setter whose TargetType equals the property's OwnerType.
        /// It falls back to the current UI culture when no such setter exists or the tag is
        /// rejected with ArgumentException; useUserOverride false keeps user changes to regional
        /// settings out of the result.
        /// </summary>
        public CultureInfo P
        {
            get
            {
                BHD language = X(CQC.LanguageProperty);
                if (language == null)
                    return CultureInfo.CurrentUICulture;

                try
                {
                    System.Windows.Markup.XmlLanguage value = (System.Windows.Markup.XmlLanguage)language.Value;
                    return new CultureInfo(value.IetfLanguageTag, false);
                }
                catch (ArgumentException)
                {
                    return CultureInfo.CurrentUICulture;
                }
            }
        }

        /// <summary>
        /// Merges two styles into a new DGD, keeping baseStyle's setter wherever both carry the
        /// same Name and TargetType, so baseStyle is the side that takes precedence. A null side
        /// returns the other one itself, not a copy. Inputs are changed in place: when one has a
        /// BasedOn, that link is cleared, and if its Id is null it takes the basis's Id and style
        /// type.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD Q(DGD derivedStyle, DGD baseStyle, WordCore documentConverter)
        {
            if (derivedStyle == null)
                return baseStyle;
            if (baseStyle == null)
                return derivedStyle;

            // Flattens the derived chain first: its basis goes in as the lower side and the style
            // itself on top, so the style's own setters override inherited ones. The recursion
            // ends because BasedOn is cleared before each call; for example, A based on B becomes
            // Q(B, A).
            DGD baseStyleBasedOn = derivedStyle.BasedOn;
            if (baseStyleBasedOn != null)
            {
                if (derivedStyle.Id == null)
                {
                    derivedStyle.Id = baseStyleBasedOn.Id;
                    derivedStyle.OpenXmlStyleType = baseStyleBasedOn.OpenXmlStyleType;
                }
                derivedStyle.BasedOn = null;
                derivedStyle = Q(baseStyleBasedOn, derivedStyle, documentConverter);
            }

            baseStyleBasedOn = baseStyle.BasedOn;
            if (baseStyleBasedOn != null)
            {
                if (baseStyle.Id == null)
                {
                    baseStyle.Id = baseStyleBasedOn.Id;
                    baseStyle.OpenXmlStyleType = baseStyleBasedOn.OpenXmlStyleType;
                }
                baseStyle.BasedOn = null;
                baseStyle = Q(baseStyleBasedOn, baseStyle, documentConverter);
            }

            // The result keeps baseStyle's Open XML element and style type, and its Id is
            // baseStyle's unless that is null. Contextual spacing is on if either side has it, and
            // numbering and tabs are combined with the derived side passed first.
            DGD result = new DGD(baseStyle.OpenXmlStyle);
            result.OpenXmlStyleType = baseStyle.OpenXmlStyleType;
            result.Id = baseStyle.Id ?? derivedStyle.Id;
            result.IsContextualSpacing = derivedStyle.IsContextualSpacing ? derivedStyle.IsContextualSpacing : baseStyle.IsContextualSpacing;
            result.NumberingStyle = MYC.Merge(derivedStyle.NumberingStyle, baseStyle.NumberingStyle);
            result.ParagraphTabs = TZC.LK(derivedStyle.ParagraphTabs, baseStyle.ParagraphTabs);

            BHD derivedSetter;
            BHD baseSetter;
            bool matches;
            // First pass: each derived setter either finds its partner in baseStyle (same Name and
            // TargetType) and yields one merged or chosen setter, or is copied alone. Because of
            // the break, only the first partner is used.
            foreach (SetterBase derivedSetterBase in derivedStyle.Setters)
            {
                derivedSetter = (BHD)derivedSetterBase;
                matches = false;

                foreach (BHD baseSetterTemp in baseStyle.Setters)
                {
                    if (derivedSetter.Property.Name != baseSetterTemp.Property.Name)
                        continue;
                    if (derivedSetter.TargetType != baseSetterTemp.TargetType)
                        continue;

                    // Font setters are merged together with their RunFonts by RunFontsHelper,
                    // which receives result; when it returns false, baseStyle's setter is copied
                    // instead. Line spacing below works the same way through EID.D.
                    if (derivedSetter.Property.Name == DQC.J.Name)
                    {
                        if (!RunFontsHelper.MergeRunFonts(derivedStyle, baseStyle, result, documentConverter))
                        {
                            result.Setters.Add(baseSetterTemp.G());
                        }
                    }
                    else if (derivedSetter.Property.Name == LXC.UC.Name)
                    {
                        if (!EID.D(derivedStyle, baseStyle, result))
                        {
                            result.Setters.Add(baseSetterTemp.G());
                        }
                    }
                    else if (derivedSetter.Property.Name == LXC.SC.Name)
                    {
                        // Indentation (MWC) is combined from both sides rather than replaced.
                        result.Setters.Add(MWC.F(derivedSetter, baseSetterTemp));
                    }
                    else if (derivedSetter.Property.Name == KWC.VB.Name)
                    {
                        // DID.Merge is the helper that IB uses for TableCellBorders; like
                        // AFD.CreateTableBorder below, it builds one setter from both partners.
                        result.Setters.Add(DID.Merge(derivedSetter, baseSetterTemp));
                    }
                    else if (derivedSetter.Property.Name == TableView.VB.Name)
                    {
                        result.Setters.Add(AFD.CreateTableBorder(derivedSetter, baseSetterTemp));
                    }
                    else if (!(baseSetterTemp.IsToggleProperty && !baseSetterTemp.IsDirectFormatting && (baseSetterTemp.IsOff == derivedSetter.IsOff)))
                    {
                        // Reached unless baseStyle's setter is a toggle, is not direct formatting,
                        // and has the same IsOff as the derived one. In that case baseStyle's copy
                        // wins, and TransferParentFormatting brings its RunFonts or
                        // ParagraphSpacing along.
                        result.Setters.Add(baseSetterTemp.G());
                        result.TransferParentFormatting(baseSetterTemp, baseStyle);
                    }
                    else
                    {
                        // This is the matching-toggle case: neither setter enters result.Setters,
                        // and the base copy waits in paragraphSetters for T. Example: both sides
                        // carry a style-level toggle with IsOff false, so the result holds no
                        // Setters entry for it.
                        result.paragraphSetters.Add(baseSetterTemp.G());
                    }
                    matches = true;
                    break;
                }

                // With no partner, the derived setter survives and its own side objects come with
                // it.
                if (matches == false)
                {
                    result.Setters.Add(derivedSetter.G());
                    result.TransferParentFormatting(derivedSetter, derivedStyle);
                }
            }

            // The second pass adds baseStyle setters that had no derived partner. Matched ones
            // were already handled in the first pass, so nothing is added twice.
            foreach (SetterBase baseSetterBase in baseStyle.Setters)
            {
                baseSetter = (BHD)baseSetterBase;
                matches = false;

                foreach (SetterBase derivedSetterBase in derivedStyle.Setters)
                {
                    derivedSetter = (BHD)derivedSetterBase;
                    if (baseSetter.Property.Name != derivedSetter.Property.Name)
                        continue;
                    if (baseSetter.TargetType != derivedSetter.TargetType)
                        continue;

                    matches = true;
                    break;
                }

                if (matches == false)
                {
                    result.Setters.Add(baseSetter.G());
                    result.TransferParentFormatting(baseSetter, baseStyle);
                }
            }

            // Complex-script lists are matched by Name alone, without TargetType, and have no
            // special cases. Matched toggles go to paragraphComplexScriptSetters in the same way.
            if (derivedStyle.ComplexScriptSetters.Count > 0 || baseStyle.ComplexScriptSetters.Count > 0)
            {
                foreach (SetterBase derivedSetterBase in derivedStyle.ComplexScriptSetters)
                {
                    derivedSetter = (BHD)derivedSetterBase;
                    matches = false;

                    foreach (SetterBase baseSetterBase in baseStyle.ComplexScriptSetters)
                    {
                        baseSetter = (BHD)baseSetterBase;
                        if (derivedSetter.Property.Name != baseSetter.Property.Name)
                            continue;

                        if (!(baseSetter.IsToggleProperty && !baseSetter.IsDirectFormatting && (baseSetter.IsOff == derivedSetter.IsOff)))
                        {
                            result.ComplexScriptSetters.Add(baseSetter.G());
                        }
                        else
                        {
                            result.paragraphComplexScriptSetters.Add(baseSetter.G());
                        }
                        matches = true;
                        break;
                    }

                    if (matches == false)
                    {
                        result.ComplexScriptSetters.Add(derivedSetter.G());
                    }
                }

                foreach (SetterBase baseSetterBase in baseStyle.ComplexScriptSetters)
                {
                    baseSetter = (BHD)baseSetterBase;
                    matches = false;

                    foreach (SetterBase derivedSetterBase in derivedStyle.ComplexScriptSetters)
                    {
                        derivedSetter = (BHD)derivedSetterBase;
                        if (baseSetter.Property.Name != derivedSetter.Property.Name)
                            continue;

                        matches = true;
                        break;
                    }

                    if (matches == false)
                    {
                        result.ComplexScriptSetters.Add(baseSetter.G());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first setter for property with TargetType T found in the styles of the
        /// paragraph's inlines, or null. Inlines without a style are skipped, and with
        /// fromFirstRunOnly only the first inline that has a style is consulted.
        /// </summary>
        public static BHD R<T>(LXC paragraph, DependencyProperty property, bool fromFirstRunOnly) where T : CQC
        {
            BHD style = null;
            foreach (FQC child in paragraph.Inlines)
            {
                FQC inline = child;
                if (inline.Style != null)
                {
                    style = inline.Style.X<T>(property);
                    if (style != null)
                        return style;
                    if (fromFirstRunOnly)
                        break;
                }
            }
            return style;
        }

        /// <summary>
        /// Makes a copy that can be changed separately. Each setter list is refilled with G()
        /// results of the source setters and tabs go through D(), while BasedOn, RunFonts,
        /// ParagraphSpacing and parentStyle are the same objects in both styles.
        /// </summary>
        public DGD S()
        {
            DGD result = new DGD(this.OpenXmlStyle);
            result.BasedOn = this.BasedOn;
            result.OpenXmlStyleType = this.OpenXmlStyleType;
            result.RunFonts = this.RunFonts;
            result.ParagraphSpacing = this.ParagraphSpacing;
            result.ParagraphTabs = this.ParagraphTabs == null ? null : this.ParagraphTabs.D();
            result.IsContextualSpacing = this.IsContextualSpacing;
            result.NumberingStyle = this.NumberingStyle;
            result.Id = this.Id;
            result.parentStyle = this.parentStyle;

            foreach (BHD setter in this.Setters)
            {
                result.Setters.Add(setter.G());
            }

            if (this.ComplexScriptSetters.Count > 0)
            {
                foreach (BHD setter in this.ComplexScriptSetters)
                {
                    result.ComplexScriptSetters.Add(setter.G());
                }
            }

            if (this.paragraphSetters.Count > 0)
            {
                foreach (BHD setter in this.paragraphSetters)
                {
                    result.paragraphSetters.Add(setter.G());
                }
            }

            if (this.paragraphComplexScriptSetters.Count > 0)
            {
                foreach (BHD setter in this.paragraphComplexScriptSetters)
                {
                    result.paragraphComplexScriptSetters.Add(setter.G());
                }
            }

            return result;
        }

        object ICloneable.Clone()
        {
            return this.S();
        }

        /// <summary>
        /// Pushes this style's off setters and held-back setters onto runStyle. Before each setter
        /// with IsOff true is removed here, the run's setter with the same Name and TargetType
        /// moves into the run's parentStyle. The held-back lists are forwarded and cleared only
        /// when runStyle is given; otherwise they stay for a later call.
        /// </summary>
        public void T(DGD runStyle)
        {
            for (int i = 0; i < this.Setters.Count; ++i)
            {
                BHD setter = this.Setters[i] as BHD;
                if (setter.IsOff == true)
                {
                    if (runStyle != null)
                    {
                        runStyle.TransferParentFormatting(setter, false);
                    }
                    // RemoveAt(i--) steps back so the element that slides into slot i is checked
                    // next; with [off, off, on], both off setters go and the list ends as [on].
                    this.Setters.RemoveAt(i--);
                }
            }

            if (this.ComplexScriptSetters.Count > 0)
            {
                for (int i = 0; i < this.ComplexScriptSetters.Count; ++i)
                {
                    BHD setter = this.ComplexScriptSetters[i] as BHD;
                    if (setter.IsOff == true)
                    {
                        if (runStyle != null)
                        {
                            runStyle.TransferParentFormatting(setter, true);
                        }
                        this.ComplexScriptSetters.RemoveAt(i--);
                    }
                }
            }

            if (runStyle != null)
            {
                if (this.paragraphSetters.Count > 0)
                {
                    foreach (BHD setter in this.paragraphSetters)
                    {
                        runStyle.TransferParentFormatting(setter, false);
                    }
                    this.paragraphSetters.Clear();
                }

                if (this.paragraphComplexScriptSetters.Count > 0)
                {
                    foreach (SetterBase setterBase in this.paragraphComplexScriptSetters)
                    {
                        BHD setter = (BHD)setterBase;
                        runStyle.TransferParentFormatting(setter, true);
                    }
                    this.paragraphComplexScriptSetters.Clear();
                }
            }
        }

        /// <summary>
        /// Returns a new merged style when setters were moved to parentStyle, with this style's
        /// remaining setters on top; otherwise it returns this same instance. Q may clear this
        /// style's BasedOn and fill its Id.
        /// </summary>
        public DGD U(WordCore documentConverter)
        {
            if (this.parentStyle != null)
            {
                return Q(this.parentStyle, this, documentConverter);
            }
            return this;
        }

        /// <summary>
        /// Removes the first setter in the chosen list with the same Name and TargetType, and does
        /// nothing for a null setter or when nothing matches. The break right after Remove ends the
        /// enumeration before the changed collection is walked again.
        /// </summary>
        public void V(BHD setter, bool isComplexScript)
        {
            if (setter == null)
                return;

            var setters = isComplexScript ? ComplexScriptSetters : Setters;
            if (setters.Count > 0)
            {
                foreach (SetterBase setterBase in setters)
                {
                    BHD currentSetter = (BHD)setterBase;
                    if (setter.Property.Name != currentSetter.Property.Name)
                        continue;
                    if (setter.TargetType != currentSetter.TargetType)
                        continue;
                    bool removed = setters.Remove(currentSetter);
                    break;
                }
            }
        }

        /// <summary>
        /// Works like R, but the found setter's G() result is appended to this style's Setters
        /// without looking for an existing one, and the return value tells whether one was found.
        /// </summary>
        public bool W<T>(LXC paragraph, DependencyProperty property, bool fromFirstRunOnly) where T : CQC
        {
            DGD style = null;
            BHD resultSetter = null;
            foreach (FQC child in paragraph.Inlines)
            {
                FQC inline = child;
                style = inline.Style;
                if (style != null)
                {
                    resultSetter = style.X<T>(property);
                    if (resultSetter != null)
                    {
                        this.Setters.Add(resultSetter.G());
                        return true;
                    }
                    if (fromFirstRunOnly)
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches linearly by Name and by a TargetType equal to the property's OwnerType,
        /// returning the first match or null. A setter stored under another TargetType, such as one
        /// read through X&lt;T&gt;, is not found here.
        /// </summary>
        public BHD X(DependencyProperty property)
        {
            foreach (SetterBase setterBase in this.Setters)
            {
                BHD setterTemp = (BHD)setterBase;
                if (setterTemp.Property.Name != property.Name)
                    continue;
                if (setterTemp.TargetType != property.OwnerType)
                    continue;

                return setterTemp;
            }
            return null;
        }

        /// <summary>
        /// Same search with typeof(T) in place of the property's OwnerType, for setters keyed to a
        /// type other than the one that declared the property.
        /// </summary>
        public BHD X<T>(DependencyProperty property) where T : CQC
        {
            Type ownerType = typeof(T);
            foreach (SetterBase setterBase in this.Setters)
            {
                BHD setterTemp = (BHD)setterBase;
                if (setterTemp.Property.Name != property.Name)
                    continue;
                if (setterTemp.TargetType != ownerType)
                    continue;

                return setterTemp;
            }
            return null;
        }

        /// <summary>
        /// Reads a setter's value cast to T. When no setter matches, value is left as passed in,
        /// and the bool reports which case happened; CB relies on this.
        /// </summary>
        public bool Y<T>(DependencyProperty property, ref T value)
        {
            BHD styleSetter = this.X(property);
            if (styleSetter == null)
            {
                return false;
            }

            value = (T)styleSetter.Value;
            return true;
        }

        /// <summary>
        /// Same read, looked up through X&lt;WordType&gt;.
        /// </summary>
        public bool Y<SetterValueType, WordType>(DependencyProperty property, ref SetterValueType value) where WordType : CQC
        {
            BHD styleSetter = this.X<WordType>(property);
            if (styleSetter == null)
            {
                return false;
            }

            value = (SetterValueType)styleSetter.Value;
            return true;
        }

        /// <summary>
        /// Sets the value in place on an existing matching setter, or otherwise adds one built by
        /// BHD.F.
        /// </summary>
        public void Z(DependencyProperty property, Object value)
        {
            BHD setter = this.X(property);
            if (setter == null)
            {
                this.Setters.Add(BHD.F(property, value));
            }
            else
            {
                setter.Value = value;
            }
        }

        /// <summary>
        /// Merges list-valued setters. When there is no matching setter, or its value has another
        /// runtime type, the given setter itself is added. Otherwise each item not already
        /// contained is appended to the existing list and the given setter is dropped; for example,
        /// existing [a, b] and new [b, c] give [a, b, c] in the existing list object.
        /// </summary>
        public void AB<T>(BHD setter) where T : System.Collections.IList
        {
            BHD existingSetter = this.X(setter.Property);
            if (existingSetter == null || existingSetter.Value.GetType() != setter.Value.GetType())
            {
                this.Setters.Add(setter);
                return;
            }
            T existingValues = (T)existingSetter.Value;
            T values = (T)setter.Value;
            foreach (object value in values)
            {
                if (!existingValues.Contains(value))
                {
                    existingValues.Add(value);
                }
            }
        }

        /// <summary>
        /// Folds complex-script setters into the run list. The first run setter with the same Name,
        /// whatever its TargetType, takes the complex-script value unless it is direct formatting;
        /// with no such setter, the complex-script setter object itself is added. The
        /// complex-script list is empty afterwards.
        /// </summary>
        public void BB()
        {
            if (this.ComplexScriptSetters.Count == 0)
                return;

            bool found;
            BHD complexScriptSetter;
            BHD setter;
            foreach (SetterBase complexScriptSetterBase in this.ComplexScriptSetters)
            {
                complexScriptSetter = (BHD)complexScriptSetterBase;
                found = false;

                for (int i = 0; i < this.Setters.Count; ++i)
                {
                    setter = this.Setters[i] as BHD;
                    if (setter.Property.Name == complexScriptSetter.Property.Name)
                    {
                        if (setter.IsDirectFormatting == false)
                            setter.Value = complexScriptSetter.Value;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    this.Setters.Add(complexScriptSetter);
                }
            }
            this.ComplexScriptSetters.Clear();
        }

        /// <summary>
        /// Makes sure a font-size setter exists by adding one with
        /// SpecificTextProperties.GetDefaultFontSize when it is missing. An existing one is left as
        /// it is, even with the value 0.
        /// </summary>
        public void CB()
        {
            double fontSize = 0;
            if (!this.Y<double>(DQC.K, ref fontSize))
            {
                fontSize = SpecificTextProperties.GetDefaultFontSize(this);
                this.Setters.Add(BHD.F(DQC.K, fontSize));
            }
        }

        /// <summary>
        /// DB through IB each hand this style, the given Open XML element and, where given, the
        /// converter to their helper; DB returns the helper's bool and FB the brush from JVC.A.
        /// </summary>
        public bool DB(RunFonts fonts, WordCore documentConverter)
        {
            return RunFontsHelper.ApplyRunFonts(fonts, this, documentConverter);
        }

        public void EB(SpacingBetweenLines spacing)
        {
            EID.C(spacing, this);
        }

        public System.Windows.Media.Brush FB(Color color, WordCore documentConverter)
        {
            return JVC.A(color, this, documentConverter);
        }

        public void GB<T>(Shading shading, WordCore documentConverter) where T : DQC
        {
            JVC.B<T>(shading, this, documentConverter);
        }

        public void HB(Highlight highlight)
        {
            JVC.C<MKD>(highlight, this);
        }

        public void IB(TableBorders borders, FlowDirection flowDirection, WordCore documentConverter)
        {
            AFD.Init(borders, this, flowDirection, documentConverter);
        }

        public void IB(TableCellBorders borders, FlowDirection flowDirection, WordCore documentConverter)
        {
            DID.Convert(borders, this, flowDirection, documentConverter);
        }

        public void IB(ParagraphBorders borders, WordCore documentConverter)
        {
            BorderState.Convert(borders, this, documentConverter);
        }

        /// <summary>
        /// Sets NumberingStyle only when the numbering id and its value exist, and a missing level
        /// reference or level value passes -1. For example, id 3 with no level gives
        /// GetNumberingStyle(3, -1). Without an id, any earlier NumberingStyle stays.
        /// </summary>
        public void JB(NumberingProperties numberingProperties, WordCore documentConverter)
        {
            if (numberingProperties.NumberingId != null && numberingProperties.NumberingId.Val != null)
            {
                int level = -1;
                if (numberingProperties.NumberingLevelReference != null)
                {
                    if (numberingProperties.NumberingLevelReference.Val != null)
                    {
                        level = numberingProperties.NumberingLevelReference.Val.Value;
                    }
                }

                this.NumberingStyle = documentConverter.GetNumberingStyle(numberingProperties.NumberingId.Val.Value, level);
            }
        }

        /// <summary>
        /// Replaces the tabs with TZC.UG's conversion of the Open XML tabs.
        /// </summary>
        public void KB(Tabs tabs)
        {
            this.ParagraphTabs = TZC.UG(tabs);
        }

        /// <summary>
        /// Carries over the side object a setter depends on: a font setter brings
        /// parentFormatting's RunFonts and an LXC.UC setter brings its ParagraphSpacing, replacing
        /// this style's. Other setters and a null parent change nothing; Q passes whichever input
        /// supplied the kept setter.
        /// </summary>
        private void TransferParentFormatting(BHD setter, DGD parentFormatting)
        {
            if (parentFormatting == null)
                return;

            if (setter.Property.Name == DQC.J.Name)
            {
                this.RunFonts = parentFormatting.RunFonts;
            }
            else if (setter.Property.Name == LXC.UC.Name)
            {
                this.ParagraphSpacing = parentFormatting.ParagraphSpacing;
            }
        }

        /// <summary>
        /// Moves this style's setter with the same Name and TargetType as the given one into
        /// parentStyle, creating that with the same Open XML element on first use, so U can merge
        /// it back later under this style's own setters. At most one setter moves per call, and
        /// nothing moves when none matches.
        /// </summary>
        private void TransferParentFormatting(BHD setter, bool isComplexScript)
        {
            if (setter == null)
                return;

            var setters = isComplexScript ? ComplexScriptSetters : Setters;
            if (setters.Count > 0)
            {
                foreach (SetterBase setterBase in setters)
                {
                    BHD currentSetter = (BHD)setterBase;
                    if (setter.Property.Name != currentSetter.Property.Name)
                        continue;
                    if (setter.TargetType != currentSetter.TargetType)
                        continue;

                    if (this.parentStyle == null)
                    {
                        this.parentStyle = new DGD(this.OpenXmlStyle);
                    }

                    if (isComplexScript)
                        this.parentStyle.ComplexScriptSetters.Add(currentSetter);
                    else
                        this.parentStyle.Setters.Add(currentSetter);

                    setters.Remove(currentSetter);
                    break;
                }
            }
        }
    }
}
