/*
 * Enumeration with explicit values: A is 0, B is 56 and C is 102.
 */
namespace A
{
	internal enum IMD
	{
		A,
		B = 56,
		C = 102
	}
}
