/*
 * Replaces every pixel with an edge response: the weighted sum of absolute channel differences
 * between it and its 3x3 neighbours, read from an unmodified clone so earlier writes do not feed
 * later pixels. The page is first brought to 8-bit RGB and, after filtering, converted back to its
 * original colour space and channel depths. Responses whose average is below the threshold are
 * zeroed. The rest are blended between the per-channel response and its grey average by colorMix.
 */
namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;
	using System;
	using System.Runtime.CompilerServices;

	internal class EdgeFilter
	{
		public EdgeFilter(ImGearRasterPage image, int strength, int threshold, double colorMix)
		{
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

			double colorWeight = colorMix;
			double grayWeight = 1.0 - colorMix;
			ImGearRasterPage source = (ImGearRasterPage)image.Clone();
			// Row stride is taken from raster 1's offset while all pixels are addressed inside
			// raster 0's Content array, so rows are expected to lie consecutively in that one
			// array.
			int offset = image.DIB.GetRaster(1).Offset;
			int width = image.DIB.Width;
			int height = image.DIB.Height;
			byte[] sourcePixels = (byte[])source.DIB.GetRaster(0).Content;
			byte[] targetPixels = (byte[])image.DIB.GetRaster(0).Content;
			double[,] kernel = new double[,]
			{
				{
					0.5,
					1.0,
					0.5
				},
				{
					1.0,
					0.0,
					1.0
				},
				{
					0.5,
					1.0,
					0.5
				}
			};
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					// strength / 3f is a float division, so strength 6 doubles every weight and
					// strength 3 leaves them as written.
					kernel[i, j] *= (double)(strength / 3f);
				}
			}
			// From here on strength is reused as the window radius, which is 1 for the 3x3 kernel.
			strength = kernel.GetLength(0) / 2;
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
					bool clipped = false;
					int left = j - strength;
					int top = i - strength;
					int right = j + strength;
					int bottom = i + strength;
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
							for (int n = 0; n < 3; n++)
							{
								result[n] += Math.Abs((double)sourcePixels[n + index] - (double)pixel[n]) * kernel[m - j + strength, l - i + strength];
							}
						}
					}
					// Windows cut off at the border have fewer neighbours, so their sums are
					// raised by a fixed 1.5.
					if (clipped)
					{
						for (int n = 0; n < 3; n++)
						{
							result[n] *= 1.5;
						}
					}
					double average = (result[0] + result[1] + result[2]) / 3.0;
					// Zeroing the channels and the average removes both the colour and grey terms
					// below.
					if (average < (double)threshold)
					{
						result[0] = (result[1] = (result[2] = 0.0));
						average = 0.0;
					}
					index = i * offset + j * 3;
					for (int n = 0; n < 3; n++)
					{
						// With colorMix 0.5 and channel responses 60, 30, 0 (average 30), the
						// outputs are 45, 30 and 15; a colorMix above 1 gives a negative grey
						// weight, which the clamps below catch.
						result[n] = result[n] * colorWeight + average * grayWeight;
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
							targetPixels[n + index] = (byte)result[n];
						}
					}
				}
			}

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
