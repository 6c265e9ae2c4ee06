using System;

namespace ImageGear.ART
{
	public enum ImGearARTPenStyle
	{
		DASH = 0,
		DASHDOT = 1,
		DASHDOTDOT = 2,
		DOT = 3,
		PDFDASH1 = 4,
		PDFDASH2 = 5,
		PDFDASH3 = 6,
		PDFDASH4 = 7,
		PDFDASH5 = 8,
		PDFDASH6 = 9,
		SOLID = 10,
		Solid = SOLID,
		PS_SOLID = SOLID
	}
}
