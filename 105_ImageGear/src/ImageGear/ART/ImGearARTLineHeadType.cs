using System;

namespace ImageGear.ART
{
	public enum ImGearARTLineHeadType
	{
		CIRCLE = 0,
		Closed = 1,
		DIAMOND = 2,
		NONE = 3,
		OPEN = 4,
		POINTER = 5,
		POINTER_SOLID = 6,
		SLASH = 7,
		SOLID = 8,
		SQUARE = 9
	}
}
