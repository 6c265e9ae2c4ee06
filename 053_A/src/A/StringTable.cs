namespace A {
   using System;
   using System.IO;
   using System.Reflection;
   using System.Text;
   /// <summary>
   /// Holds the module's text table, decoded once from an embedded resource; entries are read by
   /// byte offset through Get.
   /// </summary>
   internal class StringTable {
      // The table is encrypted and is not decoded in this build (its decoder ResourceDecoder is not
      // built), so Data stays null: an entry is known only by its number.
      internal static readonly byte[] Data;
#if STRING_TABLE_DECODER
      static StringTable () {
         if ( Data == null ) {
             string resourceName = "SW1hZ2VHZWFyMjEuUHJlc2VudGF0aW9uSW1hZ2VHZWFyMjEuUHJlc2VudGF0aW9u";
             byte[] nameBytes = Convert.FromBase64String ( resourceName );
             resourceName = Encoding.UTF8.GetString ( nameBytes, 0, nameBytes.Length );
             Stream resource = Assembly.GetExecutingAssembly ( ).GetManifestResourceStream ( resourceName );
                     Data = ResourceDecoder.Decode (resource);
         }
      }
#endif
      /// <summary>
      /// Each entry starts with a big-endian length prefix: one byte when the top bit is clear, two
      /// bytes with 0x7F masked when the next bit is clear, else four with 0x3F masked. For
      /// example, 0x85 0x10 gives length 0x0510 (1296) bytes.
      /// </summary>
      internal static string Get (int offset) {
         if ( Data == null ) {
            return offset.ToString ( System.Globalization.CultureInfo.InvariantCulture );
         }
         int length = 0;
         if ((Data[offset] & 0x80) == 0) {
            length = (Data[offset] );
            offset += 1;
         } else if ((Data[offset] & 0x40) == 0) {
            length = ((Data[offset] & 0x7F) << 8 );
            length |= Data[offset+1];
            offset += 2;
         } else {
            length = ((Data[offset] & 0x3F) << 24 );
            length |= (Data[offset+1] << 16 );
            length |= ((Data[offset+2]) << 8 );
            length |= Data[offset+3];
            offset += 4;
         }
         // A zero length yields an empty string without touching the data that follows.
         if ( length < 1 ) {
            return string.Empty;
         }
         // The length counts bytes of UTF-16 text, not characters. Results are interned, so
         // repeated lookups share one instance.
         String r = Encoding.Unicode.GetString ( Data, offset , length );
         return String.Intern(r);
      }
   }
}
