/*
 * System font matching criteria as bits 1, 2 and 4, combinable with OR.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDESysFontMatchFlags
	{
		NAME_AND_CHARSET = 1,
		FONT_TYPE = 2,
		WRITING_MODE = 4
	}
}
