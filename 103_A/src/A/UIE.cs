/*
 * Enum starting at A = 1, so B is 2 and C is 3, and default(UIE), zero, names no member.
 */
using ImageGear.Vector;

namespace A;

internal enum UIE
{
	A = 1,
	B,
	C
}
