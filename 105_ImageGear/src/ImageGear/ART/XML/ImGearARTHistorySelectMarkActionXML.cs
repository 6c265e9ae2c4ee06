/*
 * The record of a selection change on one mark. It pairs the record GUID and MarkID with the
 * selection state that results.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistorySelectMarkActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistorySelectMarkActionXML {

    public string RecordGUID;

    public int MarkID;

    public bool IsSelected;
}
}
