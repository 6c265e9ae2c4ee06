using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;


namespace System.Reflection.Emit
{
    /// <summary>  
    /// The Custom Data Serializer class  
    /// </summary>  
    /// <remarks>  
    ///   This class provides a simple interface for decrypting and decompressing data from a 
    ///   stream.  This is NOT very robust, but provides enough for our purposes here.
    ///   
    ///   This code manages a pool of memory streams to be used as scratchpads for the decryption 
    ///   and decompression operations.  It only decrypts and decompresses data if needed.
    /// </remarks>    
    internal class CustomDataSerializer
    {
        //-----------Private Objects.--------------//
        static System.Object m_SyncObject;
        static int m_scratchpadStreamMaximumCapacity;

        static int m_scratchpadStreamInitialCapacity;
        static MemoryStream m_scratchpadStream1;
        static MemoryStream m_scratchpadStream2;

        // Flags in the leading byte telling how the data is stored.
        private enum TypesOfDataOptions : ushort
        {
            None = 0x00,
            Encryption = 0x02,
            Compress = 0x08
        }


        static CustomDataSerializer()
        {
            // Boundaries for the scratchpad stream size.
            m_scratchpadStreamMaximumCapacity = int.MaxValue;  // This is the maximum size of the
            // scratchpad streams.
            m_scratchpadStreamInitialCapacity = int.MinValue; // This is the initial capacity of the
            // scratchpad streams if this
            // value is not set by the user.

            // Scratchpad Streams.  These are used to transport data between objects in the system
            // when encrypting or compressing data.
            m_scratchpadStream1 = new MemoryStream(0);
            m_scratchpadStream2 = new MemoryStream(0);

            // Sync Object.
            m_SyncObject = new Object();
        }

        // constructor
        public CustomDataSerializer()
        {
        }

        // The Stream that holds the data to be decompressed or decrypted
        internal static byte[] Decode(Stream input)
        {
            lock (m_SyncObject)
            {
                MemoryStream output = null;

                // Stream that holds bit mask.
                ushort bitMask = (ushort)input.ReadByte();

                // Check to see if the stream is encrypted
                if ((bitMask & (ushort)TypesOfDataOptions.Encryption) != 0)
                {
                    // Create and initialize the DESCryptoServiceProvider. 
                    DESCryptoServiceProvider cryptographicServiceProvider = new
                    DESCryptoServiceProvider();

                    // Update the InitVector.
                    byte[] buffer = new byte[8];
                    input.Read(buffer, 0, 8);
                    cryptographicServiceProvider.IV = buffer;

                    // Update the Key.
                    buffer = new byte[8];
                    input.Read(buffer, 0, 8);

                    // Check to see if this is a serialized zero key. 
                    bool isASerializedZeroKey = true;
                    for (int iteration = 0; iteration < buffer.Length; iteration++)
                    {
                        if (buffer[iteration] != 0)
                        {
                            isASerializedZeroKey = false;
                            break;
                        }
                    }

                    if (isASerializedZeroKey)
                    {
                        // This is a serialized zero key.  Get the default key from the assembly.
                        buffer = GetDefaultKeyFromAssembly(Assembly.GetExecutingAssembly());
                    }

                    // Update the cryptographicServiceProvider's Key.
                    cryptographicServiceProvider.Key = buffer;

                    // Check to make sure that the streams are valid.
                    if (m_scratchpadStream1 == null)
                    {
                        if (m_scratchpadStreamInitialCapacity == int.MaxValue)
                        {
                            // Initial capacity is not set by the user.  Set the stream capacity
                            // to the size of the incoming stream.
                            m_scratchpadStream1.Capacity = (int)input.Length;
                        }
                        else
                        {
                            // Initial capacity is set by the user.  Use the initial capacity.
                            m_scratchpadStream1.Capacity = m_scratchpadStreamInitialCapacity;
                        }
                    }

                    // Ensure the m_scratchpadStream1's position.
                    m_scratchpadStream1.Position = 0;
                    m_scratchpadStream1.SetLength(0);

                    // Get a decrypter for the transaction.
                    ICryptoTransform decryptor = cryptographicServiceProvider.CreateDecryptor();

                    // Get block sizes.  
                    int inputBlockSize = decryptor.InputBlockSize;
                    int outputBlockSize = decryptor.OutputBlockSize;

                    // Create the buffers for perfomance purposes
                    byte[] outputBuffer = new byte[decryptor.OutputBlockSize];
                    byte[] inputBuffer = new byte[decryptor.InputBlockSize];

                    // Decrypt the data.
                    int transactionCount = (int)input.Position;
                    while ((transactionCount + inputBlockSize) < input.Length)
                    {
                        // Update data to decrypt.
                        input.Read(inputBuffer, 0, inputBlockSize);

                        // Decrypt it.
                        int actualOutputBlockSize = decryptor.TransformBlock(inputBuffer, 0, inputBlockSize,
                            outputBuffer, 0);

                        // Write it out.
                        m_scratchpadStream1.Write(outputBuffer, 0, actualOutputBlockSize);

                        // update progress.
                        transactionCount += inputBlockSize;
                    }

                    // Decrypt the final block.
                    int countOfBytesToDecrypt = (int)input.Read(inputBuffer, 0, (int)(input.Length - transactionCount));

                    byte[] finalOutputBuffer = decryptor.TransformFinalBlock(inputBuffer, 0,
                                                    (int)(input.Length - transactionCount));

                    // Write it out.
                    m_scratchpadStream1.Write(finalOutputBuffer, 0, finalOutputBuffer.Length);

                    // Reset the input stream.
                    input = m_scratchpadStream1;

                    // Position it for output.
                    input.Position = 0;

                    // Unencrypted.
                    output = m_scratchpadStream1;
                }


                // Check to see if the stream is compressed
                if ((bitMask & (ushort)TypesOfDataOptions.Compress) != 0)
                {
                    // Protect against decompression errors!
                    try
                    {
                        // Ensure the stream is valid.
                        if (m_scratchpadStream2 == null)
                        {
                            if (m_scratchpadStreamInitialCapacity == int.MinValue)
                            {
                                // Initial capacity is not set by the user.  Set the stream capacity
                                // to the capacity of the uncompressed text ON AVERAGE the compressed text
                                // will be half the capacity of the uncompressed text.
                                m_scratchpadStream2.Capacity = (int)input.Length * 2;
                            }
                            else
                            {
                                // Initial capacity is set by the user.  Use the initial capacity.
                                m_scratchpadStream2.Capacity = m_scratchpadStreamInitialCapacity;
                            }
                        }

                        // Ensure the m_scratchpadStream2's position.
                        m_scratchpadStream2.Position = 0;
                        m_scratchpadStream2.SetLength(0);

                        // Wrap a DeflateStream around the data being sent in
                        DeflateStream dectompressor = new DeflateStream(input, CompressionMode.Decompress);

                        // Use a reasonably sized byte array to limit GC activity and
                        // make sure that we read all the data out, otherwise we won't be
                        // able to deserialize the data correctly. This is VERY IMPORTANT
                        // to getting around the shortcomings in DeflateStream.
                        int readLength = 1000;
                        byte[] readData = new byte[readLength];

                        // Get the first length, check to see if we are done
                        int length;
                        do
                        {
                            // Get the next group of byes
                            length = dectompressor.Read(readData, 0, readLength);

                            // If we are out of data, then we are done
                            if (length > 0)
                            {
                                // Write it out
                                m_scratchpadStream2.Write(readData, 0, length);
                            }

                            // Continue if we're not done, keep going until the last few bytes
                            // of the uncompressed data still matches the size of the compressed
                            // data
                        } while (length >= readLength);

                        // Uncompressed.
                        output = m_scratchpadStream2;
                    }

                        // Squelch errors.  Return uncompressed stream.
                    catch (Exception) { }
                }


                // Check to see if we have an output stream..
                if (output != null)
                {
                    // Return decoded data.
                    return output.ToArray();
                }
                else
                {
                    // buffer contents.
                    byte[] buffer = new byte[input.Length - input.Position];
                    input.Read(buffer, 0, buffer.Length);

                    // return unencrypted and uncompressed data.
                    return buffer;
                }
            }
        }

