using System;

namespace ImageGear.ART
{
	public enum ImGearARTFillRule
	{
		EvenOdd,
		NonZero,
		// The name the WPF polygon visual uses.
		Winding = NonZero
	}
}
