namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;

    /// <summary>
    /// One polyline item in a layer.
    /// </summary>
    public class NotateXpressAnnotationsPageLayerPolyLine
    {
        public string ItemName;

        public string UserString;

        public string ToolTipText;

        [XmlArrayItemAttribute("Point", IsNullable=false)]
        public NotateXpressPointType[] Points;

        [XmlAttributeAttribute()]
        public string PenColor;

        [XmlAttributeAttribute(DataType="integer")]
        public string PenWidth;

        [XmlAttributeAttribute()]
        public PenStyle PenStyle;

        [XmlIgnoreAttribute()]
        public bool PenStyleSpecified;

        [XmlAttributeAttribute()]
        public PenFillStyle PenFillStyle;

        [XmlIgnoreAttribute()]
        public bool PenFillStyleSpecified;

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
    }
}
