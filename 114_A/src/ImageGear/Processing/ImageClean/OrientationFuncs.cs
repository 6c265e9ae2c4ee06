using System;
using A;
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	internal static class OrientationFuncs
	{
		/// <summary>
		/// Turns the bitonal page clockwise by angle degrees about its centre, to the nearest pixel;
		/// EXPAND grows the page to hold all of it, DEST_FULL keeps its size. Uncovered pixels are
		/// background, unless fillInk.
		/// </summary>
		public static void RotateByAngle(ImGearRasterPage page, double angle, ImGearRotationModes mode, bool fillInk)
		{
			WY dib = (WY)page.DIB;
			double radians = angle * Math.PI / 180.0;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			int width = dib.Width;
			int height = dib.Height;
			if (mode == ImGearRotationModes.EXPAND)
			{
				width = (int)Math.Round(Math.Abs(dib.Width * cos) + Math.Abs(dib.Height * sin));
				height = (int)Math.Round(Math.Abs(dib.Width * sin) + Math.Abs(dib.Height * cos));
			}
			WY result = new WY(width, height, (ImGearColorSpace)dib.ColorSpace.Clone(), true);
			ImGearDIB.N(result, dib);
			double sourceX = (dib.Width - 1) / 2.0;
			double sourceY = (dib.Height - 1) / 2.0;
			double targetX = (width - 1) / 2.0;
			double targetY = (height - 1) / 2.0;
			for (int y = 0; y < height; y++)
			{
				int[] row = result.F[y];
				for (int x = 0; x < width; x++)
				{
					int sx = (int)Math.Round(sourceX + (x - targetX) * cos + (y - targetY) * sin);
					int sy = (int)Math.Round(sourceY - (x - targetX) * sin + (y - targetY) * cos);
					bool inside = sx >= 0 && sy >= 0 && sx < dib.Width && sy < dib.Height;
					row[x] = inside ? dib.F[sy][sx] : (fillInk ? 0 : 1);
				}
			}
			page.ProcessingResult = result;
		}
	}
}
