/*
 * Casts the image to SK, runs a VVE one-axis effect through SH, and returns the same image object.
 */
using ImageGear.Core;

namespace A
{
	internal class WVE
	{
		public WVE()
		{
		}

		public static ImGearDIB A(ImGearDIB image, int position, int radius, int depth, bool vertical, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
		{
			SK target = (SK)image;
			VVE effect = new VVE(target, position, radius, depth, vertical, flag, fillPixel, first, second, region);
			effect.SH();
			return target;
		}
	}
}
