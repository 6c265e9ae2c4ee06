/*
 * Four-valued enum, A = 0 through D = 3; default is A.
 */
using ImageGear.Vector;

namespace A;

internal enum WCE
{
	A = 0,
	B = 1,
	C = 2,
	D = 3
}
