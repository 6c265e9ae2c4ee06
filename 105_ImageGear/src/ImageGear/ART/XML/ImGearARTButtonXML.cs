using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Button mark: its caption, font and colours.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTButtonXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public string Text;

    public ImGearARTXMLfont Font;

    public ImGearARTXMLrgb TextColor;

    public ImGearARTXMLrgb FillColor;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
