using System.Xml;

namespace A
{
	/// <summary>
	/// The reference of an SVG element to another one (its xlink:href): CG the reference's text, CS
	/// the element of the same document it names by id ("#id"), or null.
	/// </summary>
	internal sealed class LLE
	{
		internal const string XLinkNamespace = "http://www.w3.org/1999/xlink";

		private XmlElement owner;

		public LLE(XmlElement owner)
		{
			this.owner = owner;
		}

		public PJE CG
		{
			get
			{
				return new DNE(this.owner.GetAttribute("href", XLinkNamespace));
			}
		}

		public XmlNode CS
		{
			get
			{
				string href = this.owner.GetAttribute("href", XLinkNamespace).Trim();
				if (href.Length < 2 || href[0] != '#')
				{
					return null;
				}
				XmlElement element = this.owner.OwnerDocument.GetElementById(href.Substring(1));
				return element == this.owner ? null : element;
			}
		}
	}
}
