/*
 * Unsigned object kinds, from DOC as 1 up to LAST as 9.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFPermReqObj : uint
	{
		DOC = 1u,
		PAGE,
		LINK,
		BOOKMARK,
		THUMBNAIL,
		ANNOT,
		FORM,
		SIGNATURE,
		LAST
	}
}
