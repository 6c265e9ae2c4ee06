/*
 * The serializable form of a rectangle mark. It holds the shared mark data, the bounds, the border
 * line, a fill that may be null and is then written as nil, a highlighter flag, and an opacity
 * whose default is 255.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;


namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTRectangleXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public ImGearARTXMLline Border;

    [System.Xml.Serialization.XmlElement(IsNullable=true)]
    public ImGearARTXMLrgb FillColor;

    [DefaultValueAttribute(false)]
    public bool IsHighlighter = false;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
