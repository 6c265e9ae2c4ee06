/*
 * Three-valued enum, A = 0, B = 1, C = 2; default is A.
 */
namespace A;

internal enum WIE
{
	A = 0,
	B = 1,
	C = 2
}
