using System.Xml;

namespace A
{
	/// <summary>
	/// The tref element: a span of a text that shows the text of the element it refers to (TR).
	/// </summary>
	internal sealed class GLE : YZD
	{
		private LLE uriReference;

		public GLE(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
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
	}
}
