/*
 * Negative range selectors -3, -4 and -5, distinct from the page number sentinels.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFPageRange
	{
		ALL_PAGES = -3,
		ODD_PAGES = -4,
		EVEN_PAGES = -5
	}
}
