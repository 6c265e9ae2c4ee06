/*
 * Serializes DICOM data elements and pixel data to an XZ writer. XBC reads a three-number
 * descriptor and a value array from a metadata tree into counts and a ushort table. ACC writes the
 * pixel data of one frame. It either streams chunks from an MCC source (FB) or renders an
 * ImGearRasterPage (GB) as raw samples, planar or interleaved color, or encapsulated JPEG, JPEG
 * 2000 or RLE fragments. BCC writes one element as tag, optional VR, length and value. For pixel
 * data it hands the value step to ACC through the H delegate chosen by ACC's constructor.
 */
using System;
using System.Globalization;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;

namespace A
{
    internal partial class OCC : BV
    {
        internal partial class XBC
        {
            /// <summary>
            /// Reads the first three entries of the descriptor leaf into A, B and C when that leaf
            /// holds an array of more than two items, then replaces A with the data leaf's length
            /// and fills D with each value converted to ushort; if the data leaf is missing or not
            /// an array it returns early and D is not assigned here.
            /// </summary>
            public XBC(ImGearMetadataTree tree, ImGearDICOMTagsIDs descriptorTag, ImGearDICOMTagsIDs dataTag, bool flag)
            {
                ImGearMetadataLeaf data;
                ImGearMetadataNode node = tree.Children.LookUp((int)descriptorTag);
                if (node is ImGearMetadataLeaf)
                {
                    data = (ImGearMetadataLeaf)node;
                    if (data.Data is System.Array)
                    {
                        System.Array array = (System.Array)data.Data;
                        if (array.Length > 2)
                        {
                            A = Convert.ToInt32(array.GetValue(0));
                            B = Convert.ToInt32(array.GetValue(1));
                            C = Convert.ToInt32(array.GetValue(2));
                        }
                    }
                }
                node = tree.Children.LookUp((int)dataTag);
                if (!(node is ImGearMetadataLeaf))
                {
                    return;
                }
                data = (ImGearMetadataLeaf)node;
                if (!(data.Data is System.Array))
                {
                    return;
                }
                System.Array values = (System.Array)data.Data;
                // The descriptor's count is discarded here: A always ends up as the number of
                // values actually present.
                A = values.Length;
                D = new ushort[A];
                for (int index = 0; index < values.Length; index++)
                {
                    D[index] = Convert.ToUInt16(values.GetValue(index));
                }
            }

