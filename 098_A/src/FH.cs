using System;
using System.IO;

namespace A
{
    /// <summary>Where a seek is measured from: the start, the current position or the end.</summary>
    public enum EZ
    {
        A = 0,
        B = 1,
        C = 2,
        // The names the metafile reader (103) seeks by, from another version.
        IB = A,
        PB = B,
        Begin = A,
    }

    /// <summary>The byte order numbers are read and written in: A little-endian, B big-endian.</summary>
    public enum XY
    {
        A = 0,
        B = 1,
    }

    /// <summary>
    /// The stream the format filters read and write: positioned byte access over a source
    /// (OB), with numbers read and written in the byte order FC.
    /// </summary>
    public abstract class FH : IDisposable
    {
        /// <summary>Byte order of the numbers read and written.</summary>
        public XY FC;

        private readonly byte[] number = new byte[8];

        protected FH(XY byteOrder)
        {
            FC = byteOrder;
        }

        /// <summary>The underlying stream.</summary>
        public abstract Stream OB { get; }

        /// <summary>The position.</summary>
        public abstract long PB { get; set; }

        /// <summary>The length.</summary>
        public abstract long QB { get; set; }

        /// <summary>True when the stream holds at least length bytes.</summary>
        public abstract bool RB(long length);

        /// <summary>Flushes what was written.</summary>
        public abstract void TB();

        /// <summary>Reads one byte.</summary>
        public abstract byte UB();

        /// <summary>Reads exactly count bytes, or throws at the end of the stream.</summary>
        public abstract void VB(byte[] buffer, int offset, int count);

        /// <summary>Reads up to count bytes and returns how many were read.</summary>
        public abstract int WB(byte[] buffer, int offset, int count);

        public abstract void XB(byte[] buffer, int offset, int count);

        /// <summary>Moves the position and returns it.</summary>
        public abstract long SB(long offset, EZ origin);

        /// <summary>Empties the stream.</summary>
        internal abstract void NB();

        /// <summary>Releases what the stream holds.</summary>
        protected virtual void YB(bool disposing)
        {
        }

        public void Dispose()
        {
            YB(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>A stream over a stream that can seek.</summary>
        public static FH ZB(Stream stream)
        {
            return new StreamAdapter(stream, XY.A, false);
        }

        /// <summary>Writes everything this stream holds, from its start, to target at target's position.</summary>
        public void EC(FH target)
        {
            long position = PB;
            byte[] data = new byte[QB];
            SB(0, EZ.A);
            VB(data, 0, data.Length);
            target.XB(data, 0, data.Length);
            PB = position;
        }

        /// <summary>A new stream in memory, to write and read back.</summary>
        public static FH DC()
        {
            return new StreamAdapter(new MemoryStream(), XY.A, true);
        }

        /// <summary>A stream over count bytes of data from offset, read in the given byte order.</summary>
        public static FH CC(byte[] data, int offset, int count, XY byteOrder)
        {
            return new StreamAdapter(new MemoryStream(data, offset, count, false), byteOrder, true);
        }

        /// <summary>Reads a 16-bit number.</summary>
        public short HC()
        {
            return (short)ReadNumber(2);
        }

        /// <summary>Reads a 32-bit number.</summary>
        public int JC()
        {
            return (int)ReadNumber(4);
        }

        /// <summary>Reads a 32-bit floating point number.</summary>
        public float NC()
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(JC()), 0);
        }

        /// <summary>Reads a 64-bit floating point number.</summary>
        public double OC()
        {
            return BitConverter.Int64BitsToDouble(ReadNumber(8));
        }

        /// <summary>Reads count bytes.</summary>
        public byte[] PC(int count)
        {
            byte[] result = new byte[count];
            VB(result, 0, count);
            return result;
        }

        public void XB(byte[] buffer)
        {
            XB(buffer, 0, buffer.Length);
        }

        public void XB(byte value)
        {
            number[0] = value;
            XB(number, 0, 1);
        }

        public void XB(short value)
        {
            WriteNumber(value, 2);
        }

        public void XB(ushort value)
        {
            WriteNumber(value, 2);
        }

        public void XB(int value)
        {
            WriteNumber(value, 4);
        }

        public void XB(uint value)
        {
            WriteNumber(value, 4);
        }

        public void XB(float value)
        {
            WriteNumber(BitConverter.ToInt32(BitConverter.GetBytes(value), 0), 4);
        }

        public void XB(double value)
        {
            WriteNumber(BitConverter.DoubleToInt64Bits(value), 8);
        }

        /// <summary>Writes count ints of data from offset, each in the byte order FC.</summary>
        public void XB(int[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                WriteNumber(data[i], 4);
            }
        }

        /// <summary>Reads count shorts into data from offset, each in the byte order FC.</summary>
        public void VB(short[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                data[i] = HC();
            }
        }

        /// <summary>Writes count shorts of data from offset, each in the byte order FC.</summary>
        public void XB(short[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                WriteNumber(data[i], 2);
            }
        }

        private long ReadNumber(int size)
        {
            VB(number, 0, size);
            long value = 0;
            for (int i = 0; i < size; i++)
            {
                int index = FC == XY.A ? size - 1 - i : i;
                value = (value << 8) | number[index];
            }
            return value;
        }

        private void WriteNumber(long value, int size)
        {
            for (int i = 0; i < size; i++)
            {
                int index = FC == XY.A ? i : size - 1 - i;
                number[index] = (byte)(value >> (8 * i));
            }
            XB(number, 0, size);
        }
    }

    /// <summary>Stream adapter over a stream that can seek, for reading and writing.</summary>
    internal class StreamAdapter : FH
    {
        private readonly Stream stream;
        private readonly bool closeStream;

        public StreamAdapter(Stream stream, XY byteOrder, bool closeStream)
            : base(byteOrder)
        {
            this.stream = stream;
            this.closeStream = closeStream;
        }

        public override Stream OB
        {
            get { return stream; }
        }

        public override long PB
        {
            get { return stream.Position; }
            set { stream.Position = value; }
        }

        public override long QB
        {
            get { return stream.Length; }
            set { stream.SetLength(value); }
        }

        public override bool RB(long length)
        {
            return stream.Length >= length;
        }

        public override void TB()
        {
            stream.Flush();
        }

        public override byte UB()
        {
            int value = stream.ReadByte();
            if (value < 0)
            {
                throw new EndOfStreamException();
            }
            return (byte)value;
        }

        public override void VB(byte[] buffer, int offset, int count)
        {
            if (WB(buffer, offset, count) < count)
            {
                throw new EndOfStreamException();
            }
        }

        public override int WB(byte[] buffer, int offset, int count)
        {
            int total = 0;
            int read;
            while (total < count && (read = stream.Read(buffer, offset + total, count - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        public override void XB(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        public override long SB(long offset, EZ origin)
        {
            return stream.Seek(offset, origin == EZ.C ? SeekOrigin.End : origin == EZ.B ? SeekOrigin.Current : SeekOrigin.Begin);
        }

        internal override void NB()
        {
            stream.SetLength(0);
        }

        protected override void YB(bool disposing)
        {
            if (disposing && closeStream)
            {
                stream.Dispose();
            }
        }
    }
}
