using A;
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	internal static class CropFuncs
	{
		/// <summary>
		/// A new bitonal DIB of the width x height pixels of dib from (left, top) on; with nothing to
		/// crop, dib itself, as the core's crop does.
		/// </summary>
		public static ImGearDIB Crop(WY dib, int left, int top, int width, int height)
		{
			if (width <= 0 || height <= 0)
			{
				return dib;
			}
			WY result = new WY(width, height, (ImGearColorSpace)dib.ColorSpace.Clone(), true);
			ImGearDIB.N(result, dib);
			for (int y = 0; y < height; y++)
			{
				System.Array.Copy(dib.F[top + y], left, result.F[y], 0, width);
			}
			return result;
		}
	}
}
