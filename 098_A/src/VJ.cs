namespace A
{
    /// <summary>Bit order tables.</summary>
    public static class VJ
    {
        /// <summary>Each byte with its bits in reverse order (fill order 2).</summary>
        public static readonly byte[] A = Reverse();

        private static byte[] Reverse()
        {
            byte[] table = new byte[256];
            for (int value = 0; value < 256; value++)
            {
                int reversed = 0;
                for (int bit = 0; bit < 8; bit++)
                {
                    reversed |= ((value >> bit) & 1) << (7 - bit);
                }
                table[value] = (byte)reversed;
            }
            return table;
        }
    }
}
