using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// The encryption data of an encryption mark: the password bytes and the method.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLencryption {

    public byte[] Password;

    public int Method;
}
}
