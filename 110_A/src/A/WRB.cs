/*
 * Turns an embedded data stream into plain bytes. H reads one flags byte: if bit 0x02 is set, an
 * 8-byte IV and an 8-byte key follow and the rest is DES-decrypted into a shared buffer; if bit
 * 0x08 is set, the decrypted data, or the input itself, is inflated into a second shared buffer.
 * The last buffer filled is returned as an array, and with neither flag the remaining input bytes
 * are returned unchanged. A static lock guards the shared buffers across threads.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Globalization;

namespace A
{
	internal class WRB
	{
		private static readonly Object SyncRoot;
		private static readonly int DecryptCapacity;
		private static readonly int InflateCapacity;
		private static readonly MemoryStream DecryptBuffer;
		private static readonly MemoryStream InflateBuffer;

		static WRB()
		{
			DecryptBuffer = null;
			InflateBuffer = null;

			DecryptCapacity = Int32.MaxValue;
			InflateCapacity = Int32.MinValue;
			DecryptBuffer = new MemoryStream();
			InflateBuffer = new MemoryStream();

			SyncRoot = new Object();
		}

		/// <exclude/>
		public WRB() { }

		private static String GetAssemblyShortName(Assembly assembly)
		{
			String name = assembly.FullName;
			int commaIndex = name.IndexOf(',');
			if (commaIndex >= 0)
				name = name.Substring(0, commaIndex);
			return name;
		}
		/// <summary>
		/// Finds the 16 hex digits after "PublicKeyToken=" in the assembly's full name, trying the
		/// lowercase spelling as well, and returns null when there is no token, when it reads
		/// "null", or when parsing throws.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				String fullName = assembly.FullName;
				int index = fullName.IndexOf("PublicKeyToken=");
				if (index < 0)
				{
					index = fullName.IndexOf("publickeytoken=");
				}

				if (index < 0)
				{
					return null;
				}
				else
				{
					// Skips the 15 characters of "PublicKeyToken=" so that index points at the
					// first hex digit.
					index += 15;
					if (fullName[index] == 'n' || fullName[index] == 'N')
						return null;
				}

				String tokenText = fullName.Substring(index, 16);
				long token = long.Parse(tokenText, NumberStyles.HexNumber);
				byte[] tokenBytes = BitConverter.GetBytes(token);
				// Reversing the bytes keeps the text's order on a little-endian platform: the text
				// "0123456789abcdef" parses to 0x0123456789ABCDEF, GetBytes yields EF CD ... 01,
				// and after reversal the array is 01 23 ... EF.
				System.Array.Reverse(tokenBytes);
				return tokenBytes;
			}
			catch { }

			return null;
		}


		internal static byte[] H(Stream input)
		{
			Stream source;
			MemoryStream result;
			ushort flags;
			// Both buffers are static and reused by every call, so concurrent calls must not
			// interleave their writes.
			lock (WRB.SyncRoot)
			{
				source = input;
				result = null;

				// Bit 0x02 marks encrypted data and bit 0x08 marks deflated data, and the two may
				// be combined.
				flags = (ushort)input.ReadByte();
				if ((flags & (ushort)0x0002) != 0)
				{
#pragma warning disable 618
#pragma warning disable 612
					DESCryptoServiceProvider des = new DESCryptoServiceProvider();
#pragma warning restore 612
#pragma warning restore 618

					int ivRead = 0;
					byte[] iv = new byte[8];
					ivRead = input.Read(iv, 0, 8);
					des.IV = iv;
					byte[] desKey;
					// get the key now...
					// Start with 8 byte space in the stream for just the key. 
					byte[] key = new byte[8];

					int keyRead = input.Read(key, 0, 8);

					bool emptyKey = true;
					foreach (byte keyByte in key)
					{
						if (keyByte != 0)
						{
							emptyKey = false;
							break;
						}
					}

					// An all-zero key is replaced by the executing assembly's public key token.
					if (emptyKey)
						key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
					desKey = key;
					des.Key = desKey;

					if (DecryptBuffer == null)
					{
						if (DecryptCapacity == Int32.MaxValue)
							DecryptBuffer.Capacity = (int)input.Length;
						else
							DecryptBuffer.Capacity = DecryptCapacity;
					}
					DecryptBuffer.Position = 0;

					ICryptoTransform decryptor = des.CreateDecryptor();
					int inputBlockSize = decryptor.InputBlockSize;
					int outputBlockSize = decryptor.OutputBlockSize;
					byte[] outputBlock = new byte[decryptor.OutputBlockSize];
					byte[] inputBlock = new byte[decryptor.InputBlockSize];
					int i, j;
					// The loop stops while a full block and at least one more byte remain, so the
					// tail always goes to TransformFinalBlock, which strips the padding. Example:
					// after the 17 header bytes, a 41-byte input decrypts blocks at 17 and 25,
					// then passes the 8 bytes at 33 as the final block.
					for (i = (int)input.Position; i + inputBlockSize < input.Length; i += inputBlockSize)
					{
						input.Read(inputBlock, 0, inputBlockSize);
						j = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
						DecryptBuffer.Write(outputBlock, 0, j);
					}

					input.Read(inputBlock, 0, (int)(input.Length - i));
					byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock
						, 0, (int)(input.Length - i));
					DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);

					source = DecryptBuffer;

					// Reset the position to start reading.
					source.Position = 0;

					result = DecryptBuffer;
				}
				// Get Compression.
				if ((flags & (ushort)0x0008) != 0)
				{
					try
					{
						if (InflateBuffer == null)
						{
							if (InflateCapacity == Int32.MinValue)
								InflateBuffer.Capacity = (int)source.Length * 2;
							else
								InflateBuffer.Capacity = InflateCapacity;
						}
						InflateBuffer.Position = 0;

						// source is the decrypted buffer, rewound to 0, when bit 0x02 was set;
						// otherwise it is the input at the byte after the flags.
						DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress);

						int bytesRead;
						int bufferSize = 1000;
						byte[] buffer = new byte[bufferSize];

						do
						{
							bytesRead = inflater.Read(buffer, 0, bufferSize);
							if (bytesRead > 0)
								InflateBuffer.Write(buffer, 0, bytesRead);
						} while (bytesRead >= bufferSize);

						result = InflateBuffer;
					}
					catch (Exception)
					{
						// throw the error away - the stream is not compressed
					}
				}


				// An inflated result takes precedence over the decrypted one because result is
				// overwritten in that order.
				if (result != null)
					return result.ToArray(); // converts the stream to an array
				byte[] remaining = new byte[input.Length - input.Position];
				int remainingRead = input.Read(remaining, 0, remaining.Length);
				return remaining;
			}
		}
	}
}
