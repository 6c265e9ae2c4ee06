using System;

namespace ImageGear.ART
{
	public enum ImGearARTCoordinatesType
	{
		IMAGE_COORD = 1,
		// The page's pixel coordinates under the names the other parts use: ART Forms adds the
		// marks it makes from device points turned into image points as CT_PAGE, the MPR views
		// theirs as Page, the WPF annotator (119) as ImAnnPixels.
		CT_PAGE = IMAGE_COORD,
		Image = IMAGE_COORD,
		Page = IMAGE_COORD,
		ImAnnPixels = IMAGE_COORD
	}
}
