namespace A
{
    /// <summary>Channel depth helpers.</summary>
    internal static class OP
    {
        /// <summary>The storage width of a channel of the given depth: 8, 16 or 32, else 0.</summary>
        public static int G(int bitsPerChannel)
        {
            if (bitsPerChannel >= 1 && bitsPerChannel <= 8)
            {
                return 8;
            }
            if (bitsPerChannel > 8 && bitsPerChannel <= 16)
            {
                return 16;
            }
            if (bitsPerChannel > 16 && bitsPerChannel <= 32)
            {
                return 32;
            }
            return 0;
        }

        /// <summary>The storage width of channels of these depths, which they share: 8, 16 or 32, else 0.</summary>
        public static int G(int[] channelDepths)
        {
            return G(M(channelDepths));
        }

        /// <summary>The bits of a pixel: the sum of the channel depths.</summary>
        public static int N(int[] channelDepths)
        {
            int bits = 0;
            foreach (int depth in channelDepths)
            {
                bits += depth;
            }
            return bits;
        }

        /// <summary>The depth all channels share, or -1 when they differ or there are none.</summary>
        public static int M(int[] channelDepths)
        {
            if (channelDepths == null || channelDepths.Length == 0)
            {
                return -1;
            }
            foreach (int depth in channelDepths)
            {
                if (depth != channelDepths[0])
                {
                    return -1;
                }
            }
            return channelDepths[0];
        }

        /// <summary>The largest unsigned value of the given depth, for example 255 for 8.</summary>
        public static uint H(int depth)
        {
            return depth >= 32 ? uint.MaxValue : (1u << depth) - 1u;
        }

        /// <summary>The smallest unsigned value of the given depth: 0.</summary>
        public static uint I(int depth)
        {
            return 0u;
        }

        /// <summary>The smallest signed value of the given depth, for example -128 for 8.</summary>
        public static int J(int depth)
        {
            return depth >= 32 ? int.MinValue : -(1 << (depth - 1));
        }

        /// <summary>The largest signed value of the given depth, for example 127 for 8.</summary>
        public static int K(int depth)
        {
            return depth >= 32 ? int.MaxValue : (1 << (depth - 1)) - 1;
        }
    }
}
