/*
 * None is 0, FONT_ITALIC is 1 and FONT_BOLD follows as 2.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFBookmarkFlags
	{
		None = 0,
		FONT_ITALIC = 1,
		FONT_BOLD
	}
}
