using A;
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	internal static class RotateFuncs
	{
		/// <summary>A new bitonal DIB of dib turned clockwise by the quarter turns of value.</summary>
		public static ImGearDIB Rotate(WY dib, ImGearRotationValues value)
		{
			bool across = value != ImGearRotationValues.VALUE_180;
			int width = across ? dib.Height : dib.Width;
			int height = across ? dib.Width : dib.Height;
			WY result = new WY(width, height, (ImGearColorSpace)dib.ColorSpace.Clone(), true);
			ImGearDIB.N(result, dib);
			for (int y = 0; y < height; y++)
			{
				int[] row = result.F[y];
				for (int x = 0; x < width; x++)
				{
					switch (value)
					{
						case ImGearRotationValues.VALUE_90:
							row[x] = dib.F[dib.Height - 1 - x][y];
							break;
						case ImGearRotationValues.VALUE_180:
							row[x] = dib.F[dib.Height - 1 - y][dib.Width - 1 - x];
							break;
						default:
							row[x] = dib.F[x][dib.Width - 1 - y];
							break;
					}
				}
			}
			return result;
		}
	}
}
