/*
 * Flag set of three single-bit members, with values 1, 2 and 4.
 */
using System;

namespace A
{
	[Flags]
	internal enum PMD
	{
		A = 1,
		B = 2,
		C = 4
	}
}
