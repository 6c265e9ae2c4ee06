using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Rich text mark: its RTF bytes.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTRichTextXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public byte[] RTF;

    public ImGearARTXMLline Border;

    [System.Xml.Serialization.XmlElement(IsNullable=true)]
    public ImGearARTXMLrgb FillColor;

    public int Orientation;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
