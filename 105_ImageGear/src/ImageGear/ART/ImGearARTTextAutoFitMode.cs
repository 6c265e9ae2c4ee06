using System;

namespace ImageGear.ART
{
	[Flags]
	public enum ImGearARTTextAutoFitMode
	{
		None = 0,
		AdjustWidth = 1,
		AdjustHeight = 2
	}
}
