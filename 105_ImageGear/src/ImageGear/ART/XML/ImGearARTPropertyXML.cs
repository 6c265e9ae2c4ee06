/*
 * One typed property value, such as the old or new value in a history record, held in Item.
 */
using System.Xml;
using System.Xml.Serialization;


namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTPropertyXML {

    /// <summary>
    /// There is no choice identifier here because every element name maps to a distinct type, so
    /// the runtime type picks the name. A boxed int is written as INT, a short as SHORT, a byte as
    /// UNSIGNEDBYTE and a string as STRING. A value of any type not listed makes serialization
    /// fail. Reading back yields the matching boxed type, so callers must cast Item to the exact
    /// type, such as short rather than int.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("SHORT", typeof(short))]
    [System.Xml.Serialization.XmlElementAttribute("CALLOUT", typeof(ImGearARTXMLcallout))]
    [System.Xml.Serialization.XmlElementAttribute("INT", typeof(int))]
    [System.Xml.Serialization.XmlElementAttribute("RECTANGLE", typeof(ImGearARTXMLrect))]
    [System.Xml.Serialization.XmlElementAttribute("RESOLUTION", typeof(ImGearARTXMLresolution))]
    [System.Xml.Serialization.XmlElementAttribute("BOOLEAN", typeof(bool))]
    [System.Xml.Serialization.XmlElementAttribute("DOUBLE", typeof(double))]
    [System.Xml.Serialization.XmlElementAttribute("RGB", typeof(ImGearARTXMLrgb))]
    [System.Xml.Serialization.XmlElementAttribute("FLOAT", typeof(float))]
    [System.Xml.Serialization.XmlElementAttribute("PIN", typeof(ImGearARTXMLpin))]
    [System.Xml.Serialization.XmlElementAttribute("LINE", typeof(ImGearARTXMLline))]
    [System.Xml.Serialization.XmlElementAttribute("ENCRYPTION", typeof(ImGearARTXMLencryption))]
    [System.Xml.Serialization.XmlElementAttribute("THICKNESS", typeof(ImGearARTXMLthickness))]
    [System.Xml.Serialization.XmlElementAttribute("FONT", typeof(ImGearARTXMLfont))]
    [System.Xml.Serialization.XmlElementAttribute("POINT", typeof(ImGearARTXMLpoint))]
    [System.Xml.Serialization.XmlElementAttribute("UNSIGNEDBYTE", typeof(byte))]
    [System.Xml.Serialization.XmlElementAttribute("STRING", typeof(string))]
    public object Item;
}
}
