using System;

namespace ImageGear.ART
{
	[Flags]
	public enum ImGearARTBurnInOptions
	{
		VISIBLE = 1,
		SELECTED = 2,
		ALL = 0,
		DELETE_MARKS = 4
	}
}
