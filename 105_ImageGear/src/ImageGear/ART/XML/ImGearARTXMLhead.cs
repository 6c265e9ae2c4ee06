/*
 * The head settings at one end of a line. Each field that equals its default is left out when
 * written, and a missing element reads back as that same default.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTXMLhead {

    [DefaultValueAttribute(4)]
    public int Type = 4;

    [DefaultValueAttribute(15)]
    public int Angle = 15;

    [DefaultValueAttribute(25)]
	public int Length = 25;

}
}
