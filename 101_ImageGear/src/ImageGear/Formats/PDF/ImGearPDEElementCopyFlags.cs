/*
 * Two element-copy options with values 1 and 2, not marked as Flags.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDEElementCopyFlags
	{
		FOR_CLIP = 1,
		CLIPPING = 2
	}
}
