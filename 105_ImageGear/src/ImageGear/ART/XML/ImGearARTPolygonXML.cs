using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Polygon mark (filled, hollow, freehand).
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTPolygonXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    [System.Xml.Serialization.XmlElementAttribute("Points")]
    public ImGearARTXMLpoint[] Points;

    public ImGearARTXMLline Border;

    [System.Xml.Serialization.XmlElement(IsNullable=true)]
    public ImGearARTXMLrgb FillColor;

    public int FillRule;

    [DefaultValueAttribute(false)]
    public bool IsHighlighter = false;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
