using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Array helpers of the format filters: fill (O), resize (K), and numbers to and from bytes
    /// in a byte order (A; C shorts, E ints, I rationals, G floats, H doubles).
    /// </summary>
    internal static class BN
    {
        /// <summary>Sets every element of array to value.</summary>
        public static void O(Array array, object value)
        {
            O(array, 0, array.Length, value);
        }

        /// <summary>Sets count elements of array from start to value.</summary>
        public static void O(Array array, int start, int count, object value)
        {
            object element = Convert.ChangeType(value, array.GetType().GetElementType());
            for (int i = start; i < start + count; i++)
            {
                array.SetValue(element, i);
            }
        }

        /// <summary>A copy of array with length elements: cut, or filled out with zeros.</summary>
        public static Array K(Array array, int length)
        {
            return YY.K(array, length);
        }

        private static byte[] Ordered(byte[] data, int offset, int size, XY byteOrder)
        {
            byte[] value = new byte[size];
            Array.Copy(data, offset, value, 0, size);
            if ((byteOrder == XY.B) == BitConverter.IsLittleEndian)
            {
                Array.Reverse(value);
            }
            return value;
        }

        /// <summary>count shorts read from data at offset.</summary>
        public static short[] C(int count, byte[] data, int offset, XY byteOrder)
        {
            short[] result = new short[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = BitConverter.ToInt16(Ordered(data, offset + 2 * i, 2, byteOrder), 0);
            }
            return result;
        }

        /// <summary>count ints read from data at offset.</summary>
        public static int[] E(int count, byte[] data, int offset, XY byteOrder)
        {
            int[] result = new int[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = BitConverter.ToInt32(Ordered(data, offset + 4 * i, 4, byteOrder), 0);
            }
            return result;
        }

        /// <summary>count rationals (numerator, then denominator) read from data at offset.</summary>
        public static ImGearRationalInt[] I(int count, byte[] data, int offset, XY byteOrder)
        {
            int[] values = E(2 * count, data, offset, byteOrder);
            ImGearRationalInt[] result = new ImGearRationalInt[count];
            for (int i = 0; i < count; i++)
            {
                result[i].Numerator = values[2 * i];
                result[i].Denominator = values[2 * i + 1];
            }
            return result;
        }

        /// <summary>count floats read from data at offset, in this machine's byte order.</summary>
        public static float[] G(int count, byte[] data, int offset)
        {
            float[] result = new float[count];
            Buffer.BlockCopy(data, offset, result, 0, 4 * count);
            return result;
        }

        /// <summary>count doubles read from data at offset, in this machine's byte order.</summary>
        public static double[] H(int count, byte[] data, int offset)
        {
            double[] result = new double[count];
            Buffer.BlockCopy(data, offset, result, 0, 8 * count);
            return result;
        }

        /// <summary>The first byteCount bytes of values from offset, each number in the byte order.</summary>
        public static byte[] A(int byteCount, Array values, int offset, XY byteOrder)
        {
            byte[] result = new byte[byteCount];
            int position = 0;
            for (int i = offset; i < values.Length && position < byteCount; i++)
            {
                object value = values.GetValue(i);
                byte[] bytes;
                if (value is ImGearRationalInt)
                {
                    ImGearRationalInt rational = (ImGearRationalInt)value;
                    bytes = new byte[8];
                    Array.Copy(A(4, new[] { rational.Numerator }, 0, byteOrder), 0, bytes, 0, 4);
                    Array.Copy(A(4, new[] { rational.Denominator }, 0, byteOrder), 0, bytes, 4, 4);
                }
                else
                {
                    bytes = (byte[])typeof(BitConverter).GetMethod("GetBytes", new[] { value.GetType() }).Invoke(null, new[] { value });
                    if (!(value is float) && !(value is double) && (byteOrder == XY.B) == BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bytes);
                    }
                }
                Array.Copy(bytes, 0, result, position, Math.Min(bytes.Length, byteCount - position));
                position += bytes.Length;
            }
            return result;
        }
    }
}
