using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Threading;

namespace A
{
    /// <summary>
    /// Internal class that decrypts and/or decompresses an embedded resource.
    /// </summary>
    internal class TAF
    {
        /// <summary>
        /// Lock for allowing only one thread at a time to access the streams.
        /// </summary>
        private static readonly object SyncRoot;

        /// <summary>
        /// Initial capacity of the decryption stream.
        /// </summary>
        private static readonly int DecryptCapacity;

        /// <summary>
        /// Initial capacity of the decompression stream.
        /// </summary>
        private static readonly int DecompressCapacity;

        /// <summary>
        /// Reused stream for decrypting a Resource.
        /// </summary>
        private static readonly MemoryStream DecryptStream;

        /// <summary>
        /// Reused stream for decompressing a Resource.
        /// </summary>
        private static readonly MemoryStream DecompressStream;

        /// <summary>
        /// Constructor that intializes the streams
        /// used in this class.
        /// </summary>
        static TAF()
        {
            // The capacity values are sentinels. MaxValue and MinValue select sizing from the
            // input length in DecodeResource.
            DecryptStream = null;
            DecompressStream = null;
            DecryptCapacity = Int32.MaxValue;
            DecompressCapacity = Int32.MinValue;
            DecryptStream = new MemoryStream(0);
            DecompressStream = new MemoryStream(0);
            SyncRoot = new object();
        }
        /// <summary>
        /// Returns the simple name of the assembly.
        /// </summary>
        /// <param name="assembly">The assembly object.</param>
        /// <returns>The assembly name without version and key parts.</returns>
        private static string GetAssemblyName(Assembly assembly)
        {
            // Take the assembly full name and cut off the
            // signature portion.
            string rst = assembly.FullName;
            // FullName has the form "Name, Version=..., Culture=..., PublicKeyToken=...", so
            // everything before the first comma is the simple name.
            int delimeter = rst.IndexOf(',');
            if (delimeter >= 0)
            {
                rst = rst.Substring(0, delimeter);
            }
            return rst;
        }

        /// <summary>
        /// Get the public key token of the assembly
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                // Take the public key token out of the assembly full name
                string fullname = assembly.FullName;
                // Both spellings of the key are searched, because the search is case-sensitive.
                int index = fullname.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullname.IndexOf("publickeytoken=");
                }

                if (index < 0)
                {
                    return null;
                }
                // The number 15 is the length of "PublicKeyToken=", so index now points at the
                // token value.
                index = index + 15;

                // An unsigned assembly shows "null" here, so there is no token to return.
                if (fullname[index] == 'n' || fullname[index] == 'N')
                {
                    return null;
                }

                // The token is 16 hex digits, which is 8 bytes.
                string publicKeyToken = fullname.Substring(index, 16);
                long value = Int64.Parse(publicKeyToken, 
                    System.Globalization.NumberStyles.HexNumber);
                byte[] temporaryArray = BitConverter.GetBytes(value);
                // This reverses the little-endian bytes from BitConverter, so the array follows
                // the hex text order. For example "0123456789abcdef" gives 01 23 ... ef.
                Array.Reverse(temporaryArray);

