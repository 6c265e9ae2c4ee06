/*
 * DEFAULT is 0; BOOKMARKS and THREADS are bits 1 and 2, and ALL is 0x1000.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDFInsertFlags
	{
		DEFAULT = 0,
		BOOKMARKS = 1,
		ALL = 0x1000,
		THREADS = 2
	}
}
