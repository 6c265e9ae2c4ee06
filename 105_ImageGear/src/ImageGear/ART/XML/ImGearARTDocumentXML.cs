/*
 * The stored annotation document: an ARTDocument root element whose ARTPage children are read into
 * and written from the ARTPage array.
 */
using System.Xml;
using System.Xml.Serialization;


namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
[System.Xml.Serialization.XmlRootAttribute("ARTDocument", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
public class ImGearARTDocumentXML {

    /// <summary>
    /// Each page is written as a direct ARTPage child of the root, with no wrapping container
    /// element.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("ARTPage")]
    public ImGearARTPageXML[] ARTPage;

}
}
