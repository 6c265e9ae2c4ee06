/*
 * Holds a table of strings and hands them out by byte offset. The static constructor decodes a
 * Base64 resource name, loads that manifest resource and passes it through WRB.H to get the table
 * bytes. B reads a length prefix at the given offset, then that many bytes of UTF-16 text.
 */
using System;
using System.Text;

namespace A
{
	public class AssemblyInfoAttribute : Attribute
	{
		/// <summary>
		/// The constructor discards its argument, so the attribute only marks the type it is
		/// applied to.
		/// </summary>
		public AssemblyInfoAttribute(string str) { }
	}

	/// <exclude/>
	[AssemblyInfoAttribute(@"SW1hZ2VHZWFyMjEuRm9ybWF0cy5DYW1lcmFSYXdJbWFnZUdlYXIyMS5Gb3JtYXRzLkNhbWVyYVJhdw==")]
	internal class XRB
	{
		internal static readonly byte[] Strings;
		static XRB()
		{

			if (Strings == null)
			{
				string resourceName = "SW1hZ2VHZWFyMjEuRm9ybWF0cy5DYW1lcmFSYXdJbWFnZUdlYXIyMS5Gb3JtYXRzLkNhbWVyYVJhdw==";
				System.Byte[] key = System.Convert.FromBase64String(resourceName);
				resourceName = System.Text.Encoding.UTF8.GetString(key, 0, key.Length);
				System.IO.Stream resource = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				// The encrypted table is not part of this build: without it an entry is known
				// only by its number, as the core's string table gives it.
				if (resource != null)
				{
					Strings = WRB.H(resource);
				}
			}

		}
		internal static String B(int offset)
		{
			if (XRB.Strings == null)
			{
				return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			int length = 0;
			// The top bits select the prefix size: 0xxxxxxx is a 7-bit length in one byte,
			// 10xxxxxx a 14-bit length in two, and 11xxxxxx a 30-bit length in four. Example:
			// bytes 0x81 0x04 give (0x01 << 8) | 0x04 = 260 bytes.
			if ((XRB.Strings[offset] & 0x80) == 0)
			{
				length = XRB.Strings[offset];
				offset++;
			}
			else if ((XRB.Strings[offset] & 0x40) == 0)
			{
				length = (XRB.Strings[offset] & ~0x80) << 8;
				length |= XRB.Strings[offset + 1];
				offset += 2;
			}
			else
			{
				length = (XRB.Strings[offset] & ~0xC0) << 24;
				length |= XRB.Strings[offset + 1] << 16;
				length |= XRB.Strings[offset + 2] << 8;
				length |= XRB.Strings[offset + 3];
				offset += 4;
			}

			if (length < 1)
				return String.Empty;

			// length counts bytes, so 260 bytes decode to 130 UTF-16 characters, and interning
			// makes repeated lookups return one shared instance.
			String text = System.Text.Encoding.Unicode.GetString(XRB.Strings, offset, length);
			String interned = String.Intern(text);

			return interned;
		}


	}

}
