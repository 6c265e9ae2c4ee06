/*
 * Reads and writes CLP files whose image lives in one DIB entry that is handled by a ZWB instance.
 * On save, BP gets an FX from base.DP, WriteHeader emits the file header, one directory entry and
 * the bitmap header through ZWB, header.DibDriver.UP is called, and the entry's DataLength slot is
 * then rewritten at offset 6. On load, GO compares the leading ushort with 50000, and OO walks the
 * directory to the first entry with format id 8 before passing the stream to ZWB.OO at that
 * entry's offset. QO and RO forward to the same ZWB through the ClipboardHeader that OO returned.
 * FO copies a file entry by entry and moves each entry's data offset by the shift between source
 * and destination.
 */
using System;

using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    /// <summary>
    /// Registered under ImGearFormats.CLP. It keeps no per-file state, so each operation builds its
    /// own ClipboardHeader or ZWB.
    /// </summary>
    internal class ESB : KY
    {
        /// <summary>
        /// GO accepts a stream only when its first ushort equals this value, and WriteHeader throws
        /// for any other id.
        /// </summary>
        private const int FileIdentifier = 50000;
        /// <summary>
        /// Every entry name is read or written as a byte array of this length.
        /// </summary>
        private const int FormatNameLength = 79;
        /// <summary>
        /// OO stops scanning at the first entry with this id, and FO sends such entries through
        /// ZWB.TLB.
        /// </summary>
        private const int DibFormatId = 8;
        private const int FileIdSize = 2;
        /// <summary>
        /// Adds up FormatEntryRecord's fields: a 2-byte short, two 4-byte uints and the 79-byte
        /// name (2 + 4 + 4 + 79 = 89).
        /// </summary>
        private const int FormatEntrySize = 89;
        /// <summary>
        /// Two ushort header fields (4 bytes) plus the 2-byte format id put the first entry's
        /// DataLength at offset 6.
        /// </summary>
        private const int DataLengthPosition = 6;
        /// <summary>
        /// The 4-byte file header plus one 89-byte entry gives 93. This is both the stored
        /// DataOffset and the amount BP subtracts to get the data length.
        /// </summary>
        private const int DataOffset = 93;
        /// <summary>
        /// WriteHeader takes ids only from a CLP tree with this tag, and OO builds its tree with
        /// it.
        /// </summary>
        private const int ClipboardTag = 3;
        /// <summary>
        /// Leaf tags for the file id and format count inside that tree.
        /// </summary>
        private const int FileIdTag = 1701;
        private const int FormatCountTag = 1702;

        public ESB()
            : base()
        {
            InitializeFormatDriver();
        }

        /// <summary>
        /// Builds the FX through a fresh ZWB with YB false and ZB 1. AUTO compression is turned
        /// into NONE first, and every other value passes through unchanged.
        /// </summary>
        public override FX DP(ImGearRasterPage image, CY options, ImGearCompressions comp, ImGearSaveOptions saveOptions, bool isEncoding)
        {
            ZWB dibDriver = new ZWB();
            ZWB.UWB dibOptions = new ZWB.UWB();
            dibOptions.YB = false;
            dibOptions.ZB = 1;
            if (comp == ImGearCompressions.AUTO)
            {
                comp = ImGearCompressions.NONE;
            }
            FX reader = dibDriver.DP(image, dibOptions, comp, saveOptions, isEncoding);
            return reader;
        }

        private void InitializeFormatDriver()
        {
            // Only A gets a format value here; the other inherited fields take values from KBC.B
            // with fixed indexes.
            this.A = ImGearFormats.CLP;
            B = KBC.B(1);
            C = KBC.B(8);
            D = KBC.B(43);
            F = KBC.B(54);
        }

        public override CY MO()
        {
            // DO passes this null on to OO, where it is cast to ZWB.UWB as a null reference.
            return null;
        }

        public override int TN(FH stream, CY options)
        {
            // Reports one page for any stream.
            return 1;
        }

        /// <summary>
        /// The length is computed from stream.PB only after header.DibDriver.UP returns, so the
        /// entry is first written with length 0 and patched afterwards. A non-null FX is disposed
        /// on every path, including when ThrowError is reached.
        /// </summary>
        public override void BP(ImGearRasterPage image, FH stream, int index, ImGearCompressions comp, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CY options)
        {
            stream.FC = XY.A;
            FX reader = base.DP(image, options, comp, saveOptions);
            try
            {
                if (reader == null)
                {
                    // A null FX is reported as WARN_INVALID_SRC_COMBINATION, with the compression
                    // value as the last argument.
                    ImGearException.ThrowError(ImGearErrorCodes.WARN_INVALID_SRC_COMBINATION, KBC.B(95), 19, (int)comp);
                }

                ClipboardHeader header = new ClipboardHeader();
                header.DibDriver = new ZWB();
                // These are the same option values ESB.DP gives its ZWB.
                ZWB.UWB dibOptions = new ZWB.UWB();
                dibOptions.YB = false;
                dibOptions.ZB = 1;
                long imagepos;
                this.WriteHeader(image, stream, reader, header, dibOptions, out imagepos);

                header.DibDriver.UP(image, stream, dibOptions, reader); // Write the bitmap data
                // The 93 bytes before the data are subtracted from stream.PB; a PB of 1093 gives a
                // length of 1000.
                uint dataLength = (uint)stream.PB - DataOffset;

                // Fill in the data length of the bitmap entry
                stream.SB(DataLengthPosition, EZ.A);
                // SB was given offset 6, so this value lands in the DataLength slot that
                // WriteHeader left at 0. SB then gets offset 0.
                stream.XB(dataLength);
                stream.SB(0, EZ.A);
            }
            finally
            {
                if (reader != null)
                {
                    ((IDisposable)reader).Dispose();
                }
            }
        }

        /// <summary>
        /// Returns null when base.SN fails, when OO returns null, or when the DIB header has no WL;
        /// the last two also raise a warning. SB receives fileStart in both branches before
        /// anything else is done. A null loadOptions is replaced by defaults.
        /// </summary>
        public override ImGearMetadataHead DO(FH stream, int index, ImGearLoadOptions loadOptions)
        {
            ImGearMetadataHead metadataHead = null;

            if (loadOptions == null)
            {
                loadOptions = new ImGearLoadOptions();
            }
            DY info = new DY();
            // Retrieve the start of the file
            long fileStart = stream.PB;
            if (base.SN(stream, loadOptions, ref info))
            {
                // Restore file position at the start of the file
                stream.SB(fileStart, EZ.A);

                // getMetadata is true, so the WL found here is the CLP tree OO builds, not the raw
                // DIB tree.
                HY hb = this.OO(stream, index, true, this.MO(), info, loadOptions);

                if (hb != null)
                {
                    if (hb is ClipboardHeader)
                    {
                        ClipboardHeader header = (ClipboardHeader)hb;

                        if (header.DibHeader != null && header.DibHeader.WL != null)
                        {
                            metadataHead = new ImGearMetadataHead(ImGearMetadataFormats.CLP);

                            metadataHead.Child = header.DibHeader.WL;
                        }
                        else
                            ImGearWarning.D(ImGearErrorCodes.UNRESOLVED_OBJECT_REF, KBC.B(233));
                    }
                }
                else
                    // If error then there is no data extracted...
                    ImGearWarning.D(ImGearErrorCodes.UNRESOLVED_OBJECT_REF, KBC.B(298));
            }
            else
            {
                // Restore file position at the start of the file
                stream.SB(fileStart, EZ.A);
            }

            return metadataHead;
        }

        /// <summary>
        /// Writes the 4-byte file header, one bitmap directory entry whose length is still 0, and
        /// then the bitmap header. The file id can come from CLP metadata on the image, and the
        /// format count written is always 1. A file id other than the expected value throws before anything is written.
        /// </summary>
        private void WriteHeader(ImGearRasterPage image, FH stream, FX reader, ClipboardHeader header, ZWB.UWB dibOptions, out long imagepos)
        {
            imagepos = 0;

            header.FileHeader.FileId = FileIdentifier;
            header.FileHeader.FormatCount = 1;
            // A CLP tree with tag 3, such as the one OO builds, can override the id and count. Any
            // other metadata leaves the defaults of 50000 and 1.
            ImGearMetadataNode metadata = image.Metadata != null ? image.Metadata.Child : null;

            if (metadata != null && metadata is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)metadata;
                if (tree.Format == ImGearMetadataFormats.CLP
                    && tree.Tag == ClipboardTag)
                {
                    ImGearMetadataNode data = tree.Children.LookUp(FileIdTag);
                    if (data != null && data is ImGearMetadataLeaf)
                    {
                        // Data is unboxed as int, so a leaf holding any other boxed type throws
                        // InvalidCastException.
                        header.FileHeader.FileId = (int)((ImGearMetadataLeaf)data).Data;
                    }

                    data = tree.Children.LookUp(FormatCountTag);
                    if (data != null && data is ImGearMetadataLeaf)
                    {
                        header.FileHeader.FormatCount = (int)((ImGearMetadataLeaf)data).Data;
                    }
                }
            }
            // For example, an id of 1 taken from metadata fails here and is passed as the
            // ThrowError argument.
            if (header.FileHeader.FileId != FileIdentifier)
            {
                ImGearException.ThrowError(ImGearErrorCodes.WARN_INVALID_SRC_COMBINATION, KBC.B(357), header.FileHeader.FileId, 0);
            }
            stream.XB((ushort)header.FileHeader.FileId);
            // Only one entry follows, so the format count is written as 1.
            header.FileHeader.FormatCount = 1;
            stream.XB((ushort)header.FileHeader.FormatCount);

            FormatEntry dirHeader;
            dirHeader = new FormatEntry();
            dirHeader.FormatId = DibFormatId;
            // The 0 is patched later by BP at offset 6. DataOffset is the fixed 93 because exactly
            // one entry comes before the data.
            dirHeader.DataLength = 0;
            dirHeader.DataOffset = DataOffset;
            // The name is written as 79 zero bytes.
            dirHeader.Name = new byte[FormatNameLength];

            // The widths and order (short, int, int, name) match FormatEntryRecord.Read, so FO and
            // OO walk the same layout.
            stream.XB((short)dirHeader.FormatId);
            stream.XB((int)dirHeader.DataLength);
            stream.XB((int)dirHeader.DataOffset);
            stream.XB(dirHeader.Name);

            ImGearRGBQuad[] rgb = reader.B.B;

            ZWB.TWB dibHeader = new ZWB.TWB();
            // DibHeader is set before WLB runs, so header already points at the object WLB
            // receives.
            header.DibHeader = dibHeader;
            ZWB.VWB segmentCallback = header.DibDriver.JW(image, ImGearMetadataFormats.CLP, ClipboardTag);
            ZWB.YWB writerState = (ZWB.YWB)reader.G;
            header.DibDriver.WLB(stream, dibOptions, segmentCallback, dibHeader, writerState, image, reader, rgb, out imagepos);
        }

        /// <summary>
        /// True only for compression value 3 together with bit count 32, both taken from leaves of
        /// a BMP tree with tag 1. A missing tree or leaf counts as 0, which gives false. If a tag
        /// repeats, the last leaf wins.
        /// </summary>
        private bool IsBitfieldsDib(ImGearMetadataNode metadata)
        {
            int compression = 0, bitCount = 0;
            BitmapInfo local = new BitmapInfo();
            if (metadata != null && metadata is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)metadata;
                if (tree.Format == ImGearMetadataFormats.BMP &&
                    tree.Tag == 1)
                {
                    foreach (object obj in tree.Children)
                    {
                        ImGearMetadataNode node = (ImGearMetadataNode)obj;
                        if (node is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
                            switch ((ImGearBMPTagIDs)leaf.Tag)
                            {
                                case ImGearBMPTagIDs.BitCount:
                                    // BitCount is later unboxed as short and Compression as int,
                                    // so leaves holding other boxed types throw
                                    // InvalidCastException.
                                    local.BitCount = leaf.Data; break;
                                case ImGearBMPTagIDs.Compression:
                                    local.Compression = leaf.Data; break;
                            }
                        }
                    }
                }
            }
            compression = local.Compression == null ? 0 : (int)local.Compression;
            bitCount = local.BitCount == null ? 0 : (short)local.BitCount;
            if (compression == 3 &&
                bitCount == 32)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// delta_off is destination.PB minus source.PB at the start of each entry, and it is added
        /// to that entry's DataOffset. If both streams start the entry at 4, delta_off is 0 and the
        /// offsets are unchanged. DIB data is passed through ZWB.TLB with metadataHead, and all
        /// other data is copied as raw chunks.
        /// </summary>
        public override void FO(FH source, FH destination, ImGearMetadataHead metadataHead, int index)
        {
            source.FC = XY.A;
            destination.FC = XY.A;
            FileHeaderRecord inHeader;
            FormatEntryRecord outEntry;
            inHeader = FileHeaderRecord.Read(source);
            FileHeaderRecord.Write(destination, inHeader);
            // A FormatCount of 0 copies only the header record.
            for (ushort i = 0; i < inHeader.FormatCount; i++)
            {
                long off_reread = source.PB;
                long off_rewrite = destination.PB;
                long delta_off = off_rewrite - off_reread;
                outEntry = FormatEntryRecord.Read(source);
                outEntry.DataOffset = (uint)(outEntry.DataOffset + delta_off);
                FormatEntryRecord.Write(destination, outEntry);
                // outEntry now holds the destination offset, so subtracting delta_off again
                // recovers the source offset.
                source.SB(outEntry.DataOffset - delta_off, EZ.A);
                destination.SB(outEntry.DataOffset, EZ.A);
                if (outEntry.FormatId == DibFormatId)
                {
                    ZWB.TLB(source, destination, metadataHead);
                }
                else
                    CopyEntryData(source, destination, outEntry.DataLength);
                // Both streams go back to 89 bytes past the start of the entry they just handled,
                // so the next pass reads the next directory entry wherever the data copy ended.
                source.SB(off_reread + FormatEntryRecord.Size, EZ.A);
                destination.SB(off_rewrite + FormatEntryRecord.Size, EZ.A);
            }
        }

        /// <summary>
        /// Copies length bytes in chunks of at most 65536. For example, 150000 is split into 65536,
        /// 65536 and 18928. A length of 0 copies nothing.
        /// </summary>
        private static void CopyEntryData(FH source, FH destination, uint length)
        {
            const int ChunkSize = 65536;
            uint remaining = length;
            while (remaining > 0)
            {
                int count = remaining > ChunkSize ? ChunkSize : (int)remaining;
                destination.XB(source.PC(count));
                remaining -= (uint)count;
            }
        }

        /// <summary>
        /// If no entry has id 8, the returned ClipboardHeader keeps DibDriver and DibHeader as
        /// null.
        /// </summary>
        public override HY OO(FH stream, int index, bool getMetadata, CY loadOptions)
        {
            stream.SB(0, EZ.A);
            ClipboardHeader header = new ClipboardHeader();
            header.FileHeader.FileId = (ushort)stream.HC();
            header.FileHeader.FormatCount = stream.HC();
            FormatEntry dirHeader = new FormatEntry();
            // Because FormatId starts at 0, a FormatCount of 0 ends with the bare header being
            // returned.
            dirHeader.FormatId = 0;
            dirHeader.DataOffset = 0;
            dirHeader.Name = new byte[FormatNameLength];
            for (int i = 0; i < header.FileHeader.FormatCount; i++)
            {
                dirHeader.FormatId = (ushort)stream.HC();
                dirHeader.DataLength = stream.JC();
                dirHeader.DataOffset = stream.JC();
                dirHeader.Name = stream.PC(FormatNameLength);

                // Breaking here keeps this entry's offset in dirHeader, and any later entries are
                // never parsed.
                if (dirHeader.FormatId == DibFormatId)
                    break;
            }
            if (dirHeader.FormatId == DibFormatId)
            {
                ZWB dibDriver = new ZWB();
                stream.SB(dirHeader.DataOffset, EZ.A);
                ZWB.UWB dibOptions = (ZWB.UWB)loadOptions;
                header.DibDriver = dibDriver;
                header.DibHeader = (ZWB.TWB)dibDriver.OO(stream, index, true, dibOptions);
                ImGearMetadataNode metadata = header.DibHeader.WL;
                if (IsBitfieldsDib(metadata))
                {
                    stream.SB(-12, EZ.B);	// step back 12 bytes for 32-bit bit-field bitmaps
                    ((ZWB.TWB)header.DibHeader).AJ.F = 0;	// no masks were read, so the rows are read as plain 32-bit
                }

                if (getMetadata)
                {
                    // The new tree holds the file id, the format count, and clones of the DIB
                    // leaves except tags 1 and 117. It replaces the DIB metadata, and its format
                    // and tag match what WriteHeader looks for.
                    ImGearMetadataTree node = new ImGearMetadataTree(ImGearMetadataFormats.CLP, ClipboardTag);
                    node.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.CLP, FileIdTag, header.FileHeader.FileId, ImGearNativeDataTypes.LONG, true));
                    node.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.CLP, FormatCountTag, header.FileHeader.FormatCount, ImGearNativeDataTypes.LONG, true));
                    metadata = header.DibHeader.WL;

                    ImGearMetadataTree dibTree = (ImGearMetadataTree)metadata;

                    // Starting at 1 skips the first child even when it is a leaf. Non-leaf
                    // children are not copied.
                    for (int i = 1; i < dibTree.Children.Count; i++)
                    {
                        if (dibTree.Children[i] is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)dibTree.Children[i];
                            if (leaf.Tag != 1 && leaf.Tag != 117)
                                node.Children.Add((ImGearMetadataLeaf)leaf.Clone());
                        }
                    }

                    header.DibHeader.WL = node;
                }
            }

            return header;
        }

        /// <summary>
        /// Returns true only when stream.RB(2) succeeds and the first ushort equals 50000.
        /// </summary>
        public override bool GO(FH stream)
        {
            stream.FC = XY.A;
            stream.SB(0, EZ.A);
            if (!stream.RB(FileIdSize))
            {
                return false;
            }
            else if (FileIdentifier == (ushort)stream.HC())
            {
                return true;
            }
            return false;
        }

        public override void QO(ImGearRasterPage image, FH stream, HY hb)
        {
            // hb must be a ClipboardHeader from OO; any other HY makes the cast throw
            // InvalidCastException.
            ClipboardHeader header = (ClipboardHeader)hb;
            header.DibDriver.QO(image, stream, header.DibHeader);
        }

        public override ImGearRasterPage RO(HY hb)
        {
            ClipboardHeader header = (ClipboardHeader)hb;
            ImGearRasterPage image = header.DibDriver.RO(header.DibHeader);
            // YL is copied from the DIB header onto the clipboard header after RO builds the page.
            header.YL = header.DibHeader.YL;
            return image;
        }

        /// <summary>
        /// Returned by OO. It holds the file header plus the ZWB and DIB header that QO, RO and VL
        /// delegate to.
        /// </summary>
        private class ClipboardHeader : HY
        {
            public ClipboardFileHeader FileHeader;
            public ZWB DibDriver;
            public HY DibHeader;

            public ClipboardHeader()
            {
            }

            /// <summary>
            /// Reads compression from DibHeader, which is null when OO found no DIB entry.
            /// </summary>
            public override ImGearCompressions VL
            {
                get
                {
                    return DibHeader.VL;
                }
            }
        }

        /// <summary>
        /// Holds boxed leaf values; null means the leaf was absent, and IsBitfieldsDib reads it as
        /// 0.
        /// </summary>
        private class BitmapInfo
        {
            public object BitCount;
            public object Compression;
        }

        /// <summary>
        /// FO's copy of the file header, as the two ushort values WriteHeader emits.
        /// </summary>
        private class FileHeaderRecord
        {
            public ushort FileId;
            public ushort FormatCount;

            public static FileHeaderRecord Read(FH stream)
            {
                FileHeaderRecord record = new FileHeaderRecord();
                record.FileId = (ushort)stream.HC();
                record.FormatCount = (ushort)stream.HC();
                return record;
            }

            public static void Write(FH stream, FileHeaderRecord record)
            {
                stream.XB(record.FileId);
                stream.XB(record.FormatCount);
            }
        }

        /// <summary>
        /// FO's copy of a directory entry, with fields at the widths WriteHeader writes.
        /// </summary>
        private class FormatEntryRecord
        {
            public short FormatId;
            public uint DataLength;
            public uint DataOffset;
            public byte[] Name;

            public static uint Size
            {
                get
                {
                    return FormatEntrySize;
                }
            }

            public static FormatEntryRecord Read(FH stream)
            {
                FormatEntryRecord record = new FormatEntryRecord();
                record.FormatId = stream.HC();
                record.DataLength = (uint)stream.JC();
                record.DataOffset = (uint)stream.JC();
                record.Name = stream.PC(FormatNameLength);
                return record;
            }

            public static void Write(FH stream, FormatEntryRecord record)
            {
                stream.XB(record.FormatId);
                stream.XB(record.DataLength);
                stream.XB(record.DataOffset);
                stream.XB(record.Name);
            }
        }

        /// <summary>
        /// The int fields let metadata leaves be unboxed straight into them; they are narrowed to
        /// ushort when written.
        /// </summary>
        private struct ClipboardFileHeader
        {
            public int FileId;
            public int FormatCount;
        }

        /// <summary>
        /// Working entry used by WriteHeader and OO; its fields are cast to short and int when
        /// written.
        /// </summary>
        private struct FormatEntry
        {
            public int FormatId;
            public long DataLength;
            public long DataOffset;
            public byte[] Name;
        }
    }

    /// <summary>
    /// Takes a string argument and discards it, so instances hold no data.
    /// </summary>
    public class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
