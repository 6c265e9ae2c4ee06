using System;
using A;

namespace ImageGear.Core
{
    /// <summary>
    /// A file read by position, for code that probes a file's header: it reads over the stream
    /// the format filters use (FH), in the byte order EndianType.
    /// </summary>
    public class ImGearReadFile
    {
        /// <summary>Where seek measures from.</summary>
        public enum SeekPositions
        {
            Begin = 0,
            Current = 1,
            End = 2,
        }

        private readonly FH file;

        public ImGearReadFile(FH file)
        {
            this.file = file;
        }

        /// <summary>The stream read.</summary>
        public FH File
        {
            get { return file; }
        }

        public long Position
        {
            get { return file.PB; }
            set { file.PB = value; }
        }

        public long Length
        {
            get { return file.QB; }
        }

        public ImGearByteOrder EndianType
        {
            get { return file.FC == XY.B ? ImGearByteOrder.BigEndian : ImGearByteOrder.LittleEndian; }
            set { file.FC = value == ImGearByteOrder.BigEndian ? XY.B : XY.A; }
        }

        /// <summary>True when count bytes are left from the position.</summary>
        public bool CanRead(long count)
        {
            return file.QB - file.PB >= count;
        }

        public int readInt32()
        {
            return file.JC();
        }

        public byte[] readBytes(int count)
        {
            return file.PC(count);
        }

        public int read(byte[] buffer, int offset, int count)
        {
            return file.WB(buffer, offset, count);
        }

        public long seek(long offset, SeekPositions origin)
        {
            return file.SB(offset, (EZ)origin);
        }
    }
}
