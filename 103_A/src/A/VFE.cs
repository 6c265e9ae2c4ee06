using System.Xml;

namespace A
{
	/// <summary>
	/// The pattern element as the pattern brush (XME) reads it: its tile (FG, GG, HG, IG), its units
	/// (UN) and content units (VN), its transform (WN) and the children it draws (SR).
	/// </summary>
	internal interface VFE
	{
		YEE SP { get; }

		XmlNodeList SR { get; }

		LGE UN { get; }

		LGE VN { get; }

		BEE WN { get; }

		TYD FG { get; }

		TYD GG { get; }

		TYD HG { get; }

		TYD IG { get; }

		bool HasAttribute(string name);

		string GetAttribute(string name);

		XmlNode AppendChild(XmlNode newChild);

		XmlNode RemoveChild(XmlNode oldChild);
	}
}
