using System;
using System.Text;

namespace AnnotationConversion
{
    /// <summary>
    /// UTF-8 text of the binary and XML annotation formats.
    /// </summary>
    internal static class Utf8Encoder
    {
        public static byte[] GetBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Decodes count bytes of buffer from offset.
        /// </summary>
        public static string GetString(int count, byte[] buffer, int offset)
        {
            return Encoding.UTF8.GetString(buffer, offset, count);
        }
    }
}
