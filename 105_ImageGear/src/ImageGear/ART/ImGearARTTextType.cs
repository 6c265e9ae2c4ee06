using System;

namespace ImageGear.ART
{
	public enum ImGearARTTextType
	{
		DIRECT_TEXT = 0,
		FILE_NAME = 1,
		TEXT = 2,
		Text = 3
	}
}
