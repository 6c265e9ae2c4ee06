namespace A
{
	/// <summary>
	/// A CSS declaration block of the SVG engine (LTD, MTD): K gives the value declared for a
	/// property, or null.
	/// </summary>
	internal interface KTD
	{
		GZD K(string propertyName);
	}
}
