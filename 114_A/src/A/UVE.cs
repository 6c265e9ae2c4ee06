/*
 * Casts the image to SK, runs a TVE four-corner warp, and returns the new image SH builds rather
 * than the input object.
 */
using ImageGear.Core;

namespace A
{
	internal class UVE
	{
		public UVE()
		{
		}

		public static ImGearDIB A(ImGearDIB image, ImGearPoint corner1, ImGearPoint corner2, ImGearPoint corner3, ImGearPoint corner4, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
		{
			SK target = (SK)image;
			TVE effect = null;
			effect = new TVE(target, corner1, corner2, corner3, corner4, fillPixel, first, second, region);
			if (effect != null)
			{
				return effect.SH();
			}
			return target;
		}
	}
}
