/*
 * Reads a stream whose first byte holds flags and returns its payload as a byte array, optionally
 * DES-decrypting it and then Deflate-decompressing it. Bit 0x2 selects decryption with an 8-byte
 * IV and an 8-byte key read from the stream; when the key bytes read are all zero, the executing
 * assembly's public key token is used as the key. Bit 0x8 selects decompression of whichever
 * stream is current at that point. Two static MemoryStreams are reused as scratch buffers, and
 * every call runs under one lock because concurrent calls would overwrite them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
namespace TestControllers
{
    internal class ResourceUnpacker
    {
        public ResourceUnpacker()
        {
        }

        /// <summary>
        /// Returns the assembly's simple name, the part of FullName before the first comma. For
        /// example, "Name, Version=..." yields "Name".
        /// </summary>
        private static string Assem_FullName(System.Reflection.Assembly assembly)
        {
            string fullName = assembly.FullName;

            int index = assembly.FullName.IndexOf(",");
            if (index >= 0)
            {
                fullName = fullName.Substring(0, index);
            }

            return fullName;
        }

        /// <summary>
        /// Parses the 16 hex digits after "PublicKeyToken=" into 8 bytes. It returns null when
        /// there is no token, when the value starts with 'n' (as in "null"), or when parsing or
        /// Substring throws.
        /// </summary>
        private static byte[] Assem_PublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    return null;
                }
                // 15 is the length of "PublicKeyToken=", so index now points at the first hex
                // digit.
                index += 15;
                if (fullName[index] == 'n' || fullName[index] == 'N')
                {
                    return null;
                }
                string tokenText = fullName.Substring(index, 16);
                Int64 token = Int64.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
                // GetBytes yields the machine's byte order; reversing it makes the first byte
                // match the first hex pair on little-endian hardware.
                byte[] tokenBytes = BitConverter.GetBytes(token);
                Array.Reverse(tokenBytes);
                return tokenBytes;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Lock object that serialises all use of the shared MS_1 and MS_2 buffers.
        /// </summary>
        private static readonly Object sync = new Object();

        internal static byte[] Unpack(System.IO.Stream stream)
        {
            lock (sync)
            {
                System.IO.Stream stm = stream;
                System.IO.MemoryStream memStm = null;
                // The first byte is read as flags; 0x2 and 0x8 are the only bits this method
                // tests.
                short sbyte_value = (short)stream.ReadByte();
                if ((sbyte_value & 0x2) != 0)
                {
                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                    byte[] iv = new byte[8];
                    // The stream layout after the flag byte is the IV, then the key, then the
                    // ciphertext, so these reads must happen in this order.
                    stream.Read(iv, 0, 8);
                    des.IV = iv;
                    byte[] key = new byte[8];
                    stream.Read(key, 0, 8);
                    bool empty_key = true;
                    foreach (byte key_element in key)
                    {
                        if (key_element != 0)
                        {
                            empty_key = false;
                            break;
                        }
                    }
                    if (empty_key)
                    {
                        key = Assem_PublicKeyToken(Assembly.GetExecutingAssembly());
                    }

                    des.Key = key;

                    if (MS_1 == null)
                    {
                        if (MS_1_CAPACITY == Int32.MaxValue)
                        {
                            MS_1.Capacity = ((int)stream.Length);
                        }
                        else
                        {
                            MS_1.Capacity = MS_1_CAPACITY;
                        }
                    }
                    // The reused buffer is rewound and emptied so output from an earlier call does
                    // not remain in it.
                    MS_1.Position = 0L;
                    MS_1.SetLength(0L);
                    ICryptoTransform decryptor = des.CreateDecryptor();
                    int blockSize = decryptor.InputBlockSize;
                    byte[] dest = new byte[decryptor.OutputBlockSize];
                    byte[] array = new byte[decryptor.InputBlockSize];
                    // counter tracks the read position. Full blocks are transformed only while
                    // more than one block remains, so the last block always goes to
                    // TransformFinalBlock. Example: with an 8-byte block, a position of 17 and a
                    // Length of 41, the loop runs at 17 and 25, and the final call gets the 8
                    // bytes from 33.
                    int counter = (int)stream.Position;
                    while (counter + blockSize < stream.Length)
                    {
                        stream.Read(array, 0, blockSize);
                        int num = decryptor.TransformBlock(array, 0, blockSize, dest, 0);
                        MS_1.Write(dest, 0, num);
                        counter += blockSize;
                    }
                    stream.Read(array, 0, (int)(stream.Length - (long)counter));
                    byte[] buffer4 = decryptor.TransformFinalBlock(array, 0, (int)(stream.Length - (long)counter));
                    MS_1.Write(buffer4, 0, buffer4.Length);
                    // The decrypted buffer, rewound, becomes the input for the decompression step.
                    stm = MS_1;
                    stm.Position = 0L;
                    memStm = MS_1;
                }
                // Decompression reads from stm, which is the decrypted buffer when bit 0x2 was set
                // and otherwise the original stream just past the flag byte.
                if ((sbyte_value & 0x8) != 0)
                {
                    try
                    {
                        if (MS_2 == null)
                        {
                            if (MS_2_CAPACITY == Int32.MinValue)
                            {
                                MS_2.Capacity = ((int)stm.Length * 2);
                            }
                            else
                            {
                                MS_2.Capacity = MS_2_CAPACITY;
                            }
                        }
                        MS_2.Position = 0L;
                        MS_2.SetLength(0L);
                        DeflateStream decompressionStream = new DeflateStream(stm, CompressionMode.Decompress);
                        int step_size = 1000;
                        byte[] data = new byte[step_size];
                        int read = 0;
                        do
                        {
                            // Reads 1000-byte chunks and stops after the first read that returns
                            // fewer than step_size bytes.
                            read = decompressionStream.Read(data, 0, step_size);
                            if (read > 0)
                            {
                                MS_2.Write(data, 0, read);
                            }
                        }
                        while (read >= step_size);
                        // memStm points to the decompressed output only if decompression finished
                        // without an exception; otherwise it keeps the decrypted buffer, or stays
                        // null.
                        memStm = MS_2;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                if (memStm != null)
                {
                    // ToArray returns only the bytes written, not the stream's full capacity.
                    return memStm.ToArray();
                }
                else
                {
                    // When neither flag produced a buffer, the bytes after the flag byte are
                    // returned as read.
                    byte[] buffer = new byte[stream.Length - stream.Position];
                    stream.Read(buffer, 0, buffer.Length);
                    return buffer;
                }
            }
        }

        private static readonly MemoryStream MS_1 = null;
        private static readonly MemoryStream MS_2 = null;
        private static readonly int MS_1_CAPACITY;
        private static readonly int MS_2_CAPACITY;
        /// <summary>
        /// The static constructor creates the two empty scratch streams once per process and sets
        /// the capacity fields that Unpack compares against Int32.MaxValue and Int32.MinValue.
        /// </summary>
        static ResourceUnpacker()
        {
            MS_1 = null;
            MS_2 = null;
            MS_1_CAPACITY = Int32.MaxValue;
            MS_2_CAPACITY = Int32.MinValue;
            MS_1 = new MemoryStream(0);
            MS_2 = new MemoryStream(0);
        }
    }
}
