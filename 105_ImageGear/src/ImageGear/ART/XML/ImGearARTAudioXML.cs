using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Audio mark: the sound file it plays.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTAudioXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public string FileName;
}
}
