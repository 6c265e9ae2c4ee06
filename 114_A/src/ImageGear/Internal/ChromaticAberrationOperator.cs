using System;
using ImageGear.Core;

namespace ImageGear.Internal
{
	/// <summary>
	/// Scales the first three channels of a page about a centre, each by its own factor (red,
	/// green, blue), so that colour fringes that a lens spreads apart meet again. A channel
	/// scaled by s takes at each pixel the bilinear sample the centre's distance divided by s
	/// away; samples beyond the page take its nearest edge. Constructing it does the work.
	/// </summary>
	internal sealed class ChromaticAberrationOperator
	{
		public ChromaticAberrationOperator(ImGearRasterPage page, double[] scales, ImGearPoint center)
		{
			ImGearDIB dib = page.DIB;
			int width = dib.Width;
			int height = dib.Height;
			int channels = Math.Min(Math.Min(scales.Length, dib.ColorSpace.ColorChannelCount), 3);
			int[][] planes = new int[channels][];
			for (int c = 0; c < channels; c++)
			{
				planes[c] = new int[width * height];
			}
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					ImGearPixel pixel = dib.GetPixelCopy(x, y);
					for (int c = 0; c < channels; c++)
					{
						planes[c][y * width + x] = pixel[c];
					}
				}
			}

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					ImGearPixel pixel = dib.GetPixelCopy(x, y);
					for (int c = 0; c < channels; c++)
					{
						double u = Math.Min(Math.Max(center.X + (x - center.X) / scales[c], 0), width - 1);
						double v = Math.Min(Math.Max(center.Y + (y - center.Y) / scales[c], 0), height - 1);
						int u0 = (int)u;
						int v0 = (int)v;
						int u1 = Math.Min(u0 + 1, width - 1);
						int v1 = Math.Min(v0 + 1, height - 1);
						double fu = u - u0;
						double fv = v - v0;
						int[] plane = planes[c];
						double top = plane[v0 * width + u0] * (1 - fu) + plane[v0 * width + u1] * fu;
						double bottom = plane[v1 * width + u0] * (1 - fu) + plane[v1 * width + u1] * fu;
						pixel[c] = (int)(top * (1 - fv) + bottom * fv + 0.5);
					}
					dib.UpdatePixelFrom(x, y, pixel);
				}
			}
		}
	}
}
