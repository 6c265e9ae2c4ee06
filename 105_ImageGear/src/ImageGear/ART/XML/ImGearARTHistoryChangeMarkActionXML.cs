/*
 * The record of a change to a named property of the mark identified by MarkID. OldValue and
 * NewValue each wrap one typed value in ImGearARTPropertyXML.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryChangeMarkActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryChangeMarkActionXML {

    public string RecordGUID;

    public int MarkID;

    public string PropertyName;

    public ImGearARTPropertyXML OldValue;

    public ImGearARTPropertyXML NewValue;
}
}
