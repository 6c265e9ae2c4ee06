/*
 * Darkens each pixel in proportion to how much its luminance differs from that of its 7x7
 * neighbourhood, then multiplies each channel by its colour factor. The page is brought to 8-bit
 * RGB, read from an unmodified clone and written in place, then returned to its original colour
 * space and channel depths. Neighbourhood weights come from a fixed table inverted and scaled, so
 * entries near 255 count little and low entries count more.
 */
namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;
	using System;
	using System.Runtime.CompilerServices;

	internal class SketchFilter
	{
		public SketchFilter(ImGearRasterPage image, double[] colorFactors)
		{
            // radius first serves as the weight scale below and is then reset to the window radius
            // of 3.
            int radius = 4;
            ImGearColorSpace colorSpace = image.DIB.ColorSpace;
            int[] channelDepths = image.DIB.ChannelDepths;

            if (((ImGearColorSpaceIDs)colorSpace.Value) != ImGearColorSpaceIDs.RGB)
            {
                ImGearRasterProcessing.ConvertColorSpace(image, new ImGearColorSpace(ImGearColorSpaceIDs.RGB));
            }
            if (channelDepths[0] != 8)
            {
                ImGearRasterProcessing.ChangeChannelDepths(image, new int[]
                {
                    8,
                    8,
                    8
                });
            }

            ImGearRasterPage source = (ImGearRasterPage)image.Clone();
            int offset = image.DIB.GetRaster(1).Offset;
			int width = image.DIB.Width;
			int height = image.DIB.Height;
			byte[] sourcePixels = (byte[])source.DIB.GetRaster(0).Content;
			byte[] targetPixels = (byte[])image.DIB.GetRaster(0).Content;
			double[,] kernel = new double[,]
			{
				{
					252.0,
					253.0,
					247.0,
					246.0,
					247.0,
					253.0,
					252.0
				},
				{
					249.0,
					211.0,
					164.0,
					161.0,
					164.0,
					211.0,
					249.0
				},
				{
					239.0,
					152.0,
					119.0,
					139.0,
					119.0,
					152.0,
					239.0
				},
				{
					227.0,
					123.0,
					98.0,
					0.0,
					98.0,
					123.0,
					227.0
				},
				{
					226.0,
					113.0,
					61.0,
					58.0,
					61.0,
					113.0,
					226.0
				},
				{
					240.0,
					171.0,
					101.0,
					85.0,
					101.0,
					171.0,
					240.0
				},
				{
					251.0,
					244.0,
					228.0,
					220.0,
					228.0,
					244.0,
					251.0
				}
			};
			for (int i = 0; i < 7; i++)
			{
				for (int j = 0; j < 7; j++)
				{
					// Each weight becomes (255 - k) * 4 / 2555, so 252 gives about 0.0047 and 98
					// about 0.246; every table entry is at most 255, so weights are never negative
					// and the edge sum never drops below zero.
					kernel[i, j] = 255.0 - kernel[i, j];
					kernel[i, j] *= (double)(radius / 2555f);
				}
			}
			radius = kernel.GetLength(0) / 2;
			byte[] pixel = new byte[3];
			double[] result = new double[3];
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					int index = i * offset + j * 3;
					for (int k = 0; k < 3; k++)
					{
						pixel[k] = sourcePixels[k + index];
					}
					result[0] = (result[1] = (result[2] = 0.0));
					double edge = 0.0;
					// The same weights are applied to every neighbour, so only luminance
					// differences feed the edge sum.
					double luminance = (double)(pixel[0])*0.222 + (double)(pixel[1])*0.704 +(double)(pixel[2])*0.071;
					int left = j - radius;
					int top = i - radius;
					int right = j + radius;
					int bottom = i + radius;
					bool clipped = false;
					if (left < 0)
					{
						left = 0;
						clipped = true;
					}
					if (top < 0)
					{
						top = 0;
						clipped = true;
					}
					if (right >= width)
					{
						right = width - 1;
						clipped = true;
					}
					if (bottom >= height)
					{
						bottom = height - 1;
						clipped = true;
					}
					for (int l = top; l <= bottom; l++)
					{
						for (int m = left; m <= right; m++)
						{
							index = l * offset + m * 3;
							if (index < 0)
							{
								index = 0;
							}
							double neighborLuminance = (double)(sourcePixels[index])*0.222 + (double)(sourcePixels[index + 1])*0.704 + (double)(sourcePixels[index + 2])*0.071;
							// The first kernel index follows the column offset and the second the
							// row offset.
							edge += Math.Abs(neighborLuminance - luminance) * kernel[m - j + radius, l - i + radius];
						}
					}
					if (clipped)
					{
						// Windows clipped at the border are scaled by their span relative to the
						// full 7x7 area. For example, a corner span of 4x4 gives a factor of 16/49.
						edge *= 1f * (right - left + 1) * (bottom - top + 1) / (radius * 2 + 1) / (radius * 2 + 1);
					}
					index = i * offset + j * 3;
					for (int n = 0; n < 3; n++)
					{
						// Dividing by 255/(255 - edge) multiplies the channel by (255 - edge)/255;
						// pixel 200 with edge 51 becomes 160, and an edge above 255 gives a
						// negative result that is clamped to 0.
						double divisor = 255.0 / (255.0 - edge);
						result[n] = (double)(sourcePixels[n + index]) / divisor;
						if (result[n] < 0.0)
						{
							result[n] = 0.0;
						}
					}
					for (int n = 0; n < 3; n++)
					{
						if (result[n] < 0.0)
						{
							result[n] = 0.0;
						}
						if (result[n] > 255.0)
						{
							targetPixels[n + index] = byte.MaxValue;
						}
						else
						{
							// colorFactors supplies one multiplier per channel, read at indices 0
							// to 2, so it needs at least three entries.
							targetPixels[n + index] = (byte)((result[n] * colorFactors[n]));
						}
					}
				}
			}

			// The colour space and depths captured at the start are restored only when they were
			// changed.
			if (((ImGearColorSpaceIDs)colorSpace.Value) != ImGearColorSpaceIDs.RGB)
			{
				ImGearRasterProcessing.ConvertColorSpace(image, colorSpace);
			}
			if (channelDepths[0] != 8)
			{
				ImGearRasterProcessing.ChangeChannelDepths(image, channelDepths);
			}
		}
	}
}
