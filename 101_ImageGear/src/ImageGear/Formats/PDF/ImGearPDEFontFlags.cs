/*
 * Font descriptor bits; 0x10 has no member, and the cap and bold flags sit at bits 16 to 18.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDEFontFlags
	{
		FIXED_WIDTH = 1,
		SERIF = 2,
		PI = 4,
		SCRIPT = 8,
		STD_ENCODING = 0x20,
		ITALIC = 0x40,
		ALL_CAP = 0x10000,
		SMALL_CAP = 0x20000,
		FORCE_BOLD = 0x40000
	}
}
