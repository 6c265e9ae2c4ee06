/*
 * Reads a payload from a stream whose first byte holds flags. Bit 2 means DES encryption, with an
 * 8-byte IV and an 8-byte key stored after the flags byte. Bit 8 means the data is
 * deflate-compressed. The decrypted and inflated bytes are written into two static MemoryStreams
 * that are reused across calls, so a lock serializes every call. When neither stage produces a
 * buffer, the bytes left in the input are returned as read.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;

namespace A
{
    internal class VLD
    {
        internal static byte[] H(Stream input)
        {
            byte[] result;
            // The lock is needed because both work buffers are static and are overwritten on every
            // call.
            lock (VLD.syncRoot)
            {
                Stream stream = input;
                MemoryStream memoryStream = null;
                ushort flags = (ushort)input.ReadByte();
                if ((flags & 2) != 0)
                {
                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                    byte[] iv = new byte[8];
                    input.Read(iv, 0, 8);
                    des.IV = iv;
                    byte[] key = new byte[8];
                    input.Read(key, 0, 8);
                    bool keyIsEmpty = true;
                    foreach (byte b in key)
                    {
                        if (b != 0)
                        {
                            keyIsEmpty = false;
                            break;
                        }
                    }
                    // An all-zero stored key is replaced by the executing assembly's public key
                    // token.
                    if (keyIsEmpty)
                    {
                        key = VLD.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                    }
                    des.Key = key;
                    if (VLD.decryptBuffer == null)
                    {
                        if (VLD.decryptCapacity == 2147483647)
                        {
                            VLD.decryptBuffer.Capacity = (int)input.Length;
                        }
                        else
                        {
                            VLD.decryptBuffer.Capacity = VLD.decryptCapacity;
                        }
                    }
                    // The shared buffer is rewound rather than replaced, so its storage is reused.
                    VLD.decryptBuffer.Position = 0L;
                    ICryptoTransform decryptor = des.CreateDecryptor();
                    int inputBlockSize = decryptor.InputBlockSize;
                    byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                    byte[] inputBlock = new byte[decryptor.InputBlockSize];
                    int offset = (int)input.Position;
                    // Full blocks are decrypted while more than one block remains, and the last
                    // block goes to TransformFinalBlock. Example: block size 8 and length 41 with
                    // data starting at 17: blocks at 17 and 25 are decrypted in the loop, and
                    // bytes 33 to 40 form the final block.
                    while ((long)(offset + inputBlockSize) < input.Length)
                    {
                        input.Read(inputBlock, 0, inputBlockSize);
                        int count = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                        VLD.decryptBuffer.Write(outputBlock, 0, count);
                        offset += inputBlockSize;
                    }
                    input.Read(inputBlock, 0, (int)(input.Length - (long)offset));
                    byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - (long)offset));
                    VLD.decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                    // The decrypted buffer becomes the source for decompression and, if the data
                    // is not compressed, the result.
                    stream = VLD.decryptBuffer;
                    stream.Position = 0L;
                    memoryStream = VLD.decryptBuffer;
                }
                if ((flags & 8) != 0)
                {
                    // If decompression throws, memoryStream keeps its earlier value: the decrypted
                    // buffer, or null, in which case the rest of the input is returned.
                    try
                    {
                        if (VLD.inflateBuffer == null)
                        {
                            if (VLD.inflateCapacity == -2147483648)
                            {
                                VLD.inflateBuffer.Capacity = (int)stream.Length * 2;
                            }
                            else
                            {
                                VLD.inflateBuffer.Capacity = VLD.inflateCapacity;
                            }
                        }
                        VLD.inflateBuffer.Position = 0L;
                        DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
                        // Reads in 1000-byte chunks and stops on the first read shorter than that.
                        // Example: 2500 bytes come back as 1000, 1000 and 500, and the loop ends.
                        int bufferSize = 1000;
                        byte[] buffer = new byte[bufferSize];
                        int read;
                        do
                        {
                            read = deflateStream.Read(buffer, 0, bufferSize);
                            if (read > 0)
                            {
                                VLD.inflateBuffer.Write(buffer, 0, read);
                            }
                        }
                        while (read >= bufferSize);
                        memoryStream = VLD.inflateBuffer;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (memoryStream != null)
                {
                    result = memoryStream.ToArray();
                }
                else
                {
                    byte[] remaining = new byte[input.Length - input.Position];
                    input.Read(remaining, 0, remaining.Length);
                    result = remaining;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the token text in the assembly's full name; 15 is the length of the marker.
        /// Returns null when the marker is missing, when the value starts with n (as in "null"), or
        /// when parsing fails.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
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
                index += 15;
                if (fullName[index] == 'n' || fullName[index] == 'N')
                {
                    return null;
                }
                string token = fullName.Substring(index, 16);
                long value = long.Parse(token, System.Globalization.NumberStyles.HexNumber);
                // The 16 hex digits are parsed as one long, and the byte order is reversed after
                // conversion. On a little-endian machine "0123456789abcdef" yields 01 23 45 67 89
                // ab cd ef, in the order written.
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
            return null;
        }

        private static readonly object syncRoot;

        private static readonly int decryptCapacity;

        private static readonly int inflateCapacity;

        private static readonly MemoryStream decryptBuffer;

        private static readonly MemoryStream inflateBuffer;

        /// <summary>
        /// Both work buffers start empty and grow as they are written. The lock object is created
        /// once here, so every call shares it.
        /// </summary>
        static VLD()
        {
            VLD.decryptBuffer = null;
            VLD.inflateBuffer = null;
            VLD.decryptCapacity = int.MaxValue;
            VLD.inflateCapacity = int.MinValue;
            VLD.decryptBuffer = new MemoryStream(0);
            VLD.inflateBuffer = new MemoryStream(0);
            VLD.syncRoot = new object();
        }
    }
}
