using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// A pen: width, ImGearARTPenStyle value and colour.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLline {

    public int Width;

    public int Style;

    public ImGearARTXMLrgb Color;
}
}
