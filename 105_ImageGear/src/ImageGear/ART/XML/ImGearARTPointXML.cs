using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Point mark: a dot of the given width and colour.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTPointXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public ImGearARTXMLpoint Point;

    public int Width;

    public ImGearARTXMLrgb Color;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;
}
}
