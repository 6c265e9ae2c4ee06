using System;
using System.Text;
using System.IO;
using System.Reflection;
namespace A {
/// <summary>
/// Lookup table of strings held in an embedded resource, read by byte offset.
/// </summary>
internal class StringTable {
    // The table is encrypted and is not decoded in this build (its decoder ResourceDecoder is not
    // built), so data stays null: an entry is known only by its number, as the core's string table
    // gives it.
    internal static readonly byte[] data;
    /// <summary>
    /// Length prefix: a first byte of 0xxxxxxx holds 7 bits; 10xxxxxx plus one byte holds 14 bits;
    /// 11xxxxxx plus three bytes holds 30 bits. For example, 0x81 0x02 gives 258. The length counts
    /// UTF-16 bytes, not characters.
    /// </summary>
    internal static string Get(int offset) {
        if (StringTable.data == null) {
            return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        // Get string length information
        int length;
        if ((StringTable.data[offset] & 128) == 0) {
            length = (int)StringTable.data[offset];
            offset += 1;
        } else if ((StringTable.data[offset] & 64) == 0) {
            length = (StringTable.data[offset] & ~128) << 8;
            length |= (int)StringTable.data[offset + 1];
            offset += 2;
        } else {
            length = (StringTable.data[offset] & ~192) << 24;
            length |= (int)StringTable.data[offset + 1] << 16;
            length |= (int)StringTable.data[offset + 2] << 8;
            length |= (int)StringTable.data[offset + 3];
            offset += 4;
        }
        if (length < 1) {
            return string.Empty;
        }
        // Get the string
        string str = Encoding.Unicode.GetString(StringTable.data, offset, length);
        // Interning makes repeated lookups return the same string instance.
        return string.Intern(str);
    }
} // class StringTable
} // namespace A
