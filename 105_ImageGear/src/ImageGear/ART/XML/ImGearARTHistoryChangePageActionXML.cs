/*
 * The record of a change to a named property that carries no mark ID or group name. It stores the
 * old and the new value as typed ImGearARTPropertyXML items.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryChangePageActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryChangePageActionXML {

    public string RecordGUID;

    public string PropertyName;

    public ImGearARTPropertyXML OldValue;

    public ImGearARTPropertyXML NewValue;
}
}
