namespace A
{
    /// <summary>
    /// The rows of the core's bitonal DIB (WY: an element a pixel, ink 0) in the forms GYE's
    /// displacement reads and writes: a row without ink (M), a row that is not there (I), a row
    /// packed into bits (S) and a row made from the run list of its ink (P, the form WYRows gives:
    /// the list's length, then the start and end of each run, closed by the width twice).
    /// </summary>
    internal static class BT
    {
        public static int[] M(int width)
        {
            int[] row = new int[width];
            for (int x = 0; x < width; x++)
            {
                row[x] = 1;
            }
            return row;
        }

        public static bool I(int[] row)
        {
            return row == null;
        }

        /// <summary>Packs count pixels of row (all of them for -1) into bits from offset on, first pixel in the highest bit.</summary>
        public static void S(int[] row, byte[] bits, int offset, int count)
        {
            if (count < 0)
            {
                count = row.Length;
            }
            for (int x = 0; x < count; x++)
            {
                int mask = 0x80 >> (x & 7);
                if (row[x] != 0)
                {
                    bits[offset + (x >> 3)] |= (byte)mask;
                }
                else
                {
                    bits[offset + (x >> 3)] &= (byte)~mask;
                }
            }
        }

        public static int[] P(int[] runs)
        {
            int width = runs[runs[0] - 1];
            int[] row = M(width);
            for (int i = 1; i + 1 < runs[0]; i += 2)
            {
                for (int x = runs[i]; x < runs[i + 1] && x < width; x++)
                {
                    row[x] = 0;
                }
            }
            return row;
        }
    }
}
