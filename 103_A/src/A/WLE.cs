/*
 * Enum A, B, C with implicit values 0, 1 and 2.
 */
using ImageGear.Vector;

namespace A;

internal enum WLE
{
	A,
	B,
	C
}
