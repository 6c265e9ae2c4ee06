using System;

namespace ImageGear.ART
{
	public enum ImGearARTTextType
	{
		DIRECT_TEXT = 0,
		DataIn = DIRECT_TEXT,
		FILE_NAME = 1,
		TEXT = 2,
		Text = 3,
		// The names the WPF mark renderers and hit testers (053) use.
		ImGearARTTextTypeNormal = DIRECT_TEXT,
		WindowsFormat = DIRECT_TEXT
	}
}
