/*
 * Unsigned permission bits; ALL sets every bit, SETTABLE 0x3C equals PRINT, EDIT, COPY and
 * EDIT_NOTES combined, and USER is every bit except OPEN and SECURE.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDFPermsFlags : uint
	{
		NONE = 0u,
		OPEN = 1u,
		SECURE = 2u,
		PRINT = 4u,
		EDIT = 8u,
		COPY = 0x10u,
		EDIT_NOTES = 0x20u,
		SAVE_AS = 0x40u,
		EXT = 0x80u,
		FILL_AND_SIGN = 0x100u,
		ACCESSIBLE = 0x200u,
		DOC_ASSEMBLY = 0x400u,
		HIGH_PRINT = 0x800u,
		OWNER = 0x8000u,
		FORM_SUBMIT = 0x10000u,
		FORM_SPAWN_TEMPL = 0x20000u,
		ALL = uint.MaxValue,
		SETTABLE = 0x3Cu,
		USER = 0xFFFFFFFCu
	}
}
