namespace A
{
	/// <summary>
	/// The altGlyph element: a span of a text whose glyphs may be shifted off the baseline.
	/// </summary>
	internal sealed class YGE : YZD
	{
		public YGE(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
		}
	}
}
