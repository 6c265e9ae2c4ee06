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
		TopLeft = LEFT_TOP,
		// The names the WPF mark renderers and hit testers (053) use.
		BottomLeft = LEFT_BOTTOM,
		BottomRight = RIGHT_BOTTON,
		TopRight = RIGHT_TOP
	}
}
