/*
 * Casts the image to SK, runs an XVE with the given center, radius and depth through SH, and
 * returns the same object.
 */
using ImageGear.Core;

namespace A
{
	internal class YVE
	{
		public YVE()
		{
		}

		public static ImGearDIB A(ImGearDIB image, ImGearPoint center, int radius, int depth, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
		{
			SK target = (SK)image;
			XVE effect = new XVE(target, center, radius, depth, flag, fillPixel, first, second, region);
			effect.SH();
			return target;
		}
	}
}
