/*
 * Loads a byte table through IMB.H from a manifest resource the first time the type is used, and B
 * reads strings from it by offset. Without the resource, B returns the offset's decimal digits.
 */
#pragma warning disable 0067

using System;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;

namespace A
{
    internal class JMB
    {
        internal static readonly byte[] A;
		static JMB()
		{
			if (A == null)
			{
                String s = "SW1hZ2VHZWFyMjEuRm9ybWF0cy5BZHZhbmNlZEltYWdlR2VhcjIxLkZvcm1hdHMuQWR2YW5jZWQ=";
				byte[] tmp_key_bytes = Convert.FromBase64String(s);
                s = Encoding.UTF8.GetString(tmp_key_bytes, 0, tmp_key_bytes.Length);
                System.IO.Stream manifest_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
                // The encrypted table is not part of this build: without it an entry is known
                // only by its number, as the core's string table gives it.
                if (manifest_stream != null)
                {
                    A = IMB.H(manifest_stream);
                }
			}
		}

		internal static string B(int offset)
		{
			if (JMB.A == null)
			{
				return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			int string_length = 0;
			// The length prefix is big-endian. With the top bit clear, one byte gives up to 127.
			// Top bits 10 give 14 bits over two bytes, and 11 gives 30 bits over four. For
			// example, 0x81 0x02 gives 258.
			if ((JMB.A[offset] & 0x80) == 0x0)
			{
				string_length = JMB.A[offset];
				offset += 1;
			}
			else
			{
				if ((JMB.A[offset] & 0x40) == 0x0)
				{
					string_length = ((JMB.A[offset] & ~0x80) << 8);
					string_length |= JMB.A[offset + 1];
					offset += 2;
				}
				else
				{
					string_length = ((JMB.A[offset] & ~0xc0) << 24);
					string_length |= ((JMB.A[offset + 1]) << 16);
					string_length |= ((JMB.A[offset + 2]) << 8);
					string_length |= JMB.A[offset + 3];
					offset += 4;
				}
			}

			if (string_length < 1)
			{
				return String.Empty;
			}

			// The length counts bytes, so 258 gives 129 UTF-16 characters, and interning returns
			// one shared instance for equal text.
			String s = Encoding.Unicode.GetString(JMB.A, offset, string_length);
			return String.Intern(s);
		}
    }
}
