using System;

namespace ImageGear.ART
{
	public enum ImGearARTJoinStyle
	{
		Miter = 0,
		Round = 1,
		// The names other versions of the renderers use.
		ilsMitered = Miter,
		ilsRound = Round
	}
}
