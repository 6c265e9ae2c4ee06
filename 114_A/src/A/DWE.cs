/*
 * Same field layout as CWE: an integer, a rectangle and a default LUE.
 */
using ImageGear.Core;

namespace A
{
	internal class DWE
	{
		public int A;

		public ImGearRectangle B;

		public LUE C;

		public DWE()
		{
			C = default(LUE);
		}
	}
}
