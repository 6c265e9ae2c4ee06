/*
 * The record of removing a mark. It has the same fields as the add-mark record: the GUID string,
 * the mark ID, the group name and the complete serialized mark.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryRemoveMarkActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryRemoveMarkActionXML {

    public string RecordGUID;

    public int MarkID;

    public string GroupName;

    public ImGearARTMarkObjectXML MarkObj;
}
}
