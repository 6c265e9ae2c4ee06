namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;

    /// <summary>
    /// One text item in a layer.
    /// </summary>
    public class NotateXpressAnnotationsPageLayerText
    {
        public string TextString;

        public string ItemName;

        public string UserString;

        public string ToolTipText;

        [XmlArrayItemAttribute("Point", IsNullable=false)]
        public NotateXpressPointType[] BoundingRectangle;

        public Font Font;

        [XmlAttributeAttribute()]
        public string PenColor;

        [XmlAttributeAttribute(DataType="integer")]
        public string PenWidth;

        [XmlAttributeAttribute()]
        public string TextColor;

        [XmlAttributeAttribute()]
        public string BackColor;

        [XmlAttributeAttribute()]
        public BackStyle BackStyle;

        [XmlIgnoreAttribute()]
        public bool BackStyleSpecified;

        [XmlAttributeAttribute()]
        public string HatchColor;

        [XmlAttributeAttribute()]
        public HatchStyle HatchStyle;

        [XmlIgnoreAttribute()]
        public bool HatchStyleSpecified;

        [XmlAttributeAttribute()]
        public bool Locked;

        [XmlIgnoreAttribute()]
        public bool LockedSpecified;

        [XmlAttributeAttribute()]
        public bool Visible;

        [XmlIgnoreAttribute()]
        public bool VisibleSpecified;

        [XmlAttributeAttribute()]
        public bool ShowHandles;

        [XmlIgnoreAttribute()]
        public bool ShowHandlesSpecified;

        [XmlAttributeAttribute()]
        public bool Moveable;

        [XmlIgnoreAttribute()]
        public bool MoveableSpecified;

        [XmlAttributeAttribute()]
        public bool Selected;

        [XmlIgnoreAttribute()]
        public bool SelectedSpecified;

        [XmlAttributeAttribute()]
        public bool Sizeable;

        [XmlIgnoreAttribute()]
        public bool SizeableSpecified;

        [XmlAttributeAttribute()]
        public string CreateTime;

        [XmlAttributeAttribute(DataType="integer")]
        public string UserLong;

        [XmlAttributeAttribute(DataType="integer")]
        public string GroupNumber;

        [XmlAttributeAttribute()]
        public bool Fixed;

        [XmlIgnoreAttribute()]
        public bool FixedSpecified;

        [XmlAttributeAttribute()]
        public AutoSize AutoSize;

        [XmlIgnoreAttribute()]
        public bool AutoSizeSpecified;

        [XmlAttributeAttribute()]
        public bool TextLocked;

        [XmlIgnoreAttribute()]
        public bool TextLockedSpecified;

        [XmlAttributeAttribute()]
        public TextJustification TextJustification;

        [XmlIgnoreAttribute()]
        public bool TextJustificationSpecified;

        [XmlAttributeAttribute()]
        public TextOrientation TextOrientation;

        [XmlIgnoreAttribute()]
        public bool TextOrientationSpecified;

        [XmlAttributeAttribute()]
        public Wang WangType;

        [XmlIgnoreAttribute()]
        public bool WangTypeSpecified;
    }
}
