namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;

    /// <summary>
    /// One ruler item in a layer.
    /// </summary>
    public class NotateXpressAnnotationsPageLayerRuler
    {
        public string ItemName;

        public string UserString;

        public string ToolTipText;

        [XmlArrayItemAttribute("Point", IsNullable=false)]
        public NotateXpressPointType[] Points;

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
        public bool ShowAbbreviations;

        [XmlIgnoreAttribute()]
        public bool ShowAbbreviationsSpecified;

        [XmlAttributeAttribute()]
        public Measurement MeasureChoice;

        [XmlIgnoreAttribute()]
        public bool MeasureChoiceSpecified;

        [XmlAttributeAttribute()]
        public bool ShowGauge;

        [XmlIgnoreAttribute()]
        public bool ShowGaugeSpecified;

        [XmlAttributeAttribute(DataType="integer")]
        public string GaugeLength;

        [XmlAttributeAttribute(DataType="integer")]
        public string Precision;

        [XmlAttributeAttribute()]
        public bool ShowLength;

        [XmlIgnoreAttribute()]
        public bool ShowLengthSpecified;

        [XmlAttributeAttribute()]
        public string RulerLength;

        [XmlAttributeAttribute()]
        public LineEndStyle BeginPointStyle;

        [XmlIgnoreAttribute()]
        public bool BeginPointStyleSpecified;

        [XmlAttributeAttribute()]
        public LineEndStyle EndPointStyle;

        [XmlIgnoreAttribute()]
        public bool EndPointStyleSpecified;
    }
}