            /// <summary>
            /// Same descriptor reading as the other constructor, but the count in A is reconciled
            /// with the data according to the width in C, and 16-bit data can be repacked into
            /// bytes using the given byte order before D is filled.
            /// </summary>
            public XBC(ImGearMetadataTree tree, ImGearDICOMTagsIDs descriptorTag, ImGearDICOMTagsIDs dataTag, UCB byteOrder)
            {
                ImGearMetadataLeaf data;
                ImGearMetadataNode node = tree.Children.LookUp((int)descriptorTag);
                if (node is ImGearMetadataLeaf)
                {
                    data = (ImGearMetadataLeaf)node;
                    if (data.Data is System.Array)
                    {
                        System.Array array = (System.Array)data.Data;
                        if (array.Length > 2)
                        {
                            A = Convert.ToInt32(array.GetValue(0));
                            B = Convert.ToInt32(array.GetValue(1));
                            C = Convert.ToInt32(array.GetValue(2));
                        }
                    }
                }
                node = tree.Children.LookUp((int)dataTag);
                if (!(node is ImGearMetadataLeaf))
                {
                    return;
                }
                data = (ImGearMetadataLeaf)node;
                if (!(data.Data is System.Array))
                {
                    return;
                }
                System.Array values = (System.Array)data.Data;
                // Counts storage bytes: 16-bit arrays count two bytes per element, so 128 ushorts
                // give byteCount 256, while a byte array keeps its length.
                ushort[] words = values as ushort[];
                int byteCount = values.Length;
                if (byteCount > 0 && (words != null || values is short[]))
                {
                    byteCount <<= 1;
                }
                // C is the third descriptor value; only 8, 255 and 16 get special handling, and
                // any other value leaves A as read from the descriptor.
                switch (C)
                {
                    case 8:
                    case 255:
                        // A count equal to the byte count means each 16-bit word holds two 8-bit
                        // entries; e.g. A 256 with 128 words matches and triggers the repack
                        // below.
                        if (A == byteCount)
                        {
                            C = VM;
                            // True only when byteCount was doubled above, i.e. the data is
                            // nonempty ushort[] or short[]; an already byte-sized array needs no
                            // repack.
                            if (byteCount == values.Length << 1)
                            {
                                if (words != null)
                                {
                                    // Rebuilds values as byteCount bytes via YY.A in the given
                                    // byte order, so D below gets one entry per byte rather than
                                    // per word.
                                    values = YY.A(byteCount, words, 0, byteOrder);
                                }
                                else
                                {
                                    values = YY.A(byteCount, (short[])values, 0, byteOrder);
                                }
                            }
                        }
                        else if (A > values.Length)
                        {
                            // Clamps a descriptor count that claims more entries than exist.
                            A = values.Length;
                        }
                        break;
                    case 16:
                        // For 16-bit tables a count too large, or zero with anything other than
                        // exactly 65536 values, is replaced by the real length; zero with 65536
                        // values stays zero, and the A > 0 test below then leaves D unallocated.
                        if (A > values.Length || (A == 0 && values.Length != 65536))
                        {
                            A = values.Length;
                        }
                        break;
                }
                if (A > 0)
                {
                    D = new ushort[A];
                    // Bounded by both lengths, so if A is smaller than the data only the first A
                    // values are copied.
                    for (int index = 0; index < values.Length && index < D.Length; index++)
                    {
                        D[index] = Convert.ToUInt16(values.GetValue(index));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the pixel data of one frame to the shared XZ writer; which constructor is used
        /// decides whether H streams from an MCC source or renders a raster page.
        /// </summary>
        internal class ACC
        {
            /// <summary>
            /// Signature of the per-layout writer that GB selects and then invokes once.
            /// </summary>
            private delegate void PixelWriter();

            /// <summary>
            /// The flag is true when a frame is appended to a multipage file; GB uses it to skip
            /// the basic offset table.
            /// </summary>
            public delegate void ZBC(bool AppendingInMultipage);

            private XZ output;
            private ECC dataInfo;
            private RBB rasterFormat;
            private KDC syntaxInfo;

            private ImGearRasterPage page;
            private RCC.QCC settings;

            private MCC source;
            /// <summary>
            /// Set by the constructor to FB or GB, so callers such as BCC.Y invoke H without
            /// knowing which source kind is in use.
            /// </summary>
            public ZBC H;

            public ACC(XZ writer, MCC pixelSource, ECC info)
            {
                output = writer;
                page = null;
                rasterFormat = null;
                dataInfo = info;
                settings = null;

                H = FB;

                source = pixelSource;
            }

            /// <summary>
            /// Page-based writer: everything GB and the layout writers read comes from these
            /// arguments, while source stays null.
            /// </summary>
            public ACC(XZ writer, ImGearRasterPage rasterPage, RBB format, KDC syntax, ECC info, RCC.QCC options)
            {
                output = writer;
                page = rasterPage;
                rasterFormat = format;
                dataInfo = info;
                syntaxInfo = syntax;
                settings = options;

                H = GB;
            }

            /// <summary>
            /// Length value for the pixel data element. A page-based writer returns UM when OCC.PMB
            /// accepts the syntax and dataInfo.AB otherwise; a source-based writer returns UM when
            /// dataInfo.X is set and dataInfo.K otherwise, without consulting SyntaxInfo, which is
            /// null for that constructor.
            /// </summary>
            public uint I
            {
                get
                {
                    if (source == null)
                    {
                        if (OCC.PMB(SyntaxInfo))
                        {
                            return UM;
                        }
                        return (uint)dataInfo.AB;
                    }
                    if (dataInfo.X)
                    {
                        return UM;
                    }
                    return dataInfo.K;
                }
            }

            private XZ Output
            {
                get
                {
                    return output;
                }
            }

            public ECC K
            {
                get
                {
                    return dataInfo;
                }
            }

            private RBB RasterFormat
            {
                get
                {
                    return rasterFormat;
                }
            }

            private KDC SyntaxInfo
            {
                get
                {
                    return syntaxInfo;
                }
            }

            private ImGearRasterPage Page
            {
                get
                {
                    return page;
                }
            }

            /// <summary>
            /// Writes one byte per pixel, Width bytes from each row reference returned by
            /// RasterFormat.K.
            /// </summary>
            private void WriteBytePixels()
            {
                int row = 0;
                while (row < Page.DIB.Height)
                {
                    ImGearArrayRef line = RasterFormat.K(Page.DIB, row, RasterFormat);
                    Output.XB((byte[])line.Content, line.Offset, Page.DIB.Width);
                    row++;
                }
                // Multiplication binds tighter than &, so this tests whether Height*Width is odd;
                // e.g. 3x3 gives 9 bytes and one zero byte is appended to keep the value length
                // even.
                if ((Page.DIB.Height * Page.DIB.Width & 1) > 0)
                {
                    Output.XB((byte)0);
                }
            }

            /// <summary>
            /// Splits the 32-bit tag into its high 16 bits (group) and low 16 bits (element) and
            /// writes the group first; e.g. 0x00100020 becomes 0x0010 then 0x0020.
            /// </summary>
            private void WriteTag(ImGearDICOMTagsIDs tag)
            {
                ushort group = (ushort)((int)tag >> 16);
                ushort element = (ushort)((int)tag & 0xFFFF);
                output.XB(group);
                output.XB(element);
            }

            /// <summary>
            /// Emits the leading item with a zero length, i.e. an empty offset table, before the
            /// encapsulated fragments.
            /// </summary>
            private void WriteOffsetTable()
            {
                WriteTag(ImGearDICOMTagsIDs.Item);
                uint value = 0u;
                output.XB(value);
                // Seeks zero bytes relative to the current position, so the stream stays right
                // after the length just written.
                output.SB(value, NCB.Current);
            }

            /// <summary>
            /// Gathers one channel of interleaved byte samples into target: pixel i's sample sits
            /// at offset + i*channels + channel, so with 3 channels pixel 2, channel 1 is at offset
            /// + 7.
            /// </summary>
            private void ExtractChannel(byte[] data, int offset, byte[] target, int channel)
            {
                int channels = rasterFormat.C.Length;
                for (int i = 0; i < page.DIB.Width; i++)
                {
                    target[i] = data[offset + i * channels + channel];
                }
            }

            /// <summary>
            /// Splits 16-bit samples into bytes for RLE: channel 0 takes the high byte and any
            /// other channel the low byte, so 0x1234 yields 0x12 or 0x34.
            /// </summary>
            private void ExtractChannel(short[] data, int offset, byte[] target, int channel)
            {
                if (channel == 0)
                {
                    for (int i = 0; i < page.DIB.Width; i++)
                    {
                        target[i] = (byte)(data[offset + i] >> 8);
                    }
                    return;
                }
                for (int j = 0; j < page.DIB.Width; j++)
                {
                    target[j] = (byte)(data[offset + j] & 0xFF);
                }
            }

            /// <summary>
            /// Encodes one RLE segment row by row through a fresh VX encoder. For byte rows with
            /// several components and for 16-bit rows, the requested channel's bytes are first
            /// gathered into a Width-sized buffer.
            /// </summary>
            private void WriteRleSegment(int channel)
            {
                VX encoder = new VX();
                byte[] buffer = new byte[Page.DIB.Width];
                int row = 0;
                while (row < page.DIB.Height)
                {
                    ImGearArrayRef line = RasterFormat.K(Page.DIB, row, RasterFormat);
                    if (line.Content is byte[])
                    {
                        byte[] bytes = line.Content as byte[];
                        // A single-component byte row is already one plane, so it is encoded in
                        // place and channel is not used.
                        if (rasterFormat.C.Length == 1)
                        {
                            ((NX)encoder).P(output, bytes, line.Offset, buffer.Length);
                        }
                        else
                        {
                            ExtractChannel(bytes, line.Offset, buffer, channel);
                            ((NX)encoder).P(output, buffer, 0, buffer.Length);
                        }
                    }
                    else if (line.Content is short[])
                    {
                        ExtractChannel(line.Content as short[], line.Offset, buffer, channel);
                        ((NX)encoder).P(output, buffer, 0, buffer.Length);
                    }
                    row++;
                }
            }

            /// <summary>
            /// Dispatches on the transfer syntax to the matching encoder; any syntax outside these
            /// cases raises an error with code WM.
            /// </summary>
            private void WriteCompressedFrame()
            {
                KDC syntax = SyntaxInfo;
                switch (syntax.A)
                {
                    case ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1:
                    case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4:
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14:
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS:
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14:
                        WriteJpeg();
                        // After the JPEG and JPEG 2000 encoders the writer's FC setting is reset
                        // to its default; the RLE path leaves FC unchanged.
                        output.FC = default(UCB);
                        return;
                    case ImGearDICOMTransferSyntaxes.RLE:
                        WriteRle();
                        return;
                    case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
                    case ImGearDICOMTransferSyntaxes.JPEG_2K:
                        WriteJpeg2000();
                        output.FC = default(UCB);
                        return;
                }
                ImGearException.ThrowError((ImGearErrorCodes)WM, UDC.B(200002));
            }

            /// <summary>
            /// Delegates to the format filter registered under id 45, cast to BV, passing
            /// compression 11 and the syntax object derived from settings.FC by OCC.NMB, with the
            /// shared output as target.
            /// </summary>
            private void WriteJpeg2000()
            {
                ImGearSaveOptions particulars = new ImGearSaveOptions();
                BV filter = (BV)ImGearFileFormats.Filters.Get((ImGearFormats)45);
                TU syntax = OCC.NMB(settings.FC);
                filter.XO(page, output, 0, (ImGearCompressions)11, (ImGearSavingModes)0, particulars, syntax, rasterFormat);
            }

            private void WriteJpeg()
            {
                ImGearSaveOptions particulars = new ImGearSaveOptions();
                // Only the lossy, baseline and extended syntaxes get the Full method; every other
                // syntax routed here is encoded with the Lossless method.
                HAC.TYB jpegMethod = ((settings.FC == ImGearDICOMTransferSyntaxes.JPEG_LOSSY || settings.FC == ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1) || settings.FC == ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4) ? OCC.TQ(HAC.UYB.Full) : OCC.TQ(HAC.UYB.Lossless);
                HAC.JD(page, output, particulars, jpegMethod, rasterFormat);
            }

            private void WriteRle()
            {
                // One segment per byte of each pixel: components times bytes per channel, so 3
                // components at 8 bits give 3 and 1 component at 16 bits gives 2.
                int segments = rasterFormat.C.Length * page.DIB.BitsPerChannel / 8;
                // For color space 1 with three components whose first entry in C is 8 but
                // BitsPerChannel above 8, the count is divided back to one per component; e.g. 16
                // bits gives 6 / 2 = 3.
                if (rasterFormat.A.Color == (ImGearColorSpaceIDs)1 && page.DIB.BitsPerChannel > 8 && (rasterFormat.C.Length == 3 && rasterFormat.C[0] == 8))
                {
                    segments /= page.DIB.BitsPerChannel / 8;
                }
                // Header layout: segment count, then WM offsets written as zero placeholders;
                // segments must not exceed WM or offsets[i] below goes out of range.
                uint start = (uint)output.PB;
                output.XB(segments);
                uint[] offsets = new uint[WM];
                YY.O(offsets, 0u);
                for (int i = 0; i < WM; i++)
                {
                    output.XB(offsets[i]);
                }
                for (int i = 0; i < segments; i++)
                {
                    uint position = (uint)output.PB;
                    // Offsets are relative to the start of the header, not to the stream.
                    offsets[i] = position - start;
                    WriteRleSegment(i);
                }
                long end = output.PB;
                // start + 4 skips the segment count written first, so the rewrite lands on the
                // placeholder offsets; the final seek returns to the end of the last segment.
                output.SB((long)(start + 4u), NCB.Begin);
                for (int i = 0; i < WM; i++)
                {
                    output.XB(offsets[i]);
                }
                output.SB(end, NCB.Begin);
            }

            /// <summary>
            /// Writes one frame as an item with a length fixed up afterwards, followed by a
            /// sequence delimitation item with zero length.
            /// </summary>
            private void WriteEncapsulated()
            {
                WriteTag(ImGearDICOMTagsIDs.Item);
                // The length is not known until the frame is compressed, so its position is
                // remembered and a zero is written as a placeholder.
                long lengthPosition = output.PB;
                uint value = 0u;
                output.XB(value);
                uint start = (uint)output.PB;
                WriteCompressedFrame();
                uint end = (uint)output.PB;
                uint length = end - start;
                // Odd fragment lengths are padded with a zero byte and counted; e.g. 1001
                // compressed bytes are stored as 1002.
                if ((length & 1) > 0u)
                {
                    output.XB((byte)0);
                    length++;
                    end++;
                }
                // Seeks back to the placeholder, writes the real length, then returns to the end
                // so the delimiter follows the fragment.
                output.SB(lengthPosition, NCB.Begin);
                output.XB(length);
                output.SB(end, NCB.Begin);
                WriteTag(ImGearDICOMTagsIDs.SequenceDelimitationItem);
                value = 0u;
                output.XB(value);
            }

            /// <summary>
            /// Writes Width 16-bit samples per row; no padding is needed since two-byte samples
            /// keep the total even.
            /// </summary>
            private void WriteShortPixels()
            {
                int row = 0;
                while (row < Page.DIB.Height)
                {
                    ImGearArrayRef line = RasterFormat.K(Page.DIB, row, RasterFormat);
                    Output.XB((short[])line.Content, line.Offset, Page.DIB.Width);
                    row++;
                }
            }

            /// <summary>
            /// Same row loop as WriteShortPixels with 32-bit samples.
            /// </summary>
            private void WriteIntPixels()
            {
                int row = 0;
                while (row < Page.DIB.Height)
                {
                    ImGearArrayRef line = RasterFormat.K(Page.DIB, row, RasterFormat);
                    Output.XB((int[])line.Content, line.Offset, Page.DIB.Width);
                    row++;
                }
            }

            /// <summary>
            /// Writes count samples of one channel from an interleaved row, stepping by stride (the
            /// component count) from offset + channel.
            /// </summary>
            private void WritePlane(byte[] data, int offset, int channel, int stride, int count)
            {
                for (int i = 0; i < count; i++)
                {
                    Output.XB(data[offset + i * stride + channel]);
                }
            }

            /// <summary>
            /// Writes color planar: every row of channel 0, then every row of channel 1, and so on,
            /// with one zero pad byte when the total byte count is odd.
            /// </summary>
            private void WritePlanar()
            {
                int lineLength = Page.DIB.Width * RasterFormat.C.Length;
                // Every pixel's samples are written in full, so a 4:2:2 interpretation on the
                // shared ECC is replaced by YBR_FULL before writing.
                if (K.B == ImGearDICOMPhotoInterpretations.YBR_FULL_422 || K.B == ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422)
                {
                    K.B = ImGearDICOMPhotoInterpretations.YBR_FULL;
                }
                int channels = RasterFormat.C.Length;
                for (int channel = 0; channel < channels; channel++)
                {
                    int row = 0;
                    while (row < Page.DIB.Height)
                    {
                        ImGearArrayRef line = RasterFormat.K(Page.DIB, row, RasterFormat);
                        WritePlane((byte[])line.Content, line.Offset, channel, RasterFormat.C.Length, Page.DIB.Width);
                        row++;
                    }
                }
                // Height * lineLength is the total bytes across all planes; an odd total gets one
                // pad byte.
                if ((Page.DIB.Height * lineLength & 1) > 0)
                {
                    Output.XB((byte)0);
                }
            }

            /// <summary>
            /// Writes three samples per pixel, row by row. A 4:2:2 interpretation is converted to
            /// YBR_FULL just below, and each row is written from the row content.
            /// </summary>
            private void WriteInterleaved()
            {
                int lineLength = Page.DIB.Width * 3;
                if (K.B == ImGearDICOMPhotoInterpretations.YBR_FULL_422 || K.B == ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422)
                {
                    K.B = ImGearDICOMPhotoInterpretations.YBR_FULL;
                }
                int row = 0;
                while (row < Page.DIB.Height)
                {
                    ImGearArrayRef line = RasterFormat.K(Page.DIB, row, RasterFormat);
                    ImGearDICOMPhotoInterpretations interpretation = K.B;
                    if (interpretation == ImGearDICOMPhotoInterpretations.YBR_FULL)
                    {
                        Output.XB((byte[])line.Content, line.Offset, lineLength);
                    }
                    else
                    {
                        Output.XB((byte[])line.Content, line.Offset, lineLength);
                    }
                    row++;
                }
                // Same odd-length padding as the other raw writers; e.g. width 3 and height 1 give
                // 9 bytes and one zero byte.
                if ((Page.DIB.Height * lineLength & 1) > 0)
                {
                    Output.XB((byte)0);
                }
            }

            /// <summary>
            /// Default writer in GB, raised when the compression has no case.
            /// </summary>
            private void ThrowUnsupported()
            {
                ImGearException.ThrowError((ImGearErrorCodes)2, UDC.B(200061));
            }

            /// <summary>
            /// Copies source.H bytes in chunks of at most source.G: e.g. H 10 and G 4 give two full
            /// chunks and one partial chunk of 4, 4 and 2 bytes. Each source.I(count) call fills
            /// source.F before that chunk is written, and G must be nonzero for DivRem.
            /// </summary>
            public void FB(bool AppendingInMultipage)
            {
                int remainder;
                int fullChunks = Math.DivRem(source.H, source.G, out remainder);
                int partialChunk = ((remainder > 0) ? 1 : 0);
                int chunks = fullChunks + partialChunk;
                for (int i = 0; i < chunks; i++)
                {
                    int count = Math.Min(source.G, source.H - i * source.G);
                    source.I(count);
                    output.XB(source.F, 0, count);
                }
            }

            /// <summary>
            /// Picks a writer from the compression and sample layout, then calls it exactly once.
            /// </summary>
            public void GB(bool AppendingInMultipage)
            {
                PixelWriter writer = ThrowUnsupported;
                switch (SyntaxInfo.D)
                {
                    case (ImGearCompressions)1:
                        // Raw data is dispatched on the value OCC.FU derives from the component
                        // layout: 8 for bytes, 9 to 16 for shorts, 32 for ints, and 24 for
                        // three-byte color; other values raise error 9.
                        switch (OCC.FU(RasterFormat.C))
                        {
                            case 8:
                                writer = WriteBytePixels;
                                break;
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                            case 13:
                            case 14:
                            case 15:
                            case 16:
                                writer = WriteShortPixels;
                                break;
                            case 32:
                                writer = WriteIntPixels;
                                break;
                            case 24:
                                // settings.IC zero selects interleaved color; any other value
                                // selects planar.
                                if ((int)settings.IC == 0)
                                {
                                    writer = WriteInterleaved;
                                }
                                else
                                {
                                    writer = WritePlanar;
                                }
                                break;
                            default:
                                ImGearException.ThrowError((ImGearErrorCodes)9, UDC.B(200178));
                                break;
                        }
                        break;
                    case (ImGearCompressions)7:
                    case (ImGearCompressions)8:
                    case (ImGearCompressions)11:
                        // The offset table is written only for the first frame; appended frames go
                        // straight to their fragment.
                        if (!AppendingInMultipage)
                        {
                            WriteOffsetTable();
                        }

                        writer = WriteEncapsulated;
                        break;
                }
                writer();
            }
        }

        internal partial class BCC
        {
            /// <summary>
            /// Writer shared with the ACC created for pixel data.
            /// </summary>
            private XZ C;

            /// <summary>
            /// Group (high 16 bits of the tag); E holds the element (low 16 bits).
            /// </summary>
            private ushort D;

            private ushort E;

            private readonly RBC B = RBC.I;

            /// <summary>
            /// VR of the element, used to choose the length layout in U and the value encoding.
            /// </summary>
            private ImGearDICOMValueRepresentations F = ImGearDICOMValueRepresentations.None;

            /// <summary>
            /// Length written by U; set to -1 or 0 there for sequences and the three special tags.
            /// </summary>
            private int G;

            private int H;

            /// <summary>
            /// Value prepared for writing: a scalar or an array consumed by W or X.
            /// </summary>
            private object I;

            /// <summary>
            /// True for explicit VR, which adds the VR code and changes the length layout.
            /// </summary>
            private bool J;

            private bool K;

            private bool L;

            private int M;

            private MCC N;

            private ACC O;

            /// <summary>
            /// Copy of options.MC; when set, pixel data is not handed to ACC and may get length -1
            /// under an encapsulated syntax.
            /// </summary>
            private bool P;

            private const byte A = 32;

            /// <summary>
            /// Element built from a bare tag, VR and value, with no pixel handling.
            /// </summary>
            public BCC(XZ writer, int tag, ImGearDICOMValueRepresentations valueRepresentation, object value, bool explicitVr)
            {
                C = writer;
                J = explicitVr;
                CB(tag, valueRepresentation, value);
            }

            /// <summary>
            /// Pixel element fed from an MCC source, which must not be null. UB runs first and the
            /// ACC is built after it on the same writer C.
            /// </summary>
            public BCC(XZ writer, ImGearMetadataLeaf leaf, bool explicitVr, KDC syntax, MCC pixelSource, ECC info, RCC.QCC options, int level, RBC stringEncoder)
            {
                B = stringEncoder;
                if (pixelSource == null)
                {
                    ImGearException.ThrowError((ImGearErrorCodes)35, UDC.B(200440));
                }

                N = pixelSource;

                UB(writer, leaf.Tag, explicitVr, level);

                P = options.MC;

                O = new ACC(C, pixelSource, info);
                // Only leaves of format 48 get VR resolution and length calculation; the VR comes
                // from the leaf's NativeType when it is a VR, otherwise from OB for the tag.
                if (leaf.Format == (ImGearMetadataFormats)48)
                {
                    if (leaf.NativeType is ImGearDICOMValueRepresentations)
                    {
                        F = (ImGearDICOMValueRepresentations)leaf.NativeType;
                    }
                    else
                    {
                        F = OB(leaf.Tag);
                    }

                    int length = 0;
                    // For tag 2145386512 nothing is encoded: the length becomes -1 only when P is
                    // set, this is the top level and OCC.PMB accepts the syntax, and stays 0
                    // otherwise.
                    if (leaf.Tag != 2145386512)
                    {
                        BB(leaf.Tag);
                        if (E != 0 && F != ImGearDICOMValueRepresentations.None)
                        {
                            I = NB(leaf.Data, out length);
                        }
                    }
                    else if (P && level == 0 && OCC.PMB(syntax))
                    {
                        length = -1;
                    }

                    TB(length);
                }
            }

            /// <summary>
            /// Element from a raster page; PB decides whether it is pixel data, and an ACC is built
            /// only for pixel data when P is off.
            /// </summary>
            public BCC(XZ writer, ImGearMetadataLeaf leaf, bool explicitVr, ImGearRasterPage rasterPage, RBB format, KDC syntax, ECC info, RCC.QCC options, int level, RBC stringEncoder)
            {
                B = stringEncoder;
                UB(writer, leaf.Tag, explicitVr, level);

                P = options.MC;

                bool isPixelData = false;
                if (PB())
                {
                    isPixelData = true;
                    if (!P)
                    {
                        O = new ACC(C, rasterPage, format, syntax, info, options);
                    }
                }

                if (leaf.Format == (ImGearMetadataFormats)48)
                {
                    if (leaf.NativeType is ImGearDICOMValueRepresentations)
                    {
                        F = (ImGearDICOMValueRepresentations)leaf.NativeType;
                    }
                    else
                    {
                        F = OB(leaf.Tag);
                    }

                    // Values are encoded only for a nonzero element number and a known VR;
                    // otherwise the length stays 0.
                    int length = 0;
                    BB(leaf.Tag);
                    if (E != 0 && F != ImGearDICOMValueRepresentations.None)
                    {
                        I = NB(leaf.Data, out length);
                    }

                    // With P set, pixel data under a syntax accepted by OCC.PMB gets length -1
                    // instead of the encoded length.
                    if (P)
                    {
                        if (isPixelData && OCC.PMB(syntax))
                        {
                            length = -1;
                        }
                    }

                    TB(length);
                }
            }

            public ushort Q => D;

            public bool R => K;

            public int S => M;

            private void T()
            {
                C.XB(D);
                C.XB(E);
            }

            /// <summary>
            /// Writes the length field. With explicit VR the three special tags write G as -1 or 0
            /// with no reserved bytes. The listed long-form VRs write two zero bytes and then G as
            /// an int, -1 for sequences, and every other VR writes G truncated to 16 bits. With
            /// implicit VR G is always written as an int.
            /// </summary>
            private void U()
            {
                int tag = RB;
                if (J)
                {
                    if (-73728 == tag)
                    {
                        G = -1;
                        C.XB(G);
                        return;
                    }
                    if (-73715 == tag || -73507 == tag)
                    {
                        G = 0;
                        C.XB(G);
                        return;
                    }
                    if (F == ImGearDICOMValueRepresentations.OtherByteString || F == ImGearDICOMValueRepresentations.OtherFloatString || F == ImGearDICOMValueRepresentations.OtherWordString || F == ImGearDICOMValueRepresentations.SequenceOfItems || F == ImGearDICOMValueRepresentations.UnlimitedText || F == ImGearDICOMValueRepresentations.Unknown)
                    {
                        byte[] buffer = new byte[2];
                        C.XB(buffer);
                        if (F == ImGearDICOMValueRepresentations.SequenceOfItems)
                        {
                            G = -1;
                        }

                        C.XB(G);
                    }
                    else
                    {
                        ushort shortLength = (ushort)G;
                        C.XB(shortLength);
                    }
                }
                else
                {
                    if (F == ImGearDICOMValueRepresentations.SequenceOfItems)
                    {
                        G = -1;
                    }
                    else if (-73728 == tag)
                    {
                        G = -1;
                    }
                    else if (-73715 == tag || -73507 == tag)
                    {
                        G = 0;
                    }
                    C.XB(G);
                }
            }

            /// <summary>
            /// Writes the VR code from IDC's table converted by CQ.A, logging it first when OCC.XM
            /// is set.
            /// </summary>
            private void V()
            {
                JDC vrInfo = IDC.D(F);
                if (OCC.XM)
                {
                    OCC.MMB(UDC.B(200249));
                    OCC.MMB(vrInfo.A);
                    OCC.MMB(UDC.B(200249));
                }

                C.XB(CQ.A(vrInfo.A));
            }

            /// <summary>
            /// Writes one scalar through the matching typed overload; a value of any other type,
            /// including a string or null, writes nothing.
            /// </summary>
            private void W(object value)
            {
                if (value is byte)
                {
                    C.XB((byte)value);
                    return;
                }
                if (value is ushort)
                {
                    C.XB((ushort)value);
                    return;
                }
                if (value is short)
                {
                    C.XB((short)value);
                    return;
                }
                if (value is uint)
                {
                    C.XB((uint)value);
                    return;
                }
                if (value is int)
                {
                    C.XB((int)value);
                    return;
                }
                if (value is float)
                {
                    C.XB((float)value);
                    return;
                }
                if (value is double)
                {
                    C.XB((double)value);
                }
            }

            /// <summary>
            /// Writes an array value with its type taken from the first element; an empty array
            /// writes nothing.
            /// </summary>
            private void X(System.Array values)
            {
                if (values.Length < 1)
                {
                    return;
                }
                int offset = 0;
                byte[] chunk = null;
                object first = values.GetValue(0);
                // Byte values are written in one call; if the first element is a byte but the
                // array is not byte[], nothing is written.
                if (first is byte)
                {
                    chunk = values as byte[];
                    if (chunk != null)
                    {
                        C.XB(chunk);
                    }
                    return;
                }

                while (offset < values.Length)
                {
                    // Other types are converted in blocks of at most 262144 elements using the
                    // writer's byte order C.FC; e.g. 600000 ushorts become blocks of 262144,
                    // 262144 and 75712 elements, two bytes each.
                    int count = Math.Min(262144, values.Length - offset);
                    if (first is ushort)
                    {
                        chunk = YY.A(count * 2, values as ushort[], offset, C.FC);
                    }
                    else if (first is short)
                    {
                        chunk = YY.A(count * 2, values as short[], offset, C.FC);
                    }
                    else if (first is uint)
                    {
                        chunk = YY.A(count * 4, values as uint[], offset, C.FC);
                    }
                    else if (first is int)
                    {
                        chunk = YY.A(count * 4, values as int[], offset, C.FC);
                    }
                    else if (first is float)
                    {
                        chunk = YY.A(count * 4, values as float[], offset, C.FC);
                    }
                    else if (first is double)
                    {
                        chunk = YY.A(count * 8, values as double[], offset, C.FC);
                    }

                    if (chunk != null)
                    {
                        C.XB(chunk);
                    }

                    offset += count;
                }
            }

            /// <summary>
            /// Pixel data with P off is produced by ACC through H; any other value goes to X for
            /// arrays or W for scalars.
            /// </summary>
            private void Y()
            {
                if (PB() && !P)
                {
                    O.H(false);
                    return;
                }
                if (I is System.Array)
                {
                    X((System.Array)I);
                }
                else
                {
                    W(I);
                }
            }

            /// <summary>
            /// Writes the complete element. The VR is skipped under implicit VR and for the three
            /// special tags, and the value is skipped for those tags and for sequences, whose
            /// lengths U sets to -1 or 0.
            /// </summary>
            public void Z()
            {
                if (OCC.XM)
                {
                    OCC.MMB(UDC.B(200252));
                    OCC.MMB(Convert.ToString(RB, 16));
                    OCC.MMB((object)Convert.ToString(C.PB), UDC.B(200261));
                }

                int tag = RB;
                T();
                if (J && -73728 != tag && -73715 != tag && -73507 != tag)
                {
                    V();
                }

                if (OCC.XM)
                {
                    OCC.LMB((object)Convert.ToString(G), UDC.B(200272));
                }

                U();
                if (-73728 != tag && -73715 != tag && -73507 != tag && F != ImGearDICOMValueRepresentations.SequenceOfItems)
                {
                    Y();
                }

                // When L is set, SB is written after the value.
                if (L)
                {
                    C.XB(SB);
                }
            }

            /// <summary>
            /// Writes the element like Z but without the special-tag checks, and returns the stream
            /// position where the value bytes start, captured after the length field.
            /// </summary>
            public long AB()
            {
                long position = 0L;
                if (OCC.XM)
                {
                    OCC.MMB(UDC.B(200281));
                    OCC.MMB(Convert.ToString(RB, 16));
                    OCC.MMB(UDC.B(200302) + C.PB.ToString());
                    OCC.LMB(UDC.B(200317) + G.ToString());
                }

                T();
                if (J)
                {
                    V();
                }

                U();
                position = C.PB;
                Y();
                return position;
            }

            /// <summary>
            /// Splits a tag into group and element; e.g. 0x00280010 gives D 0x0028 and E 0x0010.
            /// </summary>
            private void BB(int tag)
            {
                D = (ushort)(tag >> 16);
                E = (ushort)(tag & 0xFFFF);
            }

            private void CB(int tag, ImGearDICOMValueRepresentations valueRepresentation, object value)
            {
                BB(tag);
                F = valueRepresentation;
                int length;
                I = NB(value, out length);
                TB(length);
            }

            /// <summary>
            /// Fits text to the width vrInfo.B. Longer text is cut to B characters. Shorter text
            /// raises a warning for GDC.B, is padded with spaces only for tag 2621448 under GDC.A,
            /// and is otherwise returned unchanged.
            /// </summary>
            private string DB(string text, JDC vrInfo)
            {
                if (vrInfo.B < text.Length)
                {
                    text = text.Remove(vrInfo.B, text.Length - vrInfo.B);
                }
                else if (vrInfo.B > text.Length)
                {
                    switch (vrInfo.C)
                    {
                        case GDC.B:
                            ImGearWarning.D((ImGearErrorCodes)3, UDC.B(200252) + Convert.ToString(RB) + UDC.B(200330));
                            break;
                        case GDC.A:
                            if (RB == 2621448)
                            {
                                // E.g. width 16 and "ABC" gets 13 trailing spaces.
                                string padding = new string(' ', vrInfo.B - text.Length);
                                text += padding;
                            }

                            break;
                    }
                }

                return text;
            }

            /// <summary>
            /// Collects the string values, skipping non-string elements, and encodes them with the
            /// element's string encoder B for VR F; length is the encoded byte count. Width fitting
            /// applies only for GDC.B and the default GDC.
            /// </summary>
            private byte[] EB(object value, out int length)
            {
                bool adjust = false;
                JDC vrInfo = IDC.D(F);
                if (vrInfo.C == GDC.B || vrInfo.C == default(GDC))
                {
                    adjust = true;
                }

                System.Collections.Generic.List<string> list;
                if (value is System.Array)
                {
                    System.Array values = (System.Array)value;
                    list = new System.Collections.Generic.List<string>(values.Length);
                    System.Collections.IEnumerator enumerator = values.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            object current = enumerator.Current;
                            if (current is string)
                            {
                                string text = (string)current;
                                if (adjust)
                                {
                                    text = DB(text, vrInfo);
                                }

                                list.Add(text);
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator is System.IDisposable)
                        {
                            ((System.IDisposable)enumerator).Dispose();
                        }
                    }
                }
                else
                {
                    list = new System.Collections.Generic.List<string>(1);
                    if (value is string)
                    {
                        string text2 = (string)value;
                        if (adjust)
                        {
                            text2 = DB(text2, vrInfo);
                        }

                        list.Add(text2);
                    }
                }

                // A value that is neither an array nor a string yields an empty list, which is
                // still passed to the encoder.
                byte[] result = B.N(list, F);
                length = result.Length;
                return result;
            }

            /// <summary>
            /// Converts a numeric value or array to doubles and then to the VR's form. FL gives
            /// float[] at 4 bytes each, so 3 values take 12 bytes. DS gives invariant-culture
            /// strings encoded by HB, and any other VR gives double[] at 8 bytes each.
            /// </summary>
            private object FB(object value, out int length)
            {
                object result = null;
                double[] array = null;
                length = 0;
                if (value is System.Array)
                {
                    System.Array values = (System.Array)value;
                    try
                    {
                        array = new double[values.Length];
                        YY.O(array, 0.0);
                        for (int index = 0; index < values.Length; index++)
                        {
                            array[index] = Convert.ToDouble(values.GetValue(index));
                        }
                    }
                    catch (System.SystemException ex)
                    {
                        // Format and cast failures are swallowed: the array stays allocated, and
                        // entries from the failing one onward keep their zero value; every other
                        // SystemException is rethrown.
                        if (!(ex is System.FormatException) && !(ex is System.InvalidCastException))
                        {
                            throw;
                        }
                    }
                }
                else
                {
                    try
                    {
                        double[] array2 = new double[1];
                        array = array2;
                        // If this conversion fails the single entry stays 0.0, so a nonconvertible
                        // scalar is written as zero rather than skipped.
                        array[0] = Convert.ToDouble(value);
                    }
                    catch (System.SystemException ex2)
                    {
                        if (!(ex2 is System.FormatException) && !(ex2 is System.InvalidCastException))
                        {
                            throw;
                        }
                    }
                }

                if (array != null)
                {
                    switch (F)
                    {
                        case ImGearDICOMValueRepresentations.FloatingPointSingle:
                            {
                                float[] array3 = new float[array.Length];
                                for (int i = 0; i < array.Length; i++)
                                {
                                    array3[i] = Convert.ToSingle(array[i]);
                                }

                                result = array3;
                                length = ((array3 != null) ? (array3.Length * 4) : 0);
                                break;
                            }
                        case ImGearDICOMValueRepresentations.DecimalString:
                            {
                                string[] array4 = new string[array.Length];
                                for (int i = 0; i < array.Length; i++)
                                {
                                    // Invariant formatting keeps the decimal point independent of
                                    // the current culture.
                                    array4[i] = array[i].ToString(NumberFormatInfo.InvariantInfo);
                                }

                                result = HB(array4, out length);
                                break;
                            }
                        default:
                            result = array;
                            length = ((array != null) ? (array.Length * 8) : 0);
                            break;
                    }
                }

                return result;
            }
        }
    }
}
