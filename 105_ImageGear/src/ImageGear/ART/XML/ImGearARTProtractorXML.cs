using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Protractor mark: its three points and the radius of its arc.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTProtractorXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public ImGearARTXMLline Line;

    public ImGearARTXMLfont Font;

    [System.Xml.Serialization.XmlElementAttribute("Points")]
    public ImGearARTXMLpoint[] Points;

    public int CapStyle;

    public bool IsLabelVisible;

    public int Precision;

    public int AspectNumeratorX = 1;

    public int AspectDenominatorX = 1;

    public int AspectNumeratorY = 1;

    public int AspectDenominatorY = 1;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;

    public int JoinStyle;

    public int ArcRadisus;
}
}
