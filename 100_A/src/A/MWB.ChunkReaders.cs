/*
 * Converts raw PNG chunk payloads into nodes of a PNG metadata tree. Each reader method takes the
 * shared context, a payload array and its declared length. It reads fixed-size or null-terminated
 * fields from the payload and appends leaves or subtrees to context.I.Children, in most cases only
 * when context.E is true. Small helper readers take one field at a cursor and advance it. On
 * failure they log an ImGearWarning and either leave the cursor unchanged or set it to -1, so
 * callers test "offset > 0" after each step. DFB also writes the values it reads into context.G,
 * so the context carries more than metadata after it runs.
 */
using System;
using System.Globalization;

using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    internal partial class MWB : KY
    {
        /// <summary>
        /// Trims the payload to the declared length, then chooses the value shape from context.A.D.
        /// HWB.A gives one short, HWB.B gives three shorts, and any other kind keeps the raw bytes.
        /// All three cases add a leaf with the same tag, differing only in the value and its native
        /// type.
        /// </summary>
        private void XEB(MWB.BWB context, byte[] data, int length)
        {
            byte[] bytes;
            // Only a buffer longer than length is trimmed. For example, a 10-byte buffer with
            // length 6 becomes a 6-byte copy. A buffer no longer than length is used as it stands,
            // so reads below are bounded by data.Length, not by length.
            if (data.Length > length)
            {
                bytes = new byte[length];
                Array.Copy(data, 0, bytes, 0, length);
            }
            else
            {
                bytes = data;
            }
            switch (context.A.D)
            {
                case MWB.HWB.A:
                    {
                        // The single value is read from offset 0 with byte order XY.A. The leaf is
                        // typed SHORT, whereas the two array cases use UNDEFINED.
                        short gray = ZY.C(bytes, 0, XY.A);
                        if (context.E)
                        {
                            context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1951551059, gray, ImGearNativeDataTypes.SHORT, true));
                            return;
                        }
                        break;
                    }
                case MWB.HWB.B:
                    {
                        short[] rgb = BN.C(3, bytes, 0, XY.A);
                        if (context.E)
                        {
                            context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1951551059, rgb, ImGearNativeDataTypes.UNDEFINED, true));
                            return;
                        }
                        break;
                    }
                default:
                    {
                        if (context.E)
                        {
                            context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1951551059, bytes, ImGearNativeDataTypes.UNDEFINED, true));
                            return;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads one int from the start of the payload with byte order XY.A and records it as a
        /// LONG leaf when context.E is set. The payload must hold at least four bytes for the read
        /// at offset 0.
        /// </summary>
        private void YEB(FH stream, ref MWB.BWB context, byte[] data, int length)
        {
            int gamma = ZY.G(data, 0, XY.A);
            if (context.E)
            {
                context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1732332865, gamma, ImGearNativeDataTypes.LONG, false));
            }
        }

        /// <summary>
        /// Reads two consecutive ints at offset and adds them to point as leaves with consecutive
        /// tags. It advances offset by 4 after each read, 8 in total. It does no bounds check, so
        /// callers must first confirm that offset + 8 fits in data.
        /// </summary>
        private void ZEB(ref byte[] data, ref int offset, ImGearMetadataTree point)
        {
            XY byteOrder = XY.A;
            int value = ZY.G(data, offset, byteOrder);
            point.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789700, value, ImGearNativeDataTypes.LONG, false));
            offset += 4;
            value = ZY.G(data, offset, byteOrder);
            point.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789701, value, ImGearNativeDataTypes.LONG, false));
            offset += 4;
        }

        /// <summary>
        /// Builds a tree of up to four points of 8 bytes each, read in order through ZEB. Each
        /// point is guarded separately, so a short payload yields fewer points instead of failing.
        /// For example, a 20-byte payload gives points at offsets 0 and 8. The third check is 16 +
        /// 8 = 24 &gt; 20, so parsing stops there.
        /// </summary>
        private void AFB(MWB.BWB context, byte[] data, int length)
        {
            ImGearMetadataTree chromaticity = null;
            // A null payload adds nothing. Otherwise the tree is attached when context.E is set,
            // even if no point fitted.
            if (data != null)
            {
                chromaticity = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1665684045);
                ImGearMetadataTree point = null;
                int offset = 0;
                // The guards compare against data.Length, not the declared length, so trailing
                // bytes in a longer buffer can be read as points.
                if (offset + 8 <= data.Length)
                {
                    point = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883789696);
                    this.ZEB(ref data, ref offset, point);
                    chromaticity.Children.Add(point);
                }
                if (offset + 8 <= data.Length)
                {
                    point = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883789697);
                    this.ZEB(ref data, ref offset, point);
                    chromaticity.Children.Add(point);
                }
                if (offset + 8 <= data.Length)
                {
                    point = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883789698);
                    this.ZEB(ref data, ref offset, point);
                    chromaticity.Children.Add(point);
                }
                if (offset + 8 <= data.Length)
                {
                    point = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883789699);
                    this.ZEB(ref data, ref offset, point);
                    chromaticity.Children.Add(point);
                }
                if (context.E)
                {
                    context.I.Children.Add(chromaticity);
                }
            }
        }

        /// <summary>
        /// Records only the first payload byte, typed as ASCII. The payload must hold at least one
        /// byte.
        /// </summary>
        private void BFB(MWB.BWB context, byte[] data, int length)
        {
            if (context.E)
            {
                context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1934772034, data[0], ImGearNativeDataTypes.ASCII, false));
            }
        }

        /// <summary>
        /// Splits the payload into a zero-terminated name and the bytes after it. The name is
        /// stored as a string leaf. The following bytes go through UGB, and when UGB returns a
        /// profile, the result of BN.K on it becomes a second leaf.
        /// </summary>
        private void CFB(FH stream, int position, ref MWB.BWB context, byte[] data, int length)
        {
            ImGearMetadataTree profileTree = null;
            if (length > 0)
            {
                int nameLength;
                // The name search is bounded by whichever is smaller, the declared length or the
                // buffer. A payload with no zero in range ends with nameLength equal to nameLimit.
                int nameLimit = Math.Min(length, data.Length);
                for (nameLength = 0; nameLength < nameLimit && data[nameLength] != 0; nameLength++)
                {
                }
                // The name must leave room for two more bytes after it. With nameLimit 10, an
                // 8-byte name passes (8 + 2 = 10), but a 9-byte name or a missing terminator
                // fails. In that case a warning is logged and nothing is added.
                if (nameLength + 2 > nameLimit)
                {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "CFB: failed to find profile name in iCCP chunk.");
                    return;
                }
                profileTree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1766015824);
                string profileName = NQ.E(nameLength, data, 0);
                profileTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789694, profileName, ImGearNativeDataTypes.STRING, false));
                byte[] profile = null;
                int profileLength = 0;
                // The stream handed to UGB begins two bytes past the name, skipping the terminator
                // and the byte after it.
                FH profileStream = FH.CC(data, nameLength + 2, length - nameLength, XY.A);
                this.UGB(profileStream, 0, length - nameLength - 2, ref profile, ref profileLength);
                if (profile != null)
                {
                    profile = (byte[])BN.K(profile, profile.Length - 2);
                    profileTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789695, profile, ImGearNativeDataTypes.UNDEFINED, false));
                }
            }
            if (context.E)
            {
                context.I.Children.Add(profileTree);
            }
        }

        /// <summary>
        /// Reads a value sized by context.A.D and stores it in context.G even when context.E is
        /// false. HWB.A and HWB.D store one short in G.A. HWB.B and HWB.E store three shorts in
        /// G.A, G.B and G.C. Any other kind stores the first byte in G.D.
        /// </summary>
        private void DFB(MWB.BWB context, byte[] data, int length)
        {
            switch (context.A.D)
            {
                case MWB.HWB.A:
                case MWB.HWB.D:
                    {
                        ushort gray = (ushort)ZY.C(data, 0, XY.A);
                        context.G.A = gray;
                        if (context.E)
                        {
                            context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1649100612, gray, ImGearNativeDataTypes.SHORT, false));
                            return;
                        }
                        break;
                    }
                case MWB.HWB.B:
                case MWB.HWB.E:
                    {
                        short[] rgb = BN.C(3, data, 0, XY.A);
                        context.G.A = rgb[0];
                        context.G.B = rgb[1];
                        context.G.C = rgb[2];
                        if (context.E)
                        {
                            // The three shorts are copied into a ushort array so the leaf holds
                            // unsigned values. The cast keeps the bit pattern, so a read value of
                            // -1 is stored as 65535.
                            ushort[] values = new ushort[rgb.Length];
                            values[0] = (ushort)rgb[0];
                            values[1] = (ushort)rgb[1];
                            values[2] = (ushort)rgb[2];
                            context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1649100612, values, ImGearNativeDataTypes.SHORT, false));
                            return;
                        }
                        break;
                    }
                default:
                    {
                        // For kinds outside the listed cases only one byte is used, whatever the
                        // payload length.
                        context.G.D = data[0];
                        if (context.E)
                        {
                            context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1649100612, data[0], ImGearNativeDataTypes.BYTE, false));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Copies count bytes at offset and advances offset by count. If they do not fit within
        /// length, it logs a warning, leaves offset unchanged and returns a zero-filled array. The
        /// result is therefore never null.
        /// </summary>
        private byte[] EFB(byte[] data, int length, ref int offset, int count, string name)
        {
            byte[] values = new byte[count];
            if (offset + count <= length)
            {
                Array.Copy(data, offset, values, 0, count);
                offset += count;
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "EFB: failed to find " + name + " chromaticity value.");
            }
            return values;
        }

        /// <summary>
        /// Reads a field whose byte count depends on context.A.D. HWB.A takes one byte through XFB.
        /// HWB.B and HWB.C take 3 bytes, HWB.D takes 2 and HWB.E takes 4, all through EFB. Any
        /// other kind adds nothing.
        /// </summary>
        private void FFB(MWB.BWB context, byte[] data, int length)
        {
            if (context.E)
            {
                int offset = 0;
                byte[] bits;
                switch (context.A.D)
                {
                    case MWB.HWB.A:
                        {
                            byte grayBits = MWB.XFB(data, length, ref offset, "Background color");
                            // XFB sets offset to -1 on failure. EFB leaves it at 0, so "offset >
                            // 0" catches a short payload either way. For example, HWB.D with
                            // length 1 leaves offset at 0, and no leaf is added.
                            if (offset > 0)
                            {
                                context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1933723988, grayBits, ImGearNativeDataTypes.BYTE, true));
                            }
                            return;
                        }
                    case MWB.HWB.B:
                    case MWB.HWB.C:
                        bits = this.EFB(data, length, ref offset, 3, "Background color");
                        break;
                    case MWB.HWB.D:
                        bits = this.EFB(data, length, ref offset, 2, "Background color");
                        break;
                    case MWB.HWB.E:
                        bits = this.EFB(data, length, ref offset, 4, "Background color");
                        break;
                    default:
                        return;
                }
                if (offset > 0 && bits != null)
                {
                    context.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1933723988, bits, ImGearNativeDataTypes.BYTE, true));
                }
            }
        }

        /// <summary>
        /// Accepts the printable ranges of Latin-1: 32 to 126 and 161 to 255. Control bytes and 127
        /// to 160 are rejected.
        /// </summary>
        private bool GFB(byte value)
        {
            return (value >= 32 && value <= 126) || (value >= 161 && value <= 255);
        }

        /// <summary>
        /// Checks count bytes starting at offset and stops at the first unacceptable one. A count
        /// of zero returns true.
        /// </summary>
        private bool HFB(byte[] data, int offset, int count)
        {
            bool result = true;
            for (int i = 0; i < count; i++)
            {
                if (!this.GFB(data[offset++]))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Scans from offset for a zero byte below min(PK, length), then reads the keyword from
        /// index 0 of data. It returns the index just past the terminator, or -1 when no terminator
        /// is found in range.
        /// </summary>
        private int IFB(byte[] data, int length, int offset, ImGearMetadataTree tree)
        {
            int limit = Math.Min(PK, length);
            while (offset < limit)
            {
                if (data[offset] == 0)
                {
                    break;
                }
                offset++;
            }
            if (offset < limit)
            {
                // An unacceptable character only logs a warning. The keyword is still stored and
                // parsing continues.
                if (!this.HFB(data, 0, offset))
                {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "IFB: Invalid characters in keyword");
                }
                string keyword = NQ.E(offset, data, 0);
                ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789713, keyword, ImGearNativeDataTypes.STRING, false);
                tree.Children.Add(node);
                // For "abc\0...", the scan stops at 3, stores "abc" and returns 4. An empty
                // keyword returns 1, which still passes the caller's "offset > 0" test.
                offset++;
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "IFB: failed to find keyword text in tEXt chunk.");
                offset = -1;
            }
            return offset;
        }

        /// <summary>
        /// Reads one depth byte at offset and sets isEightBit for depths up to 8. Depths other than
        /// 8 or 16 only log a warning, and the byte is stored as read. When no byte remains, offset
        /// is returned unchanged and isEightBit keeps the caller's value.
        /// </summary>
        private int JFB(byte[] data, int length, int offset, ImGearMetadataTree tree, ref bool isEightBit)
        {
            if (offset < length)
            {
                byte depth = data[offset++];
                isEightBit = (depth <= 8);
                if (isEightBit)
                {
                    if (depth != 8)
                    {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "JFB: bit depth in iCCP should be 8.  Using 8.");
                    }
                }
                else if (depth != 16)
                {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "JFB: bit depth in iCCP should be 8.  Using 8.");
                }
                ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789714, depth, ImGearNativeDataTypes.BYTE, false);
                tree.Children.Add(node);
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "JFB: failed to find bit depth for iCCP chunk.");
            }
            return offset;
        }

        /// <summary>
        /// Stores the byte at offset as a BYTE leaf and returns offset + 1, without a bounds check.
        /// </summary>
        private int KFB(byte[] data, int offset, ImGearMetadataTree tree, ImGearPNGTagIDs tagId)
        {
            ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int)tagId, data[offset], ImGearNativeDataTypes.BYTE, false);
            tree.Children.Add(node);
            return offset + 1;
        }

        /// <summary>
        /// Stores the short at offset, cast to ushort, as a SHORT leaf and returns offset + 2.
        /// There is no bounds check, so callers must make sure two bytes remain.
        /// </summary>
        private int LFB(byte[] data, int offset, ImGearMetadataTree tree, ImGearPNGTagIDs tagId)
        {
            ushort value = (ushort)ZY.C(data, offset, XY.A);
            ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int)tagId, value, ImGearNativeDataTypes.SHORT, false);
            tree.Children.Add(node);
            return offset + 2;
        }

        /// <summary>
        /// Reads one 6-byte entry: four single-byte components, then a 2-byte frequency. This
        /// matches the entry size OFB uses when isEightBit is true.
        /// </summary>
        private int MFB(byte[] data, int offset, ImGearMetadataTree tree)
        {
            ImGearMetadataTree entry = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883789716);
            tree.Children.Add(entry);
            offset = this.KFB(data, offset, entry, ImGearPNGTagIDs.SPLT_RED);
            offset = this.KFB(data, offset, entry, ImGearPNGTagIDs.SPLT_GREEN);
            offset = this.KFB(data, offset, entry, ImGearPNGTagIDs.SPLT_BLUE);
            offset = this.KFB(data, offset, entry, ImGearPNGTagIDs.SPLT_ALPHA);
            offset = this.LFB(data, offset, entry, ImGearPNGTagIDs.SPLT_FREQUENCY);
            return offset;
        }

        /// <summary>
        /// Reads one 10-byte entry: five 2-byte values, matching OFB's entry size when isEightBit
        /// is false.
        /// </summary>
        private int NFB(byte[] data, int offset, ImGearMetadataTree tree)
        {
            ImGearMetadataTree entry = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883789716);
            tree.Children.Add(entry);
            offset = this.LFB(data, offset, entry, ImGearPNGTagIDs.SPLT_RED);
            offset = this.LFB(data, offset, entry, ImGearPNGTagIDs.SPLT_GREEN);
            offset = this.LFB(data, offset, entry, ImGearPNGTagIDs.SPLT_BLUE);
            offset = this.LFB(data, offset, entry, ImGearPNGTagIDs.SPLT_ALPHA);
            offset = this.LFB(data, offset, entry, ImGearPNGTagIDs.SPLT_FREQUENCY);
            return offset;
        }

        /// <summary>
        /// Splits the remaining bytes into whole entries and records the entry count before the
        /// entries themselves. With 8-bit entries and 20 bytes left, there are 3 entries (18 bytes)
        /// and 2 extra bytes, which are skipped with a warning.
        /// </summary>
        private void OFB(byte[] data, int length, int offset, ImGearMetadataTree tree, bool isEightBit)
        {
            int entrySize = isEightBit ? 6 : 10;
            int entryCount = (length - offset) / entrySize;
            int extraBytes = (length - offset) % entrySize;
            ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789715, entryCount, ImGearNativeDataTypes.LONG, true);
            tree.Children.Add(node);
            int i;
            if (isEightBit)
            {
                for (i = 0; i < entryCount; i++)
                {
                    // Each entry becomes its own subtree directly under tree, as a sibling of the
                    // count leaf.
                    offset = this.MFB(data, offset, tree);
                }
            }
            else
            {
                for (i = 0; i < entryCount; i++)
                {
                    offset = this.NFB(data, offset, tree);
                }
            }
            if (extraBytes != 0)
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "OFB:  Extra bytes in colour palette chunk!");
            }
        }

        /// <summary>
        /// Parses a keyword, then a depth byte, then as many entries as fit. The tree is attached
        /// to context.I before parsing and without checking context.E, so a failed keyword still
        /// leaves an empty tree. If the payload ends right after the keyword, JFB leaves isEightBit
        /// false, and OFB then sees zero remaining bytes and adds a count of 0.
        /// </summary>
        private void PFB(MWB.BWB context, byte[] data, int length)
        {
            int offset = 0;
            ImGearMetadataTree paletteTree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1934642260);
            context.I.Children.Add(paletteTree);
            offset = this.IFB(data, length, offset, paletteTree);
            if (offset > 0)
            {
                bool isEightBit = false;
                offset = this.JFB(data, length, offset, paletteTree, ref isEightBit);
                if (offset > 0)
                {
                    this.OFB(data, length, offset, paletteTree, isEightBit);
                }
            }
        }

        /// <summary>
        /// Expects 2^context.A.C two-byte values. A mismatch only logs a warning, and the actual
        /// count is then taken from length / 2. For example, with C = 4, 16 values (32 bytes) are
        /// expected. A 33-byte payload warns, reads 16 values and ignores the last byte.
        /// </summary>
        private void QFB(MWB.BWB context, byte[] data, int length)
        {
            if (context.E)
            {
                if (context.A.D != MWB.HWB.C)
                {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "PLTE chunk should only be used for indexed images.");
                }
                int count = 1 << (int)context.A.C;
                if (length != count * 2)
                {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "PLTE table size is incorrect!");
                }
                count = length / 2;
                ushort[] histogram = new ushort[count];
                for (int i = 0; i < count; i++)
                {
                    histogram[i] = (ushort)ZY.C(data, i * 2, XY.A);
                }
                ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1749635924, histogram, ImGearNativeDataTypes.SHORT, true);
                context.I.Children.Add(node);
            }
        }

        /// <summary>
        /// Needs at least 7 bytes: a 2-byte value at offset 0 read as ushort, then single bytes at
        /// offsets 2 through 6, each stored as its own leaf. Shorter payloads add nothing. The tree
        /// is built first but attached only when context.E is set.
        /// </summary>
        private void RFB(MWB.BWB context, byte[] data, int length)
        {
            ImGearMetadataTree timeTree = null;
            if (length >= 7)
            {
                timeTree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1950960965);
                ushort year = (ushort)ZY.C(data, 0, XY.A);
                timeTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789722, year, ImGearNativeDataTypes.SHORT, false));
                timeTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789723, data[2], ImGearNativeDataTypes.BYTE, false));
                timeTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789724, data[3], ImGearNativeDataTypes.BYTE, false));
                timeTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789725, data[4], ImGearNativeDataTypes.BYTE, false));
                timeTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789726, data[5], ImGearNativeDataTypes.BYTE, false));
                timeTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789727, data[6], ImGearNativeDataTypes.BYTE, false));
                if (context.E)
                {
                    context.I.Children.Add(timeTree);
                }
            }
        }

        /// <summary>
        /// Splits the payload at its first zero byte into a keyword and a text. The keyword is
        /// stored from a separate 80-byte buffer, and the text runs from the byte after the zero up
        /// to length.
        /// </summary>
        private void SFB(MWB.BWB context, byte[] data, int length)
        {
            byte[] keyword = new byte[80];
            int i;
            int limit = Math.Min(length, data.Length);
            // The scan continues to the terminator even past PK or 80 bytes. Only bytes within
            // both limits are copied, so a longer keyword is cut to at most 80 bytes in the stored
            // string.
            for (i = 0; i < limit && data[i] != 0; i++)
            {
                if (i < PK && i < keyword.Length)
                {
                    keyword[i] = data[i];
                }
            }
            // No zero within min(length, data.Length) means there is no text part. A warning is
            // logged and nothing is added.
            if (i >= limit)
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "SFB: failed to find keyword text in tEXt chunk.");
                return;
            }
            int keywordLength = i;
            ImGearMetadataTree textTree = null;
            if (context.E)
            {
                textTree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1950701684);
                context.I.Children.Add(textTree);
            }
            if (context.E)
            {
                textTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789702, NQ.E(Math.Min(keywordLength, keyword.Length), keyword, 0), ImGearNativeDataTypes.STRING, false));
            }
            if (context.E)
            {
                // With length 10 and keyword "Title" (5 bytes), the text starts at 6 and spans 10
                // - 5 - 1 = 4 bytes.
                textTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789703, NQ.E(length - keywordLength - 1, data, keywordLength + 1), ImGearNativeDataTypes.STRING, false));
            }
        }

        /// <summary>
        /// Reads a zero-terminated name starting at offset and allows at most PK bytes before the
        /// terminator. On success it returns the name and leaves offset just past the terminator.
        /// On failure it returns null and leaves offset where the scan stopped, not -1.
        /// </summary>
        private static string TFB(byte[] data, int length, ref int offset)
        {
            string result = null;
            int start = offset;
            int limit = Math.Min(start + PK + 1, length);
            while (offset < limit && data[offset] != 0)
            {
                offset++;
            }
            if (offset < limit)
            {
                result = NQ.E(offset - start, data, start);
                offset++;
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "TFB: failed to find palette name in sPLT chunk.");
            }
            return result;
        }

        /// <summary>
        /// Reads one int at offset in the given byte order and advances offset by 4. If fewer than
        /// four bytes remain, it returns 0 and sets offset to -1.
        /// </summary>
        private static int UFB(byte[] data, int length, ref int offset, string name, XY byteOrder)
        {
            int result = 0;
            if (offset + 4 <= length)
            {
                result = ZY.G(data, offset, byteOrder);
                offset += 4;
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "UFB: failed to find " + name + " value in sPLT chunk!");
                offset = -1;
            }
            return result;
        }

        /// <summary>
        /// Reads a zero-terminated string with no size cap other than length. On success offset
        /// ends past the terminator. Without a terminator it returns null and offset ends at
        /// length, which lets YFB's loop stop.
        /// </summary>
        private static string VFB(byte[] data, int length, ref int offset, string name)
        {
            string result = null;
            int start = offset;
            while (offset < length && data[offset] != 0)
            {
                offset++;
            }
            if (offset < length)
            {
                result = NQ.E(offset - start, data, start);
                offset++;
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, name + ":  missing end of string terminator");
            }
            return result;
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Float, so "2.5" and "1e3" parse
        /// regardless of the current culture. Thousands separators are rejected.
        /// </summary>
        private static bool WFB(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Returns the byte at offset and advances offset by one. If no byte remains, it returns 0
        /// and sets offset to -1.
        /// </summary>
        private static byte XFB(byte[] data, int length, ref int offset, string name)
        {
            byte result = 0;
            if (offset + 1 <= length)
            {
                result = data[offset++];
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "UFB: failed to find " + name + " value in sPLT chunk!");
                offset = -1;
            }
            return result;
        }

        /// <summary>
        /// Parses, in order: a name, two ints, two bytes, and then pairs of zero-terminated strings
        /// up to the end of the payload. Each step runs only if the previous one left offset
        /// positive. For "pal\0", 8 bytes of ints, 2 single bytes, then "10\0" and "0.5\0", it
        /// stores "pal", the four values, and one entry ("10", 0.5).
        /// </summary>
        private void YFB(MWB.BWB context, byte[] data, int length)
        {
            if (context.E)
            {
                int offset = 0;
                string text = MWB.TFB(data, length, ref offset);
                // The name must leave at least one byte after it, otherwise the warning below is
                // logged and no tree is added.
                if (text != null && offset > 0 && offset < length)
                {
                    ImGearMetadataTree paletteTree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883455820);
                    context.I.Children.Add(paletteTree);
                    ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789731, text, ImGearNativeDataTypes.STRING, false);
                    paletteTree.Children.Add(node);
                    int component = MWB.UFB(data, length, ref offset, "Red", XY.A);
                    if (offset > 0)
                    {
                        node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789732, component, ImGearNativeDataTypes.SLONG, false);
                        paletteTree.Children.Add(node);
                        component = MWB.UFB(data, length, ref offset, "Green", XY.A);
                        if (offset > 0)
                        {
                            node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789733, component, ImGearNativeDataTypes.SLONG, false);
                            paletteTree.Children.Add(node);
                            byte value = MWB.XFB(data, length, ref offset, "Blue");
                            if (offset > 0)
                            {
                                node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789734, value, ImGearNativeDataTypes.BYTE, false);
                                paletteTree.Children.Add(node);
                                value = MWB.XFB(data, length, ref offset, "Alpha");
                                if (offset > 0)
                                {
                                    node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789735, value, ImGearNativeDataTypes.BYTE, false);
                                    paletteTree.Children.Add(node);
                                    // The loop ends when a string has no terminator, because VFB
                                    // then leaves offset at length. An entry is added only when
                                    // both strings of a pair are read, and a weight that fails to
                                    // parse is stored as 0.0 with a warning.
                                    while (offset > 0 && offset < length)
                                    {
                                        text = MWB.VFB(data, length, ref offset, "Frequency");
                                        if (text != null && offset > 0)
                                        {
                                            string weightText = MWB.VFB(data, length, ref offset, "Weight");
                                            if (weightText != null && offset > 0)
                                            {
                                                double weight;
                                                if (!MWB.WFB(weightText, out weight))
                                                {
                                                    ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "TFB:  Weight is not a valid double");
                                                    weight = 0.0;
                                                }
                                                ImGearMetadataTree entry = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1883789736);
                                                paletteTree.Children.Add(entry);
                                                node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789737, text, ImGearNativeDataTypes.STRING, false);
                                                entry.Children.Add(node);
                                                node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789738, weight, ImGearNativeDataTypes.DOUBLE, false);
                                                entry.Children.Add(node);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return;
                }
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "SFB: palette name invalid!");
            }
        }

        /// <summary>
        /// Reads a type byte, a zero-terminated width and an unterminated height that runs to the
        /// end of the payload. Both numbers default to 0.0 when they fail to parse. The tree is
        /// attached first, so missing fields leave it partly filled. For the payload 0x01, "2.5\0",
        /// "3", it stores 1, 2.5 and 3.
        /// </summary>
        private void ZFB(MWB.BWB context, byte[] data, int length)
        {
            if (context.E)
            {
                ImGearMetadataTree scaleTree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1933787468);
                context.I.Children.Add(scaleTree);
                int offset = 0;
                // XFB is called only to check that a byte exists and to advance offset. The stored
                // value is read from data[0], which is the same byte.
                MWB.XFB(data, length, ref offset, "Pixel dimension type");
                if (offset > 0)
                {
                    ImGearMetadataLeaf node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789693, data[0], ImGearNativeDataTypes.BYTE, false);
                    scaleTree.Children.Add(node);
                    string text = MWB.VFB(data, length, ref offset, "sCAL width chunk");
                    if (text != null && offset > 0)
                    {
                        double value;
                        if (!MWB.WFB(text, out value))
                        {
                            value = 0.0;
                        }
                        node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789691, value, ImGearNativeDataTypes.DOUBLE, false);
                        scaleTree.Children.Add(node);
                        // The height is stored only if bytes remain after the width's terminator.
                        if (offset < length)
                        {
                            text = NQ.E(length - offset, data, offset);
                            if (!MWB.WFB(text, out value))
                            {
                                value = 0.0;
                            }
                            node = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789692, value, ImGearNativeDataTypes.DOUBLE, false);
                            scaleTree.Children.Add(node);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a fixed 8-byte string at offset and advances offset by 8. If fewer bytes remain,
        /// it returns null and sets offset to -1.
        /// </summary>
        private string AGB(byte[] data, int length, ref int offset)
        {
            string result = null;
            if (offset + 8 <= length)
            {
                result = NQ.E(8, data, offset);
                offset += 8;
            }
            else
            {
                offset = -1;
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "MGB:  failed to find IHDR chunk signature in file");
            }
            return result;
        }

        /// <summary>
        /// Copies exactly 3 bytes at offset. If they do not fit, it sets offset to -1 and returns a
        /// zero-filled array, never null.
        /// </summary>
        private byte[] BGB(byte[] data, int length, ref int offset)
        {
            byte[] values = new byte[3];
            if (offset + 3 <= length)
            {
                Array.Copy(data, offset, values, 0, 3);
                offset += 3;
            }
            else
            {
                offset = -1;
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "NGB:  failed to find IHDR chunk CRC in file");
            }
            return values;
        }

        /// <summary>
        /// Copies every byte from offset up to length and moves offset to length. When nothing
        /// remains, it returns null and sets offset to -1.
        /// </summary>
        private byte[] CGB(byte[] data, int length, ref int offset)
        {
            byte[] values = null;
            if (offset < length)
            {
                int count = length - offset;
                values = new byte[count];
                Array.Copy(data, offset, values, 0, count);
                offset += count;
            }
            else
            {
                offset = -1;
                ImGearWarning.D(ImGearErrorCodes.INVALID_FORMAT, "OGB:  CRC for Trailer is missing!");
            }
            return values;
        }
    }
}
