/*
 * Loads a byte table once from an embedded resource, whose name is stored Base64-encoded and
 * decoded as UTF-8, and reads length-prefixed UTF-16 strings from it by byte offset.
 */
using System;
namespace A {
internal class StringTable {
  	internal static readonly byte[] Data;
  	
	static StringTable() {
    		if (Data == null) {
      		String resourceName = "SW1hZ2VHZWFyMjEuUHJvY2Vzc2luZy5BZHZhbmNlZEltYWdlR2VhcjIxLlByb2Nlc3NpbmcuQWR2YW5jZWQ=";
      		byte[] nameBytes = Convert.FromBase64String(resourceName);
      		resourceName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
      		System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
      		Data = SZE.H(stream);
    	}
  	}
  
  public StringTable() {
  }
  
  internal static String GetString(int offset) {
    int length = 0;
    // The first byte's top bits give the prefix size: bit 7 clear means a 1-byte length; 10 means
    // a 2-byte length with those bits masked off, so 0x81 0x02 gives 258; 11 means 4 bytes.
    if ((StringTable.Data[offset] & 128) == 0) {
      length = StringTable.Data[offset];
      offset++;
    } else if ((StringTable.Data[offset] & 64) == 0) {
      length = (StringTable.Data[offset] & - 129) << 8;
      length |= StringTable.Data[offset + 1];
      offset += 2;
    } else {
      length = (StringTable.Data[offset] & - 193) << 24;
      length |= StringTable.Data[offset + 1] << 16;
      length |= StringTable.Data[offset + 2] << 8;
      length |= StringTable.Data[offset + 3];
      offset += 4;
    }
    if (length < 1) {
      return String.Empty;
    }
    // length counts bytes, not characters, and interning makes equal strings share one instance.
    String text = System.Text.Encoding.Unicode.GetString(StringTable.Data, offset, length);
    return String.Intern(text);
  }
}
}
