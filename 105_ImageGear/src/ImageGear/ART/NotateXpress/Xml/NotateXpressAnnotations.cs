/*
 * Root of the NotateXpress annotation XML as mapped by XmlSerializer. The root element has no
 * namespace, holds one Page element per page, and carries CreatedBy, Version and CreateDate
 * attributes.
 */
namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;
    
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class NotateXpressAnnotations {
        
        [System.Xml.Serialization.XmlElementAttribute("Page")]
        public NotateXpressAnnotationsPage[] Page;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CreatedBy;
        
        /// <summary>
        /// Version is an xs:integer attribute kept as a string, so it is read as text and not
        /// parsed into a number.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string Version;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CreateDate;
    }
}
