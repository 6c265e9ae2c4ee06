using System;

namespace ImageGear.ART
{
	public enum ImGearARTFillRule
	{
		EvenOdd,
		NonZero
	}
}
