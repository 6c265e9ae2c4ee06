/*
 * Two-member enumeration, A as 0 and B as 1.
 */
namespace A
{
	internal enum GMD
	{
		A,
		B
	}
}
