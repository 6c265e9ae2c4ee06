using System;
using System.Globalization;
using System.Text;

namespace A
{
    /// <summary>
    /// Text helpers of the format filters: strings to one byte a character (A), to UTF-16 in a
    /// byte order (B) and to UTF-8 (C); numbers to their decimal digits (D); bytes back to a
    /// string (E); and a TIFF ASCII value as a string (F).
    /// </summary>
    internal static class NQ
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        public static byte[] A(string text)
        {
            return Latin1.GetBytes(text);
        }

        public static byte[] B(string text, XY byteOrder)
        {
            return (byteOrder == XY.B ? Encoding.BigEndianUnicode : Encoding.Unicode).GetBytes(text);
        }

        public static byte[] C(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static byte[] D(int value)
        {
            return A(value.ToString(CultureInfo.InvariantCulture));
        }

        public static string E(byte[] data)
        {
            return E(data.Length, data, 0);
        }

        /// <summary>The count bytes from offset as a string, up to the first zero byte.</summary>
        public static string E(int count, byte[] data, int offset)
        {
            int end = Array.IndexOf(data, (byte)0, offset, count);
            return Latin1.GetString(data, offset, (end < 0 ? offset + count : end) - offset);
        }

        /// <summary>A TIFF ASCII value: the count bytes from offset as a string, up to the first zero byte.</summary>
        public static string F(int count, byte[] data, int offset)
        {
            return E(count, data, offset);
        }
    }
}
