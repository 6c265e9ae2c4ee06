/*
 * Single member, INLINE, with value 0.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDEPSAttrFlags
	{
		INLINE
	}
}
