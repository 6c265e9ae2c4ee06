/*
 * Reads one frame of DICOM pixel data from the stream in ZE into the rows of an ImageGear raster
 * page, using the header in CS for the row count (C), the row width (D), the data start (J) and
 * the frame index (S). Each uncompressed reader seeks to J plus the frame's byte size times S,
 * pulls one row at a time with VB, and converts or rearranges the bytes for the target raster
 * type. A short stream only logs a warning, so rows already read are kept, and every reader seeks
 * its stream back to 0 in a finally block. The 16-bit path can also extract overlay bitmaps from
 * the high byte of each sample, steered by bit-position tags that it removes from the data set.
 * The encapsulated paths use TR to find the fragment data, possibly joining several fragments into
 * a SegmentedStream, and pass that stream to a decoder.
 */
using UU = A.FH;
using KN = A.SK;
using CK = A.CY;
using KK = A.KY;
using HK = A.HY;
using QCB = A.EZ;
using RL = A.XY;
using System;
using System.Collections.Generic;
using System.IO;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Processing;
using ImageGear.Formats.DICOM;

namespace A
{
    internal partial class DEC : KK
    {
        public partial class VDC : HK
        {
            /// <summary>
            /// Reads rows packed at one bit per pixel: bytesPerRow rounds D up to whole bytes, so D
            /// = 10 gives (10 + 7) / 8 = 2. Each pixel's BR value is written to all three bytes of
            /// that pixel, so the target raster must hold 3 bytes per pixel.
            /// </summary>
            private void CR(ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                UU _source = this.ZE;
                TDC header = this.CS;
                int bytesPerRow = (header.D + 7) / 8;
                // Skips S whole frames of C rows each; with C = 4, bytesPerRow = 2 and S = 1 the
                // read starts at J + 8.
                _source.SB((long)header.J + (header.C * bytesPerRow) * header.S, QCB.A);
                byte[] buffer = new byte[bytesPerRow];
                try
                {
                    for (int i = 0; i < header.C; ++i)
                    {
                        ImGearArrayRef pcRasterRef = page.DIB.GetRaster(i);
                        byte[] raster = (byte[])pcRasterRef.Content;
                        _source.VB(buffer, 0, bytesPerRow);
                        for (int p = 0; p < header.D; ++p)
                        {
                            for (int channel = 0; channel < 3; ++channel)
                            {
                                int pixelIndex = p * 3 + channel;
                                raster[pcRasterRef.Offset + pixelIndex] = this.BR(buffer, p);
                            }
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    // A truncated stream keeps the rows already filled and leaves the rest
                    // untouched; the extra diagnostic call runs only when DEC.FO is set.
                    ImGearWarning.D((ImGearErrorCodes)WJ, StringTable.Get(10815));
                    if (DEC.FO)
                    {
                        DEC.SOB(ex.Message, StringTable.Get(10902));
                    }
                }
                finally
                {
                    // Rewinding to 0 in finally runs on success, on a short stream and on any
                    // other exception, so later readers never inherit this position.
                    _source.SB(0L, QCB.A);
                }
            }
            /// <summary>
            /// Reads one byte per pixel, copying D bytes from the stream straight into each raster
            /// row at its Offset with no intermediate buffer.
            /// </summary>
            private void DR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                UU _source = this.ZE;
                _source.SB((long)this.CS.J + this.CS.C * this.CS.D * this.CS.S, QCB.A);
                try
                {
                    for (int i = 0; i < this.CS.C; ++i)
                    {
                        ImGearArrayRef raster = page.DIB.GetRaster(i);
                        this.ZE.VB((byte[])raster.Content, raster.Offset, this.CS.D);
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearErrorCodes code = (ImGearErrorCodes)WJ;
                    string content = StringTable.Get(10815);
                    ImGearWarning.D(code, content);
                    if (DEC.FO)
                    {
                        string messageMethod = StringTable.Get(10902);
                        DEC.SOB(ex.Message, messageMethod);
                    }
                }
                finally
                {
                    long pos1 = this.ZE.SB(0L, QCB.A);
                }
            }
            /// <summary>
            /// Because + binds tighter than &lt;&lt;, the sum 24 * 1024 + group is shifted left by
            /// WJ first, and element is added afterwards.
            /// </summary>
            private int ER(int group, int element)
            {
                return ((24 * 1024) + group << WJ) + element;
            }
            /// <summary>
            /// Sets or clears one bit in a packed ushort bitmap: the word is bitIndex / WJ and the
            /// bit within it is bitIndex % WJ. Only a value of exactly 1 sets the bit; any other
            /// value clears it.
            /// </summary>
            private void FR(ushort[] bits, int bitIndex, int value)
            {
                if (value == 1)
                {
                    bits[bitIndex / WJ] |= (ushort)(1 << (bitIndex % WJ));
                }
                else
                {
                    bits[bitIndex / WJ] &= (ushort)~(1 << (bitIndex % WJ));
                }
            }
            /// <summary>
            /// Spreads the 8 bits of one sample's high byte over up to 8 overlay bitmaps, least
            /// significant bit first: 0x05 writes 1 into overlays[0] and overlays[2] and 0 into the
            /// others that exist. Null entries are skipped, but overlays must have at least 8 slots
            /// whenever highByte is nonzero.
            /// </summary>
            private void GR(byte highByte, ushort[][] overlays, ref int bitIndex)
            {
                // A zero high byte writes nothing, so those bits keep their value from allocation;
                // bitIndex still advances below, keeping the counter at one bit per pixel.
                if (highByte != 0)
                {
                    for (int j7 = 0; j7 < 8; j7 += 1)
                    {
                        if (overlays[j7] != null)
                        {
                            this.FR(overlays[j7], bitIndex, highByte % 2);
                        }

                        highByte >>= 1;
                    }
                }
                bitIndex += 1;
            }
            /// <summary>
            /// Looks for a leaf whose value equals bitPosition, returns true on the first match and
            /// removes that element from the data set, so each matching tag is consumed once.
            /// Missing or non-leaf nodes are skipped.
            /// </summary>
            private bool HR(ImGearMetadataTree dataSet, int bitPosition)
            {
                for (ushort i = 0; i < WJ; ++i)
                {
                    // Shifting i left by 17 adds 2 * i to the upper 16-bit half, so the ids step
                    // through every second group starting at 0x6000 while keeping the low half
                    // 0x0102.
                    uint id = 0x60000102u | ((uint)i << 17);
                    object dataObj = dataSet.Children.LookUp((int)id);
                    if (dataObj != null)
                    {
                        ushort data = (ushort)(dataObj as ImGearMetadataLeaf).Data;
                        if (data == bitPosition)
                        {
                            dataSet.Children.Remove((int)id);
                            return true;
                        }
                    }
                }
                return false;
            }
            /// <summary>
            /// Reads 16-bit samples like JR's fast path, but also routes each sample's high byte
            /// into the overlay bitmaps. It does not seek: it relies on JR having already
            /// positioned ZE and set its byte order.
            /// </summary>
            private void IR(ImGearRasterPage page, ImGearMetadataTree dataSet, ushort[][] overlays)
            {
                // n is the running pixel index across all rows; GR advances it through the ref
                // parameter, so overlay bits line up with pixel order over the whole frame.
                int n = 0;
                try
                {
                    ushort? signMask = null;
                    ushort? signExtension = null;
                    ushort value = 0;
                    byte[] rowData = new byte[CS.D * 2];
                    for (int i2 = 0; i2 < CS.C; i2 += 1)
                    {
                        ImGearArrayRef rowArrayRef = page.DIB.GetRaster(i2);
                        ZE.VB(rowData, 0, rowData.Length);
                        // A byte raster keeps only the low byte of each sample, while the high
                        // byte still goes to GR.
                        if (rowArrayRef.Content is byte[])
                        {
                            byte[] raster = (byte[])rowArrayRef.Content;
                            int i1 = 0;
                            while (i1 < CS.D)
                            {
                                int index = rowArrayRef.Offset + i1;
                                short sample = TL.C(rowData, i1 * 2, ZE.FC);
                                raster[index] = (byte)sample;
                                GR((byte)(sample >> 8), overlays, ref n);
                                if (CS.H == ImGearDICOMPixelRepresenations.COMPLEMENT_2S)
                                {
                                    // The sign mask and extension are computed once, on the first
                                    // sample, from the page's bit depth. Each pass of the loop
                                    // below shifts right and sets the top bit, so after k passes
                                    // the top k bits are set (4 passes give 0xF000); bit depth 12
                                    // gives signMask 0x800.
                                    if (!signMask.HasValue)
                                    {
                                        signMask = 1;
                                        signExtension = 0;
                                        int bitDepth = page.DIB.BitDepth;
                                        if (bitDepth > 8 && bitDepth <= WJ)
                                        {
                                            signMask = (ushort)(1 << (bitDepth - 1));
                                            for (int i = bitDepth; i < WJ; i += 1)
                                            {
                                                signExtension = (ushort)((signExtension >> 1) + 0x8000).Value;
                                            }
                                        }
                                    }

                                    value = raster[index];
                                    if ((value & signMask) > 0)
                                    {
                                        value += signExtension.Value;
                                    }

                                    raster[index] = (byte)value;
                                }

                                i1 += 1;
                            }
                        }
                        else
                        {
                            // A short raster stores the full sample, and its high byte is still
                            // fed to the overlays.
                            short[] shortRaster = (short[])rowArrayRef.Content;
                            int i4;
                            for (i4 = 0; i4 < CS.D; i4 += 1)
                            {
                                int index = rowArrayRef.Offset + i4;
                                shortRaster[index] = TL.C(rowData, i4 * 2, ZE.FC);
                                GR((byte)(shortRaster[index] >> 8), overlays, ref n);
                            }
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)WJ, StringTable.Get(10815));
                    if (DEC.FO)
                    {
                        DEC.SOB(ex.Message, StringTable.Get(10902));
                    }
                }
                finally
                {
                    ZE.SB(0L, QCB.A);
                }
                // This step runs even after a truncated read, so any overlay bits gathered so far
                // are still saved.
                int k;
                k = 0;
                int hi;
                for (hi = 0; hi < overlays.Length; hi += 1)
                {
                    if (overlays[hi] != null)
                    {
                        // d becomes positive at the first nonzero word, so the scan stops early
                        // and an overlay with no set bits is skipped.
                        int d = 0;
                        int m;
                        for (m = 0; m < overlays[hi].Length; m += 1)
                        {
                            d += overlays[hi][m];
                            if (d > 0)
                            {
                                break;
                            }
                        }

                        if (d > 0)
                        {
                            ImGearRasterPage bitPage= ImGearDICOM.Get_OverlayRasterPage(((ImGearPage)page).DIB.Width, ((ImGearPage)page).DIB.Height, overlays[hi]);
                            // k numbers only the overlays that are saved, so if bitmaps 3 and 5
                            // are the only non-empty ones they are saved as indices 0 and 1.
                            ImGearDICOM.Save_OverlayRasterPageINT(bitPage, dataSet, null, k++);
                        }
                    }
                }
            }
            /// <summary>
            /// Reads 16-bit samples (2 bytes per pixel) for frame S. If any overlay bit-position
            /// tag is found, IR reads the frame instead; otherwise each row is converted by SM.L or
            /// SM.M.
            /// </summary>
            private void JR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
long pos = this.ZE.SB((long)this.CS.J + 2 * this.CS.C * this.CS.D * this.CS.S, QCB.A);
// The byte order must be set on ZE before any row or overlay read, because both IR and the SM
// conversions use ZE.FC.
ZE.FC = XJ.I;
ImGearMetadataHead pageMeta = page.Metadata;
ImGearMetadataNode tree = pageMeta.Child;
ImGearMetadataNodeList nodes = (tree as ImGearMetadataTree).Children;
bool containsBadPixelsHeader = false;
ushort[][] pixelDataCheck = new ushort[WJ][];
ImGearMetadataNode dataSetObj = nodes.LookUp(ImGearDICOMTagsIDs.DataSet);
ImGearMetadataTree dataSet = dataSetObj as ImGearMetadataTree;
// Starting at i = 1 leaves pixelDataCheck[0] null. Bit position WJ - i is checked for each slot i,
// and a match gives that slot a bitmap of one bit per pixel (C * D / WJ words) plus one extra word
// for the remainder.
for (int i = 1; i < pixelDataCheck.Length; i += 1)
{
    bool result = this.HR(dataSet, WJ - i);
    if (result)
    {
        containsBadPixelsHeader = true;
        pixelDataCheck[i] = new ushort[(CS.C * CS.D / WJ) + 1];
    }
}

if (containsBadPixelsHeader)
{
    this.IR(page, dataSet, pixelDataCheck);
    return;
}

try
{
    ushort? signMask = null;
    ushort? signExtension = null;
    byte[] scanLine = new byte[CS.D * 2];
    // Only two's-complement data gets a mask; for unsigned data both values stay null and are
    // passed to SM that way. The mask arithmetic matches IR's, but here it runs once before the
    // first row.
    if (CS.H == ImGearDICOMPixelRepresenations.COMPLEMENT_2S)
    {
        signMask = 1;
        signExtension = 0;
        int bitDepth = ((ImGearPage)page).DIB.BitDepth;
        if (bitDepth > 8 && bitDepth <= WJ)
        {
            signMask = (ushort)(1 << (bitDepth - 1));
            int j;
            for (j = bitDepth; j < WJ; j += 1)
            {
                signExtension = (ushort)((signExtension >> 1) + 0x8000).Value;
            }
        }
    }

    for (int ii = 0; ii < CS.C; ii += 1)
    {
        ImGearArrayRef rowArrayRef = ((ImGearPage)page).DIB.GetRaster(ii);
        ZE.VB(scanLine, 0, scanLine.Length);
        if (rowArrayRef.Content is byte[])
        {
            byte[] raster = (byte[])rowArrayRef.Content;
            SM.L(raster, rowArrayRef.Offset, CS.D, scanLine, signMask, signExtension, this.ZE.FC);
        }
        else
        {
            short[] raster = (short[])rowArrayRef.Content;
            SM.M(raster, rowArrayRef.Offset, CS.D, scanLine, signMask, signExtension, this.ZE.FC);
        }
    }
}
catch (EndOfStreamException ex)
{
    ImGearErrorCodes err = (ImGearErrorCodes)WJ;
    string msg = StringTable.Get(10815);
    ImGearWarning.D(err, msg);
    if (DEC.FO)
    {
        string messageSource = StringTable.Get(10902);
        DEC.SOB(ex.Message, messageSource);
    }
}
finally
{
    this.ZE.SB(0L, QCB.A);
}

            }
            /// <summary>
            /// Reads 32-bit samples: each row is D * 4 bytes, converted into the int[] raster by
            /// SM.N using the byte order set just before. Only EndOfStreamException is caught, so a
            /// raster of any other element type fails with an exception.
            /// </summary>
            private void KR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                ZE.SB((long)CS.J + 4*CS.C*CS.D*CS.S, QCB.A);
                ZE.FC = XJ.I;
                try
                {
                    byte[] buff = new byte[CS.D * 4];
                    for(int i = 0; i < CS.C; i += 1)
                    {
                        ImGearArrayRef rasterRef = page.DIB.GetRaster(i);
                        int[] raster = (int[])(rasterRef.Content);
                        ZE.VB(buff, 0, buff.Length);
                        SM.N(raster, rasterRef.Offset, CS.D, buff, ZE.FC);
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearErrorCodes err = (ImGearErrorCodes)WJ;
                    string msg = StringTable.Get(10815);
                    ImGearWarning.D(err, msg);
                    if (DEC.FO)
                    {
                        string messageSource = StringTable.Get(10902);
                        DEC.SOB(ex.Message, messageSource);
                    }
                }
                finally
                {
                    ZE.SB(0L, QCB.A);
                }
            }
            /// <summary>
            /// Returns true only when oppositeEndian is set and the data set's PixelData leaf has
            /// the OtherWordString value representation; a missing data set, a missing PixelData
            /// leaf or any other type gives false. Callers pass XJ.I == RL.B, and a true result
            /// makes them swap each pair of bytes.
            /// </summary>
            private bool LR (bool oppositeEndian, ImGearMetadataTree root)
            {
                bool invert = false;
                if(oppositeEndian)
                {
                    ImGearMetadataNode tempNode = root.Children.LookUp((int)ImGearDICOMTagsIDs.DataSet);
                    if(tempNode != null && tempNode is ImGearMetadataTree)
                    {
                        tempNode = (tempNode as ImGearMetadataTree).Children.LookUp((int)ImGearDICOMTagsIDs.PixelData);
                        if(tempNode != null && tempNode is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf extendedNode = (ImGearMetadataLeaf)tempNode;
                            if (extendedNode.NativeType is ImGearDICOMValueRepresentations && (ImGearDICOMValueRepresentations)extendedNode.NativeType == ImGearDICOMValueRepresentations.OtherWordString)
                            {
                                invert = true;
                            }
                        }
                    }
                }
                return invert;
            }
            /// <summary>
            /// Reads 2 bytes per pixel and expands them to 3 bytes per pixel. Each group of 4
            /// stream bytes becomes two pixels that share the second and third bytes. Rows come
            /// from the DIB's Height rather than CS.C.
            /// </summary>
            private void MR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                int rowSize = CS.D * 2;
                int frameStride = CS.C * rowSize;
                ZE.SB((long)CS.J + frameStride * CS.S, QCB.A);
                bool invert = LR(XJ.I == RL.B, (ImGearMetadataTree)page.Metadata.Child);
                int roundedRowSize = 0;
                if (invert)
                {
                    // rowSize is D * 2 and is always even here, so the whole row is swapped in
                    // pairs.
                    if(rowSize % 2 == 0)
                    {
                        roundedRowSize = rowSize;
                    }
                    else
                    {
                        roundedRowSize = rowSize - 1;
                    }
                }
                try
                {
                    byte[] scanLine = new byte[rowSize];
                    KN dib = (KN)page.DIB;
                    for (int i = 0; i < ((ImGearDIB)dib).Height; i += 1)
                    {
                        ImGearArrayRef rowArrayRef = ((ImGearDIB)dib).GetRaster(i);
                        int index = rowArrayRef.Offset;
                        byte[] raster = (byte[])((ImGearArrayRef)rowArrayRef).Content;
                        ZE.VB(scanLine, 0, rowSize);
                        if (invert)
                        {
                            byte temp = 0;
                            for (int i1 = 0; i1 < roundedRowSize; i1 += 2)
                            {
                                temp = scanLine[i1];
                                scanLine[i1] = scanLine[i1 + 1];
                                scanLine[i1 + 1] = temp;
                            }
                        }

                        // Tracing one group s0..s3 with index starting at Offset: case 0 writes s0
                        // to byte 0, case 1 writes s1 to byte 3, case 2 writes s2 to bytes 1 and
                        // 4, and case 3 writes s3 to bytes 2 and 5, then moves index on by 2. So
                        // [10, 20, 30, 40] becomes [10, 30, 40, 20, 30, 40].
                        for (int m = 0; m < rowSize; m += 1)
                        {
                            switch (m % 4)
                            {
                                case 0:
                                    raster[m + index] = scanLine[m];
                                    break;
                                case 1:
                                    raster[m + index + 2] = scanLine[m];
                                    break;
                                case 2:
                                    raster[m + index - 1] = raster[m + index + 2] = scanLine[m];
                                    break;
                                case 3:
                                    raster[m + index - 1] = raster[m + index + 2] = scanLine[m];
                                    index += 2;
                                    break;
                            }
                        }
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)WJ, StringTable.Get(10815));
                    if (DEC.FO)
                    {
                        DEC.SOB(ex.Message, StringTable.Get(10902));
                    }
                }
                finally
                {
                    ZE.SB(0L, QCB.A);
                }
            }
            /// <summary>
            /// Reads 3 bytes per pixel straight into each raster row, then byte-swaps the row in
            /// place when LR reports swapping is needed.
            /// </summary>
            private void NR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                int rowSize = CS.D * 3;
                int frameStride = CS.C * rowSize;
                long pos = ZE.SB((long)CS.J + frameStride * CS.S, QCB.A);
                bool invert = LR(XJ.I == RL.B, (ImGearMetadataTree)(page.Metadata.Child));
                int roundedRowSize = 0;
                if (invert)
                {
                    // For an odd row length the last byte has no partner and is left as read: D =
                    // 5 gives rowSize 15, so only the first 14 bytes are swapped in pairs.
                    if (rowSize % 2 == 0)
                    {
                        roundedRowSize = rowSize;
                    }
                    else
                    {
                        roundedRowSize = rowSize - 1;
                    }
                }
                try
                {
                    KN dib = (KN)page.DIB;
                    int i = 0;
                    while (i < ((ImGearDIB)dib).Height)
                    {
                        ImGearArrayRef rowArrayRef = ((ImGearDIB)dib).GetRaster(i);
                        ZE.VB((byte[])(rowArrayRef.Content), rowArrayRef.Offset, rowSize);
                        if (invert)
                        {
                            byte[] raster = (byte[])(rowArrayRef.Content);
                            byte temp = 0;
                            for (int i1 = 0; i1 < roundedRowSize; i1 += 2)
                            {
                                temp = raster[rowArrayRef.Offset + i1];
                                raster[rowArrayRef.Offset + i1] = raster[rowArrayRef.Offset + i1 + 1];
                                raster[rowArrayRef.Offset + i1 + 1] = temp;
                            }
                        }

                        i += 1;
                    }

                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)WJ, StringTable.Get(10815));
                    if (DEC.FO)
                    {
                        DEC.SOB(ex.Message, StringTable.Get(10902));
                    }
                }
                finally
                {
                    ZE.SB(0L, QCB.A);
                }
            }
            /// <summary>
            /// Scatters count bytes from source into one channel of an interleaved row, starting at
            /// offset + channel and moving step bytes per pixel: channel 1 with step 3 and offset 0
            /// writes target[1], target[4], target[7] and so on.
            /// </summary>
            private void OR (byte[] source, int channel, byte[] target, int offset, int count, int step)
            {
                int pos = offset + channel;
                for (int i = 0; i < count; i += 1)
                {
                    target[pos] = source[i];
                    pos += step;
                }
            }
            /// <summary>
            /// Reads planar colour data: every row of plane 0, then every row of plane 1, then
            /// plane 2, each row D bytes. OR interleaves each plane row into its channel using CS.A
            /// as the pixel stride. A frame is 3 * C * D bytes, which sets the seek for frame S.
            /// </summary>
            private void PR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                int rowSize = CS.D;
                byte[] buffer = new byte[rowSize];
                long pos = ZE.SB((long)CS.J + ((3 * CS.C) * CS.D) * CS.S, QCB.A);
                try
                {
                    for (int i = 0; i < 3; i += 1)
                    {
                        for (int j = 0; j < CS.C; j += 1)
                        {
                            ImGearDIB raster = page.DIB;
                            ImGearArrayRef rasterRef = raster.GetRaster(j);
                            ImGearArrayRef currentRef = rasterRef;
                            ZE.VB(buffer, 0, rowSize);
                            OR(buffer, i, (byte[])(currentRef.Content), currentRef.Offset, CS.D, CS.A);
                        }
                    }

                    // Returning from inside the try still runs the finally block, so the stream is
                    // rewound here too.
                    return;
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)WJ, StringTable.Get(10815));
                    if (DEC.FO)
                    {
                        string messageSource = StringTable.Get(10902);
                        DEC.SOB(ex.Message, messageSource);
                    }
                }
                finally
                {
                    long pos1 = ZE.SB(0L, QCB.A);
                }
            }
            /// <summary>
            /// Peeks at the next two bytes and reports whether they are 0xFF 0xD8, the JPEG
            /// start-of-image marker, then seeks back so the stream position is unchanged. If
            /// RB(pos + 2) fails, it throws error code 10 instead.
            /// </summary>
            private bool QR (UU stream)
            {
                long pos = stream.PB;
                byte bVal1 = 0;
                byte bVal2 = 0;
                if (stream.RB(pos + 2))
                {
                    bVal1 = stream.UB();
                    bVal2 = stream.UB();
                    long pos1 = stream.SB(pos, QCB.A);
                }
                else
                {
                    ImGearException.ThrowError((ImGearErrorCodes)10, StringTable.Get(10973));
                }

                return ((bVal1 == 0xFF) && (bVal2 == 0xD8));
            }
            private void RR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                long pos1 = ZE.SB((long)CS.J, QCB.A);
                UU source = TR();
                SR(source);
                if (this.CK != null)
                {
                    new NVB().QO(page, source, CK);
                }
                else
                {
                    ImGearException.ThrowError((ImGearErrorCodes)18);
                }

                if (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I && page.DIB.ChannelDepths[0] > AK.F)
                {
                    ImGearRasterProcessing.ChangeChannelDepths(page, new int[] { AK.F }, true);
                }
            }
            /// <summary>
            /// Scans up to WJ byte pairs for 0xFF 0xD8. Pairs are read two bytes at a time, so only
            /// markers at an even distance from the start are found. A marker at offset 4 matches
            /// on the third pair, leaving the stream at 6, and the seek back of 2 puts it on the
            /// marker. With no match, the stream is moved back a fixed 32 bytes.
            /// </summary>
            public static void SR (UU stream)
            {
                byte v1 = 0;
                byte v2 = 0;
                bool found = false;
                for (int i = 0; i < WJ && !found; i += 1)
                {
                    v1 = stream.UB();
                    v2 = stream.UB();
                    found = ((v1 == 0xFF) && (v2 == 0xD8));
                }

                if (found)
                {
                    stream.SB(-2L, QCB.B);
                }
                else
                {
                    stream.SB(-32L, QCB.B);
                }
            }
            /// <summary>
            /// Positions ZE at the encapsulated pixel data and returns the stream to decode. The
            /// first tag read must be 0xFFFEE000, or error 10 is thrown. For frame 0 it walks every
            /// item to the sequence delimiter; for other frames it only reads the item length.
            /// </summary>
            public UU TR ()
            {
                if (!QR(ZE))
                {
                    this.AS();
                }

                int tag = VOB(ZE);
                if (tag != unchecked((int)0xFFFEE000))
                {
                    ImGearException.ThrowError((ImGearErrorCodes)10, StringTable.Get(10973));
                }

                if (CS.S == 0)
                {
                    long offset = ZE.PB;
                    List<KeyValuePair<long, int>> offsetLengths = new List<KeyValuePair<long, int>>(2);
                    // Stepping back 4 bytes makes the loop read the first item's tag again, so
                    // that item is recorded like the rest.
                    long pos = ZE.SB(-4L, QCB.B);
                    try
                    {
                        bool reading = true;
                        while (reading && ZE.PB < ZE.QB)
                        {
                            tag = VOB(ZE);
                            switch ((ImGearDICOMTagsIDs)tag)
                            {
                                case ImGearDICOMTagsIDs.Item:
                                    int length = ZE.JC();
                                    // A length that is negative or longer than the rest of the
                                    // stream is written out in the current byte order and read
                                    // back with the routine chosen for that order, and the result
                                    // is used as the length.
                                    if (length < 0 || length > (ZE.QB - ZE.PB))
                                    {
                                        byte[] buffer = new byte[4];
                                        TL.O(length, buffer, 0, ZE.FC);
                                        if (ZE.FC == RL.A)
                                        {
                                            length = TL.I(buffer, 0);
                                        }
                                        else
                                        {
                                            length = TL.H(buffer, 0);
                                        }
                                    }
                                    // Each entry records where an item's data starts and how long
                                    // it is, and the stream skips past that data to the next tag.
                                    offsetLengths.Add(new KeyValuePair<long, int>(ZE.PB, length));
                                    ZE.SB((long)length, QCB.B);
                                    break;
                                case ImGearDICOMTagsIDs.SequenceDelimitationItem:
                                    reading = false;
                                    break;
                                default:
                                    // Any tag other than an item or the sequence delimiter, or any
                                    // exception while walking, discards the list, so the plain
                                    // stream is returned.
                                    offsetLengths.Clear();
                                    reading = false;
                                    break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        offsetLengths.Clear();
                    }
                    // offset is just past the first item tag, so adding 4 also skips that item's
                    // length and leaves ZE at the start of its data.
                    ZE.SB(offset + 4, QCB.A);
                    // Only two or more fragments are joined into a SegmentedStream; with one
                    // fragment, ZE is returned already positioned at its data.
                    if (offsetLengths.Count > 1)
                    {
                        return new SegmentedStream(offsetLengths, ZE);
                    }
                }
                else
                {
                    ZE.JC();
                }

                return ZE;
            }
            /// <summary>
            /// Decodes an encapsulated frame through the JPEG 2000 filter from the global filter
            /// registry. Both the filter and BK must be present, otherwise error 19 is thrown; the
            /// channel-depth reduction is the same as RR's.
            /// </summary>
            private void UR (ImGearRasterPage page, DicomFormat.DicomSaveOptions context)
            {
                ZE.SB((long)CS.J, QCB.A);
                UU source = TR();
                KK JP2F = (KK)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG2K);
                if (JP2F != null && BK != null)
                {
                    JP2F.QO(page, source, BK);
                }
                else
                {
                    ImGearException.ThrowError((ImGearErrorCodes)19, StringTable.Get(11058));
                }

                if ((page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I) && (page.DIB.ChannelDepths[0] > AK.F))
                {
                    ImGearRasterProcessing.ChangeChannelDepths(page, new int[] { AK.F }, true);
                }
            }
            /// <summary>
            /// Adds each plane byte, shifted by 8 * byteIndex, to the short sample instead of
            /// assigning it, so one call per byte plane builds the sample. Starting from zero, 0x12
            /// with byteIndex 1 adds 0x1200 and 0x34 with byteIndex 0 adds 0x34, giving 0x1234.
            /// unchecked lets values that pass 0x7FFF wrap to negative shorts.
            /// </summary>
            private void VR (short[] raster, int offset, byte[] plane, int byteIndex)
            {
                unchecked
                {
                    for (int i = 0; i < plane.Length; ++i)
                        raster[offset + i] += (short)(plane[i] << (8 * byteIndex));
                }
            }
            /// <summary>
            /// Writes the plane bytes into one channel of a row of 3-byte pixels at offset + i * 3
            /// + channel; the plane's length sets how many pixels are written.
            /// </summary>
            private void VR(byte[] raster, int offset, byte[] plane, int channel)
            {
                for (int i = 0; i < plane.Length; ++i)
                    raster[i * 3 + offset + channel] = plane[i];
            }
            /// <summary>
            /// Decodes one colour channel's plane through EEC, built from the save options, the
            /// stream, C and Z. Each row is Z / 3 bytes and is interleaved into the given channel.
            /// It rewinds the stream it was given, not ZE.
            /// </summary>
            private void WR (ImGearRasterPage page, UU stream, int channel, DicomFormat.DicomSaveOptions context)
            {
                WJ source = new EEC(context.CalculateCharacterSet, stream, CS.C, CS.Z);
                try
                {
                    byte[] buffer = new byte[CS.Z / 3];
                    for (int i = 0; i < CS.C; ++i)
                    {
                        ImGearArrayRef rasterRef = page.DIB.GetRaster(i);
                        byte[] raster = (byte[])rasterRef.Content;
                        source.DB(stream, buffer, 0, buffer.Length);
                        this.VR(raster, rasterRef.Offset, buffer, channel);
                    }
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)WJ, StringTable.Get(10815));
                    if (DEC.FO)
                    {
                        string messageSource = StringTable.Get(10902);
                        DEC.SOB(ex.Message, messageSource);
                    }
                }
                finally
                {
                    stream.SB(0L, QCB.A);
                }
            }
            /// <summary>
            /// Decodes one byte plane of 16-bit samples, D bytes per row, and merges it into the
            /// short raster. Passing 1 - byteIndex means byteIndex 0 lands in the high byte (shift
            /// 8) and byteIndex 1 in the low byte.
            /// </summary>
            private void XR (ImGearRasterPage page, UU stream, int byteIndex, DicomFormat.DicomSaveOptions context)
            {
                WJ source = new EEC(context.CalculateCharacterSet, stream, CS.C, CS.Z);
                try
                {
                    byte[] buffer = new byte[CS.D];
                    for (int i = 0; i < CS.C; ++i)
                    {
                        ImGearArrayRef rasterRef = page.DIB.GetRaster(i);
                        short[] raster = (short[])rasterRef.Content;
                        source.DB(stream, buffer, 0, buffer.Length);
                        this.VR(raster, rasterRef.Offset, buffer, 1 - byteIndex);
                    }

                    return;
                }
                catch (EndOfStreamException ex)
                {
                    ImGearWarning.D((ImGearErrorCodes)WJ, StringTable.Get(10815));
                    if (DEC.FO)
                    {
                        string messageSource = StringTable.Get(10902);
                        DEC.SOB(ex.Message, messageSource);
                    }
                }
                finally
                {
                    long pos1 = stream.SB(0L, QCB.A);
                }
            }
        }
    }
}
