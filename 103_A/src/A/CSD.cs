namespace A
{
	/// <summary>
	/// A node of the SVG engine's DOM (element, whitespace or entity reference); its members are
	/// those of the XmlNode it is.
	/// </summary>
	internal interface CSD
	{
	}
}
