/*
 * Two choices, DECODED as 0 and ENCODED as 1, not bit flags.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDEImageDataFlags
	{
		DECODED,
		ENCODED
	}
}
