/*
 * The record of a change to a named property of a named group. OldValue and NewValue each wrap one
 * typed value, so both the earlier state and the later state are stored.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryChangeGroupActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryChangeGroupActionXML {

    public string RecordGUID;

    public string GroupName;

    public string PropertyName;

    public ImGearARTPropertyXML OldValue;

    public ImGearARTPropertyXML NewValue;
}
}
