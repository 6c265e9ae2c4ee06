/*
 * Single-bit attribute flags; for example, DRAWCOLOR | SCALE combines to 0x81.
 */
using System;

namespace ImageGear.Vector;

[Flags]
public enum ImGearVectAttrib
{
	DRAWCOLOR = 1,
	FILLCOLOR = 2,
	LINETYPEINDEX = 4,
	THICKNESS = 8,
	FILLTYPEINDEX = 0x10,
	OFFSET = 0x20,
	ROTATION = 0x40,
	SCALE = 0x80,
	POSITION = 0x100
}
