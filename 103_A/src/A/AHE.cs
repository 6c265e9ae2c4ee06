using System.Collections.Generic;
using System.Xml;

namespace A
{
	/// <summary>
	/// The use element: TR is the element it refers to. While that element is drawn in its place
	/// (VR before, WR after), it takes the use element's attributes that it does not set itself,
	/// and knows the use element as its instance root (NSD.HK).
	/// </summary>
	internal sealed class AHE : QSD
	{
		private LLE uriReference;

		private List<string> lent = new List<string>();

		public AHE(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
			this.uriReference = new LLE(this);
		}

		public XmlElement TR
		{
			get
			{
				return this.uriReference.CS as XmlElement;
			}
		}

		public void VR(XmlElement element)
		{
			this.lent.Clear();
			foreach (XmlAttribute attribute in this.Attributes)
			{
				if (attribute.NamespaceURI.Length == 0 && !element.HasAttribute(attribute.LocalName))
				{
					element.SetAttribute(attribute.LocalName, attribute.Value);
					this.lent.Add(attribute.LocalName);
				}
			}
			NSD instance = element as NSD;
			if (instance != null)
			{
				instance.HK = this;
			}
		}

		public void WR(XmlElement element)
		{
			foreach (string name in this.lent)
			{
				element.RemoveAttribute(name);
			}
			this.lent.Clear();
			NSD instance = element as NSD;
			if (instance != null)
			{
				instance.HK = null;
			}
		}
	}
}
