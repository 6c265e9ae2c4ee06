/*
 * Flag set of three bits, 0x1, 0x40 and 0x80, combinable with OR.
 */
using System;

namespace A
{
	[Flags]
	internal enum MMD
	{
		A = 1,
		B = 0x40,
		C = 0x80
	}
}
