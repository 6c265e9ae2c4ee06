/*
 * The serializable form of an ellipse mark. It holds the shared mark data, the bounds, the border
 * line, an optional fill, a highlighter flag and the opacity.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;


namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTEllipseXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public ImGearARTXMLline Border;

    /// <summary>
    /// A null fill is written as a nil FillColor element instead of being left out.
    /// </summary>
    [System.Xml.Serialization.XmlElement(IsNullable=true)]
    public ImGearARTXMLrgb FillColor;

    [DefaultValueAttribute(false)]
    public bool IsHighlighter = false;

    /// <summary>
    /// An opacity of 255 equals the default, so it is not written. A missing element reads back as
    /// 255 through this initializer, so the two values must stay equal.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
