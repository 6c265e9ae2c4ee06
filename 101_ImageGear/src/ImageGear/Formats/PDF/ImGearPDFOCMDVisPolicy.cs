/*
 * Visibility policies ALL_ON, ANY_ON, ANY_OFF and ALL_OFF, numbered 0 to 3.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFOCMDVisPolicy
	{
		ALL_ON,
		ANY_ON,
		ANY_OFF,
		ALL_OFF
	}
}
