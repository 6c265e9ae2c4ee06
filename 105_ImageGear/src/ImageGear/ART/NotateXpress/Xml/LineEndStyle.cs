using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum LineEndStyle
	{
		Arrow = 0,
		Butt = 1,
		Circle = 2,
		ClosedArrow = 3,
		Diamond = 4,
		ReverseArrow = 5,
		ReverseClosedArrow = 6,
		Slash = 7,
		Square = 8
	}
}
