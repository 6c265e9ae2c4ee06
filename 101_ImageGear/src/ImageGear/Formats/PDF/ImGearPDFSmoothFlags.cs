/*
 * Smoothing bits; TEXT and IMAGE are aliases of SMOOTH_TEXT and SMOOTH_IMAGE.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDFSmoothFlags
	{
		NONE = 0,
		SMOOTH_TEXT = 1,
		SMOOTH_LINE_ART = 2,
		SMOOTH_IMAGE = 4,
		ENHANCE_THIN_LINES = 8,
		BICUBIC_IMAGE = 16,
		TEXT = SMOOTH_TEXT,
		IMAGE = SMOOTH_IMAGE
	}
}
