namespace ImageGear.Processing.ImageClean
{
	/// <summary>
	/// Run lists of a bitonal row, as WY.Rows gives them: element 0 holds the length of the list,
	/// then the start and end (one past the last pixel) of each ink run, and a closing pair at the
	/// width. In a packed row of bits (first pixel in the high bit) ink is 0 and background 1.
	/// </summary>
	internal static class RunLengthFuncs
	{
		/// <summary>A run list with room for every run of a row of width pixels, holding none.</summary>
		public static int[] CreateRow(int width)
		{
			int[] runs = new int[width + 4];
			runs[0] = 3;
			runs[1] = width;
			runs[2] = width;
			return runs;
		}

		/// <summary>The run list of a row of width background pixels.</summary>
		public static int[] EmptyRow(int width)
		{
			return Compact(CreateRow(width));
		}

		/// <summary>True for a row that has no run list.</summary>
		public static bool IsEmpty(int[] runs)
		{
			return runs == null || runs.Length == 0;
		}

		/// <summary>
		/// Writes the row's pixels into bits from bit offset on, count of them (-1: up to the row's
		/// width, the closing pair's start).
		/// </summary>
		public static void ToBits(int[] runs, byte[] bits, int offset, int count)
		{
			int width = runs[runs[0] - 2];
			if (count < 0)
			{
				count = width;
			}
			int run = 1;
			for (int x = 0; x < count; x++)
			{
				while (run + 1 < runs[0] && runs[run + 1] <= x)
				{
					run += 2;
				}
				bool ink = run + 1 < runs[0] && runs[run] <= x;
				int bit = offset + x;
				if (ink)
				{
					bits[bit / 8] = (byte)(bits[bit / 8] & ~(1 << (7 - bit % 8)));
				}
				else
				{
					bits[bit / 8] = (byte)(bits[bit / 8] | (1 << (7 - bit % 8)));
				}
			}
		}

		/// <summary>Fills runs (made by CreateRow) with the ink runs of width pixels of bits from bit offset on.</summary>
		public static void FromBits(byte[] bits, int offset, int[] runs, int width)
		{
			int count = 1;
			int start = -1;
			for (int x = 0; x <= width; x++)
			{
				int bit = offset + x;
				bool ink = x < width && (bits[bit / 8] & (1 << (7 - bit % 8))) == 0;
				if (ink && start < 0)
				{
					start = x;
				}
				else if (!ink && start >= 0)
				{
					runs[count++] = start;
					runs[count++] = x;
					start = -1;
				}
			}
			runs[count++] = width;
			runs[count++] = width;
			runs[0] = count;
		}

		/// <summary>The run list cut to its length.</summary>
		public static int[] Compact(int[] runs)
		{
			int[] result = new int[runs[0]];
			System.Array.Copy(runs, result, runs[0]);
			return result;
		}
	}
}
