/*
 * Wraps a WPF dependency property and its value as a Setter that also records whether the property
 * toggles, which type it applies to, whether it is switched off and whether it came from direct
 * formatting. Every static Create overload goes through one private constructor. The extra flags
 * have private setters, so they are fixed once the setter is built. Copy, which the
 * ICloneable.Clone implementation returns, builds a separate setter and clones its value when
 * possible, and ToString joins the flags, target type, property name and value into one line.
 */
using System;
using System.Windows;

namespace A
{
    /// <summary>
    /// Represents the current value for a property that is referenced in a <see cref="KRC"/>.
    /// </summary>
    internal class FormattingSetter : System.Windows.Setter, System.ICloneable
    {
        private bool isToggleProperty;
        private System.Type targetType;
        private bool isOff;
        private bool isDirectFormatting;
        
        private FormattingSetter(bool toggle, System.Windows.DependencyProperty property, object value, System.Type target, bool off, bool directFormatting):
            base(property, value)
        {
            IsToggleProperty = toggle;
            // With no explicit target, TargetType falls back to the type that registered the
            // property, so every overload except Create<TTarget> ends up with the property's
            // OwnerType here.
            TargetType = target ?? property.OwnerType;
            IsOff = off;
            IsDirectFormatting = directFormatting;
        }

        public bool IsToggleProperty
        {
            get
            {
                return this.isToggleProperty;
            }

            private set
            {
                this.isToggleProperty = value;
            }
        }

        public System.Type TargetType
        {
            get
            {
                return targetType;
            }

            private set
            {
                targetType = value;
            }
        }

        public bool IsOff
        {
            get
            {
                return isOff;
            }

            private set
            {
                isOff = value;
            }
        }

        public bool IsDirectFormatting
        {
            get
            {
                return isDirectFormatting;
            }

            private set
            {
                isDirectFormatting = value;
            }
        }

        public static FormattingSetter Create(System.Windows.DependencyProperty property, object value)
        {
            return new FormattingSetter(false, property, value, null, false, false);
        }

        public static FormattingSetter Create(System.Windows.DependencyProperty property, object value, bool off)
        {
            return new FormattingSetter(false, property, value, null, off, false);
        }

        public static FormattingSetter Create(bool toggle, System.Windows.DependencyProperty property, object value, bool off)
        {
            return new FormattingSetter(toggle, property, value, null, off, false);
        }

        public static FormattingSetter Create(System.Windows.DependencyProperty property, object value, bool off, bool directFormatting)
        {
            return new FormattingSetter(false, property, value, null, off, directFormatting);
        }

        public static FormattingSetter Create(bool toggle, System.Windows.DependencyProperty property, object value, bool off, bool directFormatting)
        {
            return new FormattingSetter(toggle, property, value, null, off, directFormatting);
        }

        /// <summary>
        /// TTarget is constrained to KRC, and this is the only overload that sets TargetType to
        /// something other than the property's owner; the toggle, off and direct-formatting flags
        /// are all false.
        /// </summary>
        public static FormattingSetter Create<TTarget>(System.Windows.DependencyProperty property, object value) where TTarget : KRC
        {
            return new FormattingSetter(false, property, value, typeof(TTarget), false, false);
        }

        public FormattingSetter Copy()
        {
            FormattingSetter setter = new FormattingSetter(IsToggleProperty, Property, Value, TargetType, IsOff, IsDirectFormatting);

            // A value that implements ICloneable is replaced by its clone, so the copy does not
            // share that object with the original; any other value, such as a string or boxed
            // number, stays the same reference.
            System.ICloneable cloneableValue = setter.Value as System.ICloneable;

            if (cloneableValue != null)
            {
                setter.Value = cloneableValue.Clone();
            }

            return setter;
        }

        object System.ICloneable.Clone()
        {
            return Copy();
        }

        public override string ToString()
        {
            // Builds an optional prefix when the property toggles, then the target type name,
            // property name and value, with a fixed text in place of a null value and an optional
            // suffix when IsOff is set.
            return (IsToggleProperty ? WLD.B(20878) : string.Empty) + TargetType.Name + WLD.B(8327) + Property.Name + WLD.B(20885) + (Value != null ? Value.ToString() : WLD.B(20888)) + (IsOff ? WLD.B(20897) : string.Empty);
        }
    }
}
