using System.Xml;

namespace A
{
	/// <summary>
	/// The SVG document of the engine. Its element factory makes each element of the SVG namespace
	/// an engine element. The namespace and the element names are string-table entries: the names
	/// known from the engine's callers are those of the svg (FTD), use (AHE), textPath (YME), tref
	/// (GLE) and altGlyph (YGE) elements, which the renderers create or cast to; every other element
	/// is an NSD. QK is the window the document is shown in (none until a renderer sets it); WE
	/// gives an element's computed style, the declarations of its style attribute.
	/// </summary>
	internal class YEE : SEE, IBE, VEE
	{
		private VTD window;

		private bool busy;

		private XmlNamespaceManager namespaces;

		public YEE()
		{
		}

		public VTD QK
		{
			get
			{
				return this.window;
			}
			set
			{
				this.window = value;
			}
		}

		/// <summary>
		/// The namespace manager the engine's XPath queries run with: a prefix it does not know
		/// stands for the SVG namespace.
		/// </summary>
		public XmlNamespaceManager GR
		{
			get
			{
				if (this.namespaces == null)
				{
					AXD manager = new AXD(this.NameTable);
					manager.A += prefix => YOE.B(4821);
					this.namespaces = manager;
				}
				return this.namespaces;
			}
		}

		public bool VQ
		{
			get
			{
				return this.busy;
			}
			set
			{
				this.busy = value;
			}
		}

		public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
		{
			if (namespaceURI != YOE.B(4821))
			{
				return base.CreateElement(prefix, localName, namespaceURI);
			}
			if (localName == YOE.B(152))
			{
				return new FTD(prefix, localName, namespaceURI, this);
			}
			if (localName == YOE.B(165))
			{
				return new AHE(prefix, localName, namespaceURI, this);
			}
			if (localName == YOE.B(5043))
			{
				return new YME(prefix, localName, namespaceURI, this);
			}
			if (localName == YOE.B(5060))
			{
				return new GLE(prefix, localName, namespaceURI, this);
			}
			if (localName == YOE.B(5069))
			{
				return new YGE(prefix, localName, namespaceURI, this);
			}
			return new NSD(prefix, localName, namespaceURI, this);
		}

		/// <summary>
		/// The element whose id attribute has the value; SVG declares no DTD, so the ids are read
		/// from the attributes themselves.
		/// </summary>
		public override XmlElement GetElementById(string elementId)
		{
			foreach (XmlNode node in this.SelectNodes("//*[@id]"))
			{
				XmlElement element = (XmlElement)node;
				if (element.GetAttribute("id") == elementId)
				{
					return element;
				}
			}
			return null;
		}

		public KTD WE(XmlElement element, string pseudoElement)
		{
			MTD style = new MTD();
			new LTD(element.GetAttribute("style")).S(style, int.MaxValue);
			return style;
		}
	}
}
