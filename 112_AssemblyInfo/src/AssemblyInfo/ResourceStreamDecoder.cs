/*
 * Turns a resource stream into a byte array, undoing optional DES decryption and optional Deflate
 * compression as selected by flag bits 0x02 and 0x08 in the stream's first byte. Decryption runs
 * first and inflation then reads its output, each stage writing into its own static MemoryStream
 * that is reused across calls. All the work runs under one lock because those buffers are shared.
 * With neither stage producing output, the remaining raw bytes of the stream are returned as read.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.IO.Compression;

namespace AssemblyInfo
{
    internal class ResourceStreamDecoder
    {
        internal static byte[] ReadResource(Stream stream)
        {
            byte[] output;

            // Decrypt and inflate buffers are shared statics, so concurrent callers are serialized
            // here.
            lock (SyncRoot)
            {
                Stream workStream = stream;
                MemoryStream ms = null;

                // The first byte of the stream holds the flags that choose which stages run.
                ushort runTimeFlags = (ushort)stream.ReadByte();

                if ((runTimeFlags & 0x02) != 0)
                {
                    // An encrypted stream follows the flag byte with an 8-byte IV and then an
                    // 8-byte key, read in that order.
                    DESCryptoServiceProvider sp = new DESCryptoServiceProvider();
                    byte[] IV = new byte[8];
                    stream.Read(IV, 0, 8);
                    sp.IV = IV;
                    byte[] Key = new byte[8];
                    stream.Read(Key, 0, 8);
                    bool zeroKey = true;

                    foreach (byte b in Key)
                    {
                        if (b != 0)
                        {
                            zeroKey = false;
                            break;
                        }
                    }

                    if (zeroKey)
                        Key = GetPublicKeyToken(Assembly.GetExecutingAssembly());

                    sp.Key = Key;

                    if (DecryptBuffer == null)
                    {
                        if (DecryptCapacity == int.MaxValue)
                            DecryptBuffer.Capacity = (int)stream.Length;
                        else
                            DecryptBuffer.Capacity = DecryptCapacity;
                    }
                    // The shared buffer is reused across calls, and writing restarts at position
                    // 0.
                    DecryptBuffer.Position = 0;

                    ICryptoTransform t = sp.CreateDecryptor();
                    int insz = t.InputBlockSize;
                    int outsz = t.OutputBlockSize;
                    byte[] io_out = new byte[t.OutputBlockSize];
                    byte[] io_in = new byte[t.InputBlockSize];

                    int pos = (int)stream.Position;

                    // Whole blocks are transformed while more than one block remains, and the last
                    // block goes to TransformFinalBlock, which removes padding; a 41-byte stream
                    // with the header ending at 17 transforms blocks at 17 and 25, then finishes
                    // with the 8 bytes at 33.
                    while (pos + (int)insz < stream.Length)
                    {
                        int bytesread = stream.Read(io_in, 0, insz);
                        int bytesout = t.TransformBlock(io_in, 0, insz, io_out, 0);
                        DecryptBuffer.Write(io_out, 0, bytesout);
                        pos += insz;
                    }
                    int rread = stream.Read(io_in, 0, (int)(stream.Length - pos));
                    byte[] blockout = t.TransformFinalBlock(io_in, 0, (int)(stream.Length - pos));
                    DecryptBuffer.Write(blockout, 0, blockout.Length);
                    workStream = DecryptBuffer;
                    workStream.Position = 0;
                    ms = DecryptBuffer;
                }

                if ((runTimeFlags & 0x08) != 0)
                {
                    try
                    {
                        if (InflateBuffer == null)
                        {
                            if (InflateCapacity == int.MinValue)
                                InflateBuffer.Capacity = (int)workStream.Length * 2;
                            else
                                InflateBuffer.Capacity = InflateCapacity;
                        }
                        InflateBuffer.Position = 0;
                        
                        // Inflates from the decrypted buffer, or from the raw stream after the
                        // flag byte when no decryption ran.
                        DeflateStream inflateStream = new DeflateStream(workStream, CompressionMode.Decompress);
                        int buffer_size = 1000;
                        byte[] buffer = new byte[buffer_size];
                        int inflatedBytes;
                        
                        // Reads in 1000-byte chunks and stops at the first read that returns fewer
                        // bytes than a full chunk.
                        do
                        {
                            inflatedBytes = inflateStream.Read(buffer, 0, buffer_size);
                            if (inflatedBytes > 0)
                                InflateBuffer.Write(buffer, 0, inflatedBytes);
                        } while (inflatedBytes >= buffer_size);

                        // Any exception during inflation is swallowed, so the output then comes
                        // from the decryption stage or from the raw stream.
                        ms = InflateBuffer;
                    }
                    catch (Exception)
                    {
                    }
                }

                // With no stage output, the rest of the raw stream after the header is returned as
                // read.
                if (ms != null)
                {
                    output = ms.ToArray();
                }
                else
                {
                    byte[] bits = new byte[stream.Length - stream.Position];
                    int numRead = stream.Read(bits, 0, bits.Length);
                    output = bits;
                }
            }

            return output;
        }
        public ResourceStreamDecoder()
        {
        }

        /// <summary>
        /// Parses the 16 hex digits after "PublicKeyToken=" in the assembly's full name into 8
        /// bytes; on a little-endian machine the reversal puts them in text order, so
        /// "0011223344556677" gives 00 11 22 33 44 55 66 77. Returns null when the token is
        /// missing, when its value starts with n or N, or when parsing fails.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string name = assembly.FullName;
                int pubKeTokn = name.IndexOf("PublicKeyToken=");

                if (pubKeTokn < 0)
                {
                    pubKeTokn = name.IndexOf("publickeytoken=");
                }

                if (pubKeTokn < 0)
                    return null;

                pubKeTokn += 15; // Value begins at 15 characters past the start of the string

                // Null keys denoted by N or n
                if (name[pubKeTokn] == 'n' || name[pubKeTokn] == 'N')
                    return null;

                string pubKeTokText = name.Substring(pubKeTokn, 16);
                long pubKeTok = Int64.Parse(pubKeTokText, System.Globalization.NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(pubKeTok);
                Array.Reverse(bytes);

                return bytes;
            }
            catch { }

            return null;
        }


        #region Private Members

        private static readonly object SyncRoot;
        private static readonly int DecryptCapacity;
        private static readonly int InflateCapacity;
        private static readonly MemoryStream DecryptBuffer;
        private static readonly MemoryStream InflateBuffer;
        #endregion
        #region Static Construction

        /// <summary>
        /// All five fields are readonly and set only here; both buffers start with capacity 0, and
        /// the capacity fields hold Int32.MaxValue and Int32.MinValue.
        /// </summary>
        static ResourceStreamDecoder()
        {
            DecryptBuffer = null;
            InflateBuffer = null;
            DecryptCapacity = Int32.MaxValue;
            InflateCapacity = Int32.MinValue;
            DecryptBuffer = new MemoryStream(0);
            InflateBuffer = new MemoryStream(0);
            SyncRoot = new object();
        }
        #endregion
    }
}
