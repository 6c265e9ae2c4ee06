/*
 * Enumeration whose values step by 90: 0, 90, 180 and 270.
 */
namespace A
{
	internal enum LMD
	{
		A,
		B = 90,
		C = 180,
		D = 270
	}
}
