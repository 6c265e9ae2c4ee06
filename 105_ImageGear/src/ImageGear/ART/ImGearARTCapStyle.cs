using System;

namespace ImageGear.ART
{
	public enum ImGearARTCapStyle
	{
		Flat = 0,
		Round = 1
	}
}
