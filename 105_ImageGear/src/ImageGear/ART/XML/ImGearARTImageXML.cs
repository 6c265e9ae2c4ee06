using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// Image mark: the image file it refers to, or the embedded image bytes.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTImageXML {

    public ImGearARTMarkXML Mark;

    public ImGearARTXMLrect Bounds;

    public string FileName;

    public byte[] Data;

    public int Orientation;

    public int FitMode;

    public int AlignmentH;

    public int AlignmentV;

    [System.ComponentModel.DefaultValueAttribute(1.0)]
    public double AspectRatio = 1.0;

    public ImGearARTXMLline Border;

    public ImGearARTXMLrgb TransparentColor;
}
}
