/*
 * PostScript output kinds numbered 0 to 3, with plain PostScript first.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPSType
	{
		POSTSCRIPT,
		EPS_NO_PREVIEW,
		EPS_STANDARD_PREVIEW,
		EPS_EXTENDED_PREVIEW
	}
}
