namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;
    
    /// <summary>
    /// One note object of a page layer as XmlSerializer maps it. Its text strings, bounding points
    /// and font are child elements, and colours, flags, times and numbers are attributes. Each bool
    /// Specified field controls whether the value attribute just before it is written, and records
    /// whether that attribute was present on read.
    /// </summary>
    public class NotateXpressAnnotationsPageLayerNote
    {
        public string TextString;
        
        public string ItemName;
        
        public string UserString;
        
        public string ToolTipText;
        
        /// <summary>
        /// The array is written inside a BoundingRectangle element, with one Point child per item.
        /// IsNullable=false means a null item is not written as a nil element.
        /// </summary>
        [XmlArrayItemAttribute("Point", IsNullable=false)]
        public NotateXpressAnnotationsPageLayerNotePoint[] BoundingRectangle;
        
        /// <summary>
        /// The note's font uses the shared Font class, written as an element named Font.
        /// </summary>
        public Font Font;
        
        [XmlAttributeAttribute()]
        public string TextColor;
        
        [XmlAttributeAttribute()]
        public string BackColor;
        
        [XmlAttributeAttribute()]
        public bool Locked;
        
        /// <summary>
        /// Without this flag set to true, Locked is not written even when it is true.
        /// </summary>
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
        
        /// <summary>
        /// CreateTime is kept as raw text and not parsed into a date.
        /// </summary>
        [XmlAttributeAttribute()]
        public string CreateTime;
        
        [XmlAttributeAttribute()]
        public bool TextLocked;
        
        [XmlIgnoreAttribute()]
        public bool TextLockedSpecified;
        
        [XmlAttributeAttribute()]
        public TextJustification TextJustification;
        
        [XmlIgnoreAttribute()]
        public bool TextJustificationSpecified;
        
        /// <summary>
        /// UserLong and GroupNumber are integer-typed strings, which are null when the attribute is
        /// missing.
        /// </summary>
        [XmlAttributeAttribute(DataType="integer")]
        public string UserLong;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string GroupNumber;
        
        [XmlAttributeAttribute()]
        public bool Fixed;
        
        [XmlIgnoreAttribute()]
        public bool FixedSpecified;
        
        /// <summary>
        /// The attribute takes its name from the field, WangType, not from its type Wang. Renaming
        /// the field would change the XML.
        /// </summary>
        [XmlAttributeAttribute()]
        public Wang WangType;
        
        [XmlIgnoreAttribute()]
        public bool WangTypeSpecified;
    }
}
