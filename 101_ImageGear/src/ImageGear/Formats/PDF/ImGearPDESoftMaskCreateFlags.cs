/*
 * Soft mask creation bits: LUMINOSITY is 1 and ALPHA is 2.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDESoftMaskCreateFlags
	{
		LUMINOSITY = 1,
		ALPHA = 2
	}
}
