using System;
using System.IO;
using System.Text;
namespace A
{
    internal class StringTable
    {
        // The table is encrypted and is not decoded in this build (its decoder ResourceDecoder is not
        // built), so Data stays null: an entry is known only by its number.
        internal static readonly byte[] Data;

        /// <summary>
        /// Runs once per AppDomain. Every GetString call depends on Data having loaded here.
        /// </summary>
#if STRING_TABLE_DECODER
        static StringTable()
        {
            if (StringTable.Data == null)
            {
                string s = "SW1hZ2VHZWFyMjEuRGljb20uRm9ybXNJbWFnZUdlYXIyMS5EaWNvbS5Gb3Jtcw==";
                byte[] array = Convert.FromBase64String(s);
                s = Encoding.UTF8.GetString(array, 0, array.Length);
                Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
                StringTable.Data = ResourceDecoder.Decode(manifestResourceStream);
            }
        }
#endif

        /// <summary>
        /// Reads a length-prefixed UTF-16 string. A first byte with the top bit clear is a one-byte
        /// length (0-127). Top bits 10 give a 14-bit length over two bytes. Top bits 11 give a
        /// 30-bit length over four bytes. Example: 0x81 0x00 means 256 bytes, which is 128
        /// characters.
        /// </summary>
        internal static string GetString(int offset)
        {
            if (StringTable.Data == null)
            {
                return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            int num = 0;
            if ((StringTable.Data[offset] & 128) == 0)
            {
                num = (int)StringTable.Data[offset];
                offset++;
            }
            else
            {
                if ((StringTable.Data[offset] & 64) == 0)
                {
                    num = ((int)(StringTable.Data[offset] & 127) << 8);
                    num |= (int)StringTable.Data[offset + 1];
                    offset += 2;
                }
                else
                {
                    num = ((int)(StringTable.Data[offset] & 63) << 24);
                    num |= (int)StringTable.Data[offset + 1] << 16;
                    num |= (int)StringTable.Data[offset + 2] << 8;
                    num |= (int)StringTable.Data[offset + 3];
                    offset += 4;
                }
            }
            // A zero length yields an empty string without reading any text bytes.
            if (num < 1)
            {
                return string.Empty;
            }
            string text = Encoding.Unicode.GetString(StringTable.Data, offset, num);
            // Interning makes repeated lookups of the same offset share one string instance.
            return string.Intern(text);
        }
    }
}
