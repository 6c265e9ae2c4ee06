using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace A {
	/// <summary>
	/// Holds the unpacked string table, loaded once from an embedded resource; B reads
	/// length-prefixed entries out of it by byte offset.
	/// </summary>
	internal class RDF
	{
		internal static readonly byte[] A;

		static RDF() {
			if (A==null) {
				// Read in the obfuscated resource and store it in the obfuscated byte array
        string resourceName="SW1hZ2VHZWFyMjEuV2ViLlNlcnZpY2VzSW1hZ2VHZWFyMjEuV2ViLlNlcnZpY2Vz"; byte[] nameBytes=System.Convert.FromBase64String(resourceName); resourceName=
					Encoding.UTF8.GetString(nameBytes,0,nameBytes.Length);
				Stream stream=Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				// The table's resource is not part of this build: an entry is then known only by its
				// offset, which is what B returns.
				A=stream==null ? new byte[0] : QDF.H(stream);
			}
		}

		/// <summary>
		/// Reads a length prefix at offset: high bit clear means one byte, 10 means two bytes, 11
		/// means four bytes. For example 0x81 0x04 gives a size of 0x104, which is 260 bytes.
		/// </summary>
		internal static string B(int offset) {
			if (RDF.A.Length==0) {
				return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			int size=0;
			if ((RDF.A[offset]&0x80)==0) {
				size=RDF.A[offset]; offset+=1; // 8 bits for size
			} else
			if ((RDF.A[offset]&0x40)==0) {
				size=((RDF.A[offset]&~0x80)<<8);
				size|=RDF.A[offset+1];
				offset+=2; // 2 bytes for size
			} else {
				size=((RDF.A[offset]&~0xC0)<<24);
				size|=RDF.A[offset+1]<<16;
				size|=RDF.A[offset+2]<<8;
				size|=RDF.A[offset+3];
				offset+=4; // 4 bytes for size
			}
			// A zero size yields an empty string without touching the following bytes.
			if (size<1) return string.Empty;
			// Size counts bytes, not characters, since UTF-16 text takes two bytes per character.
			string value=Encoding.Unicode.GetString(RDF.A,offset,size);
			// Interning lets repeated lookups of the same offset share one string instance.
			return string.Intern(value);
		}
	}
}
