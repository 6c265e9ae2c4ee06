/*
 * Content flag bits: NOT_SET is 0, the others are bits 1, 2 and 4.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDEContentFlags : uint
	{
		NOT_SET = 0u,
		SET_CACHE_DEVICE = 1u,
		SET_CHAR_WIDTH = 2u,
		FORM_MATRIX = 4u
	}
}
