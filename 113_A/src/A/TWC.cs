using System;
using System.Windows;

namespace A
{
    /// <summary>
    /// One property value of a PowerPoint text style (YXC): the WPF Setter with the flags the style
    /// merging reads (the twin of BHD, which serves the Word styles).
    /// </summary>
    internal class TWC : Setter, ICloneable
    {
        private bool isToggle;
        private Type targetType;
        private bool isOff;
        private bool isDirectFormatting;

        /// <summary>
        /// Every public factory passes null as the target type here except the generic one, so the
        /// owner of the property becomes the target type.
        /// </summary>
        private TWC(bool toggle, DependencyProperty property, object value, Type targetType, bool off, bool directFormatting)
            : base(property, value)
        {
            IsToggleProperty = toggle;

            TargetType = targetType ?? property.OwnerType;
            IsOff = off;
            IsDirectFormatting = directFormatting;
        }

        public bool IsToggleProperty
        {
            get { return isToggle; }
            private set { isToggle = value; }
        }

        public Type TargetType
        {
            get { return targetType; }
            private set { targetType = value; }
        }

        public bool IsOff
        {
            get { return isOff; }
            private set { isOff = value; }
        }

        public bool IsDirectFormatting
        {
            get { return isDirectFormatting; }
            private set { isDirectFormatting = value; }
        }

        public static TWC F(DependencyProperty property, object value)
        {
            return new TWC(false, property, value, null, false, false);
        }

        public static TWC F(DependencyProperty property, object value, bool off)
        {
            return new TWC(false, property, value, null, off, false);
        }

        public static TWC F(bool toggle, DependencyProperty property, object value, bool off)
        {
            return new TWC(toggle, property, value, null, off, false);
        }

        public static TWC F(DependencyProperty property, object value, bool off, bool directFormatting)
        {
            return new TWC(false, property, value, null, off, directFormatting);
        }

        public static TWC F(bool toggle, DependencyProperty property, object value, bool off, bool directFormatting)
        {
            return new TWC(toggle, property, value, null, off, directFormatting);
        }

        /// <summary>
        /// Sets an explicit target type limited to KRC subclasses; the setter is never a toggle,
        /// off or direct formatting.
        /// </summary>
        public static TWC F<TTarget>(DependencyProperty property, object value) where TTarget : KRC
        {
            return new TWC(false, property, value, typeof(TTarget), false, false);
        }

        /// <summary>
        /// Copies every flag and the target type; a value that implements ICloneable is cloned, so
        /// the clone never shares it, while other values are shared as references.
        /// </summary>
        public TWC G()
        {
            TWC clone = new TWC(IsToggleProperty, Property, Value, TargetType,
                IsOff, IsDirectFormatting);
            ICloneable cloneableValue = clone.Value as ICloneable;
            if (cloneableValue != null)
                clone.Value = cloneableValue.Clone();
            return clone;
        }

        /// <summary>
        /// The interface call gives the same result as G.
        /// </summary>
        object ICloneable.Clone()
        {
            return G();
        }

        public override string ToString()
        {
            // Gives, for example, "<Toggle>TypeName Prop = value [OFF]"; a null value appears as
            // "(null)" and direct formatting is not shown.
            return (IsToggleProperty ? "<Toggle>" : string.Empty)
                + TargetType.Name + " " + Property.Name + " = "
                + (Value != null ? Value.ToString() : "(null)")
                + (IsOff ? " [OFF]" : string.Empty);
        }
    }
}
