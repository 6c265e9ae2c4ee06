using System;
using System.IO;

namespace AnnotationConversion
{
	/// <summary>
	/// A memory stream over the bytes of an annotation page, with the little-endian reads and
	/// writes of its binary formats.
	/// </summary>
	internal class BinaryPageStream : MemoryStream
	{
		private BinaryPageStream()
		{
		}

		private BinaryPageStream(byte[] buffer, int index, int count, bool writable)
			: base(buffer, index, count, writable)
		{
		}

		/// <summary>
		/// An empty stream to write into.
		/// </summary>
		public static BinaryPageStream Create()
		{
			return new BinaryPageStream();
		}

		/// <summary>
		/// A stream over the given bytes, for reading and writing in place.
		/// </summary>
		public static BinaryPageStream FromBytes(byte[] buffer)
		{
			return FromBytes(buffer, 0, buffer.Length, PCB.ReadWrite);
		}

		public static BinaryPageStream FromBytes(byte[] buffer, int index, int count, PCB access)
		{
			return new BinaryPageStream(buffer, index, count, access != PCB.Read);
		}

		/// <summary>
		/// A stream holding a copy of the rest of the given stream, from its position on.
		/// </summary>
		public static BinaryPageStream FromStream(Stream source)
		{
			BinaryPageStream result = new BinaryPageStream();
			source.CopyTo(result);
			result.Position = 0L;
			return result;
		}

		public long Seek(long offset, StreamSeekOrigin origin)
		{
			return Seek(offset, origin == StreamSeekOrigin.Begin ? SeekOrigin.Begin : origin == StreamSeekOrigin.End ? SeekOrigin.End : SeekOrigin.Current);
		}

		/// <summary>
		/// Reads count bytes; fewer at the end of the stream.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			byte[] buffer = new byte[Math.Max(0, Math.Min((long)count, Length - Position))];
			Read(buffer, 0, buffer.Length);
			return buffer;
		}

		public int ReadInt32()
		{
			byte[] buffer = ReadBytes(4);
			if (buffer.Length < 4)
			{
				throw new EndOfStreamException();
			}
			return BitConverter.ToInt32(buffer, 0);
		}

		public void Write(byte[] buffer)
		{
			Write(buffer, 0, buffer.Length);
		}

		public void Write(byte value)
		{
			WriteByte(value);
		}

		public void Write(int value)
		{
			Write(BitConverter.GetBytes(value));
		}

		public void Write(short value)
		{
			Write(BitConverter.GetBytes(value));
		}

		public void Write(float value)
		{
			Write(BitConverter.GetBytes(value));
		}

		public void Write(double value)
		{
			Write(BitConverter.GetBytes(value));
		}
	}
}
