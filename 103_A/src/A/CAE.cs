namespace A
{
	/// <summary>
	/// The text element, drawn by the text renderer (IEE).
	/// </summary>
	internal sealed class CAE : YZD
	{
		public CAE(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
		}
	}
}
