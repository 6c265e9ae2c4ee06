using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// The callout of a text mark: its ImGearARTCalloutType value, the point it points to and its line.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLcallout {

    public int Type;

    public int X;

    public int Y;

    public ImGearARTXMLline Line;
}
}
