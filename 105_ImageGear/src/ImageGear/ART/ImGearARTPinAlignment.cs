using System;

namespace ImageGear.ART
{
	public enum ImGearARTPinAlignment
	{
		LEFT_BOTTOM = 0,
		LEFT_TOP = 1,
		RIGHT_BOTTON = 2,
		RIGHT_TOP = 3,
		LeftTop = LEFT_TOP,
		TopLeft = LEFT_TOP
	}
}
