using System.Xml;

namespace A
{
	/// <summary>
	/// An element of the SVG engine's DOM as its helpers see it: its id (FF), its attributes and their
	/// changes (D), its nearest viewport element (HF), its document (SP) and its computed style (WE).
	/// </summary>
	internal interface LSD
	{
		event COE D;

		string FF { get; }

		bool HasAttribute(string name);

		string GetAttribute(string name);

		LSD HF { get; }

		YEE SP { get; }

		KTD WE(string pseudoElement);
	}
}
