/*
 * The record of moving one mark by integer offsets. A move of 10 right and 5 up stores OffsetX 10
 * and OffsetY -5 when y grows downward.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryMoveMarkActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryMoveMarkActionXML {

    public string RecordGUID;

    public int MarkID;

    public int OffsetX;

    public int OffsetY;
}
}
