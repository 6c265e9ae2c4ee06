/*
 * Five-member enumeration, A through E, with implicit values 0 to 4.
 */
namespace A
{
	internal enum HMD
	{
		A,
		B,
		C,
		D,
		E
	}
}
