namespace A
{
	/// <summary>
	/// A node of the SVG engine's DOM that sits in a document's tree; its members are those of the
	/// XmlNode it is.
	/// </summary>
	internal interface BSD
	{
	}
}
