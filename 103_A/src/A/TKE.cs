/*
 * Two-valued enum with A = 0 and B = 1, so default(TKE) is A.
 */
using ImageGear.Vector;

namespace A;

internal enum TKE
{
	A = 0,
	B = 1
}
