/*
 * Unwraps a filtered byte stream whose first byte holds flags: bit 0x02 means the rest is
 * DES-encrypted, with an 8-byte IV and an 8-byte key stored first, and bit 0x08 means the data is
 * Deflate-compressed. H decrypts into one shared static buffer, inflates into another, and returns
 * a copy of whichever stage ran last. With neither flag set, it returns the input bytes that
 * remain. The static buffers are reused from call to call, so each call holds one lock for its
 * whole run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.IO.Compression;

namespace ImageGear.Formats.TIF
{
    internal class JBC
    {       
        internal static byte[] H(Stream filterStream)
        {           
            lock (JBC.padlock)
            {
                Stream decompSource = filterStream;
				MemoryStream decompTarget = null;
				
                // ReadByte returns -1 at end of stream, and cast to ushort that is 0xFFFF, so both
                // flag bits then count as set.
                ushort nType = (ushort)filterStream.ReadByte();

                if ( (nType & 0x02) != 0)
                {
                    DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                    byte[] iv = new byte[8];
                    filterStream.Read(iv, 0, 8);

                    provider.IV = iv;

                    byte [] key = new byte[8];
                    int readCount = filterStream.Read(key, 0, 8);
                    
                    // Each byte of the stored key is checked; if every byte is zero, the key comes
                    // from the executing assembly through GetKey.
                    bool allZeroBits = true;
                    foreach(byte myByte in key)
                    {
                        if (myByte != 0)
                        {
                            allZeroBits = false;
                            break;
                        }
                    }
                    if (allZeroBits)
                        key = GetKey(Assembly.GetExecutingAssembly());
                   
                    provider.Key = key;

                    if (Decrypted == null)
                    {
                        if (DefaultDecryptionCacheSize == Int32.MaxValue)
                            Decrypted.Capacity = (int)filterStream.Length;
                        else
                            Decrypted.Capacity = DefaultDecryptionCacheSize;
                    }

                    // The shared buffer is rewound so this call overwrites it from the start.
                    Decrypted.Position = 0;
                    ICryptoTransform decryptor = provider.CreateDecryptor();

                    int inputSize = decryptor.InputBlockSize;
                    int outSize = decryptor.OutputBlockSize;

                    byte[] rawFragment = new byte[decryptor.OutputBlockSize];
                    byte[] decryptFragment = new byte[decryptor.InputBlockSize];

                    // Full blocks are transformed only while more than one block's worth remains,
                    // so the last block always reaches TransformFinalBlock. Example with 8-byte
                    // blocks, data starting at 17 and a length of 41: the loop runs at 17 and 25
                    // and stops at 33, and the final 8 bytes go to the final transform.
                    int byteReadIndex = (int)filterStream.Position;
                    while (byteReadIndex + inputSize < filterStream.Length)
                    {                        
                        int byteCount = filterStream.Read(decryptFragment, 0, inputSize);
                        int bytesOut = decryptor.TransformBlock(decryptFragment, 0, inputSize, rawFragment, 0);
					    Decrypted.Write(rawFragment, 0, bytesOut);
					
                        byteReadIndex += inputSize;
                    }
                    
                    // TransformFinalBlock handles the padding of the last block and may return
                    // fewer bytes than it was given.
                    int byteCountTemp = filterStream.Read(decryptFragment, 0, (int)(filterStream.Length - byteReadIndex));
                    byte[] last = decryptor.TransformFinalBlock(decryptFragment, 0, (int)(filterStream.Length - byteReadIndex));
					Decrypted.Write(last, 0, last.Length);
                    // The rewound decrypted buffer becomes the input of the Deflate stage, and it
                    // is also the result if that stage does not run.
                    decompSource = Decrypted;
                    decompSource.Position = 0;

                    decompTarget= Decrypted;                    
                }

                if ((nType & 0x08) != 0)
                {
                    // If inflation throws, decompTarget keeps its earlier value, so the caller
                    // gets the decrypted bytes, or the raw remainder if no decryption ran.
                    try
                    {
                        if (Decompressed == null)
                        {
                            if (DefaultDecompressionCacheSize == Int32.MinValue)
                                Decompressed.Capacity = (int)decompSource.Length * 2;
                            else
                                Decompressed.Capacity = DefaultDecompressionCacheSize;
                        }

                        Decompressed.Position = 0;

                        DeflateStream decomp = new DeflateStream(
                            decompSource,
                            CompressionMode.Decompress);
					    
                        // Inflated data is read in 1000-byte chunks; the loop ends at the first
                        // read that returns less than a full chunk.
                        int decompIOSize = 1000;

                        byte [] bufferX = new byte[decompIOSize];
                        int bytesRead = 0;
                        do
                        {
                            bytesRead = decomp.Read(bufferX,0,decompIOSize);

                            if (bytesRead > 0)
                                Decompressed.Write(bufferX,0,bytesRead);
                        }while(bytesRead >= decompIOSize);

                        decompTarget = Decompressed;
                    }
                    catch (Exception)
                    {
                    }
                }

                // ToArray copies the stream, so the caller owns the returned array while the
                // static buffer is reused by the next call.
                if (decompTarget != null)
                {
                    byte[] results = decompTarget.ToArray();
                    return results;
                }
                else
                {
                    // With no stage producing output, the bytes from the current position to the
                    // end are returned as read.
                    byte[] rawIfDeadOfError = new byte[filterStream.Length - filterStream.Position];
                    int badIndex = filterStream.Read(rawIfDeadOfError,0,rawIfDeadOfError.Length);
                    return rawIfDeadOfError;
                }
            }
        }

        /// <summary>
        /// Finds the PublicKeyToken field in the assembly's full name, trying both letter cases,
        /// and skips its 15 characters. It parses the next 16 hex digits as a 64-bit number and
        /// returns its 8 bytes. On a little-endian machine, Array.Reverse puts them in the order
        /// the digits were written. Returns null if the field is missing, if it starts with n or N
        /// (the token text null), or if parsing fails.
        /// </summary>
        static private byte[] GetKey(Assembly asm)
        {
            try
            {
                String name = asm.FullName;
                int index = name.IndexOf("PublicKeyToken=");
                if (index < 0)
                    index = name.IndexOf("publickeytoken=");
                if (index < 0)
                    return null;

                index += 15;
                if (name[index] == 'n' || name[index] == 'N')
                    return null;

                String s = name.Substring(index, 16);
                Int64 i = Int64.Parse(s, NumberStyles.HexNumber);
                byte[] bytes = System.BitConverter.GetBytes(i);
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }

            return null;
        }  
      
        /// <summary>
        /// Returns the part of FullName before the first comma, or the whole name if it has no
        /// comma.
        /// </summary>
        private static string AssemblyName(Assembly asm)
        {
            string s = asm.FullName;
            int i = s.IndexOf(',');
            if (i >= 0)
                s = s.Substring(0, i);

            return s;
        }

        #region Static Data

        /// <summary>
        /// Decompressed and Decrypted are shared by every call; they are why H locks padlock, and
        /// each starts with zero capacity.
        /// </summary>
        private static readonly object padlock = new object();
        private static readonly int DefaultDecompressionCacheSize = Int32.MinValue;
        private static readonly int DefaultDecryptionCacheSize = Int32.MaxValue;
        private static readonly MemoryStream Decompressed = new MemoryStream(0);
        private static readonly MemoryStream Decrypted = new MemoryStream(0);

        #endregion
    }
}
