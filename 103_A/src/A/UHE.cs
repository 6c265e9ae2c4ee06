/*
 * Enum of eleven members, A = 0 through K = 10, numbered consecutively.
 */
using ImageGear.Vector;

namespace A;

internal enum UHE
{
	A = 0,
	B = 1,
	C = 2,
	D = 3,
	E = 4,
	F = 5,
	G = 6,
	H = 7,
	I = 8,
	J = 9,
	K = 10
}
