using System;

namespace A
{
    /// <summary>
    /// Reads and writes numbers in a byte array: C, G, O in the byte order given (XY.A low byte
    /// first, XY.B high byte first), H and I as a little- and a big-endian int, M and N as a
    /// little-endian float and double.
    /// </summary>
    internal static class TL
    {
        private static long Read(byte[] data, int offset, int size, XY byteOrder)
        {
            long value = 0L;
            for (int i = 0; i < size; i++)
            {
                int index = byteOrder == XY.A ? offset + size - 1 - i : offset + i;
                value = value << 8 | data[index];
            }
            return value;
        }

        public static short C(byte[] data, int offset, XY byteOrder)
        {
            return (short)Read(data, offset, 2, byteOrder);
        }

        public static int G(byte[] data, int offset, XY byteOrder)
        {
            return (int)Read(data, offset, 4, byteOrder);
        }

        public static int H(byte[] data, int offset)
        {
            return (int)Read(data, offset, 4, XY.A);
        }

        public static int I(byte[] data, int offset)
        {
            return (int)Read(data, offset, 4, XY.B);
        }

        public static float M(byte[] data, int offset)
        {
            return BitConverter.ToSingle(BitConverter.IsLittleEndian ? data : SM.Reverse(data, offset, 4), BitConverter.IsLittleEndian ? offset : 0);
        }

        public static double N(byte[] data, int offset)
        {
            return BitConverter.ToDouble(BitConverter.IsLittleEndian ? data : SM.Reverse(data, offset, 8), BitConverter.IsLittleEndian ? offset : 0);
        }

        public static void O(int value, byte[] data, int offset, XY byteOrder)
        {
            for (int i = 0; i < 4; i++)
            {
                data[byteOrder == XY.A ? offset + i : offset + 3 - i] = (byte)(value >> (8 * i));
            }
        }
    }
}
