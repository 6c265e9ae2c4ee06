/*
 * Reads a stream whose first byte holds flags and returns its payload as a byte array. Flag 0x2
 * decrypts the rest with DES using an 8-byte IV and an 8-byte key stored after the flag byte, and
 * flag 0x8 then inflates the result with Deflate. Both stages write into static MemoryStreams that
 * every call reuses, so H holds a lock for the whole call. An all-zero stored key is replaced by
 * the executing assembly's public key token, which GetPublicKeyToken parses from the assembly's
 * full name.
 */
#pragma warning disable 0067

using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Security.Cryptography;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;

namespace A
{
    internal class IMB
    {
        /// <summary>
        /// Every call to H runs under this lock, which guards both shared buffers.
        /// </summary>
        private static readonly Object SyncRoot;
        /// <summary>
        /// int.MaxValue here and int.MinValue below are sentinels that select a capacity derived
        /// from the source length instead of a fixed one.
        /// </summary>
        private static readonly int DecryptedCapacity = int.MaxValue;
        private static readonly int InflatedCapacity = int.MinValue;
        /// <summary>
        /// The static constructor creates both buffers once, and each call to H reuses them and
        /// only rewinds Position.
        /// </summary>
        private static readonly MemoryStream DecryptedBuffer = null;
        private static readonly MemoryStream InflatedBuffer = null;
        static IMB()
        {
            DecryptedBuffer = new MemoryStream(0);
            InflatedBuffer = new MemoryStream(0);
            SyncRoot = new Object();
        }

        /// <summary>
        /// Returns the text of FullName before its first comma, or all of FullName when it has no
        /// comma.
        /// </summary>
        private static string GetAssemblyName(Assembly assembly)
        {
            String assembly_name = assembly.FullName;
            int index_comma = assembly_name.IndexOf(',');
            if (index_comma >= 0)
            {
                assembly_name = assembly_name.Substring(0, index_comma);
            }

            return assembly_name;
        }

        /// <summary>
        /// Returns the 16 hex digits after the "PublicKeyToken=" label, in either case, as 8 bytes.
        /// It returns null when the label is absent, when the value starts with n or N, or when any
        /// step throws.
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                String assembly_name = assembly.FullName;
                int index_token = assembly_name.IndexOf("PublicKeyToken=");
                if (index_token < 0)
                {
                    index_token = assembly_name.IndexOf("publickeytoken=");
                }

