using System;
using System.Drawing;
using System.Drawing.Imaging;
using ImageGear.Core;

namespace AnnotationConversion
{
	/// <summary>
	/// Turns a GDI+ bitmap into a 24-bit RGB raster page.
	/// </summary>
	internal static class XP
	{
		public static ImGearRasterPage A(Bitmap bitmap)
		{
			ImGearRasterPage page = new ImGearRasterPage(bitmap.Width, bitmap.Height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true);
			ImGearPixel pixel = new ImGearPixel(3, 8);
			for (int y = 0; y < bitmap.Height; y++)
			{
				for (int x = 0; x < bitmap.Width; x++)
				{
					Color color = bitmap.GetPixel(x, y);
					pixel[0] = color.R;
					pixel[1] = color.G;
					pixel[2] = color.B;
					page.DIB.UpdatePixelFrom(x, y, pixel);
				}
			}
			return page;
		}
	}
}
