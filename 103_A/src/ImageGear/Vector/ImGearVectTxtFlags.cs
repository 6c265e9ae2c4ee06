/*
 * Five single-bit text styles; UNDERLINED | SUBSCRIPT is 0x11.
 */
using System;

namespace ImageGear.Vector;

[Flags]
public enum ImGearVectTxtFlags
{
	UNDERLINED = 1,
	STRUCK = 2,
	DBLSTRUCK = 4,
	SUPERSCRIPT = 8,
	SUBSCRIPT = 0x10
}
