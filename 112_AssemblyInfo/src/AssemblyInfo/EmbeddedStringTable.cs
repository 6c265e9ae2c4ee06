/*
 * Loads a byte table from a manifest resource once, when the class is first used, and decodes
 * length-prefixed UTF-16 strings from it by offset. The static constructor finds the resource by a
 * Base64-encoded name and hands its stream to ResourceStreamDecoder.ReadResource. ReadString then
 * reads a 1-, 2- or 4-byte length prefix at the offset and returns the interned string that
 * follows.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;

namespace AssemblyInfo
{
    internal class EmbeddedStringTable
    {
        #region Constant Data
        /// <summary>
        /// Decoded table; stays null when the resource is absent, which ReadString checks before
        /// any indexing.
        /// </summary>
        internal static readonly byte[] ResourceBytes;
        static EmbeddedStringTable()
        {
            if (ResourceBytes == null)
            {
                // The resource name is kept Base64-encoded and turned back into text with UTF-8
                // before the lookup.
                string encodedString = @"SW1hZ2VHZWFyMjEuRm9ybWF0cy5KcGVnMmtJbWFnZUdlYXIyMS5Gb3JtYXRzLkpwZWcyaw==";
                byte[] decodedString = Convert.FromBase64String(encodedString);
                encodedString = Encoding.UTF8.GetString(decodedString, 0, decodedString.Length);
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(encodedString);
                // The table's resource is not part of this build; then an entry is known only by
                // its offset, which is what ReadString returns.
                if (stream != null)
                {
                    ResourceBytes = ResourceStreamDecoder.ReadResource(stream);
                }
            }
        }
        #endregion Constant Data
        #region String Table Initialization Utility Function
        // 
        // This utility function deserializes compact serialized strings used to initialize
        // global compile-time string tables.
        // 

        internal static string ReadString(int offset)
        {
            // Without a table the offset itself is returned in invariant-culture digits, so
            // ReadString(1955) gives "1955".
            if (ResourceBytes == null)
            {
                return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            int len = 0;
            // Top bit clear: a one-byte length of 0 to 127, so a prefix byte 0x0A means 10 bytes
            // of text follow.
            if ((ResourceBytes[offset] & 0x80) == 0)
            {
                len = ResourceBytes[offset];
                offset++;
            }
            else if ((ResourceBytes[offset] & 0x40) == 0)
            {
                // Top bits 10: a 14-bit length over two bytes, big-endian after masking; prefix
                // 0x81 0x04 gives (0x01 << 8) | 0x04 = 260.
                len = ((ResourceBytes[offset] & 0x7F) << 8);
                len |= ResourceBytes[offset + 1];
                offset += 2;
            }
            else
            {
                // Top bits 11: a 30-bit big-endian length over four bytes after masking the first
                // with 0x3F.
                len = ((ResourceBytes[offset] & 0x3F) << 24);
                len |= (ResourceBytes[offset + 1] << 16);
                len |= (ResourceBytes[offset + 2] << 8);
                len |= (ResourceBytes[offset + 3]);
                offset += 4;
            }

            if (len < 1)
                return string.Empty;

            // len counts bytes, not characters, so 10 bytes decode to 5 UTF-16 characters;
            // interning makes repeated reads of one offset return the same instance.
            string ret = Encoding.Unicode.GetString(ResourceBytes, offset, len);
            return string.Intern(ret);
        }
        #endregion String Table Initialization Utility Function
    }
}
