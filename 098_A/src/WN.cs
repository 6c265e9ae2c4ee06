using System;
using ImageGear.Core;

namespace A
{
    /// <summary>Helpers for sample buffers.</summary>
    public static class WN
    {
        /// <summary>The element type of a sample buffer.</summary>
        public enum VN
        {
            A = 0,
            B = 1,
            C = 2,
            D = 3,
        }

        /// <summary>How a buffer is laid out: A planes, B pixels channel after channel.</summary>
        public enum UN
        {
            A = 0,
            B = 1,
        }

        /// <summary>The element type of an array: B byte, C short, D int, else A.</summary>
        public static VN J(Array array)
        {
            if (array is byte[])
            {
                return VN.B;
            }
            if (array is short[])
            {
                return VN.C;
            }
            if (array is int[])
            {
                return VN.D;
            }
            return VN.A;
        }

        /// <summary>A new buffer of count pixels of channels samples each.</summary>
        public static ImGearArrayRef L(UN layout, VN elementType, int channels, int count)
        {
            int length = channels * count;
            switch (elementType)
            {
                case VN.B:
                    return new ImGearArrayRef(new byte[length], 0);
                case VN.C:
                    return new ImGearArrayRef(new short[length], 0);
                default:
                    return new ImGearArrayRef(new int[length], 0);
            }
        }
    
        /// <summary>A bitonal row of width pixels, all 0.</summary>
        public static int[] O(int width)
        {
            return new int[width];
        }

        /// <summary>A copy of a bitonal row.</summary>
        public static int[] P(int[] row)
        {
            return (int[])row.Clone();
        }

        /// <summary>Unpacks width pixels of packed bits, first pixel in the highest bit, into row.</summary>
        public static void R(byte[] bits, int offset, int[] row, int width)
        {
            for (int x = 0; x < width; x++)
            {
                row[x] = (bits[offset + (x >> 3)] >> (7 - (x & 7))) & 1;
            }
        }

        /// <summary>Packs a bitonal row from offset into count bytes, first pixel in the highest bit.</summary>
        public static void S(int[] row, byte[] bits, int offset, int count)
        {
            Array.Clear(bits, 0, count);
            int width = Math.Min(row.Length - offset, count * 8);
            for (int x = 0; x < width; x++)
            {
                if (row[offset + x] != 0)
                {
                    bits[x >> 3] |= (byte)(0x80 >> (x & 7));
                }
            }
        }
    }
}
