/*
 * The serializable form of a line mark. It holds the shared mark data, bounds, line style, a
 * Closed flag, a point sequence, start and end heads, an optional fill, cap style, highlighter
 * flag and opacity.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;



namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTLineXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public ImGearARTXMLline Line;

    [DefaultValueAttribute(false)]
    public bool Closed = false;

    /// <summary>
    /// The points are written as repeated Points elements with no wrapper, in array order.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Points")]
    public ImGearARTXMLpoint[] Points;

    public ImGearARTXMLhead StartHead;

    public ImGearARTXMLhead EndHead;

    [System.Xml.Serialization.XmlElement(IsNullable=true)]
    public ImGearARTXMLrgb FillColor;

    /// <summary>
    /// Fields with a DefaultValue are left out when they equal it. Their initializers supply the
    /// same value when the element is missing on read.
    /// </summary>
    [DefaultValueAttribute(0)]
    public int CapStyle = 0;

    [DefaultValueAttribute(false)]
    public bool IsHighlighter = false;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
