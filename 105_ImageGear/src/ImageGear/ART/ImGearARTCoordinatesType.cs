using System;

namespace ImageGear.ART
{
	public enum ImGearARTCoordinatesType
	{
		CT_PAGE = 0,
		IMAGE_COORD = 1,
		Image = IMAGE_COORD
	}
}
