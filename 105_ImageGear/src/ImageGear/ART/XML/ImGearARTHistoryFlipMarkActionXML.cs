/*
 * The record of flipping one mark: its MarkID, the center point of the flip, and FlipMode stored
 * as a bare integer.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryFlipMarkActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryFlipMarkActionXML {

    public string RecordGUID;

    public int MarkID;

    public ImGearARTXMLpoint Center;

    public int FlipMode;
   }
}
