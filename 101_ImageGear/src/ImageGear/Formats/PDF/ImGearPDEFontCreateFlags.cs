/*
 * Font creation bits; CREATE_SUBSET shares value 2 with WILL_SUBSET, and CREATE_NOT_ALLOWED is -1,
 * which has all bits set.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDEFontCreateFlags
	{
		CREATE_NOT_ALLOWED = -1,
		CREATE_EMBEDDED = 1,
		WILL_SUBSET = 2,
		DO_NOT_EMBED = 4,
		ENCODE_BY_GID = 8,
		DEFER_WIDTHS = 0x10,
		CREATE_SUBSET = 2,
		CREATE_GID_OVERRIDE = 0x20,
		CREATE_TO_UNICODE = 0x40,
		CREATE_ALL_WIDTHS = 0x80
	}
}
