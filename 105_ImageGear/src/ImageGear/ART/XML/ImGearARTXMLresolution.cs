/*
 * The X and Y resolutions, each stored as a numerator and denominator pair, with the unit given as
 * an integer code.
 */
using System.Xml;
using System.Xml.Serialization;


namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLresolution {

    public int XDenominator;

    public int XNumerator;

    public int YDenominator;

    public int YNumerator;

    public int Units;
}
}
