using System;

namespace ImageGear.ART
{
	public enum ImGearARTCalloutType
	{
		LINE = 0,
		TRIANGLE = 1
	}
}
