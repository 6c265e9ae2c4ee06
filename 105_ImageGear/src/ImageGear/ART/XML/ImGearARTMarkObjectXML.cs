/*
 * One mark inside a page or a group: a CoordinatesType byte, an integer ID, and exactly one typed
 * mark body in Item. The element name of the body decides the type, and ItemElementName records
 * that name so it can be written back the same way.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTObject", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTMarkObjectXML {

    public byte CoordinatesType;

    public int ID;

    /// <summary>
    /// The choice identifier is needed because ELLIPSE and RESERVED both map to
    /// ImGearARTEllipseXML, so the runtime type alone cannot decide the element name. On write, the
    /// serializer takes the name from ItemElementName. On read, it sets ItemElementName from the
    /// element it found. For example, an ImGearARTEllipseXML with ItemElementName set to ELLIPSE is
    /// written as an ELLIPSE element. The same object marked RESERVED is written as a RESERVED
    /// element. Item's type must match the type mapped to the chosen name.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("POLYLINE", typeof(ImGearARTPolylineXML))]
    [System.Xml.Serialization.XmlElementAttribute("BUTTON", typeof(ImGearARTButtonXML))]
    [System.Xml.Serialization.XmlElementAttribute("LINE", typeof(ImGearARTLineXML))]
    [System.Xml.Serialization.XmlElementAttribute("ELLIPSE", typeof(ImGearARTEllipseXML))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
    [System.Xml.Serialization.XmlElementAttribute("POPUPTEXT", typeof(ImGearARTPopupTextXML))]
    [System.Xml.Serialization.XmlElementAttribute("CUSTOM", typeof(ImGearARTCustomMarkXML))]
    [System.Xml.Serialization.XmlElementAttribute("AUDIO", typeof(ImGearARTAudioXML))]
    [System.Xml.Serialization.XmlElementAttribute("RECTANGLE", typeof(ImGearARTRectangleXML))]
    [System.Xml.Serialization.XmlElementAttribute("PROTRACTOR", typeof(ImGearARTProtractorXML))]
    [System.Xml.Serialization.XmlElementAttribute("POLYGON", typeof(ImGearARTPolygonXML))]
    [System.Xml.Serialization.XmlElementAttribute("CURVE", typeof(ImGearARTCurveXML))]
    [System.Xml.Serialization.XmlElementAttribute("POLYRULER", typeof(ImGearARTPolyRulerXML))]
    [System.Xml.Serialization.XmlElementAttribute("RULER", typeof(ImGearARTRulerXML))]
    [System.Xml.Serialization.XmlElementAttribute("TEXT", typeof(ImGearARTTextXML))]
    [System.Xml.Serialization.XmlElementAttribute("ENCRYPTION", typeof(ImGearARTEncryptionXML))]
    [System.Xml.Serialization.XmlElementAttribute("HOTSPOT", typeof(ImGearARTHotSpotXML))]
    [System.Xml.Serialization.XmlElementAttribute("RESERVED", typeof(ImGearARTEllipseXML))]
    [System.Xml.Serialization.XmlElementAttribute("RICH_TEXT", typeof(ImGearARTRichTextXML))]
    [System.Xml.Serialization.XmlElementAttribute("IMAGE", typeof(ImGearARTImageXML))]
    [System.Xml.Serialization.XmlElementAttribute("POINT", typeof(ImGearARTPointXML))]
    public object Item;
    
    /// <summary>
    /// This field is ignored as its own element so it is not written. It only names which element
    /// Item uses.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemChoiceType ItemElementName;
}
}
