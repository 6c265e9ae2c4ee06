using ImageGear.Core;

namespace ImageGear.Internal
{
	/// <summary>
	/// Tones a page in two colours: each pixel's intensity (the mean of its colour samples) places
	/// it on the line from color1, for black, to color2, for the channels' full value. Both
	/// colours are in the page's format.
	/// </summary>
	internal static class DuotoneOperator
	{
		public static void Apply(ImGearRasterPage page, ImGearPixel color1, ImGearPixel color2)
		{
			ImGearDIB dib = page.DIB;
			int channels = dib.ColorSpace.ColorChannelCount;
			double full = (1 << dib.ChannelDepths[0]) - 1;

			for (int y = 0; y < dib.Height; y++)
			{
				for (int x = 0; x < dib.Width; x++)
				{
					ImGearPixel pixel = dib.GetPixelCopy(x, y);
					double level = 0;
					for (int c = 0; c < channels; c++)
					{
						level += pixel[c];
					}
					level /= channels * full;
					for (int c = 0; c < channels; c++)
					{
						pixel[c] = (int)(color1[c] + (color2[c] - color1[c]) * level + 0.5);
					}
					dib.UpdatePixelFrom(x, y, pixel);
				}
			}
		}
	}
}
