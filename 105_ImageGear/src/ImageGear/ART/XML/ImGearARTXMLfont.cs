using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// A font: face name, size in points, FontStyle bits and whether the size ignores the page resolution.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLfont {

    public string Name;

    public float Size;

    public int Style;

    [DefaultValueAttribute(false)]
    public bool DisablePPM = false;
}
}
