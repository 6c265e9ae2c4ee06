/*
 * A serializable group: a name, a description, a SecureObjectData string, and its marks written as
 * repeated Objects elements with no wrapper.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTGroupXML {

    public string Name;

    public string Description;

    public string SecureObjectData;

    [System.Xml.Serialization.XmlElementAttribute("Objects")]
    public ImGearARTMarkObjectXML[] Objects;
}
}
