/*
 * Negative sentinel page numbers: -1 for before the first page and -2 for the last.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFPageNumber
	{
		BEFORE_FIRST_PAGE = -1,
		LAST_PAGE = -2
	}
}
