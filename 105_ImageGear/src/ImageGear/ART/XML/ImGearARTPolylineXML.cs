/*
 * The serializable form of a polyline mark. It has the same fields as the line form plus
 * JoinStyle, and the fields are written in declaration order.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;


namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTPolylineXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public ImGearARTXMLline Line;

    [DefaultValueAttribute(false)]
    public bool Closed = false;

    /// <summary>
    /// Each point is a separate Points element with no container, kept in array order.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Points")]
    public ImGearARTXMLpoint[] Points;

    public ImGearARTXMLhead StartHead;

    public ImGearARTXMLhead EndHead;

    [System.Xml.Serialization.XmlElement(IsNullable=true)]
    public ImGearARTXMLrgb FillColor;

    [DefaultValueAttribute(0)]
    public int CapStyle = 0;

    /// <summary>
    /// A JoinStyle of 0 is not written. On read, a missing JoinStyle element leaves this
    /// initializer's 0 in place.
    /// </summary>
    [DefaultValueAttribute(0)]
    public int JoinStyle = 0;

    [DefaultValueAttribute(false)]
    public bool IsHighlighter = false;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
