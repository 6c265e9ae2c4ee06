/*
 * Leaf types shared by the NotateXpress annotation XML. Font is an element whose settings are
 * integer-typed attributes kept as strings, plus a text value. The three point classes each carry
 * decimal X and Y attributes.
 */
namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;
    
    public class Font
    {
        
        [XmlAttributeAttribute(DataType="integer")]
        public string Height;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string Width;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string Escapement;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string Orientation;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string Weight;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string Italic;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string UnderLine;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string StrikeOut;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string CharSet;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string OutPrecision;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string ClipPrecision;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string Quality;
        
        [XmlAttributeAttribute(DataType="integer")]
        public string PitchAndFamily;
        
        /// <summary>
        /// XmlText puts Value in the element's own text content, next to the attributes above,
        /// instead of in a child element.
        /// </summary>
        [XmlTextAttribute()]
        public string Value;
    }

    /// <summary>
    /// Point type used for the protractor's Points and BoundingRectangle lists.
    /// </summary>
    public class NotateXpressPointType
    {
        /// <summary>
        /// Decimal holds the coordinate exactly as written in the XML text, including any fraction.
        /// </summary>
        [XmlAttributeAttribute()]
        public decimal X;
        
        [XmlAttributeAttribute()]
        public decimal Y;
    }

    /// <summary>
    /// Has the same XML shape as NotateXpressPointType but is a separate class, used by note
    /// bounding rectangles. The types cannot be assigned to each other in C#.
    /// </summary>
    public class NotateXpressAnnotationsPageLayerNotePoint
    {
        
        [XmlAttributeAttribute()]
        public decimal X;
        
        [XmlAttributeAttribute()]
        public decimal Y;
    }

    /// <summary>
    /// Another point class with the same shape, kept distinct from the other two.
    /// </summary>
    public class NotateXpressAnnotationsPageLayerBlockHighlightPoint
    {
        [XmlAttributeAttribute()]
        public decimal X;
        
        [XmlAttributeAttribute()]
        public decimal Y;
    }
}
