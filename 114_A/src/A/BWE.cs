/*
 * Plain holder of two integers and a rectangle, with no behavior.
 */
using ImageGear.Core;

namespace A
{
	internal class BWE
	{
		public int A;

		public int B;

		public ImGearRectangle C;

		public BWE()
		{
		}
	}
}
