/*
 * Save option bits; INCREMENTAL is 0, the value with no bits set, so it can't be tested with a
 * bitwise AND. Further options sit at bits 16 to 24, and UNCOMPRESSED is at bit 29.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDFSaveFlags
	{
		INCREMENTAL = 0,
		FULL = 1,
		COPY = 2,
		LINEARIZED = 4,
		WITH_PS_HEADER = 8,
		BINARY_OK = 0x10,
		COLLECT_GARBAGE = 0x20,
		FORCE_INCREMENTAL = 0x40,
		KEEP_MODDATE = 0x80,
		UNCOMPRESSED = 0x20000000,
		COMPRESSED = 0x20000,
		COMPRESS_STRUCTURE_ONLY = 0x40000,
		REMOVE_ASCII_FILTERS = 0x80000,
		ADD_FLATE = 0x100000,
		REPLACE_LZW = 0x200000,
		OPTIMIZE_XOBJECTS = 0x400000,
		OPTIMIZE_CONTENT_STREAMS = 0x800000,
		OPTIMIZE_FONTS = 0x1000000,
		DO_NOT_SAVE_FILE_ATTRIBUTES = 0x10000
	}
}
