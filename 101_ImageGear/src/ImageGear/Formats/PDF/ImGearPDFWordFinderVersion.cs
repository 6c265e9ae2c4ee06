/*
 * Short-based; LATEST_VERSION is 0, and the named versions are 2 to 4.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFWordFinderVersion : short
	{
		LATEST_VERSION,
		VERSION_2 = 2,
		VERSION_3,
		VERSION_4
	}
}
