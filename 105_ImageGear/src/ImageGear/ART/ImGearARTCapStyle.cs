using System;

namespace ImageGear.ART
{
	public enum ImGearARTCapStyle
	{
		Flat = 0,
		Round = 1,
		// The names other versions of the renderers use.
		ilcsFlat = Flat,
		ImGearARTCapStyleButt = Flat,
		ilcsRound = Round,
		ImGearARTCapStyleRound = Round,
		// The names the WPF mark renderers and hit testers (053) use.
		Butt = Flat
	}
}
