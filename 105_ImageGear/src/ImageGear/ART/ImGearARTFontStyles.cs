using System;

namespace ImageGear.ART
{
	[Flags]
	public enum ImGearARTFontStyles
	{
		Regular = 0,
		REGULAR = Regular,
		Normal = Regular,
		None = Regular,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		Strikeout = 8,
		// The names the WPF mark renderers and hit testers (053) use.
		StrikeOut = Strikeout
	}
}
