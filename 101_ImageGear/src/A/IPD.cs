/*
 * Converts a font held as a byte array in sfnt layout into a WOFF byte array, or returns null when
 * the type strings given to the constructor do not select conversion. ReadTableDirectory walks the
 * sfnt table records and compresses each table's bytes into a TableRecord. WriteWoff then sizes
 * one output array, writes the 44-byte header and the 20-byte directory entries, and copies each
 * table's stored bytes at four-byte-aligned offsets. The cursor p is shared: reading moves it
 * through data, and WriteWoff resets it to 0 before writing buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    class IPD
    {
        byte[] data;
        /// <summary>
        /// Created in WriteWoff at exactly the size ComputeWoffSize returns; a new array is
        /// zero-filled, so alignment padding stays zero.
        /// </summary>
        byte[] buffer;
        int p;
        /// <summary>
        /// Position just past the 12-byte sfnt header, where the 16-byte table records begin.
        /// </summary>
        int objectsStart;
        string sfntsType;
        /// <summary>
        /// First four bytes of the sfnt, written unchanged into the WOFF header right after the
        /// signature.
        /// </summary>
        uint version;
        string os2version;
        List<TableRecord> tables;

        public IPD(byte[] data, string sfntsType, string os2version)
        {
            this.data = data;
            this.sfntsType = sfntsType;
            p = 0;
            objectsStart = 0;
            this.tables = new List<TableRecord>();
            this.os2version = os2version;
        }

        /// <summary>
        /// Only two sfntsType values, or a third value paired with one specific os2version, lead to
        /// conversion; every other combination returns null.
        /// </summary>
        public byte[] I()
        {
            byte[] result = null;
            if (sfntsType == JRD.B(14081) || sfntsType == JRD.B(23070))
            {
                result = ConvertToWoff();
            }
            else
            {
                if (sfntsType == JRD.B(14070))
                {
                    if (os2version == JRD.B(23095))
                    {
                        result = ConvertToWoff();
                    }
                }
            }
            return result;
        }

        private byte[] ConvertToWoff()
        {
            // Reading must come first, because WriteWoff sizes and fills its output from the
            // records this call builds.
            ReadTableDirectory();
            WriteWoff();
            return buffer;
        }

        private void ReadTableDirectory()
        {
            version = ReadUInt32();
            ushort numTables = ReadUInt16();
            // Skips the other three 16-bit header fields, which WriteHeader does not use.
            ReadUInt16();
            ReadUInt16();
            ReadUInt16();
            objectsStart = p;
            for (int i = 0; i < numTables; i++)
            {
                ReadTableRecord(i);
            }
        }

        private byte[] WriteWoff()
        {
            int size = ComputeWoffSize();
            buffer = new byte[size];
            p = 0;
            WriteHeader();
            WriteTables();
            return buffer;
        }

        private void WriteTables()
        {
            // Table data starts after the header and directory; with 2 tables that is 44 + 40 =
            // 84. This walk repeats ComputeWoffSize step for step, so the offsets written here
            // match the size it counted.
            int offset = 44 + tables.Count * 20;
            foreach (TableRecord table in tables)
            {
                // Directory entries go out in sequence through p, starting at 44 right after the
                // header, while table bytes are copied by index at offset, so the two regions
                // never overlap.
                WriteUInt32(table.Tag);
                WriteUInt32((uint)offset);
                WriteUInt32(table.CompLength);
                WriteUInt32(table.OrigLength);
                WriteUInt32(table.Checksum);
                table.Data.CopyTo(buffer, offset);
                offset += (int)table.CompLength;
                // Rounds up to a multiple of 4: a 10-byte table placed at 84 ends at 94, so the
                // next table starts at 96.
                if (offset % 4 > 0)
                {
                    offset += 4 - offset % 4;
                }
            }
        }

        private void WriteHeader()
        {
            ushort minorVersion;
            ushort majorVersion;
            majorVersion = 1;
            minorVersion = 0;
            // Fixed signature value, followed by the flavor, the total output length, the table
            // count and a zero reserved field.
            WriteUInt32(2001684038);
            WriteUInt32(version);
            WriteUInt32((uint)buffer.Length);
            WriteUInt16((ushort)tables.Count);
            WriteUInt16(0);
            WriteUInt32(ComputeSfntSize());
            WriteUInt16(majorVersion);
            WriteUInt16(minorVersion);
            // Five zero 32-bit fields take the header from 24 to 44 bytes, the point where
            // WriteTables starts the directory.
            WriteUInt32(0);
            WriteUInt32(0);
            WriteUInt32(0);
            WriteUInt32(0);
            WriteUInt32(0);
        }

        private uint ComputeSfntSize()
        {
            // Size of the uncompressed sfnt: 12-byte header, 16 bytes per record, and each
            // original length padded to 4. Example: one 30-byte table gives 12 + 16 + 32 = 60.
            uint size = (uint)(12 + tables.Count * 16);
            uint padded;
            foreach (TableRecord table in tables)
            {
                padded = table.OrigLength;
                if (table.OrigLength % 4 > 0)
                {
                    padded += 4 - table.OrigLength % 4;
                }
                size += padded;
            }
            return size;
        }

        private void WriteUInt16(ushort value)
        {
            // Big-endian, high byte first, the same order the read helpers use.
            this.buffer[this.p++] = ((byte)(value >> 8));
            this.buffer[this.p++] = ((byte)(value & 255));
        }

        private void WriteUInt32(uint value)
        {
            this.WriteUInt16((ushort)(value >> 16));
            this.WriteUInt16((ushort)(value & 65535));
        }

        private int ComputeWoffSize()
        {
            int size = 0;
            size += 44;
            size += 20 * tables.Count;
            int offset = size;
            foreach (TableRecord table in tables)
            {
                uint padded = table.CompLength;
                if (table.CompLength % 4 > 0)
                {
                    padded += 4 - table.CompLength % 4;
                }
                // Replaces the sfnt source offset with the output offset; this must come after
                // CompressTable, which reads data at the source offset.
                table.Offset = (uint)offset;
                offset += (int)padded;
                size += (int)padded;
            }
            return size;
        }

        private void ReadTableRecord(int index)
        {
            // Records sit at fixed 16-byte strides from objectsStart, so p is set explicitly for
            // each one.
            int position = objectsStart + index * 16;
            this.p = position;
            TableRecord table = new TableRecord();
            table.Tag = ReadUInt32();
            table.Checksum = ReadUInt32();
            table.Offset = ReadUInt32();
            table.OrigLength = ReadUInt32();
            // A zero-length table skips compression and keeps an empty Data and a CompLength of 0.
            if (table.OrigLength > 0)
            {
                CompressTable(table);
            }
            this.tables.Add(table);
        }

        private void CompressTable(TableRecord table)
        {
            byte[] bytes;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // Two-byte zlib header ahead of the raw deflate data, so the stored table is a
                // complete zlib stream.
                ms.WriteByte(0x78);
                ms.WriteByte(0x9C);
                // leaveOpen keeps ms usable after this block; disposing the DeflateStream before
                // the trailer is written flushes every compressed byte into ms first.
                using (System.IO.Compression.DeflateStream gzip = new System.IO.Compression.DeflateStream(
                    ms, System.IO.Compression.CompressionMode.Compress, true))
                {
                    gzip.Write(this.data, (int)table.Offset, (int)table.OrigLength);
                }
                // Four-byte trailer computed by IVB.TB over the same uncompressed range, written
                // high byte first.
                uint adler = (uint)IVB.TB(1, this.data, (int)table.Offset, (int)table.OrigLength);
                ms.WriteByte((byte)(adler >> 24));
                ms.WriteByte((byte)(adler >> 16));
                ms.WriteByte((byte)(adler >> 8));
                ms.WriteByte((byte)adler);
                bytes = ms.ToArray();
            }
            table.Data = bytes;
            table.CompLength = (uint)(table.Data.Length);

            // When compression gains nothing, the raw bytes are stored instead, with CompLength
            // equal to OrigLength, which marks the table as uncompressed in WOFF.
            if (table.CompLength >= table.OrigLength)
            {
                table.Data = new byte[table.OrigLength];
                table.CompLength = (uint)table.OrigLength;
                for (int i = 0; i < table.OrigLength; i++)
                {
                    table.Data[i] = (byte)(this.data[table.Offset + i]);
                }
            }
        }

        private uint ReadUInt32()
        {
            ushort high = ReadUInt16();
            ushort low = ReadUInt16();
            uint value = ((uint)high) << 16 | (uint)low;
            return value;
        }

        private ushort ReadUInt16()
        {
            byte high = this.data[this.p++];
            byte low = this.data[this.p++];
            ushort value = (ushort)((ushort)high << 8 | (ushort)low);
            return value;
        }

        /// <summary>
        /// Offset holds the sfnt offset while reading and the output offset after ComputeWoffSize;
        /// Data holds the stored bytes, CompLength of them.
        /// </summary>
        internal class TableRecord
        {
            public uint Tag;
            public uint Checksum;
            public uint Offset;
            public uint OrigLength;
            public uint CompLength;
            public byte[] Data = new byte[0];
        }
    }
}
