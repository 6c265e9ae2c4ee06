/*
 * Flag set with one member, TRANSPARENCY, at value 1.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDEXGroupCreateFlags
	{
		TRANSPARENCY = 1
	}
}
