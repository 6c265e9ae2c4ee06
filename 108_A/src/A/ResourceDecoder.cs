/*
 * Turns a resource stream into bytes according to a one-byte header. Bit 2 means the rest is
 * DES-encrypted and bit 8 means it is deflate-compressed; when both are set, decryption runs first
 * and inflation reads its output. The header, the eight-byte IV and the eight-byte key are read
 * from the input in that order. Results are built in two static MemoryStreams shared between
 * calls, so Decode holds a lock for its whole run and returns a copied array rather than either
 * stream.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
namespace A
{
    internal class ResourceDecoder
    {
        private static readonly object syncRoot;

        private static readonly int decryptedCapacity;

        private static readonly int inflatedCapacity;

        private static readonly MemoryStream decrypted;

        private static readonly MemoryStream inflated;

        static ResourceDecoder()
        {
            ResourceDecoder.decrypted = null;
            ResourceDecoder.inflated = null;
            ResourceDecoder.decryptedCapacity = 2147483647;
            ResourceDecoder.inflatedCapacity = -2147483648;
            ResourceDecoder.decrypted = new MemoryStream(0);
            ResourceDecoder.inflated = new MemoryStream(0);
            ResourceDecoder.syncRoot = new object();
        }

        /// <summary>
        /// Pulls the eight-byte public key token from the assembly's full name, trying both
        /// spellings of the key name. It returns null when there is no token, when the token reads
        /// as null (first character n), or when parsing throws. The 16 hex digits are parsed as one
        /// long. On a little-endian machine, reversing BitConverter's bytes puts them back in text
        /// order, so 0123456789abcdef gives 01 23 45 67 89 ab cd ef.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                int num = fullName.IndexOf("PublicKeyToken=");
                if (num < 0)
                {
                    num = fullName.IndexOf("publickeytoken=");
                }
                if (num < 0)
                {
                    return null;
                }
                // 15 is the length of the PublicKeyToken= prefix, so num now points at the first
                // hex digit.
                num += 15;
                if (fullName[num] == 'n' || fullName[num] == 'N')
                {
                    return null;
                }
                string value = fullName.Substring(num, 16);
                long value2 = long.Parse(value, NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(value2);
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] Decode(Stream input)
        {
            lock (ResourceDecoder.syncRoot)
            {
                Stream stream = input;
                MemoryStream memoryStream = null;
                // Cast to ushort, a stream already at its end reads as 65535, which has every flag
                // bit set.
                ushort num = (ushort)input.ReadByte();
                if ((num & 2) != 0)
                {
                    DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                    byte[] array = new byte[8];
                    input.Read(array, 0, 8);
                    dESCryptoServiceProvider.IV = array;
                    byte[] array2 = new byte[8];
                    input.Read(array2, 0, 8);
                    bool flag = true;
                    byte[] array3 = array2;
                    for (int i = 0; i < array3.Length; i++)
                    {
                        byte b = array3[i];
                        if (b != 0)
                        {
                            flag = false;
                            break;
                        }
                    }
                    // When the eight stored key bytes are all zero, the executing assembly's
                    // public key token is used as the key instead.
                    if (flag)
                    {
                        array2 = ResourceDecoder.GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                    }
                    dESCryptoServiceProvider.Key = array2;
                    if (ResourceDecoder.decrypted == null)
                    {
                        if (ResourceDecoder.decryptedCapacity == 2147483647)
                        {
                            ResourceDecoder.decrypted.Capacity = (int)input.Length;
                        }
                        else
                        {
                            ResourceDecoder.decrypted.Capacity = ResourceDecoder.decryptedCapacity;
                        }
                    }
                    ResourceDecoder.decrypted.Position = 0L;
                    ICryptoTransform cryptoTransform = dESCryptoServiceProvider.CreateDecryptor();
                    int num2 = cryptoTransform.InputBlockSize;
                    int outputBlockSize = cryptoTransform.OutputBlockSize;
                    byte[] array4 = new byte[cryptoTransform.OutputBlockSize];
                    byte[] array5 = new byte[cryptoTransform.InputBlockSize];
                    // Full blocks are transformed while more than one block's worth remains, and
                    // the last block goes through TransformFinalBlock, which also strips padding.
                    // With 8-byte blocks, 17 header bytes and a length of 41, the loop decrypts
                    // bytes 17 to 32. It then stops because 33 + 8 is not below 41, and the final
                    // 8 bytes go through TransformFinalBlock.
                    int num3 = (int)input.Position;
                    while ((long)(num3 + num2) < input.Length)
                    {
                        input.Read(array5, 0, num2);
                        int count = cryptoTransform.TransformBlock(array5, 0, num2, array4, 0);
                        ResourceDecoder.decrypted.Write(array4, 0, count);
                        num3 += num2;
                    }
                    input.Read(array5, 0, (int)(input.Length - (long)num3));
                    byte[] array6 = cryptoTransform.TransformFinalBlock(array5, 0, (int)(input.Length - (long)num3));
                    ResourceDecoder.decrypted.Write(array6, 0, array6.Length);
                    stream = ResourceDecoder.decrypted;
                    stream.Position = 0L;
                    memoryStream = ResourceDecoder.decrypted;
                }
                if ((num & 8) != 0)
                {
                    try
                    {
                        if (ResourceDecoder.inflated == null)
                        {
                            if (ResourceDecoder.inflatedCapacity == -2147483648)
                            {
                                ResourceDecoder.inflated.Capacity = (int)stream.Length * 2;
                            }
                            else
                            {
                                ResourceDecoder.inflated.Capacity = ResourceDecoder.inflatedCapacity;
                            }
                        }
                        ResourceDecoder.inflated.Position = 0L;
                        DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
                        // Output is copied in 1000-byte chunks, and reading stops at the first
                        // read that returns fewer than 1000 bytes.
                        int num4 = 1000;
                        byte[] array7 = new byte[num4];
                        int num5;
                        do
                        {
                            num5 = deflateStream.Read(array7, 0, num4);
                            if (num5 > 0)
                            {
                                ResourceDecoder.inflated.Write(array7, 0, num5);
                            }
                        }
                        while (num5 >= num4);
                        // A failure while inflating is swallowed before this assignment. The
                        // result then falls back to the decrypted bytes, or to the raw remainder
                        // of the input when nothing was decrypted.
                        memoryStream = ResourceDecoder.inflated;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (memoryStream != null)
                {
                    return memoryStream.ToArray();
                }
                // With neither flag set, the bytes after the header are returned as read.
                byte[] array8 = new byte[input.Length - input.Position];
                input.Read(array8, 0, array8.Length);
                return array8;
            }
        }
    }
}
