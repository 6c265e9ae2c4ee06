using System;
using ImageGear.Core;

namespace ImageGear.Internal
{
	/// <summary>
	/// Fragments a rectangle of an image: each pixel becomes the mean of four copies of the image
	/// moved by displacement to the left, right, top and bottom (taken from the nearest edge
	/// where a copy leaves the image).
	/// </summary>
	internal static class FragmentFilter
	{
		public static ImGearDIB Apply(ImGearDIB dib, int displacement, IImGearRectangle roi)
		{
			ImGearRectangle area = global::A.NCB.C(dib, roi);
			ImGearDIB source = (ImGearDIB)dib.Clone();
			int channels = dib.ChannelCount;
			int[] dx = { -displacement, displacement, 0, 0 };
			int[] dy = { 0, 0, -displacement, displacement };
			int[] sums = new int[channels];
			ImGearPixel result = new ImGearPixel(channels, dib.BitsPerChannel);

			for (int y = area.Top; y <= area.Bottom; y++)
			{
				for (int x = area.Left; x <= area.Right; x++)
				{
					Array.Clear(sums, 0, channels);
					for (int copy = 0; copy < 4; copy++)
					{
						ImGearPixel pixel = source.GetPixelCopy(
							Math.Min(Math.Max(x + dx[copy], 0), dib.Width - 1),
							Math.Min(Math.Max(y + dy[copy], 0), dib.Height - 1));
						for (int c = 0; c < channels; c++)
						{
							sums[c] += pixel[c];
						}
					}
					for (int c = 0; c < channels; c++)
					{
						result[c] = (sums[c] + 2) / 4;
					}
					dib.UpdatePixelFrom(x, y, result);
				}
			}
			return dib;
		}
	}
}
