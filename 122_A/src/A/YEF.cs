using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ImageGear.Core;
using ImageGear.WPF;
namespace A
{
    internal class YEF
    {
        internal static readonly byte[] A;

        /// <summary>
        /// Builds the string table once, on first use of any YEF lookup. The resource name is
        /// stored as Base64 and decoded to UTF-8 before the lookup.
        /// </summary>
        static YEF()
        {
            if (A == null)
            {
                string resourceName = "SW1hZ2VHZWFyMjEuV3BmSW1hZ2VHZWFyMjEuV3Bm";
                byte[] nameBytes = Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                A = XEF.H(resourceStream);
            }
        }

        public YEF()
        {
        }

        /// <summary>
        /// Reads a length-prefixed UTF-16 string from the decoded table at the given byte offset.
        /// The prefix is one byte when the top bit is clear (lengths 0 to 127), two bytes when the
        /// top bits are 10 (14-bit length), and four bytes when they are 11 (30-bit length). For
        /// example, 0x81 0x04 gives (0x01 &lt;&lt; 8) | 0x04 = 260. The length counts bytes, not
        /// characters.
        /// </summary>
        internal static string B(int offset)
        {
            int length = 0;
            if ((YEF.A[offset] & 128) == 0)
            {
                length = YEF.A[offset];
                offset++;
            }
            else if ((YEF.A[offset] & 64) == 0)
            {
                length = ((YEF.A[offset] & ~128)) << 8;
                length |= YEF.A[offset + 1];
                offset += 2;
            }
            else
            {
                length = ((YEF.A[offset] & ~192)) << 24;
                length |= YEF.A[offset + 1] << 16;
                length |= YEF.A[offset + 2] << 8;
                length |= YEF.A[offset + 3];
                offset += 4;
            }
            // A zero length gives an empty string before any bytes are decoded.
            if (length < 1)
                return string.Empty;
            string text = System.Text.Encoding.Unicode.GetString(YEF.A, offset, length);
            // Interning means repeated lookups of the same offset return one shared string
            // instance.
            return string.Intern(text);
        }
    }
}
