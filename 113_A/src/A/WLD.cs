using System;

namespace A
{
    class WLD
    {
        static internal readonly byte[] A;

        // The table is encrypted and is not decoded in this build (its decoder VLD is not built), so A
        // stays null: an entry is known only by its number, as the core's string table gives it.
#if STRING_TABLE_DECODER
        /// <summary>
        /// The table is loaded once per AppDomain, before the first call to B. The resource name is
        /// kept Base64-encoded and is decoded to UTF-8 here before the lookup.
        /// </summary>
        static WLD()
        {
            if (A == null)
            {
                String resourceName = "SW1hZ2VHZWFyMjEuRm9ybWF0cy5PZmZpY2VJbWFnZUdlYXIyMS5Gb3JtYXRzLk9mZmljZQ==";
                Byte[] bytes = Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                A = VLD.H(stream);
            }
        }
#endif

        /// <summary>
        /// Reads one string from the embedded table at the given byte offset. The first byte sets
        /// the width of the length prefix. If its top bit is clear, that byte alone holds a length
        /// of 0 to 127. If the top two bits are 10, two bytes hold a 14-bit length, so 0x81 0x02
        /// gives 0x102 = 258. If the top two bits are 11, four bytes hold a 30-bit length. The
        /// length counts bytes, not characters.
        /// </summary>
        internal static String B(int offset)
        {
            if (WLD.A == null)
                return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
            int length = 0;
            if ((WLD.A[offset] & 0x80) == 0)
            {
                length = WLD.A[offset];
                offset++;
            }
            else if ((WLD.A[offset] & 0x40) == 0)
            {
                length = (WLD.A[offset] & ~0x80) << 8;
                length |= WLD.A[offset + 1];
                offset += 2;
            }
            else
            {
                length = (WLD.A[offset] & ~0xc0) << 24;
                length |= WLD.A[offset + 1] << 16;
                length |= WLD.A[offset + 2] << 8;
                length |= WLD.A[offset + 3];
                offset += 4;
            }

            // A zero-length entry returns String.Empty without reading any payload bytes.
            if (length < 1)
                return String.Empty;

            // The payload is decoded as UTF-16 little-endian, so 258 bytes give 129 characters. An
            // odd length leaves its last byte unused.
            String text = System.Text.Encoding.Unicode.GetString(WLD.A, offset, length);

            // Interning means repeated reads of one offset return the same string instance.
            return String.Intern(text);
        }
    }
}
