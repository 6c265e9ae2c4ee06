/*
 * Enum of twenty-six members, A through Z, implicitly numbered 0 to 25.
 */
using ImageGear.Vector;

namespace A;

internal enum VIE
{
	A,
	B,
	C,
	D,
	E,
	F,
	G,
	H,
	I,
	J,
	K,
	L,
	M,
	N,
	O,
	P,
	Q,
	R,
	S,
	T,
	U,
	V,
	W,
	X,
	Y,
	Z
}
