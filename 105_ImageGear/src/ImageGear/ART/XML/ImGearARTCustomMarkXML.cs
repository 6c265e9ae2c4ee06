using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Custom mark: the user type a registered controller draws.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTCustomMarkXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public string UserType;
}
}
