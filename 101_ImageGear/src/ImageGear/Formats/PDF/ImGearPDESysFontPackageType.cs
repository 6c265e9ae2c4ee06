/*
 * Font package kinds, numbered from UNKNOWN as 0 to OPENTYPE_TT as 8.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDESysFontPackageType
	{
		UNKNOWN,
		TYPE1,
		TRUETYPE,
		CID,
		ATC,
		OCF,
		OPENTYPE_CFF,
		OPENTYPE_CID,
		OPENTYPE_TT
	}
}
