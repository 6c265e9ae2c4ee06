/*
 * Three-valued enum, A = 0, B = 1, C = 2; default(URD) is A.
 */
namespace A;

internal enum URD
{
	A = 0,
	B = 1,
	C = 2
}
