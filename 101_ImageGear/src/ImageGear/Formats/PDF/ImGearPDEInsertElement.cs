/*
 * Position markers: -1 for before the first element, and 2147483646, one below int.MaxValue, for
 * after the last.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDEInsertElement
	{
		BEFORE_FIRST = -1,
		AFTER_LAST = 2147483646
	}
}
