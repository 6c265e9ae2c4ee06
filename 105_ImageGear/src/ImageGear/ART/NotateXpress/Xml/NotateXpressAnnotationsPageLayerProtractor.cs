/*
 * One protractor object of a page layer as XmlSerializer maps it. Its text strings, two point
 * lists and font are child elements, and the pen, colour, flags, angle and measurement settings
 * are attributes. Each bool Specified field governs the attribute just before it, and records on
 * read whether that attribute appeared. Numbers typed as integer stay strings, so callers parse
 * them and must handle null for a missing attribute.
 */
namespace ImageGear.ART.NotateXpress.Xml {
    using System.Xml.Serialization;
    
    public class NotateXpressAnnotationsPageLayerProtractor {
        
        public string ItemName;
        
        public string UserString;

        public string ToolTipText;
        
        /// <summary>
        /// Points and BoundingRectangle use the same item type and the same Point item name. Only
        /// their wrapping element names differ, and those names come from the field names.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Point", IsNullable=false)]
        public NotateXpressPointType[] Points;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Point", IsNullable=false)]
        public NotateXpressPointType[] BoundingRectangle;
        
        /// <summary>
        /// The shared Font class, written as a Font child element.
        /// </summary>
        public Font Font;
        
        /// <summary>
        /// PenColor is raw text and PenWidth an integer-typed string; neither is converted here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PenColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string PenWidth;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Locked;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LockedSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Visible;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VisibleSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ShowHandles;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowHandlesSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Moveable;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MoveableSpecified;
        
        /// <summary>
        /// PenStyle and PenFillStyle each need their own Specified flag set to true to be written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PenStyle PenStyle;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PenStyleSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PenFillStyle PenFillStyle;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PenFillStyleSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Selected;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectedSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Sizeable;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SizeableSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CreateTime;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string UserLong;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string GroupNumber;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Fixed;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedSpecified;
        
        /// <summary>
        /// The text and back colours are plain string attributes, left out when null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TextColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BackColor;
        
        /// <summary>
        /// BackStyle follows the same Specified rule as the other non-string attributes.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BackStyle BackStyle;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BackStyleSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ShowAbbreviations;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowAbbreviationsSpecified;
        
        /// <summary>
        /// The attribute is named MeasureChoice after the field, not Measurement after its type.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Measurement MeasureChoice;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeasureChoiceSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ShowAngle;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowAngleSpecified;
        
        /// <summary>
        /// GaugeLength and Precision are integer-typed strings with no Specified flag, so null
        /// alone marks them as absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string GaugeLength;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string Precision;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ShowGauge;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowGaugeSpecified;
        
        /// <summary>
        /// ProtractorAngle is likewise kept as text. Code that needs the angle must parse it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ProtractorAngle;
        
        /// <summary>
        /// BeginPointStyle and EndPointStyle share the LineEndStyle type but have separate
        /// Specified flags, so either end can be present without the other.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LineEndStyle BeginPointStyle;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BeginPointStyleSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LineEndStyle EndPointStyle;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EndPointStyleSpecified;
    }
}
