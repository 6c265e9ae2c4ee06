using System;
using System.IO;
using System.IO.Compression;

namespace A
{
    /// <summary>
    /// The zlib codec of the PNG filter (MWB). The deflate data itself is handed on to
    /// System.IO.Compression's DeflateStream; this class keeps the codec state (HVB), the row
    /// source (FVB) and output (GVB) callbacks, the CRC-32 (UB) and the Adler-32 (TB).
    /// </summary>
    internal class IVB
    {
        /// <summary>A reader of compressed bytes, such as the PNG filter's IDAT chunk reader.</summary>
        public interface EVB
        {
            long N(byte[] buffer, int offset, long count);
        }

        /// <summary>The codec's mode: A compresses, B decompresses, C waits for a zlib header.</summary>
        public enum UUB
        {
            A,
            B,
            C
        }

        /// <summary>The zlib window size in bits (8 to 15).</summary>
        public enum VUB
        {
            A = 15,
            I = 15
        }

        /// <summary>Fills count bytes of buffer from offset with row row of the source.</summary>
        public delegate int WUB(ref FVB source, int row, byte[] buffer, int offset, int count);

        /// <summary>Takes the compressed bytes waiting in the output.</summary>
        public delegate int XUB(ref GVB output);

        /// <summary>Reads at most count compressed bytes into buffer from offset; returns the count read.</summary>
        public delegate int YUB(ref HVB state, byte[] buffer, int offset, long count);

        /// <summary>The row source: N the caller's object, I the row width, O the Adler-32 of the rows read.</summary>
        public class FVB
        {
            public object N;
            public int I;
            public int O = 1;
        }

        /// <summary>
        /// The output handed to the output callback: A the stream, H the bytes, D their count, G the
        /// count already taken, F the free count, J the caller's object.
        /// </summary>
        public class GVB
        {
            public FH A;
            public int D;
            public int G;
            public byte[] H;
            public int F;
            public object J;
        }

        /// <summary>
        /// The codec state: A the mode, V the row source, OB the compressed bytes left in the stream
        /// when no reader RB is set, QB the reader's object, TB set once the compressed data ended.
        /// </summary>
        public class HVB
        {
            public UUB A;
            public FVB V;
            public long OB;
            public object QB;
            public YUB RB;
            public bool TB;

            internal FH Stream;
            /// <summary>The stream the codec reads or writes; the strip writers take positions from it.</summary>
            public FH C { get { return Stream; } }
            internal int Level;
            internal int BufferSize = 16384;
            internal int RowSize;
            internal object RowSource;
            internal WUB RowReader;
            internal byte[] Data;
            internal int DataLength;
            internal XUB Writer;
            internal object WriterState;
            internal MemoryStream Pending = new MemoryStream();
            internal DeflateStream Inflater;
            internal byte[] Inflated = new byte[0];
            internal int InflatedCount;

            /// <summary>Clears the state.</summary>
            public void EC()
            {
                A = UUB.C;
                OB = 0L;
                QB = null;
                RB = null;
                TB = false;
                Stream = null;
                RowReader = null;
                RowSource = null;
                Data = null;
                DataLength = 0;
                Writer = null;
                WriterState = null;
                Pending = new MemoryStream();
                Inflater = null;
                InflatedCount = 0;
            }

            /// <summary>Sets what is compressed: rows of rowSize bytes read by reader, or length bytes of data.</summary>
            public void UC(int rowSize, int rowsPerCall, int height, int width, object source, WUB reader, byte[] data, int length)
            {
                RowSize = rowSize;
                RowSource = source;
                RowReader = reader;
                Data = data;
                DataLength = length;
                if (V != null)
                {
                    V.N = source;
                    V.I = width;
                }
            }

            /// <summary>Sets the callback that takes the compressed output; without one it goes to the stream.</summary>
            public void IC(XUB writer, object state)
            {
                Writer = writer;
                WriterState = state;
            }

            /// <summary>Writes one byte as it is, such as a zlib header byte.</summary>
            public bool NC(byte value)
            {
                Pending.WriteByte(value);
                return true;
            }

            /// <summary>Writes the Adler-32 trailer, high byte first.</summary>
            public bool OC(int adler)
            {
                Pending.WriteByte((byte)(adler >> 24));
                Pending.WriteByte((byte)(adler >> 16));
                Pending.WriteByte((byte)(adler >> 8));
                Pending.WriteByte((byte)adler);
                return true;
            }

            internal void Flush()
            {
                byte[] bytes = Pending.ToArray();
                Pending.SetLength(0L);
                if (bytes.Length == 0)
                {
                    return;
                }
                if (Writer == null)
                {
                    Stream.XB(bytes);
                    return;
                }
                for (int position = 0; position < bytes.Length; position += BufferSize)
                {
                    GVB output = new GVB();
                    output.A = Stream;
                    output.D = Math.Min(BufferSize, bytes.Length - position);
                    output.H = new byte[output.D];
                    Array.Copy(bytes, position, output.H, 0, output.D);
                    output.J = WriterState;
                    Writer(ref output);
                }
            }
        }

