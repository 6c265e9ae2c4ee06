/*
 * Properties, some settable, plus methods that return an XmlDocumentFragment from a string and
 * XmlDocument, and a string from an XmlNode.
 */
using System.IO;
using System.Xml;

namespace A;

internal interface VTD
{
	KXD I { get; }

	IBE J { get; }

	double K { get; set; }

	double L { get; set; }

	TTD M { get; set; }

	UTD N { get; }

	OJE O { get; }

	string P { get; set; }

	XmlDocumentFragment Q(string A, XmlDocument B);

	string R(XmlNode A);

	void S(string A);

	ZRD T { get; }

	DirectoryInfo U { get; }
}
