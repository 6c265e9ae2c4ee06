/*
 * Text query bits 1, 2, 4 and 8, combinable with OR.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDETextFlags
	{
		RUN = 1,
		CHAR = 2,
		PAGE_SPACE = 4,
		GET_BOUNDS = 8
	}
}