                return temporaryArray;
            }
            catch
            {
                // eat the exception
            }

            return null;
        }

        /// <summary>
        /// Optionally decrypt and/or decompress and return the resource.
        /// </summary>
        /// <param name="originalStream">The stream containing the resource data.</param>
        /// <returns>A byte array containing the Resource</returns>
        internal static byte[] DecodeResource(Stream originalStream)
        {

            // The working stream
            Stream resourceStream = originalStream;
            // The output stream
            MemoryStream rst = null;
            // The two buffers are shared statics, so decoding must be serialized across threads.
            lock (TAF.SyncRoot)
            {
                // Read Resource flags: First byte of the stream is the flags...
                ushort flags = (ushort)originalStream.ReadByte();

                // See if the Resource is encrypted (DES)
                if ((flags & (ushort)2) != 0)
                {
                    SymmetricAlgorithm decoder = new DESCryptoServiceProvider();

                    // Read the 64 bit IV
                    byte[] initialVector = new byte[8];
                    int nBytesToRead = originalStream.Read(initialVector, 0, 8);
                    decoder.IV = initialVector;

                    // read the 64 bit key
                    byte[] key = new byte[8];
                    originalStream.Read(key, 0, 8);
                    // if the key is all zero, the public key token
                    // of the assembly is used as the key.
                    bool keyEmpty = true;
                    foreach (byte b in key)
                    {
                        if (b != 0)
                        {
                            keyEmpty = false;
                            break;
                        }
                    }
                    // Decryption then depends on the executing assembly's public key token. If
                    // there is none, a null key is assigned.
                    if (keyEmpty)
                    {
                        key = TAF.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                    }

                    decoder.Key = key;

                    if (DecryptStream == null)
                    {
                        if (DecryptCapacity == Int32.MaxValue)
                        {
                            DecryptStream.Capacity = (int)originalStream.Length;
                        }
                        else
                        {
                            DecryptStream.Capacity = DecryptCapacity;
                        }
                    }
                    // The buffer is reused by rewinding it without clearing. Earlier content past
                    // the new length remains but is overwritten in order.
                    DecryptStream.Position = 0;

                    // Get the ready to decrypt...
                    ICryptoTransform transformer = decoder.CreateDecryptor();

                    // set up the buffers properly...
                    int readBlockSize = transformer.InputBlockSize;
                    int writeBlockSize = transformer.OutputBlockSize;
                    byte[] outBuf = new byte[transformer.OutputBlockSize];
                    byte[] inBuf = new byte[transformer.InputBlockSize];

                    // decrypt up to last block...which is probably full of padding
                    int pos = (int)originalStream.Position;
                    // Every block except the last goes through TransformBlock. The final bytes go
                    // to TransformFinalBlock so the padding is removed.
                    while (pos + readBlockSize < originalStream.Length)
                    {
                        originalStream.Read(inBuf, 0, readBlockSize);
                        int nWritten = transformer.TransformBlock(inBuf, 0, readBlockSize, outBuf, 0);
                        DecryptStream.Write(outBuf, 0, nWritten);
                        pos += readBlockSize;
                    }

                    // Deal with the last block, it has the padding and may need to get
                    // stripped off....
                    originalStream.Read(inBuf, 0, (int)(originalStream.Length - pos));
                    // This count is the bytes left after the loop, from 1 to one block, for
                    // example 8 bytes for DES.
                    byte[] lastBuf = transformer.TransformFinalBlock(
                        inBuf,
                        0, (int)(originalStream.Length - pos));
                    DecryptStream.Write(lastBuf, 0, lastBuf.Length);

                    // The decrypted data becomes the input to the decompression step below.
                    resourceStream = DecryptStream;
                    resourceStream.Position = 0;

                    rst = DecryptStream;
                }

                // Now see if the Resource is compressed.
                if ((flags & (ushort)8) != 0)
                {
                    try
                    {
                        if (DecompressStream == null)
                        {
                            if (DecompressCapacity == Int32.MinValue)
                            {
                                DecompressStream.Capacity = (int)resourceStream.Length * 2;
                            }
                            else
                            {
                                DecompressStream.Capacity = DecompressCapacity;
                            }
                        }
                        DecompressStream.Position = 0;

                        // This reads from the decrypted buffer when bit 2 was set, and otherwise
                        // from the original stream after the flag byte.
                        DeflateStream decStream = new DeflateStream(
                        resourceStream,
                        CompressionMode.Decompress);

                        int bufSize = 1000;
                        byte[] buf = new byte[bufSize];
                        int numBytes;
                        do
                        {
                            numBytes = decStream.Read(buf, 0, bufSize);
                            if (numBytes > 0)
                            {
                                DecompressStream.Write(buf, 0, numBytes);
                            }
                        } while (numBytes >= bufSize);

                        rst = DecompressStream;
                    }
                    catch (Exception)
                    {
                        // we should eat this
                    }
                }

                if (rst != null)
                {
                    // ToArray copies only up to the stream's length, not its capacity.
                    byte[] fullBuf = rst.ToArray();
                    return fullBuf;
                }
                else // No compression or encryption.  Straight pass-thru
                {
                    // With neither flag set, the rest of the stream after the flag byte is
                    // returned as it is.
                    byte[] rawBuf = new byte[originalStream.Length - originalStream.Position];
                    int numBytesToRead = originalStream.Read(rawBuf, 0, rawBuf.Length);
                    return rawBuf;
                }
            }
        }
    }
}
