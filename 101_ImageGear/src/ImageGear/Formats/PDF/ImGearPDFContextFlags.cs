/*
 * Ordering choices as bits 2 and 4; bit 1 has no member.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDFContextFlags
	{
		PDF_ORDER = 2,
		XY_ORDER = 4
	}
}
