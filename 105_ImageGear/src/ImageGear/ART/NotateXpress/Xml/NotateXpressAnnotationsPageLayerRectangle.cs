namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;

    /// <summary>
    /// One rectangle item in a layer.
    /// </summary>
    public class NotateXpressAnnotationsPageLayerRectangle
    {
        public string ItemName;

        public string UserString;

        public string ToolTipText;

        [XmlArrayItemAttribute("Point", IsNullable=false)]
        public NotateXpressPointType[] BoundingRectangle;

        [XmlAttributeAttribute()]
        public string PenColor;

        [XmlAttributeAttribute(DataType="integer")]
        public string PenWidth;

        [XmlAttributeAttribute()]
        public string FillColor;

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
        public bool UserDraw;

        [XmlIgnoreAttribute()]
        public bool UserDrawSpecified;

        [XmlAttributeAttribute()]
        public Wang WangType;

        [XmlIgnoreAttribute()]
        public bool WangTypeSpecified;
    }
}
