using System.Xml;

namespace A
{
	/// <summary>
	/// The XmlDocument the SVG engine's DOM is built on: a node whose text changes tells it through
	/// IM, and a change to an element's attribute reaches the element (NSD.AttributeChanged).
	/// </summary>
	internal class SEE : XmlDocument
	{
		public SEE()
		{
			this.NodeInserted += this.OnAttributeChange;
			this.NodeChanged += this.OnAttributeChange;
			this.NodeRemoved += this.OnAttributeChange;
		}

		/// <summary>
		/// A text node of the document changed its value.
		/// </summary>
		public virtual void IM(XmlNode node)
		{
		}

		private void OnAttributeChange(object sender, XmlNodeChangedEventArgs args)
		{
			// An attribute is added or removed as a node; a new value replaces the text inside it.
			XmlNode parent = args.Action == XmlNodeChangedAction.Remove ? args.OldParent : args.NewParent;
			XmlAttribute attribute = args.Node as XmlAttribute;
			NSD element = parent as NSD;
			if (attribute == null)
			{
				attribute = parent as XmlAttribute;
				element = attribute == null ? null : attribute.OwnerElement as NSD;
			}
			if (attribute != null && element != null)
			{
				element.AttributeChanged(attribute, args);
			}
		}
	}
}
