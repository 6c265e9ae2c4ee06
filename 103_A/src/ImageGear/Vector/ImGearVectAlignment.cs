/*
 * Alignment bit flags: X choices use bits 0 to 2 and Y choices bits 3 to 6, so X_CENTER |
 * Y_BASELINE is 0x42.
 */
using System;

namespace ImageGear.Vector;

[Flags]
public enum ImGearVectAlignment
{
	NONE = 0,
	X_LEFT = 1,
	X_CENTER = 2,
	X_RIGHT = 4,
	Y_TOP = 8,
	Y_CENTER = 0x10,
	Y_BOTTOM = 0x20,
	Y_BASELINE = 0x40,
	CONTINUOUSX = 0x80,
	CONTINUOUSY = 0x100,
	RESTRICT = 0x200,
	RESTRICT_BASIS = 0x400,
	RESTRICT_BOXED_CAP = 0x800,
	RESTRICT_BOXED_ALL = 0x1000,
	RESTRICT_ISOTROPIC_CAP = 0x2000,
	RESTRICT_ISOTROPIC_ALL = 0x4000,
	RESTRICT_JUSTIFIED = 0x8000
}
