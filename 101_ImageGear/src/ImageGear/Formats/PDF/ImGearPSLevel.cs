/*
 * Levels 1 to 3, numbered to match their names, with no zero member.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPSLevel
	{
		LEVEL_1 = 1,
		LEVEL_2,
		LEVEL_3
	}
}
