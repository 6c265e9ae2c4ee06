/*
 * Method values 0, 2, 5 and 6; AES_V2 follows AES_V1 as 6.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFStdSecurityMethod
	{
		RC4_V1,
		RC4_V2 = 2,
		AES_V1 = 5,
		AES_V2
	}
}