        /// <summary>The compressed bytes of a decompressing state, read through RB or from the stream.</summary>
        private sealed class SourceStream : Stream
        {
            private readonly HVB state;

            public SourceStream(HVB state)
            {
                this.state = state;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                HVB current = state;
                if (current.RB != null)
                {
                    return current.RB(ref current, buffer, offset, count);
                }
                int wanted = (int)Math.Min(count, current.OB);
                if (wanted <= 0)
                {
                    return 0;
                }
                int read = current.Stream.WB(buffer, offset, wanted);
                current.OB -= read;
                return read;
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }

        /// <summary>Starts compressing (UUB.A) into stream, or decompressing (UUB.B) from it, after the zlib header.</summary>
        public static int Z(ref HVB state, FH stream, UUB mode, int level, VUB windowBits, int bufferSize, int memoryLevel)
        {
            state.A = mode;
            state.Stream = stream;
            state.Level = level;
            state.BufferSize = bufferSize;
            state.TB = false;
            if (mode == UUB.B)
            {
                state.Inflater = new DeflateStream(new SourceStream(state), CompressionMode.Decompress);
                state.InflatedCount = 0;
            }
            return 0;
        }

        /// <summary>Compresses total bytes of the source; processed gets the count taken.</summary>
        public static int MB(ref HVB state, int total, ref int processed)
        {
            CompressionLevel level = state.Level == 0 ? CompressionLevel.NoCompression : (state.Level < 6 ? CompressionLevel.Fastest : CompressionLevel.Optimal);
            using (DeflateStream deflater = new DeflateStream(state.Pending, level, true))
            {
                if (state.RowReader != null)
                {
                    byte[] row = new byte[state.RowSize];
                    FVB source = state.V;
                    for (int index = 0; processed < total && state.RowSize > 0; index++)
                    {
                        if (state.RowReader(ref source, index, row, 0, state.RowSize) != 0)
                        {
                            return 1;
                        }
                        if (source != null)
                        {
                            source.O = TB(source.O, row, 0, row.Length);
                        }
                        deflater.Write(row, 0, row.Length);
                        processed += row.Length;
                    }
                }
                else if (state.Data != null)
                {
                    deflater.Write(state.Data, 0, state.DataLength);
                    processed += state.DataLength;
                }
            }
            return 0;
        }

        /// <summary>Ends the state: compressed output still waiting is written out.</summary>
        public static int AB(ref HVB state)
        {
            if (state.A == UUB.A)
            {
                state.Flush();
            }
            else if (state.Inflater != null)
            {
                state.Inflater.Dispose();
                state.Inflater = null;
            }
            return 0;
        }

        /// <summary>
        /// Decompresses until count bytes wait or the data ends; available gets the count waiting, at
        /// most count (0 once all is taken). At the end of the data the mode goes back to UUB.C.
        /// </summary>
        public static int KB(ref HVB state, long count, ref long available)
        {
            available = 0L;
            if (state.Inflater == null)
            {
                return 1;
            }
            if (state.Inflated.Length < count)
            {
                Array.Resize(ref state.Inflated, (int)count);
            }
            try
            {
                while (state.InflatedCount < count && !state.TB)
                {
                    int read = state.Inflater.Read(state.Inflated, state.InflatedCount, (int)count - state.InflatedCount);
                    if (read == 0)
                    {
                        state.TB = true;
                        state.A = UUB.C;
                    }
                    state.InflatedCount += read;
                }
            }
            catch (InvalidDataException)
            {
                return 1;
            }
            available = Math.Min(count, state.InflatedCount);
            return 0;
        }

        /// <summary>Takes count decompressed bytes into buffer from offset.</summary>
        public static int LB(ref HVB state, byte[] buffer, long offset, long count)
        {
            if (count > state.InflatedCount)
            {
                return 1;
            }
            Array.Copy(state.Inflated, 0, buffer, (int)offset, (int)count);
            state.InflatedCount -= (int)count;
            Array.Copy(state.Inflated, (int)count, state.Inflated, 0, state.InflatedCount);
            return 0;
        }

        private static uint[] crcTable;

        /// <summary>Runs the CRC-32 crc over length bytes of data from offset, without the final inversion.</summary>
        public static int UB(int crc, byte[] data, int offset, int length)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint value = (uint)crc;
            for (int i = offset; i < offset + length; i++)
            {
                value = crcTable[(value ^ data[i]) & 0xFF] ^ (value >> 8);
            }
            return (int)value;
        }

        /// <summary>Runs the Adler-32 adler over length bytes of data from offset.</summary>
        public static int TB(int adler, byte[] data, int offset, int length)
        {
            uint low = (uint)adler & 0xFFFF;
            uint high = (uint)adler >> 16;
            for (int i = offset; i < offset + length; i++)
            {
                low = (low + data[i]) % 65521;
                high = (high + low) % 65521;
            }
            return (int)(high << 16 | low);
        }
    }
}
