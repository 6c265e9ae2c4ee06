/*
 * The record of a change to a mark's points. MarkID picks the mark, Index gives an integer
 * position, and NewPoints and OldPoints hold the points written after and before the change.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML {
[System.Xml.Serialization.XmlRootAttribute("ARTHistoryChangePointsActionXML", Namespace="http://tempuri.org/ARTXMLStorage.xsd", IsNullable=true)]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTHistoryChangePointsActionXML {

    public string RecordGUID;

    public int MarkID;

    public int Index;

    /// <summary>
    /// Each point becomes its own NewPoints element with no wrapper, and null entries are written
    /// as nil elements.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("NewPoints", IsNullable=true)]
    public ImGearARTXMLpoint[] NewPoints;

    [System.Xml.Serialization.XmlElementAttribute("OldPoints", IsNullable=true)]
    public ImGearARTXMLpoint[] OldPoints;
}
}
