/*
 * Path operator kinds, from MOVE_TO as 0 to CLOSE_PATH as 6.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDEPathElementType
	{
		MOVE_TO,
		LINE_TO,
		CURVE_TO,
		CURVE_TO_V,
		CURVE_TO_Y,
		RECT,
		CLOSE_PATH
	}
}
