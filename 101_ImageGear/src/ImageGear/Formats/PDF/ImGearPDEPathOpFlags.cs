/*
 * Paint operation bits; INVISIBLE is 0, so it can't be tested with a bitwise AND.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDEPathOpFlags
	{
		INVISIBLE = 0,
		STROKE = 1,
		FILL = 2,
		EO_FILL = 4
	}
}
