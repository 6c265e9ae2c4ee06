using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Curve mark: the points a cardinal spline with the given tension runs through.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTCurveXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public ImGearARTXMLline Line;

    [System.Xml.Serialization.XmlElementAttribute("Points")]
    public ImGearARTXMLpoint[] Points;

    public float Tension;

    public int CapStyle;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
