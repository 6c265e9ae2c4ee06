/*
 * Destination kinds: INVALID is 0, EXPLICIT 1 and NAMED 2.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFDestinationType
	{
		INVALID,
		EXPLICIT,
		NAMED
	}
}
