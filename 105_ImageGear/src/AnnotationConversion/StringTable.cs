/*
 * Reads a byte table from an embedded manifest resource once, in the static constructor, and
 * returns strings from it by byte offset. Each entry is a length prefix of one, two or four bytes,
 * followed by that many bytes of UTF-16 text.
 */
using System;
using System.IO;
using System.Reflection;
using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;

namespace AnnotationConversion {
internal class StringTable {
    internal static readonly byte[] blob;
    static StringTable() {
        if (blob == null) {
            string resourceName;
            string encodedName;
            byte[] nameBytes;
            encodedName= "SW1hZ2VHZWFyMjEuQXJ0SW1hZ2VHZWFyMjEuQXJ0";
            nameBytes= System.Convert.FromBase64String(encodedName);
            resourceName= System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
            System.IO.Stream stream;
            stream= System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            blob= ResourceLoader.ReadBytes(stream);
        }
    }
    internal static string GetString(int offset) { int length;
    // The table's resource is not part of this build: an entry is then known only by its
    // offset, which is what is returned.
    if (StringTable.blob.Length == 0) {
        return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
    length= 0;
    // A clear top bit means a one-byte length of 0 to 127.
    if ((StringTable.blob[offset] & 0x80) == 0) {
        length= StringTable.blob[offset];
        offset+= 1;
    } else if ((StringTable.blob[offset] & 0x40) == 0) {
        // A top-bit pattern of 10 means a 15-bit length over two bytes: 0x81 0x04 gives (1 << 8) |
        // 4 = 260.
        length= (StringTable.blob[offset] & 0x7F) << 8;
        length|= StringTable.blob[offset + 1];
        offset+= 2;
    } else {
        // A top-bit pattern of 11 means a 30-bit length over four bytes.
        length= (StringTable.blob[offset] & 0x3F) << 24;
        length|= StringTable.blob[offset + 1] << 16;
        length|= StringTable.blob[offset + 2] << 8;
        length|= StringTable.blob[offset + 3];
        offset+= 4;
    }
    if (length < 1) {
        return System.String.Empty;
    }
    string text;
    // The length counts bytes, not characters, so a length of 6 yields three characters.
    text= System.Text.Encoding.Unicode.GetString(StringTable.blob, offset, length);
    return System.String.Intern(text);
    }
}

}
