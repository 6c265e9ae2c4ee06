using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// A colour: red, green, blue and the reserved byte.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLrgb {

    public byte Red;

    public byte Green;

    public byte Blue;

    public byte Reserved;
}
}
