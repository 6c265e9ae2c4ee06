using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Popup text mark: the text shown in its popup and the anchor, relative to Bounds, its icon sits at.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTPopupTextXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public string Text;

    public ImGearARTXMLfont Font;

    public ImGearARTXMLrgb TextColor;

    [System.Xml.Serialization.XmlElement(IsNullable=true)]
    public ImGearARTXMLrgb FillColor;

    public ImGearARTXMLline Border;

    public int Alignment;

    [DefaultValueAttribute(false)]
    public bool AutoSize = false;

    public int Orientation;

    public ImGearARTXMLthickness Padding;

    public int TextType;

    public int TextTrimming;

    [System.ComponentModel.DefaultValueAttribute(255)]
    public int Opacity = 255;

    [System.ComponentModel.DefaultValueAttribute(-1)]
    public int TextOpacity = -1;

    public int AnchorX;

    public int AnchorY;
}
}
