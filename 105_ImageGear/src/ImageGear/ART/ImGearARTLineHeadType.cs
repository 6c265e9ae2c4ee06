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
		SQUARE = 9,
		// The names other versions of the renderers and hit testers use.
		ilhtNone = NONE,
		ImGearARTLineHeadTypeNone = NONE,
		Arrow = POINTER,
		Open = OPEN,
		Stealth = POINTER_SOLID,
		Standard = SOLID,
		Custom = Closed,
		Diamond = DIAMOND,
		Square = SQUARE,
		Circle = CIRCLE
	}
}
