/*
 * Three preflight profiles, numbered 0 to 2 in declaration order.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFPreflightProfile
	{
		PDFA_1A_2005,
		PDFA_1B_2005,
		PDFX_3_2003
	}
}
