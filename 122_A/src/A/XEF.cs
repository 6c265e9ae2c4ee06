using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ImageGear.Core;
using ImageGear.WPF;
namespace A
{
    internal class XEF
    {
        static XEF()
        {
            decryptBuffer = new MemoryStream((0));
            inflateBuffer = new MemoryStream((0));
            syncRoot = new object();
        }

        public XEF()
        {
        }

        /// <summary>
        /// Parses the 16 hex digits after "PublicKeyToken=" in the assembly's full name and returns
        /// them as 8 bytes in text order. Reversing undoes the little-endian order of BitConverter.
        /// A "null" token, a missing token or any parse error gives null.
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
                // 15 is the length of "PublicKeyToken=".
                index += 15;
                if (fullName[index] == 'n' || fullName[index] == 'N')
                {
                    return null;
                }
                string tokenText = fullName.Substring(index, 16);
                long token = long.Parse(tokenText, NumberStyles.HexNumber);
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
        /// Decodes an embedded table stream. The first byte holds flags: bit 0x2 means
        /// DES-encrypted, with an 8-byte IV and an 8-byte key following it, and bit 0x8 means
        /// deflate-compressed. Decryption runs before inflation, so a stream with both flags set is
        /// inflated from the decrypted bytes. With neither flag set, the rest of the stream is
        /// returned unchanged.
        /// </summary>
        internal static byte[] H(Stream A)
        {
            // The decrypt and inflate buffers are static and shared, so the whole decode is
            // serialised.
            lock (syncRoot)
            {
                Stream source = A;
                MemoryStream result = null;
                ushort flags = (ushort)A.ReadByte();
                if ((flags & 0x2) != 0)
                {
                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                    byte[] iv = new byte[8];
                    {
                        A.Read(iv, 0, 8);
                        des.IV = iv;
                    }
                    byte[] key = new byte[8];
                    A.Read(key, 0, 8);
                    bool keyIsEmpty = true;
                    foreach (byte keyByte in key)
                    {
                        if (keyByte != 0)
                        {
                            keyIsEmpty = false;
                            break;
                        }
                    }
                    // When the stored key bytes are all zero, the key comes from the executing
                    // assembly's public key token. If that token cannot be read, the key is null.
                    if (keyIsEmpty)
                        key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                    des.Key = key;
                    // The shared buffers are rewound rather than recreated. Their earlier contents
                    // are only overwritten, and ToArray returns the whole buffer, so this relies
                    // on a single decode per buffer.
                    decryptBuffer.Position = 0;
                    ICryptoTransform decryptor = des.CreateDecryptor();
                    int inputBlockSize = decryptor.InputBlockSize;
                    byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                    byte[] inputBlock = new byte[decryptor.InputBlockSize];
                    int position = (int)A.Position;
                    // Every block except the last goes through TransformBlock. The remainder,
                    // which can be a full block, is passed to TransformFinalBlock so that padding
                    // is removed.
                    for (; (position + inputBlockSize) < A.Length; position += inputBlockSize)
                    {
                        A.Read(inputBlock, 0, inputBlockSize);
                        int written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                        {
                            decryptBuffer.Write(outputBlock, 0, written);
                        }
                    }
                    A.Read(inputBlock, 0, (int)(A.Length - position));
                    byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(A.Length - position));
                    decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                    source = decryptBuffer;
                    {
                        source.Position = 0;
                        result = decryptBuffer;
                    }
                }
                if ((flags & 0x8) != 0)
                {
                    try
                    {
                        inflateBuffer.Position = 0;
                        DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress);
                        int bufferSize = 1000;
                        {
                            byte[] buffer = new byte[bufferSize];
                            int read;
                            do
                            {
                                read = inflater.Read(buffer, 0, bufferSize);
                                if (read > 0)
                                {
                                    inflateBuffer.Write(buffer, 0, read);
                                }
                            }
                            while (read >= bufferSize);
                            result = inflateBuffer;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                if (result != null)
                {
                    var bytes = result.ToArray();
                    return bytes;
                }
                else
                {
                    // Only reached when neither flag was set. The bytes from the current position
                    // after the flag byte are returned.
                    byte[] remaining = new byte[A.Length - A.Position];
                    A.Read(remaining, 0, remaining.Length);
                    return remaining;
                }
            }
        }
        private static readonly object syncRoot;
        private static readonly MemoryStream decryptBuffer, inflateBuffer;
    }
}
