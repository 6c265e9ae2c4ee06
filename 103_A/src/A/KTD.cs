namespace A
{
	/// <summary>
	/// A CSS declaration block of the SVG engine (LTD, MTD): K gives the value declared for a
	/// property, or null, and L its text, or an empty string.
	/// </summary>
	internal interface KTD
	{
		GZD K(string propertyName);

		string L(string propertyName);
	}
}
