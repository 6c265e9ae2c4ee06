/*
 * NURBS option flags, each a single bit, so RATIONAL | MCLOSED is 6.
 */
using System;

namespace ImageGear.Vector;

[Flags]
public enum ImGearVectNURBSFlags
{
	UNIFORM = 1,
	RATIONAL = 2,
	MCLOSED = 4,
	NCLOSED = 8,
	MINTERPOLATE = 0x10,
	NINTERPOLATE = 0x20,
	MFIT = 0x40,
	NFIT = 0x80
}
