/*
 * A to E are numbered 0 to 4; F is explicitly 0, so F equals A.
 */
namespace A
{
	internal enum NMD
	{
		A,
		B,
		C,
		D,
		E,
		F = 0
	}
}
