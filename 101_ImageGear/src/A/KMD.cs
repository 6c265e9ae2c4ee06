/*
 * Flag set of five single-bit members, 1 through 0x10, combinable with OR.
 */
using System;

namespace A
{
	[Flags]
	internal enum KMD
	{
		A = 1,
		B = 2,
		C = 4,
		D = 8,
		E = 0x10
	}
}
