using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Annotation page: bounds, orientation, aspect kind, the mark ids in drawing order (four hex digits each), the groups with their marks, the popup icon and secure data.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTPageXML {

    public ImGearARTXMLrect Bounds;

    public int Orientation;

    public int AspectKind;

    public string ZOrder;

    [System.Xml.Serialization.XmlElementAttribute("ARTGroup")]
    public ImGearARTGroupXML[] ARTGroup;

    public string PopupTextIcon;

    public string SecureObjectData;
}
}
