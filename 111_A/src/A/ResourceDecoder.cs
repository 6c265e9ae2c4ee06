/*
 * Turns an embedded resource stream into a byte array, based on a leading flag byte. Bit 2 means
 * the data is DES-decrypted using an 8-byte IV and an 8-byte key read next from the stream. Bit 8
 * means the data, or the decrypted result, is inflated with DeflateStream. With neither bit set,
 * the remaining input bytes come back as they are. Two static MemoryStreams are reused for the
 * intermediate data, so every call runs under one shared lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading;
namespace A {
internal class ResourceDecoder {
    private static readonly object syncRoot;
    /// <summary>
    /// Shared by all calls and rewound to position 0 before each use. Only code holding syncRoot
    /// may touch it.
    /// </summary>
    private static readonly MemoryStream decryptedStream;
    private static readonly MemoryStream inflatedStream;
    static ResourceDecoder() {
        decryptedStream = null;
        inflatedStream = null;
        decryptedStream = new MemoryStream(0);
        inflatedStream = new MemoryStream(0);
        syncRoot = new object();
    }
    /// <summary>
    /// Finds "PublicKeyToken=" (15 characters) in the assembly's full name, trying both casings. It
    /// parses the next 16 hex digits into a long and reverses the bytes, so on a little-endian
    /// machine the result is in text order: "0123456789abcdef" gives 01 23 … ef. It returns null
    /// when the token is absent, when the text starts with n (as in "null"), or when parsing
    /// throws.
    /// </summary>
    private static byte[] GetPublicKeyToken(Assembly assembly) {
        try {
            string fullName = assembly.FullName;
            int index = fullName.IndexOf("PublicKeyToken=");
            if (index < 0) {
                index = fullName.IndexOf("publickeytoken=");
                if (index < 0) {
                    return null;
                }
            }
            index += 15;
            if (fullName[index] == 'n' || fullName[index] == 'N') {
                return null;
            }
            string s = fullName.Substring(index, 16);
            long value = long.Parse(s, NumberStyles.HexNumber);
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return bytes;
        } catch {
        }
        return null;
    }
    internal static byte[] Decode(Stream input) {
        object gate;
        // Monitor.Enter with a matching Exit in finally serializes access to the two shared
        // buffers.
        Monitor.Enter(gate = ResourceDecoder.syncRoot);
        byte[] result;
        try {
            Stream stream = input;
            MemoryStream memoryStream = null;
            ushort flags = (ushort)input.ReadByte();
            if ((flags & 2) != 0) {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                input.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = new byte[8];
                input.Read(key, 0, 8);
                // If all eight key bytes read are zero, the key comes from the executing
                // assembly's public key token instead.
                bool keyIsEmpty = true;
                byte[] keyBytes = key;
                int i = 0;
                while (i < keyBytes.Length) {
                    byte b = keyBytes[i];
                    if (b != 0) {
                        keyIsEmpty = false;
                        break;
                    }
                    i++;
                }
                if (keyIsEmpty) {
                    key = ResourceDecoder.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                ResourceDecoder.decryptedStream.Position = 0L;
                ICryptoTransform cryptoTransform = des.CreateDecryptor();
                int inputBlockSize = cryptoTransform.InputBlockSize;
                byte[] outputBlock = new byte[cryptoTransform.OutputBlockSize];
                byte[] inputBlock = new byte[cryptoTransform.InputBlockSize];
                int position = (int)input.Position;
                // The loop stops while at least one block remains. That final block goes to
                // TransformFinalBlock, which also handles the end-of-data padding.
                while ((long)(position + inputBlockSize) < input.Length) {
                    input.Read(inputBlock, 0, inputBlockSize);
                    int written = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    ResourceDecoder.decryptedStream.Write(outputBlock, 0, written);
                    position += inputBlockSize;
                }
                input.Read(inputBlock, 0, (int)(input.Length - (long)position));
                byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - (long)position));
                ResourceDecoder.decryptedStream.Write(finalBlock, 0, finalBlock.Length);
                stream = ResourceDecoder.decryptedStream;
                stream.Position = 0L;
                memoryStream = ResourceDecoder.decryptedStream;
            }
            // Inflates from the decrypted buffer if decryption ran, or straight from input if it
            // did not.
            if ((flags & 8) != 0) {
                try {
                    ResourceDecoder.inflatedStream.Position = 0L;
                    DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
                    int bufferSize = 1000;
                    byte[] buffer = new byte[bufferSize];
                    int read;
                    do {
                        read = deflateStream.Read(buffer, 0, bufferSize);
                        if (read > 0) {
                            ResourceDecoder.inflatedStream.Write(buffer, 0, read);
                        }
                    } while (read >= bufferSize);
                    memoryStream = ResourceDecoder.inflatedStream;
                } catch (Exception) {
                }
            }
            if (memoryStream != null) {
                result = memoryStream.ToArray();
            } else {
                byte[] remaining = new byte[input.Length - input.Position];
                input.Read(remaining, 0, remaining.Length);
                result = remaining;
            }
        } finally {
            Monitor.Exit(gate);
        }
        return result;
    }
} // class ResourceDecoder
} // namespace A
