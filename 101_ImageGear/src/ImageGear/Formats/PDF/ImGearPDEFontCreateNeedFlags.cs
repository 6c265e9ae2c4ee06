/*
 * Three values at bits 16, 17 and 18, with no Flags attribute.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDEFontCreateNeedFlags
	{
		WIDTHS = 0x10000,
		TO_UNICODE = 0x20000,
		EMBED = 0x40000
	}
}
