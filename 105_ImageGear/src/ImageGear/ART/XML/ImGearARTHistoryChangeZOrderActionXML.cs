/*
 * The record of a z-order change. It keeps the new order and the old order only as plain strings,
 * with no parsing or validation here.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryChangeZOrderActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryChangeZOrderActionXML {

    public string RecordGUID;

    public string NewZOrder;

    public string OldZOrder;
   }
}