        // Get the assembly name.
        static string GetDefaultAssemblyName(Assembly assembly)
        {
            // Get the full name.

            string result = assembly.FullName;

            // Terminate the string at the comma.
            int indexOfComma = result.IndexOf(',');

            // Check for valid comma.
            if (indexOfComma >= 0)
            {
                // Terminate string at comma.
                result = result.Substring(0, indexOfComma);
            }

            // return the value.
            return (result);
        } // GetDefaultAssemblyName()

        // Get the default key.
        static byte[] GetDefaultKeyFromAssembly(Assembly assembly)
        {
            try
            {
                // Get the the public tokens.
                string fullName = assembly.FullName;
                int indexOfPublicKeyToken = fullName.IndexOf("PublicKeyToken=");
                if (indexOfPublicKeyToken < 0)
                {
                    indexOfPublicKeyToken = fullName.IndexOf("publickeytoken=");
                }

                if (indexOfPublicKeyToken < 0)
                {
                    return null;
                }

                // Advance to the string.
                indexOfPublicKeyToken += 15;

                // Get the starting letter.
                char publicKeyTokenStartingCharacter = fullName[indexOfPublicKeyToken];

                if (publicKeyTokenStartingCharacter == 'n' ||
                    publicKeyTokenStartingCharacter == 'N')
                {
                    // have to have some key. return null.
                    return null;
                }

                // Now get the next 8 bytes as hex characters.
                string publicKeyToken = fullName.Substring(indexOfPublicKeyToken, 8 * 2);

                // Convert to a number.
                long defaultKey = Int64.Parse(publicKeyToken, System.Globalization.NumberStyles.HexNumber);

                // Convert to Bytes.
                byte[] defaultKeyAsBytes = BitConverter.GetBytes(defaultKey);

                // Reverse.
                Array.Reverse(defaultKeyAsBytes);

                // return it.
                return defaultKeyAsBytes;
            }
            catch
            {
            }
            return null;
        } // GetDefaultKeyFromAssembly()
    }
}
