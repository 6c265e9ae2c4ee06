using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Processing;

namespace A
{
	/// <summary>
	/// Bilinear demosaicing: each colour a cell lacks is the mean of the cells of that colour
	/// among its eight neighbours (and itself), within the page.
	/// </summary>
	internal class GCB
	{
		/// <summary>
		/// Fills the RGB target from the one-channel source whose cell at (x, y) has colour
		/// pattern[(y - top) mod rows, (x - left) mod columns].
		/// </summary>
		public void A(ImGearDIB source, ImGearDIB target, int left, int top, ImGearCFAColor[,] pattern)
		{
			int rows = pattern.GetLength(0);
			int columns = pattern.GetLength(1);
			int width = source.Width;
			int height = source.Height;
			long[] sums = new long[3];
			int[] counts = new int[3];
			for (int y = 0; y < height; y++)
			{
				ImGearArrayRef to = target.GetRaster(y);
				for (int x = 0; x < width; x++)
				{
					Array.Clear(sums, 0, 3);
					Array.Clear(counts, 0, 3);
					for (int dy = Math.Max(0, y - 1); dy <= Math.Min(height - 1, y + 1); dy++)
					{
						ImGearArrayRef from = source.GetRaster(dy);
						for (int dx = Math.Max(0, x - 1); dx <= Math.Min(width - 1, x + 1); dx++)
						{
							int color = (int)pattern[Mod(dy - top, rows), Mod(dx - left, columns)];
							if (color < 3)
							{
								sums[color] += ImGearRasterProcessing.Sample(from, from.Offset + dx * source.ChannelCount, source.Signed);
								counts[color]++;
							}
						}
					}
					int own = (int)pattern[Mod(y - top, rows), Mod(x - left, columns)];
					for (int c = 0; c < 3; c++)
					{
						long value;
						if (c == own)
						{
							ImGearArrayRef from = source.GetRaster(y);
							value = ImGearRasterProcessing.Sample(from, from.Offset + x * source.ChannelCount, source.Signed);
						}
						else
						{
							value = counts[c] == 0 ? 0 : sums[c] / counts[c];
						}
						SK.R(to.Content, to.Offset + x * 3 + c, (int)value);
					}
				}
			}
		}

		private static int Mod(int value, int divisor)
		{
			int result = value % divisor;
			return result < 0 ? result + divisor : result;
		}
	}
}
