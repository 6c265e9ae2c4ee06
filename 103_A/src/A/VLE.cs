/*
 * Three-valued enum, A = 0, B = 1, C = 2; default is A.
 */
using ImageGear.Vector;

namespace A;

internal enum VLE
{
	A = 0,
	B = 1,
	C = 2
}
