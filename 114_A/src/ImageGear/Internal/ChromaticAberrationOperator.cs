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
			ImGearDIB source = (ImGearDIB)dib.Clone();
			int channels = Math.Min(Math.Min(scales.Length, dib.ColorSpace.ColorChannelCount), 3);

			for (int y = 0; y < dib.Height; y++)
			{
				for (int x = 0; x < dib.Width; x++)
				{
					ImGearPixel pixel = dib.GetPixelCopy(x, y);
					for (int c = 0; c < channels; c++)
					{
						double u = Clamp(center.X + (x - center.X) / scales[c], dib.Width - 1);
						double v = Clamp(center.Y + (y - center.Y) / scales[c], dib.Height - 1);
						int u0 = (int)u;
						int v0 = (int)v;
						int u1 = Math.Min(u0 + 1, dib.Width - 1);
						int v1 = Math.Min(v0 + 1, dib.Height - 1);
						double fu = u - u0;
						double fv = v - v0;
						double top = source.GetPixelCopy(u0, v0)[c] * (1 - fu) + source.GetPixelCopy(u1, v0)[c] * fu;
						double bottom = source.GetPixelCopy(u0, v1)[c] * (1 - fu) + source.GetPixelCopy(u1, v1)[c] * fu;
						pixel[c] = (int)(top * (1 - fv) + bottom * fv + 0.5);
					}
					dib.UpdatePixelFrom(x, y, pixel);
				}
			}
		}

		private static double Clamp(double value, int last)
		{
			return Math.Min(Math.Max(value, 0), last);
		}
	}
}
