/*
 * Single-method interface that takes an XmlElement and a string and returns a KTD.
 */
using System.Xml;

namespace A;

internal interface UEE
{
	KTD WE(XmlElement A, string B);
}
