using System;

namespace ImageGear.ART
{
	public enum ImGearARTButtonState
	{
		Down = 0,
		NORMAL = 1,
		PRESSED = 2,
		Up = 3
	}
}
