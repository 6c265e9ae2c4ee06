/*
 * Casts the image to SK, builds a ZVE from the center, curvature and two radii, runs its SH, and
 * returns that same image object.
 */
using ImageGear.Core;

namespace A
{
	internal class AWE
	{
		public AWE()
		{
		}

		public static ImGearDIB A(ImGearDIB image, ImGearPoint center, float curvature, int radiusX, int radiusY, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
		{
			SK target = (SK)image;
			ZVE effect = new ZVE(target, center, curvature, radiusX, radiusY, flag, fillPixel, first, second, region);
			effect.SH();
			return target;
		}
	}
}
