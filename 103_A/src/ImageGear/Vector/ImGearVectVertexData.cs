/*
 * Per-vertex data flags; BULGE | WEIGHT is 10, and NONE is zero.
 */
using System;

namespace ImageGear.Vector;

[Flags]
public enum ImGearVectVertexData
{
	NONE = 0,
	BULGE = 2,
	THICKNESS = 4,
	WEIGHT = 8
}
