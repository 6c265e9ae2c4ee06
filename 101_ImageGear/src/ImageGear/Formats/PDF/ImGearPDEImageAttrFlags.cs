/*
 * Image attribute bits 0x1 to 0x40; DECODE is an alias of HAVE_DECODE, value 8.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDEImageAttrFlags
	{
		EXTERNAL = 1,
		MASK = 2,
		INTERPOLATE = 4,
		HAVE_DECODE = 8,
		INDEXED = 0x10,
		MASKED_BY_POSITION = 0x20,
		MASKED_BY_COLOR = 0x40,
		DECODE = HAVE_DECODE
	}
}
