/*
 * Casts the image to SK, applies an RVE built from the angle and wave settings through SH, and
 * returns the same image object.
 */
using ImageGear.Core;

namespace A
{
	internal class SVE
	{
		public SVE()
		{
		}

		public static ImGearDIB A(ImGearDIB image, float angle, float amplitude, float frequency, float phase, float damping, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
		{
			SK target = (SK)image;
			RVE effect = null;
			effect = new RVE(target, angle, amplitude, frequency, phase, damping, flag, fillPixel, first, second, region);
			if (effect != null)
			{
				effect.SH();
			}
			return target;
		}
	}
}
