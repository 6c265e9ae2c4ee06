/*
 * Holds an integer, a rectangle and an LUE reset to its default.
 */
using ImageGear.Core;

namespace A
{
	internal class CWE
	{
		public int A;

		public ImGearRectangle B;

		public LUE C;

		public CWE()
		{
			C = default(LUE);
		}
	}
}
