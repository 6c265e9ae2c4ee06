using System;

namespace ImageGear.ART
{
	public enum ImGearARTJoinStyle
	{
		Miter = 0,
		Round = 1
	}
}
