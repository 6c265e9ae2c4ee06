using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Turns what a display renderer holds into pixels: the part of the page scaled to the size
	/// asked for, through the lookup table and the contrast settings.
	/// </summary>
	public static class ImGearDisplay
	{
		/// <summary>
		/// The page's part as a 24-bit BMP; an empty bitmap when the renderer holds nothing.
		/// </summary>
		public static DisplayBitmap DrawToImGearPageDisplay(ImGearDisplayRenderer renderer, ImGearLUT lut, IImGearContrastSettings contrast, ImGearRGBQuad background, IImGearColorAntiAlias colorAntiAlias, object reserved)
		{
			return Draw(renderer, lut, contrast, false);
		}

		/// <summary>
		/// The page's part in black and white: each pixel whose grey level is at least half the
		/// range is white.
		/// </summary>
		public static DisplayBitmap DrawThreshold(ImGearDisplayRenderer renderer, ImGearLUT lut, IImGearContrastSettings contrast, IImGearColorAntiAlias colorAntiAlias)
		{
			return Draw(renderer, lut, contrast, true);
		}

		private static DisplayBitmap Draw(ImGearDisplayRenderer renderer, ImGearLUT lut, IImGearContrastSettings contrast, bool threshold)
		{
			if (renderer.Dib == null || renderer.DestinationRect.IsEmpty())
				return new DisplayBitmap(null, new ImGearRectangle());
			ImGearRectangle src = renderer.SourceRect;
			ImGearRectangle dst = renderer.DestinationRect;
			using (Bitmap page = ImGearPageDisplay.ToBitmap(renderer.Dib))
			using (Bitmap scaled = new Bitmap(dst.Width, dst.Height, PixelFormat.Format24bppRgb))
			{
				using (Graphics graphics = Graphics.FromImage(scaled))
				{
					graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
					graphics.PixelOffsetMode = PixelOffsetMode.Half;
					graphics.DrawImage(page, new Rectangle(0, 0, dst.Width, dst.Height), src.Left, src.Top, src.Width, src.Height, GraphicsUnit.Pixel);
				}
				byte[] map = Map(lut, contrast);
				for (int y = 0; y < scaled.Height; y++)
				{
					for (int x = 0; x < scaled.Width; x++)
					{
						Color c = scaled.GetPixel(x, y);
						int r = map[c.R], g = map[c.G], b = map[c.B];
						if (threshold)
							r = g = b = (r * 30 + g * 59 + b * 11) / 100 >= 128 ? 255 : 0;
						scaled.SetPixel(x, y, Color.FromArgb(r, g, b));
					}
				}
				using (MemoryStream stream = new MemoryStream())
				{
					scaled.Save(stream, ImageFormat.Bmp);
					return new DisplayBitmap(stream.ToArray(), new ImGearRectangle(dst.Width, dst.Height));
				}
			}
		}

		/// <summary>
		/// The output level of each 8-bit level: through the lookup table (scaled to its input
		/// and output depths), then gamma, contrast about the middle grey, and brightness.
		/// </summary>
		private static byte[] Map(ImGearLUT lut, IImGearContrastSettings contrast)
		{
			byte[] map = new byte[256];
			for (int i = 0; i < 256; i++)
			{
				double v = i / 255.0;
				if (lut != null)
				{
					int inMax = (1 << lut.InputDepth) - 1;
					int outMax = (1 << lut.OutputDepth) - 1;
					v = (double)lut[(int)Math.Round(v * inMax)] / outMax;
				}
				if (contrast != null)
				{
					if (contrast.Gamma > 0)
						v = Math.Pow(v, 1.0 / contrast.Gamma);
					v = (v - 0.5) * contrast.Contrast + 0.5 + contrast.Brightness;
				}
				map[i] = (byte)Math.Max(0, Math.Min(255, (int)Math.Round(v * 255)));
			}
			return map;
		}
	}
}
