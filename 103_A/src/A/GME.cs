namespace A
{
	/// <summary>
	/// The group element (g), whose children the link visitor (RXD) collects as the parts of a
	/// drawing.
	/// </summary>
	internal sealed class GME : QSD
	{
		public GME(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
		}
	}
}
