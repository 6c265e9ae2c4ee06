using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A
{
    /// <summary>The separable filter that Smooth and GaussianBlur run: one kernel across, then down.</summary>
    internal static class SeparableFilter
    {
        /// <summary>Filters every channel of dib with kernel across the rows and then down the columns; the edge pixels repeat outward.</summary>
        public static void Apply(ImGearDIB dib, double[] kernel)
        {
            int width = dib.Width;
            int height = dib.Height;
            int channels = dib.ChannelCount;
            int half = kernel.Length / 2;
            double[] values = new double[width * height * channels];
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef raster = dib.GetRaster(y);
                for (int i = 0; i < width * channels; i++)
                {
                    values[y * width * channels + i] = ImGearRasterProcessing.Sample(raster, raster.Offset + i, dib.Signed);
                }
            }
            double[] across = new double[values.Length];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < channels; c++)
                    {
                        double sum = 0;
                        for (int k = 0; k < kernel.Length; k++)
                        {
                            int xs = Math.Min(width - 1, Math.Max(0, x + k - half));
                            sum += kernel[k] * values[(y * width + xs) * channels + c];
                        }
                        across[(y * width + x) * channels + c] = sum;
                    }
                }
            }
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef raster = dib.GetRaster(y);
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < channels; c++)
                    {
                        double sum = 0;
                        for (int k = 0; k < kernel.Length; k++)
                        {
                            int ys = Math.Min(height - 1, Math.Max(0, y + k - half));
                            sum += kernel[k] * across[(ys * width + x) * channels + c];
                        }
                        SK.R(raster.Content, raster.Offset + x * channels + c, (int)Math.Round(sum));
                    }
                }
            }
        }
    }
}
