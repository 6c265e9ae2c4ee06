/*
 * Windows pages are 1250, 1251 and 1253 to 1257, with 1252 absent; Mac values count upward from
 * -9994 to -9986.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFCodePages
	{
		WIN_EAST_EUROPEAN_ROMAN = 1250,
		WIN_CYRILLIC,
		WIN_GREEK = 1253,
		WIN_TURKISH,
		WIN_HEBREW,
		WIN_ARABIC,
		WIN_BALTIC,
		MAC_CENTRAL_EUROPEAN = -9994,
		MAC_CROATIAN,
		MAC_ROMANIAN,
		MAC_CYRILLIC,
		MAC_UKRAINIAN,
		MAC_GREEK,
		MAC_TURKISH,
		MAC_HEBREW,
		MAC_ARABIC
	}
}
