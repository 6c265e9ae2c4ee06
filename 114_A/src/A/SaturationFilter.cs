/*
 * Scales colour saturation of an 8-bit, three-channel page in place by blending each channel with
 * the pixel's mean grey, weighted level against 1 - level. The relative option also stretches the
 * result about 128 by the same level.
 */
namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;
	using System.Runtime.CompilerServices;

	internal class SaturationFilter
	{
		public SaturationFilter(ImGearRasterPage image, double level, bool relative)
		{
			double colorWeight = level;
			double grayWeight = 1.0 - level;
			for (int i = 0; i < image.DIB.Height; i++)
			{
                byte[] pixels = (byte[])image.DIB.GetRaster(i).Content;
                int start = image.DIB.GetRaster(i).Offset;
                int end = image.DIB.Width * 3 + start;
                for (int j = start; j < end; j += 3)
                {
                    double gray = (pixels[j] + pixels[j + 1] + pixels[j + 2]) / 3.0;
                    for (int channel = 0; channel < 3; channel++)
                    {
                        // With level 1.5, pixel (200, 100, 0) has grey 100 and red becomes 250;
                        // relative mode then gives 311, which is clamped to 255.
                        double value = (double)pixels[j + channel] * colorWeight + gray * grayWeight;
                        if (relative)
                        {
                            value = (value - 128.0) * level + 128.0;
                        }
                        if (value < 0.0)
                        {
                            value = 0.0;
                        }
                        if (value > 255.0)
                        {
                            value = 255.0;
                        }
                        pixels[j + channel] = (byte)value;
                    }
                }
            }
		}
	}
}