                if (index_token < 0)
                {
                    return null;
                }
                else
                {
                    index_token += 15;
                    if (assembly_name[index_token] == 'n' || assembly_name[index_token] == 'N')
                    {
                        return null;
                    }
                    else
                    {
                        String sToken = assembly_name.Substring(index_token, 16);

                        // Sixteen hex digits fill all 64 bits, so a token whose first digit is 8
                        // or higher parses as a negative long with the same bit pattern.
                        long iToken = long.Parse(sToken, NumberStyles.HexNumber);
                        byte[] tmpToken = BitConverter.GetBytes(iToken);
                        // On a little-endian machine this puts the bytes in the order the hex
                        // digits are written.
                        System.Array.Reverse(tmpToken);
                        return tmpToken;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        internal static byte[] H(System.IO.Stream input)
        {
            lock (IMB.SyncRoot)
            {
                Stream stream = input;
                MemoryStream decrypted_stream = null;
                ushort stream_header = (ushort)input.ReadByte();
                if ((stream_header & 0x2) != 0)
                {
                    DESCryptoServiceProvider des_intances = new DESCryptoServiceProvider();
                    byte[] IV = new byte[8];
                    // After the flag byte come 8 IV bytes, then 8 key bytes, then ciphertext up to
                    // the end of the stream.
                    input.Read(IV, 0, 8);
                    des_intances.IV = IV;
                    byte[] tmp_key = new byte[8];
                    int tmp_read = input.Read(tmp_key, 0, 8);
                    bool b_token_equal_0 = true;
                    foreach (byte b in tmp_key)
                    {
                        if (b != 0)
                        {
                            b_token_equal_0 = false;
                            break;
                        }
                    }
                    // An all-zero stored key means the executing assembly's public key token is
                    // used as the key instead.
                    if (b_token_equal_0)
                    {
                        tmp_key = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                    }
                    des_intances.Key = tmp_key;

                    if (DecryptedBuffer == null)
                    {
                        if (DecryptedCapacity == int.MaxValue)
                        {
                            DecryptedBuffer.Capacity = (int)input.Length;
                        }
                        else
                        {
                            DecryptedBuffer.Capacity = DecryptedCapacity;
                        }
                    }

                    DecryptedBuffer.Position = 0;

                    ICryptoTransform transform = des_intances.CreateDecryptor();
                    int output_block_size = transform.InputBlockSize;
                    int input_block_size = transform.OutputBlockSize;

                    byte[] output_block = new byte[transform.OutputBlockSize];
                    byte[] input_block = new byte[transform.InputBlockSize];

                    int read_bytes = (int)input.Position;
                    // read_bytes is the absolute position, and the loop leaves the last block for
                    // TransformFinalBlock, which handles padding. For example, in a 41-byte stream
                    // the ciphertext starts at 17 and blocks end at 25 and 33. Since 33 + 8 is not
                    // below 41, the final 8 bytes go to TransformFinalBlock.
                    while (read_bytes + output_block_size < input.Length)
                    {
                        int tmp_read_bytes = input.Read(input_block, 0, output_block_size);
                        int decrypted_bytes = transform.TransformBlock(input_block, 0, output_block_size, output_block, 0);
                        // Only the byte count that TransformBlock reports is written, because it
                        // can be fewer than a block.
                        DecryptedBuffer.Write(output_block, 0, decrypted_bytes);
                        read_bytes += output_block_size;
                    }

                    input.Read(input_block, 0, (int)(input.Length - read_bytes));
                    byte[] tmp_array = transform.TransformFinalBlock(input_block, 0, (int)(input.Length - read_bytes));
                    DecryptedBuffer.Write(tmp_array, 0, tmp_array.Length);
                    stream = DecryptedBuffer;
                    stream.Position = 0;
                    decrypted_stream = DecryptedBuffer;
                }
                if ((stream_header & 0x8) != 0)
                {
                    // Any failure while inflating is swallowed. The result is then the decrypted
                    // bytes if decryption ran, or whatever remains of the input otherwise.
                    try
                    {
                        if (InflatedBuffer == null)
                        {
                            if (InflatedCapacity == int.MinValue)
                            {
                                InflatedBuffer.Capacity = (int)stream.Length * 2;
                            }
                            else
                            {
                                InflatedBuffer.Capacity = InflatedCapacity;
                            }
                        }

                        InflatedBuffer.Position = 0;
                        DeflateStream deflate_stream = new DeflateStream(stream, CompressionMode.Decompress);
                        int iBuffSize = 1000;
                        int iRead;
                        byte[] uncompressed_block = new byte[iBuffSize];
                        // Reading stops after the first chunk shorter than the 1000-byte buffer.
                        do
                        {
                            iRead = deflate_stream.Read(uncompressed_block, 0, iBuffSize);
                            if (iRead > 0)
                            {
                                InflatedBuffer.Write(uncompressed_block, 0, iRead);
                            }
                        } while (iRead >= iBuffSize);
                        decrypted_stream = InflatedBuffer;
                    }
                    catch (Exception) { }
                }
                // When neither stage produced output, the bytes after the flag byte are copied out
                // as they are.
                if (decrypted_stream != null)
                {
                    return decrypted_stream.ToArray();
                }
                else
                {
                    byte[] content = new byte[input.Length - input.Position];
                    int byteread = input.Read(content, 0, content.Length);
                    return content;
                }
            }
        }
    }
}
