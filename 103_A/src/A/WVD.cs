/*
 * Seven-valued enum, A = 0 through G = 6; default is A.
 */
using ImageGear.Vector;

namespace A;

internal enum WVD
{
	A = 0,
	B = 1,
	C = 2,
	D = 3,
	E = 4,
	F = 5,
	G = 6
}
