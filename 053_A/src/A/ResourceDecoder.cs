namespace A {
   using System.Security.Cryptography;
   using System.IO.Compression;
   using System.IO;
   using System.Reflection;
   using System;
   /// <summary>
   /// Unpacks an embedded resource whose first byte holds flags: 2 means DES encrypted, 8 means
   /// deflate compressed; both may be set. The shared buffers are used only under the lock.
   /// </summary>
   internal class ResourceDecoder {
      private static readonly Object SyncRoot;
      private static readonly MemoryStream DecryptBuffer;
      private static readonly MemoryStream InflateBuffer;
      static ResourceDecoder () {
         DecryptBuffer = new MemoryStream(0);
         InflateBuffer = new MemoryStream(0);
         SyncRoot = new Object();
      }
      /// <summary>
      /// Returns the 8 bytes of the assembly's public key token, in the order written in its name,
      /// or null when the name has none, has "null", or cannot be parsed.
      /// </summary>
      private static byte[] GetPublicKeyToken ( Assembly assembly ) {
         try {
            string fullName = assembly.FullName;
            int index = fullName.IndexOf( "PublicKeyToken=" );
            if ( index < 0 ) {
               index = fullName.IndexOf( "publickeytoken=" );
            }
            if ( index < 0 ) {
               return null;
            }
            // 15 is the length of "PublicKeyToken=".
            index += 15;
            if ( ( fullName[index] == 'n' ) || ( fullName[index] == 'N' ) ) {
               return null;
            }
            string tokenText = fullName.Substring ( index , 16 );
            // The 16 hex digits form one long. GetBytes is little-endian here, so reversing
            // restores text order, e.g. "0102030405060708" gives 01 02 .. 08.
            long token = Int64.Parse ( tokenText , System.Globalization.NumberStyles.HexNumber );
            byte[] tokenBytes = BitConverter.GetBytes ( token );
            Array.Reverse ( tokenBytes );
            return tokenBytes;
         } catch {
         }
         return null;
      }
      internal static byte[] Decode ( Stream source ) {
         Stream input = source;
         MemoryStream result = null;
         lock (SyncRoot) {
            ushort flags = (ushort) source.ReadByte();
            if((flags & 2)!=0){
               DESCryptoServiceProvider des = new DESCryptoServiceProvider();
               byte[] iv = new byte[8];
               source.Read(iv, 0, 8);
               des.IV = iv;
               byte[] key = new byte[8];
               source.Read(key, 0, 8);
               // When the stored key bytes are all zero, the key comes from the assembly's token
               // instead.
               bool keyIsEmpty = true;
               foreach (byte value in key) {
                  if (value != 0){
                     keyIsEmpty = false;
                     break;
                  }
               }
               if (keyIsEmpty)
	            {
                  key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
               }
               des.Key = key;               
               // The buffer is rewound but not truncated, so ToArray returns anything left past
               // the new data from an earlier call.
               DecryptBuffer.Position = 0;
               ICryptoTransform decryptor = des.CreateDecryptor();               
               int blockSize = decryptor.InputBlockSize;
               byte[] outputBlock = new byte[decryptor.OutputBlockSize];
               byte[] inputBlock = new byte[decryptor.InputBlockSize];
               int position = (int) source.Position;
               // The loop stops before the last block so that TransformFinalBlock handles it and
               // strips the padding.
               for(; position + blockSize < source.Length; position += blockSize){
                  source.Read(inputBlock, 0, blockSize);
                  int written = decryptor.TransformBlock(inputBlock, 0, blockSize, outputBlock, 0);
                  DecryptBuffer.Write(outputBlock, 0, written);
               }
               source.Read(inputBlock, 0, (int)(source.Length - position));
               byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(source.Length - position));
               DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
               input = DecryptBuffer;
               input.Position = 0;
               result = DecryptBuffer;
            }
            // Inflation reads the decrypted buffer if there was one, else the raw stream past the
            // flag byte.
            if ((flags & 8)!=0) {
               try{
                  InflateBuffer.Position = 0;
                  DeflateStream inflater = new DeflateStream(input,CompressionMode.Decompress);                
                  const int ChunkSize = 1000;
                  byte[] chunk = new byte[ChunkSize];
                  int read;
                  do{
                     read = inflater.Read(chunk,0,ChunkSize);
                     if (read > 0) {
                        InflateBuffer.Write(chunk,0,read);
                     }
                  }while(read > 0);
                  // If inflation throws, result keeps the decrypted bytes, or stays null, and the
                  // raw remainder is returned.
                  result = InflateBuffer;
               }catch(Exception ){
               }
            }
            if (result != null){
               return result.ToArray();
            }
            // With neither flag set, the resource body after the flag byte is returned as is.
            byte[] remaining = new byte[source.Length - source.Position];
            source.Read(remaining, 0, remaining.Length);
            return remaining;
         }
      }
   }
}
