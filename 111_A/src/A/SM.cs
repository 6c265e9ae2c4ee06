using System;

namespace A
{
    /// <summary>
    /// The array helpers of the DICOM filter: O fills an array, A writes typed samples as bytes in
    /// a byte order, L, M and N read the stored samples of a row into a raster.
    /// </summary>
    internal static class SM
    {
        public static void O(byte[] data, byte value)
        {
            O(data, 0, data.Length, value);
        }

        public static void O(byte[] data, int offset, int count, byte value)
        {
            for (int i = 0; i < count; i++)
            {
                data[offset + i] = value;
            }
        }

        public static void O(int[] data, int value)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = value;
            }
        }

        public static void O(uint[] data, uint value)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = value;
            }
        }

        public static void O(double[] data, double value)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = value;
            }
        }

        internal static byte[] Reverse(byte[] data, int offset, int count)
        {
            byte[] copy = new byte[count];
            for (int i = 0; i < count; i++)
            {
                copy[i] = data[offset + count - 1 - i];
            }
            return copy;
        }

        /// <summary>The bytes of the samples from offset on, each size bytes long, in byteOrder.</summary>
        private static byte[] Bytes(int byteCount, Array values, int offset, int size, XY byteOrder, Func<int, byte[]> sample)
        {
            byte[] bytes = new byte[byteCount];
            for (int i = 0; i < byteCount / size; i++)
            {
                byte[] one = sample(offset + i);
                if (BitConverter.IsLittleEndian != (byteOrder == XY.A))
                {
                    Array.Reverse(one);
                }
                Buffer.BlockCopy(one, 0, bytes, i * size, size);
            }
            return bytes;
        }

        public static byte[] A(int byteCount, ushort[] values, int offset, XY byteOrder)
        {
            return Bytes(byteCount, values, offset, 2, byteOrder, i => BitConverter.GetBytes(values[i]));
        }

        public static byte[] A(int byteCount, short[] values, int offset, XY byteOrder)
        {
            return Bytes(byteCount, values, offset, 2, byteOrder, i => BitConverter.GetBytes(values[i]));
        }

        public static byte[] A(int byteCount, uint[] values, int offset, XY byteOrder)
        {
            return Bytes(byteCount, values, offset, 4, byteOrder, i => BitConverter.GetBytes(values[i]));
        }

        public static byte[] A(int byteCount, int[] values, int offset, XY byteOrder)
        {
            return Bytes(byteCount, values, offset, 4, byteOrder, i => BitConverter.GetBytes(values[i]));
        }

        public static byte[] A(int byteCount, float[] values, int offset, XY byteOrder)
        {
            return Bytes(byteCount, values, offset, 4, byteOrder, i => BitConverter.GetBytes(values[i]));
        }

        public static byte[] A(int byteCount, double[] values, int offset, XY byteOrder)
        {
            return Bytes(byteCount, values, offset, 8, byteOrder, i => BitConverter.GetBytes(values[i]));
        }

        /// <summary>Sample i of a row of 16-bit stored samples, sign-extended when signMask is set.</summary>
        private static ushort Sample(byte[] scanLine, int i, ushort? signMask, ushort? signExtension, XY byteOrder)
        {
            ushort value = (ushort)TL.C(scanLine, 2 * i, byteOrder);
            if (signMask.HasValue && (value & signMask.Value) != 0)
            {
                value |= signExtension.Value;
            }
            return value;
        }

        public static void L(byte[] raster, int offset, int count, byte[] scanLine, ushort? signMask, ushort? signExtension, XY byteOrder)
        {
            for (int i = 0; i < count; i++)
            {
                raster[offset + i] = (byte)Sample(scanLine, i, signMask, signExtension, byteOrder);
            }
        }

        public static void M(short[] raster, int offset, int count, byte[] scanLine, ushort? signMask, ushort? signExtension, XY byteOrder)
        {
            for (int i = 0; i < count; i++)
            {
                raster[offset + i] = (short)Sample(scanLine, i, signMask, signExtension, byteOrder);
            }
        }

        public static void N(int[] raster, int offset, int count, byte[] scanLine, XY byteOrder)
        {
            for (int i = 0; i < count; i++)
            {
                raster[offset + i] = TL.G(scanLine, 4 * i, byteOrder);
            }
        }
    }
}
