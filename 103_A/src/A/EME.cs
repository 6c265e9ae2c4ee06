namespace A
{
	/// <summary>
	/// The title element, whose text the text renderer attaches to the drawing it makes.
	/// </summary>
	internal sealed class EME : NSD
	{
		public EME(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
		}
	}
}
