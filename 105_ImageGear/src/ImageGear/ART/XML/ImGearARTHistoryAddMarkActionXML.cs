/*
 * The record of adding a mark: its GUID string, the mark's ID, the group name, and the whole
 * serialized mark in MarkObj.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
/// <summary>
/// The root mapping lets this record be serialized by itself. A null instance is written as a nil
/// root element.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryAddMarkActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryAddMarkActionXML {

    public string RecordGUID;

    public int MarkID;

    public string GroupName;

    public ImGearARTMarkObjectXML MarkObj;
}
}
