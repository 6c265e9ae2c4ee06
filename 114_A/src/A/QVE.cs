using ImageGear.Core;

namespace A
{
	internal class QVE
	{
		public QVE()
		{
		}

		/// <summary>
		/// Builds the circular ripple and applies it through SH. The cast to SK throws if the image
		/// is of another type, and the input image is returned.
		/// </summary>
		public static ImGearDIB A(ImGearDIB image, ImGearPoint center, float amplitude, float frequency, float phase, float damping, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
		{
			SK target = (SK)image;
			PVE effect = null;
			effect = new PVE(target, center, amplitude, frequency, phase, damping, flag, fillPixel, first, second, region);
			if (effect != null)
			{
				effect.SH();
			}
			return target;
		}
	}
}
