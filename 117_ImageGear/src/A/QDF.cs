using System;

using System.Reflection;
using System.IO;
using System.IO.Compression;

using System.Security.Cryptography;

namespace A {
		/// <summary>
		/// Decrypts and inflates an embedded resource. A single lock and shared buffers make calls
		/// run one at a time.
		/// </summary>
		internal class QDF {
		private static readonly object syncRoot;
		private static readonly MemoryStream decryptBuffer;
		private static readonly MemoryStream inflateBuffer;

		static QDF() {
			decryptBuffer=new MemoryStream(0);
			inflateBuffer=new MemoryStream(0);
			syncRoot=new object();
		}

		/// <summary>
		/// Returns the eight-byte public key token taken from the assembly name, or null when the
		/// assembly is unsigned or the name cannot be parsed.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly) {
			try {
				string fullName=assembly.FullName;
				int nPos=fullName.IndexOf("PublicKeyToken=");
				if (nPos<0) {
					// Could be lower cased depending upon .NET version in use
					nPos=fullName.IndexOf("publickeytoken=");
				}
				if (nPos<0) return null;
				// 15 characters PublicKeyToken + '='
				nPos+=15;
				// See if we are signed at all
				if (fullName[nPos]=='n'||fullName[nPos]=='N') return null;
				// 16 character public key
				string strKey=fullName.Substring(nPos,16);
				// 8 bytes - 16 hex chars
				long key=long.Parse(strKey,System.Globalization.NumberStyles.HexNumber);
				// Create a byte array of 8 bytes
				byte[] bKey=BitConverter.GetBytes(key);
				// Reverse the array
				Array.Reverse(bKey); return bKey;
			} catch {} return null;
		}

		/// <summary>
		/// Control byte bit 2 means DES encrypted, with an 8-byte IV and then an 8-byte key after
		/// it; bit 8 means deflated.
		/// </summary>
		internal static byte[] H(Stream stream) { // decrypt and inflate the stream into a memory buffer
			Stream lastStream=null; lock(syncRoot) {
				lastStream=stream; MemoryStream tempMS=null; // Read the control byte from header
				ushort controlByte=(ushort)stream.ReadByte();
				if ((controlByte&2)!=0) {
					DESCryptoServiceProvider rmCrypto=new DESCryptoServiceProvider();
					byte[] rgbIV=new byte[8]; stream.Read(rgbIV,0,8); rmCrypto.IV=rgbIV;
					byte[] rgbKey=new byte[8]; stream.Read(rgbKey,0,8); bool zeroesKey=true;
					foreach (byte element in rgbKey) if (element!=0) {
							zeroesKey=false; break;
						} if (zeroesKey) {
							// An all-zero stored key means the assembly's public key token is used
							// as the key instead.
							rgbKey=GetPublicKeyToken(Assembly.GetExecutingAssembly());
						} rmCrypto.Key=rgbKey;
					// Prepare memory stream for decrypted bytes
					decryptBuffer.Position=0;
					ICryptoTransform decryptor=rmCrypto.CreateDecryptor();
					int BlockSize=decryptor.InputBlockSize;
					int BufferSize=decryptor.OutputBlockSize;
					byte[] decrypted=new byte[decryptor.OutputBlockSize];
					byte[] encrypted=new byte[decryptor.InputBlockSize];
					// Whole blocks are decrypted while more than one block remains; the final,
					// padded block goes through TransformFinalBlock.
					int total=(int)stream.Position; while ((total+BlockSize)<stream.Length) {
						// read the next encrypted block
						stream.Read(encrypted,0,BlockSize); // decrypt it
						int count=decryptor.TransformBlock(encrypted,0,BlockSize,decrypted,0); // write that number of bytes
						decryptBuffer.Write(decrypted,0,count); // increment position in file
						total+=BlockSize;
					} int read=stream.Read(encrypted,0,(int)(stream.Length-total));
					// calling the read function updates the position of the inStream variable
					byte[] encryptedbuffer=decryptor.TransformFinalBlock(encrypted,0,(int)(stream.Length-total)); decryptBuffer.Write(
						encryptedbuffer,0,encryptedbuffer.Length); lastStream=decryptBuffer; lastStream.Position=0;
					tempMS=decryptBuffer; // get reference to buffer to reuse
				} if ((controlByte&8)!=0) {
					// Skip decompression if an exception occurs
					try {
						// The buffers are reused by resetting Position without truncating them, so
						// a shorter result would keep old trailing bytes in ToArray.
						inflateBuffer.Position=0; DeflateStream zip=new DeflateStream(lastStream,CompressionMode.Decompress);
						int BufferSize=1000; // one kilo
						byte[] buffer=new byte[BufferSize]; int readSize;
						do {
							readSize=zip.Read(buffer,0,BufferSize);
							if (readSize>0) inflateBuffer.Write(buffer,0,readSize);
						} while (readSize>=BufferSize); tempMS=inflateBuffer;
					} catch (Exception) {}
				} if (tempMS!=null) {
					return tempMS.ToArray();
				} // otherwise return the remaining bytes as they are
				// With neither flag set, the rest of the stream is returned unchanged.
				byte[] returnBytes=new byte[stream.Length-stream.Position];
				stream.Read(returnBytes,0,returnBytes.Length); return returnBytes;
			}
		}
	}
}
