/*
 * Revisions 2, 3 and 4, numbered to match their names.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFRevision
	{
		REVISION_2 = 2,
		REVISION_3,
		REVISION_4
	}
}
