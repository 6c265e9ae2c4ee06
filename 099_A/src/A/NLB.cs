namespace A
{
    using System;
    using System.IO;

    using ImageGear.Core;
    using ImageGear.Formats;

    /// <summary>
    /// The image data of an MO:DCA page (XLB) as one stream of bytes. Read, it starts at the
    /// header of an image data field (X'FE92') with budget bytes of its structured field left, and
    /// gives the data of the image data fields one after the other, going on into the next image
    /// picture data structured fields, up to the end of the image content. Written, it opens the
    /// IOCA image segment (size, compression and data element size of the page) and packs what
    /// the encoder writes into image data fields, one to a structured field of at most limit
    /// payload bytes; WC writes what is left and closes the segment.
    /// </summary>
    internal class NLB : FH
    {
        /// <summary>The id of an image picture data structured field, read as in XLB.</summary>
        private const uint PictureDataId = 3555654400u;

        private readonly Stream stream;
        private readonly bool closeStream;
        private readonly int limit;
        private readonly FH records;
        private int recordLeft;
        private int fieldLeft;
        private bool ended;
        private byte[] segmentHeader;
        private byte[] pending;
        private int pendingCount;

        public NLB(Stream stream, XY byteOrder, bool closeStream, int limit, ushort budget)
            : base(byteOrder)
        {
            this.stream = stream;
            this.closeStream = closeStream;
            this.limit = limit;
            // The reader starts at the 4-byte header of the data field that the budget follows.
            this.recordLeft = budget + 4;
        }

        public NLB(Stream stream, XY byteOrder, bool closeStream, int limit, ImGearRasterPage page, FH records, ImGearCompressions compression)
            : base(byteOrder)
        {
            this.stream = stream;
            this.closeStream = closeStream;
            this.limit = limit;
            this.records = records;
            // The compression id of the encoder XLB.BP picks for the compression.
            byte compressionId;
            switch (compression)
            {
                case (ImGearCompressions)4:
                    compressionId = 130;
                    break;
                case (ImGearCompressions)14:
                    compressionId = 1;
                    break;
                default:
                    compressionId = 128;
                    break;
            }
            ImGearResolution resolution = (ImGearResolution)page.DIB.ImageResolution;
            int xResolution = resolution.Units == ImGearResolutionUnits.INCHES ? 10 * resolution.XNumerator / Math.Max(1, resolution.XDenominator) : 0;
            int yResolution = resolution.Units == ImGearResolutionUnits.INCHES ? 10 * resolution.YNumerator / Math.Max(1, resolution.YDenominator) : 0;
            this.segmentHeader = new byte[]
            {
                0x70, 0,
                0x91, 1, 0xFF,
                0x94, 9, 0, (byte)(xResolution >> 8), (byte)xResolution, (byte)(yResolution >> 8), (byte)yResolution,
                (byte)(page.DIB.Width >> 8), (byte)page.DIB.Width, (byte)(page.DIB.Height >> 8), (byte)page.DIB.Height,
                0x95, 2, compressionId, 1,
                0x96, 1, 1,
            };
            this.pending = new byte[limit - 4 - this.segmentHeader.Length];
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
            while (fieldLeft == 0)
            {
                NextField();
            }
            fieldLeft--;
            return ReadPictureData();
        }

        public override void VB(byte[] buffer, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[offset + i] = UB();
            }
        }

        public override int WB(byte[] buffer, int offset, int count)
        {
            int read = 0;
            try
            {
                while (read < count)
                {
                    buffer[offset + read] = UB();
                    read++;
                }
            }
            catch (EndOfStreamException)
            {
            }
            return read;
        }

        public override void XB(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                if (pendingCount == pending.Length)
                {
                    WriteRecord();
                }
                int length = Math.Min(count, pending.Length - pendingCount);
                Array.Copy(buffer, offset, pending, pendingCount, length);
                pendingCount += length;
                offset += length;
                count -= length;
            }
        }

        /// <summary>Skips forward over image data; any other move is made on the file.</summary>
        public override long SB(long offset, EZ origin)
        {
            if (records == null && origin == EZ.B && offset >= 0)
            {
                for (long i = 0; i < offset; i++)
                {
                    UB();
                }
                return stream.Position;
            }
            return stream.Seek(offset, origin == EZ.C ? SeekOrigin.End : origin == EZ.B ? SeekOrigin.Current : SeekOrigin.Begin);
        }

        internal override void NB()
        {
        }

        protected override void YB(bool disposing)
        {
            if (disposing && closeStream)
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// Writes the data not written yet and, at the end of the image, a structured field that
        /// ends the image content and the segment.
        /// </summary>
        public void WC(bool endImage)
        {
            if (pendingCount > 0 || segmentHeader != null)
            {
                WriteRecord();
            }
            if (endImage)
            {
                WriteRecordHeader(4);
                records.XB(new byte[] { 0x93, 0, 0x71, 0 });
            }
        }

        private void WriteRecord()
        {
            int headerLength = segmentHeader == null ? 0 : segmentHeader.Length;
            WriteRecordHeader(headerLength + 4 + pendingCount);
            if (segmentHeader != null)
            {
                records.XB(segmentHeader);
            }
            records.XB((byte)0xFE);
            records.XB((byte)0x92);
            records.XB((ushort)pendingCount);
            records.XB(pending, 0, pendingCount);
            pendingCount = 0;
            if (segmentHeader != null)
            {
                // Later structured fields hold data alone.
                segmentHeader = null;
                pending = new byte[limit - 4];
            }
        }

        private void WriteRecordHeader(int payloadLength)
        {
            records.XB((ushort)(payloadLength + 8));
            records.XB(PictureDataId);
            records.XB((ushort)0);
        }

        /// <summary>One byte of the picture data, going on into the next image picture data structured field.</summary>
        private byte ReadPictureData()
        {
            while (recordLeft == 0)
            {
                if (ended)
                {
                    throw new EndOfStreamException();
                }
                byte[] header = new byte[8];
                if (stream.Read(header, 0, 8) < 8)
                {
                    ended = true;
                    throw new EndOfStreamException();
                }
                uint id = (uint)(header[2] << 24 | header[3] << 16 | header[4] << 8 | header[5]);
                if (id != PictureDataId)
                {
                    ended = true;
                    throw new EndOfStreamException();
                }
                recordLeft = (header[0] << 8 | header[1]) - 8;
            }
            int value = stream.ReadByte();
            if (value < 0)
            {
                ended = true;
                throw new EndOfStreamException();
            }
            recordLeft--;
            return (byte)value;
        }

        /// <summary>Reads field headers up to the next image data field; the end of the image content ends the data.</summary>
        private void NextField()
        {
            if (ended)
            {
                throw new EndOfStreamException();
            }
            int id = ReadPictureData();
            int length;
            if (id == 0xFE)
            {
                id = ReadPictureData();
                length = ReadPictureData() << 8 | ReadPictureData();
                if (id == RLB.ImageDataId)
                {
                    fieldLeft = length;
                    return;
                }
            }
            else
            {
                length = ReadPictureData();
                if (id == RLB.EndImageContentId)
                {
                    ended = true;
                    throw new EndOfStreamException();
                }
            }
            for (int i = 0; i < length; i++)
            {
                ReadPictureData();
            }
        }
    }
}
