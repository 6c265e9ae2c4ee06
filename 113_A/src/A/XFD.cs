namespace A
{
    using DocumentFormat.OpenXml;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Markup;

    internal class XFD : Setter, ICloneable
    {
        private XFD(bool isToggleProperty, DependencyProperty property, object value, Type targetType, Type sourceType, bool isOff, bool isDirectFormatting) : base(property, value)
        {
            this.IsToggleProperty = isToggleProperty;
            // A null target type falls back to the property's OwnerType, so TargetType is not null
            // after construction.
            this.TargetType = targetType ?? property.OwnerType;
            this.SourceType = sourceType;
            this.IsOff = isOff;
            this.IsDirectFormatting = isDirectFormatting;
        }

        public bool IsToggleProperty { get; private set; }

        public Type TargetType { get; private set; }

        public Type SourceType { get; private set; }

        public bool IsOff { get; private set; }

        public bool IsDirectFormatting { get; private set; }

        public static XFD G(DependencyProperty property, object value)
        {
            return new XFD(false, property, value, null, typeof(DocumentFormat.OpenXml.OpenXmlElement), false, false);
        }

        public static XFD G(DependencyProperty property, object value, bool isOff)
        {
            return new XFD(false, property, value, null, typeof(DocumentFormat.OpenXml.OpenXmlElement), isOff, false);
        }

        public static XFD G(bool isToggleProperty, DependencyProperty property, object value, bool isOff)
        {
            return new XFD(isToggleProperty, property, value, null, typeof(DocumentFormat.OpenXml.OpenXmlElement), isOff, false);
        }

        public static XFD G(DependencyProperty property, object value, bool isOff, bool isDirectFormatting)
        {
            return new XFD(false, property, value, null, typeof(DocumentFormat.OpenXml.OpenXmlElement), isOff, isDirectFormatting);
        }

        public static XFD G(bool isToggleProperty, DependencyProperty property, object value, bool isOff, bool isDirectFormatting)
        {
            return new XFD(isToggleProperty, property, value, null, typeof(DocumentFormat.OpenXml.OpenXmlElement), isOff, isDirectFormatting);
        }

        public static XFD G<TargetType>(DependencyProperty property, object value) where TargetType: OPC
        {
            return new XFD(false, property, value, typeof(TargetType), typeof(DocumentFormat.OpenXml.OpenXmlElement), false, false);
        }

        public static XFD G<TargetType, SourceType>(DependencyProperty property, object value) where TargetType: OPC where SourceType: DocumentFormat.OpenXml.OpenXmlElement
        {
            return new XFD(false, property, value, typeof(TargetType), typeof(SourceType), false, false);
        }

        /// <summary>
        /// The copy gets the same property, type and flags. A value implementing ICloneable is
        /// replaced by its clone, while any other value object is shared with the original.
        /// Assigning Value is possible because the fresh setter has not been sealed.
        /// </summary>
        public XFD H()
        {
            XFD xfd = new XFD(this.IsToggleProperty, base.Property, base.Value, this.TargetType, this.SourceType, this.IsOff, this.IsDirectFormatting);
            if (base.Value is ICloneable)
            {
                xfd.Value = ((ICloneable)base.Value).Clone();
            }
            return xfd;
        }

        object ICloneable.Clone()
        {
            return this.H();
        }

        /// <summary>
        /// When addToExisting is false, the new Thickness simply replaces the value. Otherwise the
        /// current value must already be a Thickness, or the unboxing cast throws, and each side is
        /// summed: 1,2,3,4 plus 1,1,1,1 gives 2,3,4,5. Both paths return this same setter.
        /// </summary>
        public XFD I(Thickness newValue, bool addToExisting)
        {
            if (!addToExisting)
            {
                base.Value = newValue;
                return this;
            }
            Thickness thickness = (Thickness) base.Value;
            thickness.Left += newValue.Left;
            thickness.Top += newValue.Top;
            thickness.Right += newValue.Right;
            thickness.Bottom += newValue.Bottom;
            base.Value = thickness;
            return this;
        }

        public override string ToString()
        {
            // A null value prints a fixed placeholder string, and the toggle and off markers
            // appear only when their flags are true.
            return string.Concat(new object[] { this.IsToggleProperty ? WLD.B(0x518e) : string.Empty, this.TargetType.Name, WLD.B(0x2087), base.Property.Name, WLD.B(0x5195), (base.Value != null) ? base.Value.ToString() : WLD.B(0x5198), this.IsOff ? WLD.B(0x51a1) : string.Empty });
        }
    }
}
