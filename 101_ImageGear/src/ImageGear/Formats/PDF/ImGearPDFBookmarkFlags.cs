namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFBookmarkFlags
	{
		FONT_ITALIC = 1,
		FONT_BOLD
	}
}
