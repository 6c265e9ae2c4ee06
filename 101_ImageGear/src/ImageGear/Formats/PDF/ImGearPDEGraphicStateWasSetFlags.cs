/*
 * One bit per graphic state attribute, from the fill colour space at 0x1 to the extended state at
 * 0x800, twelve bits in all.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDEGraphicStateWasSetFlags
	{
		FILL_CSPACE = 1,
		FILL_CVALUE = 2,
		STROKE_CSPACE = 4,
		STROKE_CVALUE = 8,
		DASH = 0x10,
		LINE_WIDTH = 0x20,
		MITER_LIMIT = 0x40,
		FLATNESS = 0x80,
		LINE_CAP = 0x100,
		LINE_JOIN = 0x200,
		RENDER_INTENT = 0x400,
		EXT_GSTATE = 0x800
	}
}
