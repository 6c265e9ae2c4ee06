namespace A
{
    /// <summary>
    /// Reads and writes 16- and 32-bit numbers in a byte array in a given byte order (XY.A low byte
    /// first, XY.B high byte first).
    /// </summary>
    internal static class ZY
    {
        /// <summary>The byte order of this machine.</summary>
        public static readonly XY B = System.BitConverter.IsLittleEndian ? XY.A : XY.B;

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

        private static void Write(long value, byte[] data, int offset, int size, XY byteOrder)
        {
            for (int i = 0; i < size; i++)
            {
                int index = byteOrder == XY.A ? offset + i : offset + size - 1 - i;
                data[index] = (byte)(value >> (8 * i));
            }
        }

        public static short C(byte[] data, int offset, XY byteOrder)
        {
            return (short)Read(data, offset, 2, byteOrder);
        }

        public static int G(byte[] data, int offset, XY byteOrder)
        {
            return (int)Read(data, offset, 4, byteOrder);
        }

        public static uint J(byte[] data, int offset, XY byteOrder)
        {
            return (uint)Read(data, offset, 4, byteOrder);
        }

        public static void O(short value, byte[] data, int offset, XY byteOrder)
        {
            Write(value, data, offset, 2, byteOrder);
        }

        public static void O(ushort value, byte[] data, int offset, XY byteOrder)
        {
            Write(value, data, offset, 2, byteOrder);
        }

        public static void O(int value, byte[] data, int offset, XY byteOrder)
        {
            Write(value, data, offset, 4, byteOrder);
        }

        public static void O(uint value, byte[] data, int offset, XY byteOrder)
        {
            Write(value, data, offset, 4, byteOrder);
        }

        /// <summary>A rational as two 4-byte numbers, numerator first.</summary>
        public static void O(ImageGear.Core.ImGearRationalInt value, byte[] data, int offset, XY byteOrder)
        {
            Write(value.Numerator, data, offset, 4, byteOrder);
            Write(value.Denominator, data, offset + 4, 4, byteOrder);
        }

        /// <summary>A double in this machine's byte order.</summary>
        public static void O(double value, byte[] data, int offset)
        {
            System.BitConverter.GetBytes(value).CopyTo(data, offset);
        }

        public static byte[] P(int value, XY byteOrder)
        {
            byte[] data = new byte[4];
            Write(value, data, 0, 4, byteOrder);
            return data;
        }
    }
}
