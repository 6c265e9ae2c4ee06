using System.Xml;

namespace A
{
	/// <summary>
	/// The base of the SVG engine's elements: a real XmlElement of a YEE document that is an event
	/// target (its DSD and ESD calls go to a JME) and tells its helpers when one of its attributes
	/// changes (D, then DF).
	/// </summary>
	internal class NSD : XmlElement, LSD, CSD, BSD, ESD, DSD
	{
		private JME eventTarget;

		public NSD(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
			this.eventTarget = new JME(this);
		}

		public event COE D;

		/// <summary>
		/// Whether the element is drawn where it stands in the tree.
		/// </summary>
		public virtual bool IF
		{
			get
			{
				return true;
			}
		}

		public virtual CEE JF
		{
			get
			{
				return CEE.A;
			}
		}

		/// <summary>
		/// Called after one of the element's attributes was added, changed or removed.
		/// </summary>
		public virtual void DF(XmlAttribute attribute)
		{
		}

		internal void AttributeChanged(XmlAttribute attribute, XmlNodeChangedEventArgs args)
		{
			COE handler = this.D;
			if (handler != null)
			{
				handler(attribute, args);
			}
			this.DF(attribute);
		}

		/// <summary>
		/// The value of a presentation property: the element's style declares it before its
		/// attribute does.
		/// </summary>
		public string DQ(string name)
		{
			string value = this.WE(string.Empty).L(name);
			return value.Length == 0 ? this.GetAttribute(name) : value;
		}

		public string FF
		{
			get
			{
				return this.GetAttribute("id");
			}
		}

		/// <summary>
		/// The use element (AHE) this element is drawn for while it stands in for it, or null.
		/// </summary>
		public XmlElement HK { get; internal set; }

		/// <summary>
		/// Whether the element is drawn for a use element (HK).
		/// </summary>
		public bool YP
		{
			get
			{
				return this.HK != null;
			}
		}

		/// <summary>
		/// The document a use element brought the element in from, when the use element stands in
		/// another document; null otherwise.
		/// </summary>
		public YEE ZP
		{
			get
			{
				return this.YP && this.HK.OwnerDocument != this.OwnerDocument ? this.OwnerDocument as YEE : null;
			}
		}

		/// <summary>
		/// A URI the element names, made absolute against the element's base URI when it has one.
		/// </summary>
		public string AQ(string uri)
		{
			System.Uri baseUri;
			System.Uri absolute;
			if (!string.IsNullOrEmpty(this.BaseURI) && System.Uri.TryCreate(this.BaseURI, System.UriKind.Absolute, out baseUri) && System.Uri.TryCreate(baseUri, uri, out absolute))
			{
				return absolute.AbsoluteUri;
			}
			return uri;
		}

		public LSD HF
		{
			get
			{
				for (XmlNode node = this.ParentNode; node != null; node = node.ParentNode)
				{
					if (node is CTD)
					{
						return node as LSD;
					}
				}
				return null;
			}
		}

		public YEE SP
		{
			get
			{
				return this.OwnerDocument as YEE;
			}
		}

		public KTD WE(string pseudoElement)
		{
			return this.SP.WE(this, pseudoElement);
		}

		void DSD.FE(string type, FZD listener, bool useCapture)
		{
			this.eventTarget.FE(type, listener, useCapture);
		}

		void DSD.GE(string type, FZD listener, bool useCapture)
		{
			this.eventTarget.GE(type, listener, useCapture);
		}

		bool DSD.HE(DZD evt)
		{
			return this.eventTarget.HE(evt);
		}

		void DSD.IE(string namespaceUri, string type, FZD listener, bool useCapture, object eventGroup)
		{
			this.eventTarget.IE(namespaceUri, type, listener, useCapture, eventGroup);
		}

		void DSD.JE(string namespaceUri, string type, FZD listener, bool useCapture)
		{
			this.eventTarget.JE(namespaceUri, type, listener, useCapture);
		}

		bool DSD.KE(string namespaceUri, string type)
		{
			return this.eventTarget.KE(namespaceUri, type);
		}

		bool DSD.LE(string namespaceUri, string type)
		{
			return this.eventTarget.LE(namespaceUri, type);
		}

		void ESD.ME(DZD evt)
		{
			this.eventTarget.ME(evt);
		}
	}
}
