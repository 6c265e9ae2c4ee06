using System;

namespace ImageGear.ART
{
	public enum ImGearARTTextType
	{
		DIRECT_TEXT = 0,
		DataIn = DIRECT_TEXT,
		FILE_NAME = 1,
		TEXT = 2,
		Text = 3
	}
}
