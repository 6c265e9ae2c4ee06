/*
 * Fills ImageGear raster pages from a DICOM-style byte stream, with one private reader per sample
 * layout. The layouts are: one bit per column expanded to three channels, one byte, two bytes
 * (optionally splitting high-byte bits into overlay planes), four bytes, three interleaved bytes,
 * 4-byte groups expanded to pixel pairs, three planar channels, and compressed frames. Each
 * uncompressed reader computes its start offset as YR.J plus YR.S frame sizes and passes it to
 * LF.SB. It then reads YR.C rows through LF.VB, turns an EndOfStreamException into a warning, and
 * passes 0 with NCB.Begin to LF.SB in a finally block. Compressed frames go through PR, which
 * checks the leading tags and may gather item fragments into a WBC before NR or QR hand the stream
 * to a decoder. TJ.I, copied into LF.FC, supplies the byte order used by the 16- and 32-bit
 * readers and by the swap check in IR and JR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ImageGear.Core;
using ImageGear.Processing;
using ImageGear.Formats.DICOM;
using ImageGear.Formats;

namespace A
{
    internal partial class OCC : BV
    {
        public partial class GCC : YU
        {
            private const int SJ = 16;
            /// <summary>
            /// TJ.I is copied into LF.FC by FR and GR and compared with UCB.BE by IR and JR. The
            /// one-argument constructor creates TJ; the two-argument one leaves it unset, so it
            /// must be assigned before those readers run.
            /// </summary>
            public OCC.CCC TJ;
            public OCC.LCC UJ;
            private OCC.DCC VJ;
            /// <summary>
            /// WJ.F is the ceiling that NR and QR compare ChannelDepths[0] against after decoding.
            /// </summary>
            private OCC.ECC WJ;

            public OCC.GCC.FCC OD;

            public XZ LF;

            /// <summary>
            /// Handed to the format filter in QR; when XJ is null, QR raises error 19 instead of
            /// decoding.
            /// </summary>
            public YU XJ;

            /// <summary>
            /// YJ.ZI is passed to HAC.AB in NR; a null YJ makes NR raise error 18.
            /// </summary>
            public PVB.MVB YJ;

            public RCC.QCC ZJ;

            public GCC(XZ A)
            {
                AS();
                LF = A;
                TJ = new OCC.CCC();
            }

            /// <summary>
            /// A negative B is clamped to 0 before it is stored in YR.S, which every uncompressed
            /// reader here multiplies into its start offset and which PR tests against 0.
            /// </summary>
            public GCC(XZ A, int B)
            {
                AS();
                LF = A;
                if (B < 0)
                {
                    B = 0;
                }
                YR.S = B;
            }

            /// <summary>
            /// Picks bit bitIndex out of a packed byte array: byte bitIndex/8, masked with OCC.NM
            /// shifted right bitIndex%8 times, e.g. bitIndex 11 → byte 1, shift 3. The masked byte
            /// itself is returned rather than 0 or 1, so a set bit yields a nonzero value equal to
            /// the shifted mask.
            /// </summary>
            private byte XQ(byte[] bits, int bitIndex)
            {
                byte value = bits[bitIndex / 8];
                int shift = bitIndex - bitIndex / 8 * 8;
                byte mask = OCC.NM;
                for (int i = 0; i < shift; i++)
                {
                    mask = (byte)(mask >> 1);
                }
                return (byte)(value & mask);
            }

            /// <summary>
            /// Reads rows packed one bit per column and writes the XQ result for column x into all
            /// three bytes of pixel x, so every pixel gets equal channel values.
            /// </summary>
            private void YQ(ImGearRasterPage page, RCC.QCC codec)
            {
                XZ stream = this.LF;
                // Rounds up to whole bytes, e.g. 10 columns → 2 bytes with the last 6 bits unused.
                int rowBytes = (YR.D + 7) / 8;
                // Start offset is YR.J plus YR.S frames of YR.C rows, e.g. YR.J 1000, YR.C 100,
                // rowBytes 2, YR.S 3 → 1000 + 600 = 1600.
                stream.SB((long)((ulong)YR.J + (ulong)((long)YR.C * rowBytes * YR.S)), NCB.Begin);
                byte[] row = new byte[rowBytes];
                try
                {
                    for (int y = 0; y < YR.C; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        byte[] pixels = (byte[])raster.Content;
                        stream.VB(row, 0, rowBytes);
                        int x = 0;
                        while (x < YR.D)
                        {
                            for (int channel = 0; channel < 3; channel++)
                            {
                                int index = x * 3 + channel;
                                pixels[raster.Offset + index] = XQ(row, x);
                            }
                            x++;
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    // A stream that ends early stops the read without the exception escaping; rows
                    // already filled keep their data, later rows keep whatever the raster held.
                    // ImGearWarning.D gets code 16, and the message goes to OCC.LMB only when
                    // OCC.XM is set.
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    // Runs whether the read completed or not.
                    stream.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// One byte per column: each row goes from LF.VB straight into the raster buffer at
            /// raster.Offset, YR.D bytes, with no conversion or channel expansion.
            /// </summary>
            private void ZQ(ImGearRasterPage page, RCC.QCC codec)
            {
                XZ stream = this.LF;
                // Frame size here is YR.C*YR.D bytes; the product is formed in long, so large
                // frames and frame indices do not wrap in int arithmetic.
                stream.SB((long)((ulong)YR.J + (ulong)((long)YR.C * YR.D * YR.S)), NCB.Begin);
                try
                {
                    for (int y = 0; y < YR.C; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        LF.VB((byte[])raster.Content, raster.Offset, YR.D);
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    LF.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// + binds tighter than &lt;&lt;, so this is ((0x6000 + group) &lt;&lt; 16) + element,
            /// e.g. group 2, element 0x3000 → 0x60023000.
            /// </summary>
            private int AR(int group, int element)
            {
                return (24576 + group << 16) + element;
            }

            /// <summary>
            /// Bits are kept LSB-first within each 16-bit word, e.g. bitIndex 17 → word 1, bit 1.
            /// Any value other than 1 clears the bit.
            /// </summary>
            private void BR(ushort[] bits, int bitIndex, int value)
            {
                if (value == 1)
                {
                    bits[bitIndex / 16] |= (ushort)(1 << bitIndex % 16);
                    return;
                }
                bits[bitIndex / 16] &= (ushort)~(1 << bitIndex % 16);
            }

            /// <summary>
            /// Spreads the eight bits of value over planes: bit i goes to planes[i] at bitIndex,
            /// and null planes are skipped. A zero value writes nothing, relying on freshly
            /// allocated planes being all zero, yet bitIndex still advances, so one call per pixel
            /// keeps bitIndex equal to the count of pixels seen.
            /// </summary>
            private void CR(byte value, ushort[][] planes, ref int bitIndex)
            {
                if (value != 0)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (planes[i] != null)
                        {
                            BR(planes[i], bitIndex, value % 2);
                        }
                        value = (byte)(value >> 1);
                    }
                }
                bitIndex++;
            }

            /// <summary>
            /// Scans tags 0x60000102 | i&lt;&lt;17 for i 0..15; the shift raises the group by 2*i,
            /// so i=1 gives 0x60020102 and i=15 gives 0x601E0102. The first entry whose value
            /// equals bitPosition is removed from dataSet and true is returned; the removal means a
            /// later call cannot match the same entry again.
            /// </summary>
            private bool DR(ImGearMetadataTree dataSet, int bitPosition)
            {
                for (ushort i = 0; i < 16; i++)
                {
                    uint tag = 1610612994u | (uint)i << 17;
                    object node = dataSet.Children.LookUp((int)tag);
                    if (node != null)
                    {
                        ushort value = (ushort)(node as ImGearMetadataLeaf).Data;
                        if (value == bitPosition)
                        {
                            dataSet.Children.Remove((int)tag);
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Runs in place of FR's normal read when overlay planes were allocated. It reads
            /// two-byte samples, keeps them in the raster and routes each sample's high byte into
            /// planes through CR. Afterwards it builds an overlay page for each plane that has at
            /// least one set bit.
            /// </summary>
            private void ER(ImGearRasterPage page, ImGearMetadataTree dataSet, ushort[][] planes)
            {
                // bitIndex counts pixels across all rows, matching the one-bit-per-pixel sizing FR
                // used for the planes.
                int bitIndex = 0;
                try
                {
                    ushort? signBit = null;
                    ushort? signOffset = null;
                    ushort value = 0;
                    byte[] row = new byte[YR.D * 2];
                    for (int y = 0; y < YR.C; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        LF.VB(row, 0, row.Length);
                        if (raster.Content is byte[])
                        {
                            byte[] pixels = (byte[])raster.Content;
                            for (int x = 0; x < YR.D; x++)
                            {
                                int index = raster.Offset + x;
                                // For byte rasters only the low byte of the sample is stored; the
                                // high byte is what CR spreads over the planes.
                                short sample = WCB.C(row, x * 2, LF.FC);
                                pixels[index] = (byte)sample;
                                CR((byte)(sample >> 8), planes, ref bitIndex);
                                if (YR.H == ImGearDICOMPixelRepresenations.COMPLEMENT_2S)
                                {
                                    // The sign mask and offset are computed once, on the first
                                    // pixel, from the DIB bit depth, with the same formula as in
                                    // FR.
                                    if (!signBit.HasValue)
                                    {
                                        signBit = 1;
                                        signOffset = 0;
                                        int bitDepth = ((ImGearPage)page).DIB.BitDepth;
                                        if (bitDepth > 8 && bitDepth <= 16)
                                        {
                                            signBit = (ushort)(1 << bitDepth - 1);
                                            for (int bit = bitDepth; bit < 16; bit++)
                                            {
                                                signOffset = (ushort)((signOffset.Value >> 1) + 32768);
                                            }
                                        }
                                    }
                                    value = pixels[index];
                                    if ((value & signBit.Value) > 0)
                                    {
                                        value += signOffset.Value;
                                    }
                                    pixels[index] = (byte)value;
                                }
                            }
                        }
                        else
                        {
                            short[] pixels = (short[])raster.Content;
                            for (int x = 0; x < YR.D; x++)
                            {
                                int index = raster.Offset + x;
                                pixels[index] = WCB.C(row, x * 2, LF.FC);
                                CR((byte)(pixels[index] >> 8), planes, ref bitIndex);
                            }
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    LF.SB(0L, NCB.Begin);
                }

                int overlayIndex = 0;
                // overlayIndex advances only for planes actually passed on, so the indices given
                // to ImGearDICOM.Q run 0, 1, 2... even when planes in between are null or empty.
                for (int plane = 0; plane < planes.Length; plane++)
                {
                    if (planes[plane] != null)
                    {
                        // The scan stops at the first nonzero word; a positive sum therefore means
                        // the plane has at least one set bit, and an all-zero plane is skipped.
                        int sum = 0;
                        for (int i = 0; i < planes[plane].Length; i++)
                        {
                            sum = sum + planes[plane][i];
                            if (sum > 0)
                            {
                                break;
                            }
                        }
                        if (sum > 0)
                        {
                            ImGearRasterPage overlayPage = ImGearDICOM.S(((ImGearPage)page).DIB.Width, ((ImGearPage)page).DIB.Height, planes[plane]);
                            ImGearDICOM.Q(overlayPage, dataSet, (ImGearRasterPage)null, overlayIndex++);
                        }
                    }
                }
            }

            /// <summary>
            /// Reads two-byte samples. Before reading it asks DR to remove overlay bit-position
            /// entries that match positions 15 down to 1; if any matched, the whole read is left to
            /// ER with the planes allocated here.
            /// </summary>
            private void FR(ImGearRasterPage page, RCC.QCC codec)
            {
                XZ stream = this.LF;
                // Frame stride is 2*YR.C*YR.D bytes; the SB call happens before the overlay check,
                // so ER starts reading from this offset.
                ulong position = (ulong)YR.J + (ulong)(2L * YR.C * YR.D * YR.S);
                long newPosition = stream.SB((long)position, NCB.Begin);

                // The byte order in TJ.I becomes LF.FC, which is then passed to WCB.C in ER and to
                // YY.L, YY.M here.
                LF.FC = TJ.I;

                ImGearMetadataHead metadata = ((ImGearPage)page).Metadata;
                ImGearMetadataNodeList children = (metadata.Child as ImGearMetadataTree).Children;
                bool hasOverlays = false;
                ushort[][] planes = new ushort[16][];
                ImGearMetadataTree dataSet = children.LookUp(ImGearDICOMTagsIDs.DataSet) as ImGearMetadataTree;
                // i runs 1..15, asking DR for positions 15 down to 1; planes[0] stays null, so CR
                // never writes into a plane at index 0.
                for (int i = 1; i < planes.Length; i++)
                {
                    if (DR(dataSet, 16 - i))
                    {
                        hasOverlays = true;
                        // One bit per pixel packed in 16-bit words, plus one word for the
                        // remainder, e.g. 100×100 pixels → 10000/16 + 1 = 626 words.
                        planes[i] = new ushort[((long)YR.C * YR.D) / 16 + 1];
                    }
                }
                if (hasOverlays)
                {
                    ER(page, dataSet, planes);
                    return;
                }

                try
                {
                    ushort? signBit = null;
                    ushort? signOffset = null;

                    byte[] row = new byte[YR.D * 2];
                    // Only for signed data; otherwise both values stay null. Worked example for a
                    // 12-bit DIB: signBit = 1<<11 = 0x0800, and the loop runs for bits 12..15,
                    // giving signOffset 0x8000, 0xC000, 0xE000, 0xF000, i.e. all bits above the
                    // 12th. For depths of 8 or less signBit is 1 and signOffset 0.
                    if (YR.H == ImGearDICOMPixelRepresenations.COMPLEMENT_2S)
                    {
                        signBit = 1;
                        signOffset = 0;
                        int bitDepth = ((ImGearPage)page).DIB.BitDepth;
                        if (bitDepth > 8 && bitDepth <= 16)
                        {
                            signBit = (ushort)(1 << bitDepth - 1);
                            for (int bit = bitDepth; bit < 16; bit++)
                            {
                                signOffset = (ushort)((signOffset.Value >> 1) + 32768);
                            }
                        }
                    }
                    for (int y = 0; y < YR.C; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        LF.VB(row, 0, row.Length);
                        // Byte rasters go to YY.L and short rasters to YY.M; both receive the row,
                        // the sign values and LF.FC.
                        if (raster.Content is byte[])
                        {
                            byte[] pixels = (byte[])raster.Content;
                            YY.L(pixels, raster.Offset, YR.D, row, signBit, signOffset, LF.FC);
                        }
                        else
                        {
                            short[] pixels = (short[])raster.Content;
                            YY.M(pixels, raster.Offset, YR.D, row, signBit, signOffset, LF.FC);
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    LF.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// Four bytes per column into an int[] raster through YY.N, with TJ.I copied into LF.FC
            /// first; frame stride is 4*YR.C*YR.D bytes.
            /// </summary>
            private void GR(ImGearRasterPage page, RCC.QCC codec)
            {
                XZ stream = this.LF;
                stream.SB((long)((ulong)YR.J + (ulong)(4L * YR.C * YR.D * YR.S)), NCB.Begin);
                LF.FC = TJ.I;
                try
                {
                    byte[] row = new byte[YR.D * 4];
                    for (int y = 0; y < YR.C; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        int[] pixels = (int[])raster.Content;
                        LF.VB(row, 0, row.Length);
                        YY.N(pixels, raster.Offset, YR.D, row, LF.FC);
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    LF.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// True only when bigEndian is set and the child with id 7 is a tree holding leaf
            /// 0x7FE00010 whose NativeType is OtherWordString; any other shape of the metadata
            /// yields false.
            /// </summary>
            private bool HR(bool bigEndian, ImGearMetadataTree metadata)
            {
                bool result = false;
                if (bigEndian)
                {
                    ImGearMetadataNode node = metadata.Children.LookUp(7);
                    if (node != null && node is ImGearMetadataTree)
                    {
                        node = ((ImGearMetadataTree)node).Children.LookUp(0x7FE00010);
                        if (node != null && node is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
                            if (leaf.NativeType is ImGearDICOMValueRepresentations && (ImGearDICOMValueRepresentations)leaf.NativeType == ImGearDICOMValueRepresentations.OtherWordString)
                            {
                                result = true;
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Reads YR.D*2 bytes per row and expands each 4-byte group into two 3-byte pixels.
            /// Bytes 0 and 1 become the first channel of the two pixels, and bytes 2 and 3 are
            /// copied into the second and third channels of both.
            /// </summary>
            private void IR(ImGearRasterPage page, RCC.QCC codec)
            {
                int rowBytes = YR.D * 2;
                long frameBytes = (long)YR.C * rowBytes;
                long position = this.LF.SB((long)YR.J + frameBytes * YR.S, NCB.Begin);
                // Byte swapping happens only when TJ.I equals UCB.BE and HR finds the
                // OtherWordString element.
                bool swapBytes = HR(TJ.I == UCB.BE, (ImGearMetadataTree)(((ImGearPage)page).Metadata.Child));
                int swapLength = 0;
                if (swapBytes)
                {
                    // Swapping works on adjacent pairs, so an odd length leaves the last byte in
                    // place.
                    if (rowBytes % 2 == 0)
                    {
                        swapLength = rowBytes;
                    }
                    else
                    {
                        swapLength = rowBytes - 1;
                    }
                }
                try
                {
                    byte[] row = new byte[rowBytes];
                    // Rows are counted with DIB.Height here, while the start offset above uses
                    // YR.C.
                    for (int y = 0; y < ((ImGearPage)page).DIB.Height; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        int offset = raster.Offset;
                        byte[] pixels = (byte[])raster.Content;
                        LF.VB(row, 0, rowBytes);
                        if (swapBytes)
                        {
                            byte temp = 0;
                            for (int i = 0; i < swapLength; i += 2)
                            {
                                temp = row[i];
                                row[i] = row[i + 1];
                                row[i + 1] = temp;
                            }
                        }
                        // Trace with offset o: j0 → p[o]; j1 → p[o+3]; j2 → p[o+1] and p[o+4]; j3
                        // → p[o+2] and p[o+5]. Offset then grows by 2, which together with j
                        // advancing by 4 moves the target 6 bytes on, to the next pixel pair.
                        for (int j = 0; j < rowBytes; j++)
                        {
                            switch (j % 4)
                            {
                                case 0:
                                    pixels[j + offset] = row[j];
                                    break;
                                case 1:
                                    pixels[j + offset + 2] = row[j];
                                    break;
                                case 2:
                                    pixels[j + offset - 1] = pixels[j + offset + 2] = row[j];
                                    break;
                                case 3:
                                    pixels[j + offset - 1] = pixels[j + offset + 2] = row[j];
                                    offset += 2;
                                    break;
                            }
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    LF.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// Three bytes per column, read straight into the raster. When HR says so, bytes are
            /// swapped in adjacent pairs in place; with an odd row length, e.g. 5 columns = 15
            /// bytes, 14 are swapped and the last is kept.
            /// </summary>
            private void JR(ImGearRasterPage page, RCC.QCC codec)
            {
                int rowBytes = YR.D * 3;
                long frameBytes = (long)YR.C * rowBytes;
                long position = LF.SB((long)((ulong)YR.J + (ulong)(frameBytes * YR.S)), NCB.Begin);
                bool swapBytes = HR(TJ.I == UCB.BE, (ImGearMetadataTree)(((ImGearPage)page).Metadata.Child));
                int swapLength = 0;
                if (swapBytes)
                {
                    if (rowBytes % 2 == 0)
                    {
                        swapLength = rowBytes;
                    }
                    else
                    {
                        swapLength = rowBytes - 1;
                    }
                }
                try
                {
                    int y = 0;
                    while (y < ((ImGearPage)page).DIB.Height)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        LF.VB((byte[])raster.Content, raster.Offset, rowBytes);
                        if (swapBytes)
                        {
                            byte[] pixels = (byte[])raster.Content;
                            byte temp = 0;
                            for (int i = 0; i < swapLength; i += 2)
                            {
                                temp = pixels[raster.Offset + i];
                                pixels[raster.Offset + i] = pixels[raster.Offset + i + 1];
                                pixels[raster.Offset + i + 1] = temp;
                            }
                        }
                        y++;
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    LF.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// Writes source[0..count) into target every step bytes starting at offset+channel,
            /// e.g. channel 2, step 3 → target[offset+2], target[offset+5], and so on.
            /// </summary>
            private void KR(byte[] source, int channel, byte[] target, int offset, int count, int step)
            {
                int index = offset + channel;
                for (int i = 0; i < count; i++)
                {
                    target[index] = source[i];
                    index += step;
                }
            }

            /// <summary>
            /// Planar layout: the frame holds all YR.C rows of channel 0, then of channel 1, then
            /// of channel 2, each YR.D bytes. KR interleaves each row into the raster using YR.A as
            /// the stride, so each raster row is visited three times.
            /// </summary>
            private void LR(ImGearRasterPage page, RCC.QCC codec)
            {
                int rowBytes = YR.D;
                byte[] row = new byte[rowBytes];
                XZ stream = this.LF;
                // Frame stride is 3*YR.C*YR.D bytes, one plane per channel.
                stream.SB((long)((ulong)YR.J + (ulong)(3L * YR.C * YR.D * YR.S)), NCB.Begin);
                try
                {
                    for (int channel = 0; channel < 3; channel++)
                    {
                        int y = 0;
                        while (y < YR.C)
                        {
                            ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                            LF.VB(row, 0, rowBytes);
                            KR(row, channel, (byte[])raster.Content, raster.Offset, YR.D, YR.A);
                            y++;
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    LF.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// Tests whether the next two bytes are 0xFF then 0xD8, passing the earlier position
            /// back to SB afterwards. If RB returns false for position+2, error 10 is raised
            /// instead.
            /// </summary>
            private bool MR(XZ stream)
            {
                long position = stream.PB;
                byte first = 0;
                byte second = 0;
                if (stream.RB(position + 2L))
                {
                    first = stream.UB();
                    second = stream.UB();
                    stream.SB(position, NCB.Begin);
                }
                else
                {
                    ImGearException.ThrowError((ImGearErrorCodes)10, "");
                }
                return first == 255 && second == 216;
            }

            /// <summary>
            /// Decodes a compressed frame: PR yields LF or a WBC over the fragments, and OR looks
            /// for the 0xFF 0xD8 pair. HAC.AB then receives the DIB, that stream and YJ.ZI.
            /// </summary>
            private void NR(ImGearRasterPage page, RCC.QCC codec)
            {
                long position = this.LF.SB((long)YR.J, NCB.Begin);
                XZ stream = PR();

                OR(stream);
                if (YJ != null)
                {
                    HAC.AB((OO)((ImGearPage)page).DIB, stream, YJ.ZI);
                }
                else
                {
                    ImGearException.ThrowError((ImGearErrorCodes)18);
                }

                // For color space id 2, a first channel deeper than WJ.F is reduced to WJ.F with
                // ChangeChannelDepths; data at or below that depth is left as is.
                if (((ImGearPage)page).DIB.ColorSpace.Value == (ImGearColorSpaceIDs)2)
                {
                    if (((ImGearPage)page).DIB.ChannelDepths[0] > WJ.F)
                    {
                        int[] newDepths = new int[1];
                        newDepths[0] = WJ.F;
                        ImGearRasterProcessing.ChangeChannelDepths(page, newDepths, true);
                    }
                }
            }

            /// <summary>
            /// Scans up to 16 byte pairs for 0xFF followed by 0xD8. The test is pair-aligned, so a
            /// pair starting at an odd distance is not seen. On a hit, SB gets -2 so the pair is
            /// next to read; on a miss it gets -32, the 16 pairs read.
            /// </summary>
            public static void OR(XZ A)
            {
                byte first = 0;
                byte second = 0;
                bool found = false;
                for (int i = 0; i < 16; i++)
                {
                    // found is tested at the top, so a match in the 16th pair also ends the loop
                    // with found true.
                    if (found)
                    {
                        break;
                    }
                    first = A.UB();
                    second = A.UB();
                    found = (first == 255 && second == 216);
                }
                if (found)
                {
                    long position = A.SB(-2L, NCB.Current);
                    return;
                }
                A.SB(-32L, NCB.Current);
            }

            /// <summary>
            /// Prepares LF for a compressed frame: if the 0xFF 0xD8 pair is not next, WR runs
            /// first, and the next tag must be -73728 or error 10 is raised. When YR.S is 0 it
            /// walks the item tags, and if more than one fragment is found it returns a WBC built
            /// over their (position, length) list; otherwise LF itself is returned.
            /// </summary>
            public XZ PR()
            {
                if (!MR(LF))
                {
                    WR();
                }
                int id = OCC.OMB(LF);
                if (id != -73728)
                {
                    ImGearException.ThrowError((ImGearErrorCodes)10, "");
                }
                if (YR.S == 0)
                {
                    long start = LF.PB;
                    List<KeyValuePair<long, int>> fragments = new List<KeyValuePair<long, int>>(2);
                    // Moves back over the 4 tag bytes just read, so the loop meets that first tag
                    // again and records it as an item too.
                    long position = this.LF.SB(-4L, NCB.Current);
                    try
                    {
                        bool reading = true;
                        while (reading && LF.PB < LF.QB)
                        {
                            id = OCC.OMB(LF);
                            switch ((ImGearDICOMTagsIDs)id)
                            {
                                case ImGearDICOMTagsIDs.Item:
                                    int length = LF.JC();
                                    // A negative length, or one past the remaining bytes, is
                                    // written into 4 bytes in LF.FC order and read back with WCB.I
                                    // or WCB.H depending on whether LF.FC is UCB.LE.
                                    if (length < 0 || length > LF.QB - LF.PB)
                                    {
                                        byte[] bytes = new byte[4];
                                        WCB.O(length, bytes, 0, LF.FC);
                                        if (LF.FC == UCB.LE)
                                        {
                                            length = WCB.I(bytes, 0);
                                        }
                                        else
                                        {
                                            length = WCB.H(bytes, 0);
                                        }
                                    }
                                    // Records where the fragment data starts and its length; the
                                    // position then moves past it to the next tag.
                                    fragments.Add(new KeyValuePair<long, int>(LF.PB, length));
                                    position = LF.SB((long)length, NCB.Current);
                                    break;
                                case ImGearDICOMTagsIDs.SequenceDelimitationItem:
                                    reading = false;
                                    break;
                                default:
                                    // An unexpected tag, like any exception below, empties the
                                    // list, so the single-stream path is taken.
                                    fragments.Clear();
                                    reading = false;
                                    break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        fragments.Clear();
                    }
                    // Either way LF ends 4 bytes past start, just after the first item's length
                    // field.
                    LF.SB(start + 4L, NCB.Begin);
                    // A single fragment, or none, leaves LF as the stream to decode.
                    if (fragments.Count > 1)
                    {
                        return new WBC(fragments, LF);
                    }
                }
                else
                {
                    // For a nonzero YR.S only the first item's length is consumed; its value is
                    // not used.
                    LF.JC();
                }
                return LF;
            }

            /// <summary>
            /// Same flow as NR, but decoding goes through the filter registered for format id 45,
            /// called with XJ; a missing filter or a null XJ raises error 19.
            /// </summary>
            private void QR(ImGearRasterPage page, RCC.QCC codec)
            {
                this.LF.SB((long)YR.J, NCB.Begin);
                XZ stream = PR();

                BV filter = (BV)ImGearFileFormats.Filters.Get((ImGearFormats)45);
                if (filter != null && XJ != null)
                {
                    filter.MO(page, stream, XJ);
                }
                else
                {
                    ImGearException.ThrowError((ImGearErrorCodes)19, "");
                }

                // Same depth ceiling as in NR.
                if (((ImGearPage)page).DIB.ColorSpace.Value == (ImGearColorSpaceIDs)2)
                {
                    if (((ImGearPage)page).DIB.ChannelDepths[0] > WJ.F)
                    {
                        int[] newDepths = new int[1];
                        newDepths[0] = WJ.F;
                        ImGearRasterProcessing.ChangeChannelDepths(page, newDepths, true);
                    }
                }
            }

            /// <summary>
            /// Adds each source byte, shifted up by 8*byteIndex bits, into the matching short; with
            /// byteIndex 1, 0x12 adds 0x1200. Two passes with byteIndex 1 and 0 combine a high and
            /// a low byte, provided the target started at 0.
            /// </summary>
            private void RR(short[] target, int offset, byte[] source, int byteIndex)
            {
                for (int i = 0; i < source.Length; i++)
                {
                    target[offset + i] = (short)((ushort)target[offset + i] + (ushort)(source[i] << 8 * byteIndex));
                }
            }

            /// <summary>
            /// Puts source[i] into channel channel of 3-byte pixel i, e.g. i 2, channel 1 →
            /// target[offset+7].
            /// </summary>
            private void RR(byte[] target, int offset, byte[] source, int channel)
            {
                for (int i = 0; i < source.Length; i++)
                {
                    target[offset + i * 3 + channel] = source[i];
                }
            }

            /// <summary>
            /// Decodes one channel of a frame through a PCC built on codec.LC, reading YR.Z/3 bytes
            /// per row and interleaving them into that channel of the byte raster.
            /// </summary>
            private void SR(ImGearRasterPage page, XZ stream, int channel, RCC.QCC codec)
            {
                PN decoder = new PCC(codec.LC, stream, YR.C, YR.Z);
                try
                {
                    // E.g. YR.Z 1536 gives 512 bytes per row for one channel.
                    byte[] line = new byte[YR.Z / 3];
                    for (int y = 0; y < YR.C; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        byte[] pixels = (byte[])raster.Content;
                        ((CN)decoder).DB(stream, line, 0, line.Length);
                        RR(pixels, raster.Offset, line, channel);
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    stream.SB(0L, NCB.Begin);
                }
            }

            /// <summary>
            /// Decodes one byte plane of 16-bit samples: each row of YR.D bytes is added into the
            /// short raster rather than replacing it.
            /// </summary>
            private void TR(ImGearRasterPage page, XZ stream, int byteIndex, RCC.QCC codec)
            {
                PN decoder = new PCC(codec.LC, stream, YR.C, YR.Z);
                try
                {
                    byte[] line = new byte[YR.D];
                    for (int y = 0; y < YR.C; y++)
                    {
                        ImGearArrayRef raster = ((ImGearPage)page).DIB.GetRaster(y);
                        short[] pixels = (short[])raster.Content;
                        ((CN)decoder).DB(stream, line, 0, line.Length);
                        // 1 - byteIndex flips the order: byteIndex 0 lands in the high byte (shift
                        // 8), byteIndex 1 in the low byte (shift 0).
                        RR(pixels, raster.Offset, line, 1 - byteIndex);
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)16, "");
                    if (OCC.XM)
                    {
                        OCC.LMB(ex.Message, "");
                    }
                }
                finally
                {
                    stream.SB(0L, NCB.Begin);
                }
            }
        }
    }
}
