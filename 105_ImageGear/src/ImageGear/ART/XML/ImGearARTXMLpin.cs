using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// The pin of a text mark: its ImGearARTPinAlignment value and colour.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLpin {

    public int Alignment;

    public ImGearARTXMLrgb Color;
}
}
