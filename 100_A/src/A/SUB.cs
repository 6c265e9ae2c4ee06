/*
 * Reads and writes a container whose 4-byte little-endian header (id 50000, then a format count)
 * is followed by 89-byte directory entries, with a page saved as a single format-8 entry whose
 * payload KXB produces and parses. Saving writes the header and one entry with a zero length, lets
 * KXB write the bitmap from offset 93, then seeks back to patch the length. Loading scans the
 * directory for the first format-8 entry, hands the stream to KXB at that offset, and keeps the
 * KXB filter and its state in a ClipboardArea that MO and NO forward to. BO copies a file entry by
 * entry, rebasing offsets. The metadata tree KO builds (format 3, tag 3, leaves 1701 and 1702) is
 * the shape WriteHeader reads back.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace A {
    internal class SUB : BV {
        /// <summary>
        /// CO accepts a stream only when its first little-endian ushort equals this value, and
        /// WriteHeader refuses to write any other id.
        /// </summary>
        private const int ClipboardFileId = 50000;

        private const int FormatNameLength = 79;

        private const int DibFormatId = 8;

        private const int FormatIdSize = 2;

        private const int EntryLengthSize = 4;

        private const int EntryOffsetSize = 4;

        /// <summary>
        /// 2 (format id) + 4 (length) + 4 (offset) + 79 (name) = 89, matching DirectoryEntry.Size.
        /// </summary>
        private const int DirectoryEntrySize = 89;

        /// <summary>
        /// 4-byte file header + 2-byte format id puts the first entry's length field at byte 6,
        /// which XO patches once the payload is written.
        /// </summary>
        private const int EntryLengthPosition = 6;

        private const int EntryOffsetPosition = 10;

        /// <summary>
        /// 4-byte header + one 89-byte entry = 93, where the single saved payload begins.
        /// </summary>
        private const int FirstEntryDataPosition = 93;

        /// <summary>
        /// Leaf tags IsBitfields32 looks for in the bitmap metadata tree.
        /// </summary>
        private const int BitCountTag = 104;

        private const int CompressionTag = 105;

        /// <summary>
        /// Largest block BO reads at once when copying a payload that is not format 8.
        /// </summary>
        private const int CopyChunkSize = 65536;

        public SUB() {
            this.InitializeFormatInfo();
        }

        /// <summary>
        /// Hands the page to a fresh KXB with the same YB/ZB settings XO uses, first turning
        /// compression value 0 into 1.
        /// </summary>
        public override RBB ZO(ImGearRasterPage page, TU options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool flag) {
            KXB bmpFilter = new KXB();
            KXB.FXB bmpOptions = new KXB.FXB();
            bmpOptions.YB = false;
            bmpOptions.ZB = 1;
            if (compression == (ImGearCompressions)0) {
                compression = (ImGearCompressions)1;
            }

            RBB bmpData = bmpFilter.ZO(page, bmpOptions, compression, saveOptions, flag);
            return bmpData;
        }

        private void InitializeFormatInfo() {
            this.A = (ImGearFormats)3;
            B = KBC.B(8498);
            C = KBC.B(8505);
            D = KBC.B(8540);
            F = KBC.B(8551);
        }

        /// <summary>
        /// ZN passes this null into KO, where the cast to KXB.FXB yields null.
        /// </summary>
        public override TU IO() {
            return null;
        }

        /// <summary>
        /// Reports 1 for any stream without reading it.
        /// </summary>
        public override int PN(XZ stream, TU options) {
            return 1;
        }

        /// <summary>
        /// Order matters: the header must go first so the payload starts at 93, and the length is
        /// only known after AQ has written the payload.
        /// </summary>
        public override void XO(ImGearRasterPage page, XZ stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU options) {
            stream.FC = UCB.LittleEndian;
            using (RBB bmpData = base.ZO(page, options, compression, saveOptions)) {
                // A null result stops the save with error code 21 before anything is written.
                if (bmpData == null) {
                    ImGearException.ThrowError((ImGearErrorCodes)21, KBC.B(4596), 19, (int)compression);
                }

                SUB.ClipboardArea area = new SUB.ClipboardArea();
                area.BmpFilter = new KXB();
                KXB.FXB bmpOptions = new KXB.FXB();
                bmpOptions.YB = false;
                bmpOptions.ZB = 1;
                long dataOffset;
                this.WriteHeader(page, stream, bmpData, area, bmpOptions, out dataOffset);
                area.BmpFilter.AQ(page, stream, bmpOptions, bmpData);
                // Payload length is the current position minus the 93-byte prefix; a stream ending
                // at byte 1093 gives 1000.
                uint dataLength = (uint)stream.PB - 93u;
                // Overwrites the zero placeholder in the entry's length field, then rewinds to the
                // start.
                stream.SB(6L, NCB.Begin);
                stream.XB(dataLength);
                stream.SB(0L, NCB.Begin);
            }
        }

        /// <summary>
        /// Returns null when base.ON rejects the stream, restoring the saved position; otherwise
        /// reparses through KO and wraps the bitmap area's WL tree in a format-3 head, warning
        /// instead when no area or no tree comes back.
        /// </summary>
        public override ImGearMetadataHead ZN(XZ stream, int pageIndex, ImGearLoadOptions loadOptions) {
            ImGearMetadataHead metadata = null;
            if (loadOptions == null) {
                loadOptions = new ImGearLoadOptions();
            }

            UU patternItem = new UU();
            long position = stream.PB;
            if (base.ON(stream, loadOptions, ref patternItem)) {
                stream.SB(position, NCB.Begin);
                YU area = this.KO(stream, pageIndex, true, this.IO(), patternItem, loadOptions);
                if (area != null) {
                    if (area is SUB.ClipboardArea) {
                        SUB.ClipboardArea clipboardArea = (SUB.ClipboardArea)area;
                        if (clipboardArea.BmpArea != null && clipboardArea.BmpArea.WL != null) {
                            metadata = new ImGearMetadataHead((ImGearMetadataFormats)3);
                            metadata.Child = clipboardArea.BmpArea.WL;
                        } else {
                            ImGearWarning.D((ImGearErrorCodes)10, KBC.B(8592));
                        }
                    }
                } else {
                    ImGearWarning.D((ImGearErrorCodes)10, KBC.B(8657));
                }
            } else {
                stream.SB(position, NCB.Begin);
            }

            return metadata;
        }

        private void WriteHeader(ImGearRasterPage page, XZ stream, RBB bmpData, SUB.ClipboardArea area, KXB.FXB bmpOptions, out long dataOffset) {
            // The file id and format count default to 50000 and 1, and can be taken from this
            // filter's metadata tree (tags 1701 and 1702) if the page carries one. The count
            // written is always 1, since only one entry is written.
            dataOffset = 0L;
            area.Header.FileId = ClipboardFileId;
            area.Header.FormatCount = 1;
            ImGearMetadataNode metadata = page.Metadata != null ? page.Metadata.Child : null;
            if (metadata is ImGearMetadataTree) {
                ImGearMetadataTree tree = (ImGearMetadataTree)metadata;
                if (tree.Format == (ImGearMetadataFormats)3 && tree.Tag == 3) {
                    ImGearMetadataNode node = tree.Children.LookUp(1701);
                    if (node is ImGearMetadataLeaf) {
                        area.Header.FileId = (int)((ImGearMetadataLeaf)node).Data;
                    }

                    node = tree.Children.LookUp(1702);
                    if (node is ImGearMetadataLeaf) {
                        area.Header.FormatCount = (int)((ImGearMetadataLeaf)node).Data;
                    }
                }
            }

            // A file id other than 50000 taken from metadata throws error 21 with that id as a
            // parameter.
            if (area.Header.FileId != ClipboardFileId) {
                ImGearException.ThrowError((ImGearErrorCodes)21, KBC.B(8716), area.Header.FileId, 0);
            }

            // One directory entry follows the header: FormatId 8, Length 0 as a placeholder,
            // Offset 93, and a zeroed 79-byte name.
            stream.XB((ushort)area.Header.FileId);
            stream.XB((ushort)1);
            SUB.FormatEntry entry;
            entry = default(SUB.FormatEntry);
            entry.FormatId = 8;
            entry.Length = 0L;
            entry.Offset = 93L;
            entry.Name = new byte[FormatNameLength];
            stream.XB((short)entry.FormatId);
            stream.XB((int)entry.Length);
            stream.XB((int)entry.Offset);
            stream.XB(entry.Name);
            // KXB then writes its own headers directly after the entry, using the page's format-3
            // metadata plus bmpData's palette and info, and fills the state object stored in area.
            ImGearRGBQuad[] palette = bmpData.B.B;
            KXB.EXB bmpArea = new KXB.EXB();
            area.BmpArea = bmpArea;
            KXB.GXB bmpMetadata = area.BmpFilter.NS(page, (ImGearMetadataFormats)3, 3);
            KXB.JXB bmpInfo = (KXB.JXB)bmpData.G;
            area.BmpFilter.BMB(stream, bmpOptions, bmpMetadata, bmpArea, bmpInfo, page, bmpData, palette, out dataOffset);
        }

        /// <summary>
        /// True only for a format-1, tag-1 tree whose tag-105 leaf is 3 and tag-104 leaf is 32;
        /// missing leaves count as 0, and any other node gives false.
        /// </summary>
        private bool IsBitfields32(ImGearMetadataNode node) {
            int compression = 0;
            int bitCount = 0;
            SUB.BmpHeaderValues values = new SUB.BmpHeaderValues();
            if (node is ImGearMetadataTree) {
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                if (tree.Format == (ImGearMetadataFormats)1 && tree.Tag == 1) {
                    foreach (ImGearMetadataNode child in tree.Children) {
                        ImGearMetadataLeaf leaf = child as ImGearMetadataLeaf;
                        if (leaf == null) {
                            continue;
                        }

                        switch (leaf.Tag) {
                            case BitCountTag:
                                values.BitCount = leaf.Data;
                                break;
                            case CompressionTag:
                                values.Compression = leaf.Data;
                                break;
                        }
                    }
                }
            }

            // Unboxing needs exact types: Compression must hold an int and BitCount a short, or
            // the cast throws InvalidCastException.
            compression = values.Compression == null ? 0 : (int)values.Compression;
            if (values.BitCount != null) {
                bitCount = (short)values.BitCount;
            } else {
                bitCount = 0;
            }

            if (compression == 3 && bitCount == 32) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Format-8 payloads go through KXB.YLB with the supplied metadata; all other payloads are
        /// copied byte for byte.
        /// </summary>
        public override void BO(XZ source, XZ target, ImGearMetadataHead metadata, int pageIndex) {
            source.FC = UCB.LittleEndian;
            target.FC = UCB.LittleEndian;
            SUB.FileHeader header = SUB.FileHeader.Read(source);
            SUB.FileHeader.Write(target, header);
            for (ushort i = 0; i < header.FormatCount; i++) {
                long sourceEntryPosition = source.PB;
                long targetEntryPosition = target.PB;
                // Both positions advance by 89 per entry, so shift stays constant; entries at
                // source 4 and target 4 give 0, leaving an offset of 93 unchanged.
                long shift = targetEntryPosition - sourceEntryPosition;
                SUB.DirectoryEntry entry = SUB.DirectoryEntry.Read(source);
                entry.Offset = (uint)((long)entry.Offset + shift);
                SUB.DirectoryEntry.Write(target, entry);
                // Subtracting shift recovers the source's original payload offset.
                source.SB(entry.Offset - shift, NCB.Begin);
                target.SB((long)entry.Offset, NCB.Begin);
                if (entry.FormatId == 8) {
                    KXB.YLB(source, target, metadata);
                } else {
                    long remaining = entry.Length;
                    // A null or empty read ends the copy early instead of looping forever.
                    while (remaining > 0) {
                        byte[] chunk = source.PC((int)Math.Min(remaining, (long)CopyChunkSize));
                        if (chunk == null || chunk.Length == 0) {
                            break;
                        }

                        target.XB(chunk);
                        remaining -= chunk.Length;
                    }
                }

                // The payload copy moved both streams, so each returns to its next directory
                // entry.
                source.SB(sourceEntryPosition + SUB.DirectoryEntry.Size, NCB.Begin);
                target.SB(targetEntryPosition + SUB.DirectoryEntry.Size, NCB.Begin);
            }
        }

        /// <summary>
        /// Stops at the first format-8 entry. With none, only the header is filled in and BmpFilter
        /// and BmpArea stay null; with a count of 0, FormatId stays 0.
        /// </summary>
        public override YU KO(XZ stream, int pageIndex, bool loadMetadata, TU options) {
            stream.SB(0L, NCB.Begin);
            SUB.ClipboardArea area = new SUB.ClipboardArea();
            area.Header.FileId = (ushort)stream.HC();
            area.Header.FormatCount = stream.HC();
            SUB.FormatEntry entry = default(SUB.FormatEntry);
            entry.FormatId = 0;
            entry.Offset = 0L;
            entry.Name = new byte[FormatNameLength];
            for (int i = 0; i < area.Header.FormatCount; i++) {
                entry.FormatId = (ushort)stream.HC();
                entry.Length = stream.JC();
                entry.Offset = stream.JC();
                entry.Name = stream.PC(FormatNameLength);
                if (entry.FormatId == 8) {
                    break;
                }
            }

            if (entry.FormatId == 8) {
                KXB bmpFilter = new KXB();
                stream.SB(entry.Offset, NCB.Begin);
                // options must be null or a KXB.FXB, otherwise the cast throws.
                KXB.FXB bmpOptions = (KXB.FXB)options;
                area.BmpFilter = bmpFilter;
                area.BmpArea = (KXB.EXB)bmpFilter.KO(stream, pageIndex, true, bmpOptions);
                ImGearMetadataNode bmpMetadata = area.BmpArea.WL;
                // For a 32-bit bitmap with compression 3, the stream moves back 12 bytes from
                // where KXB.KO left it.
                if (this.IsBitfields32(bmpMetadata)) {
                    stream.SB(-12L, NCB.Current);
                }

                // The new tree holds the file id (1701), the format count (1702) and copies of
                // KXB's leaves, skipping child 0 and tags 1 and 117.
                if (loadMetadata) {
                    ImGearMetadataTree tree = new ImGearMetadataTree((ImGearMetadataFormats)3, 3);
                    tree.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)3, 1701, area.Header.FileId, (ImGearNativeDataTypes)4, true));
                    tree.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)3, 1702, area.Header.FormatCount, (ImGearNativeDataTypes)4, true));
                    ImGearMetadataTree bmpTree = (ImGearMetadataTree)area.BmpArea.WL;
                    for (int i = 1; i < bmpTree.Children.Count; i++) {
                        if (bmpTree.Children[i] is ImGearMetadataLeaf) {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)bmpTree.Children[i];
                            if (leaf.Tag != 1 && leaf.Tag != 117) {
                                tree.Children.Add(leaf.Clone());
                            }
                        }
                    }

                    area.BmpArea.WL = tree;
                }
            }

            return area;
        }

        public override bool CO(XZ stream) {
            stream.FC = UCB.LittleEndian;
            stream.SB(0L, NCB.Begin);
            // False when RB(2) reports false.
            if (!stream.RB(2L)) {
                return false;
            }

            if (ClipboardFileId == (ushort)stream.HC()) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Forwards to the KXB filter stored by KO, so state must come from a KO call that found a
        /// format-8 entry.
        /// </summary>
        public override void MO(ImGearRasterPage page, XZ stream, YU state) {
            SUB.ClipboardArea area = (SUB.ClipboardArea)state;
            area.BmpFilter.MO(page, stream, area.BmpArea);
        }

        public override ImGearRasterPage NO(YU state) {
            SUB.ClipboardArea area = (SUB.ClipboardArea)state;
            ImGearRasterPage page = area.BmpFilter.NO(area.BmpArea);
            // YL is copied from the bitmap area only after KXB.NO has run.
            area.YL = area.BmpArea.YL;
            return page;
        }

        /// <summary>
        /// State for one load or save: header values, the KXB filter doing the bitmap work, and
        /// that filter's own state object.
        /// </summary>
        private class ClipboardArea : YU {
            /// <summary>
            /// Needs BmpArea to be set before it is read.
            /// </summary>
            public override ImGearCompressions VL {
                get {
                    return this.BmpArea.VL;
                }
            }

            public SUB.HeaderValues Header;

            public KXB BmpFilter;

            public YU BmpArea;
        }

        /// <summary>
        /// Boxed leaf data; null means the tag was absent.
        /// </summary>
        private class BmpHeaderValues {
            public object BitCount;

            public object Compression;
        }

        /// <summary>
        /// Two ushorts, 4 bytes, read and written by BO.
        /// </summary>
        private class FileHeader {
            public ushort FileId;

            public ushort FormatCount;

            public static SUB.FileHeader Read(XZ stream) {
                SUB.FileHeader header = new SUB.FileHeader();
                header.FileId = (ushort)stream.HC();
                header.FormatCount = (ushort)stream.HC();
                return header;
            }

            public static void Write(XZ stream, SUB.FileHeader header) {
                stream.XB(header.FileId);
                stream.XB(header.FormatCount);
            }
        }

        /// <summary>
        /// Fields in file order; Size must equal the 2 + 4 + 4 + 79 bytes Read consumes.
        /// </summary>
        private class DirectoryEntry {
            public static uint Size {
                get {
                    return 89u;
                }
            }

            public short FormatId;

            public uint Length;

            public uint Offset;

            public byte[] Name;

            public static SUB.DirectoryEntry Read(XZ stream) {
                SUB.DirectoryEntry entry = new SUB.DirectoryEntry();
                entry.FormatId = stream.HC();
                entry.Length = (uint)stream.JC();
                entry.Offset = (uint)stream.JC();
                entry.Name = stream.PC(FormatNameLength);
                return entry;
            }

            public static void Write(XZ stream, SUB.DirectoryEntry entry) {
                stream.XB(entry.FormatId);
                stream.XB(entry.Length);
                stream.XB(entry.Offset);
                stream.XB(entry.Name);
            }
        }

        /// <summary>
        /// WriteHeader narrows these fields to short and int when writing.
        /// </summary>
        private struct FormatEntry {
            public int FormatId;

            public long Length;

            public long Offset;

            public byte[] Name;
        }

        private struct HeaderValues {
            public int FileId;

            public int FormatCount;
        }
    }
}
