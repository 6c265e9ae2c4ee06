/*
 * The record of rotating one mark by an integer RotationAngle around the Center point, together
 * with the record GUID and the mark's ID.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryRotateMarkActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryRotateMarkActionXML {

    public string RecordGUID;

    public int MarkID;

    public ImGearARTXMLpoint Center;

    public int RotationAngle;
}
}
