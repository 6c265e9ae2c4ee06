namespace A
{
	/// <summary>
	/// The base of the SVG elements that are drawn and may carry a transform.
	/// </summary>
	internal class QSD : NSD
	{
		public QSD(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
		}
	}
}
