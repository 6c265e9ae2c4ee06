namespace ImageGear.Recognition
{
	/// <summary>
	/// Enumeration - Represents text output format.
	/// </summary>
	public enum ImGearRecDirectTextFormat
	{
		/// <summary>Simple text.</summary>
		SimpleText = 0,

		/// <summary>Comma separated text.</summary>
		CommaSeparatedText = 1,

		/// <summary>Formatted text.</summary>
		FormattedText = 2,

		/// <summary>XML with 8-points representation of zones' coordinates.</summary>
		XmlWithCoordinates = 4
	}
}
