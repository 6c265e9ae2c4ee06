/*
 * Three-member enumeration A, B and C, with implicit values 0 to 2.
 */
namespace A
{
	internal enum OMD
	{
		A,
		B,
		C
	}
}
