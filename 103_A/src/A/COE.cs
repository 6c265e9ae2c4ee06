namespace A
{
	/// <summary>
	/// Handles a change of an attribute of an SVG element (LSD.D): sender is the attribute.
	/// </summary>
	internal delegate void COE(object sender, System.Xml.XmlNodeChangedEventArgs args);
}
