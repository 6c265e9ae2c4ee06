/*
 * Hatch styles sit in the low four bits, so value & HATCH_MASK extracts one; 0x13 yields
 * HATCH_DIAGCROSS with GRADIENT set.
 */
using System;

namespace ImageGear.Vector;

[Flags]
public enum ImGearVectFillPattern
{
	SOLID = 0,
	HATCH_BDIAGONAL = 1,
	HATCH_CROSS = 2,
	HATCH_DIAGCROSS = 3,
	HATCH_FDIAGONAL = 4,
	HATCH_HORIZONTAL = 6,
	HATCH_VERTICAL = 7,
	HATCH_MASK = 0xF,
	GRADIENT = 0x10,
	SHADOW_MASK = 0x7F0,
	HATCH_VECTOR = 0x800
}
