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

        public static YXC R(YXC first, YXC second, OLD context)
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
            foreach (TWC firstSetter in first.Setters)
            {
                found = false;
                foreach (TWC secondSetter in second.Setters)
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
                                    result.toggledOffSetters.Add(secondSetter.G());
                                else
                                    result.Setters.Add(secondSetter.G());
                            }
                            found = true;
                            break;
                        }
                }
                if (!found)
                    result.Setters.Add(firstSetter.G());
            }
            // This second pass adds setters that exist only in second. Matched pairs were already
            // handled above, so nothing is added twice.
            foreach (TWC secondSetter in second.Setters)
            {
                found = false;
                foreach (TWC firstSetter in first.Setters)
                {
                    if (secondSetter.Property.Name == firstSetter.Property.Name)
                        if (secondSetter.TargetType == firstSetter.TargetType)
                        {
                            found = true;
                            break;
                        }
                }
                if (!found)
                    result.Setters.Add(secondSetter.G());
            }
            // Complex-script setters match on property name alone, without target type, and apply
            // the same toggle cancel rule as the main setters.
            if (first.ComplexScriptSetters.Count != 0 || second.ComplexScriptSetters.Count != 0)
            {
                foreach (TWC firstSetter in first.ComplexScriptSetters)
                {
                    found = false;
                    foreach (TWC secondSetter in second.ComplexScriptSetters)
                    {
                        if (firstSetter.Property.Name == secondSetter.Property.Name)
                        {
                            if (secondSetter.IsToggleProperty && !secondSetter.IsDirectFormatting && secondSetter.IsOff == firstSetter.IsOff)
                                result.toggledOffComplexScriptSetters.Add(secondSetter.G());
                            else
                                result.ComplexScriptSetters.Add(secondSetter.G());
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        result.ComplexScriptSetters.Add(firstSetter.G());
                }
                foreach (TWC secondSetter in second.ComplexScriptSetters)
                {
                    found = false;
                    foreach (TWC firstSetter in first.ComplexScriptSetters)
                    {
                        if (secondSetter.Property.Name == firstSetter.Property.Name)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        result.ComplexScriptSetters.Add(secondSetter.G());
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
            clone.suppressedStyle = suppressedStyle;
            foreach (TWC setter in Setters)
                clone.Setters.Add(setter.G());
            if (ComplexScriptSetters.Count != 0)
                foreach (TWC setter in ComplexScriptSetters)
                    clone.ComplexScriptSetters.Add(setter.G());
            if (toggledOffSetters.Count != 0)
                foreach (TWC setter in toggledOffSetters)
                    clone.toggledOffSetters.Add(setter.G());
            if (toggledOffComplexScriptSetters.Count != 0)
                foreach (TWC setter in toggledOffComplexScriptSetters)
                    clone.toggledOffComplexScriptSetters.Add(setter.G());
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
        public void U(YXC parentStyle)
        {
            for (int index = 0; index < Setters.Count; index++)
            {
                TWC setter = Setters[index] as TWC;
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
                    TWC setter = ComplexScriptSetters[index] as TWC;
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
                    foreach (TWC setter in toggledOffSetters)
                        parentStyle.SuppressSetter(setter, false);
                    toggledOffSetters.Clear();
                }
                if (toggledOffComplexScriptSetters.Count != 0)
                {
                    foreach (TWC setter in toggledOffComplexScriptSetters)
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
        public YXC V(OLD context)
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
        public void W(TWC setter, bool complexScript)
        {
            if (setter == null)
                return;
            SetterBaseCollection collection = complexScript ? ComplexScriptSetters : Setters;
            if (collection.Count > 0)
                foreach (TWC existing in collection)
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
            TWC setter = null;
            foreach (BWC inline in paragraph.Inlines)
            {
                style = inline.Style;
                if (style != null)
                {
                    setter = style.Y(property);
                    if (setter != null)
                    {
                        Setters.Add(setter.G());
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
        public TWC Y(DependencyProperty property)
        {
            foreach (TWC setter in Setters)
                if (setter.Property.Name == property.Name)
                    if (setter.TargetType == property.OwnerType)
                        return setter;
            return null;
        }

        public TWC Y<TElement>(DependencyProperty property) where TElement : KRC
        {
            System.Type targetType = typeof(TElement);
            foreach (TWC setter in Setters)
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
            TWC setter = Y(property);
            if (setter == null)
                return false;
            value = (TValue)setter.Value;
            return true;
        }

        public bool Z<TValue, TElement>(DependencyProperty property, ref TValue value) where TElement : KRC
        {
            TWC setter = Y<TElement>(property);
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
            TWC setter = Y(property);
            if (setter == null)
                Setters.Add(TWC.F(property, value));
            else
                setter.Value = value;
        }

        /// <summary>
        /// Merges list-valued setters such as decoration collections. New items are appended to the
        /// existing list in place, skipping duplicates. If the stored value has a different runtime
        /// type, a second setter is appended instead of merging. A null Value on either setter
        /// throws.
        /// </summary>
        public void BB<TList>(TWC setter) where TList : System.Collections.IList
        {
            TWC existing = Y(setter.Property);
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
            TWC setter;
            foreach (TWC complexScriptSetter in ComplexScriptSetters)
            {
                found = false;
                index = 0;
                while (index < Setters.Count)
                {
                    setter = Setters[index] as TWC;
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
        private void SuppressSetter(TWC setter, bool complexScript)
        {
            if (setter == null)
                return;
            SetterBaseCollection collection = complexScript ? ComplexScriptSetters : Setters;
            if (collection.Count > 0)
                foreach (TWC existing in collection)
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
    }
}
