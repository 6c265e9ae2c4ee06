using System;

namespace ImageGear.ART
{
	public enum ImGearARTMarkHitTest
	{
		OUTSIDE = 0,
		ONMARK = 1
	}
}
