/*
 * Reads and writes a multi-page image file made of records, each starting with an 8-byte header: a
 * 2-byte length that counts the header, a 4-byte SLB id, and 2 bytes that are skipped. GO and CX
 * detect the file, TN counts pages and VLB.P lists page offsets, all by walking these headers and
 * stopping at a length under 8. OO walks to the chosen page, collects resolution and image-segment
 * values into a ULB, and leaves the stream on the image data; RO then builds a 1-bit page from
 * that ULB and QO decodes the pixels into it. BP writes a page by starting a file or appending
 * through PrepareAppend, then WriteHeader's records, the encoded rows and WriteTrailer's records.
 */
using System;
using System.Collections;
using System.IO;

using ImageGear;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.Common;
using ImageGear.Formats.Advanced;

namespace A
{
    internal class ModcaFormat : KY
    {
        /// <summary>
        /// Size of every record header. A length below it cannot cover its own header, so TN, CX
        /// and VLB.P treat it as the end and OO as bad data; skipping a record moves length minus 8
        /// past the header.
        /// </summary>
        private const ushort RecordHeaderLength = (ushort)8;

        public ModcaFormat()
        {
            InitializeFormatInfo();
        }

        /// <summary>
        /// Record ids as JC reads them after the length field. Readers key on C (one per page), E
        /// and L; the writer emits ids as raw literals, for example 3551111168 is G and 3551066880
        /// is C.
        /// </summary>
        internal enum SLB : uint
        {
            A = 3551059712u,
            B = 3551125248u,
            C = 3551066880u,
            D = 3551132416u,
            E = 3550935808u,
            F = 3551045632u,
            G = 3551111168u,
            H = 3551047424u,
            I = 3551112960u,
            J = 3551054080u,
            K = 3551119616u,
            L = 3555654400u,
            M = 3550916352u,
            N = 3551632128u,
            O = 3551053568u,
            P = 3551119104u,
            Q = 3550898944u,
            R = 3551292160u,
            S = 3551042304u,
            T = 3555629824u,
            U = 3551234560u,
            V = 201491456u,
        }

        /// <summary>
        /// Blocks for the lead record WriteHeader writes at position 0; each block's first byte is
        /// its own length (6 and 5), and 8 header + 10 + 6 + 5 bytes give that record's length of
        /// 29.
        /// </summary>
        private static byte[] LeadParameters = new byte[6] { 6, 1, 3, 212, 3, 82 };

        private static byte[] LeadTrailer = new byte[5] { 5, 24, 1, 12, 0 };

        /// <summary>
        /// Starts the image block in the SLB.Q record; its leading 3 is its own length.
        /// </summary>
        private static byte[] ImageBlockPrefix = new byte[3] { 3, 67, 1 };

        /// <summary>
        /// Comes before the width and height in the SLB.Q record; its first byte 9 counts these 3
        /// bytes plus the two 3-byte sizes that follow.
        /// </summary>
        private static byte[] ImageBlockSizePrefix = new byte[3] { 9, 76, 2 };


        /// <summary>
        /// Sets the base class's format id and three strings looked up through JMB.B; the
        /// constructor calls it once.
        /// </summary>
        private void InitializeFormatInfo()
        {
            A = (ImGearFormats)7;
            B = JMB.B(13102);
            C = JMB.B(13113);
            D = JMB.B(13126);
        }
    
        /// <summary>
        /// Counts pages as the number of SLB.C records. It reads from wherever the stream is, skips
        /// each payload, and stops at a length under 8; any exception while reading is swallowed,
        /// so the count so far is returned. Records C, X, C, C and then the end give 3.
        /// </summary>
        public override int TN(FH stream, CY options)
        {
            int pages_ = 0;
            stream.FC = (XY)1;
            new ULB();
            try
            {
                while (true)
                {
                    SLB id;
                    ushort len;
                    len = (ushort)stream.HC();
                    id = (SLB)stream.JC();
                    stream.HC();

                    if (len < RecordHeaderLength)
                    {
                        break;
                    }
                    switch (id)
                    {

                        case SLB.C:
                            pages_++;
                            stream.SB((long)len - RecordHeaderLength, (EZ)1);
                            break;
                        default:
                            long read = stream.SB((long)len - RecordHeaderLength, (EZ)1);
                            break;
                    };
                }
            }
            catch (Exception)
            {
            }
            return pages_;
        }
        
        /// <summary>
        /// Decodes one page's pixels. info must be the ULB from OO, and the stream must still be
        /// where OO left it, just past what IocaImageSegment.AX read.
        /// </summary>
        public override void QO(ImGearRasterPage page, FH stream, HY info)
        {
            // The decoder is chosen by the image segment's code in CE.D.F. Each handled case
            // builds an XZB, steps the stream back 4 bytes from where OO left it, wraps it in an
            // NLB with a 65535-byte buffer and D.F as its budget, and decodes D.E rows into
            // page.DIB. Codes 131, 3, 6, 8, 10, 11 and any unlisted value throw error code 2 with
            // a message from JMB.B.
            ULB pageInfo = (ULB)info;

            switch ((pageInfo.CE.D).F)
            {
                case 128:
                    {
                        XZB packbits = new XZB(pageInfo.D.G == 1, false);
                        stream.SB(-4L, (EZ)1);
                        // D.F is the decoder's byte budget: the part of the SLB.L payload left
                        // after IocaImageSegment.AX.
                        NLB his = new NLB(stream.OB, stream.FC, false, 65535, pageInfo.D.F);
                        packbits.L(his, 0, page.DIB, (int)pageInfo.D.E, 0, false, false, false);
                    }
                    break;
                case 129:
                    {
                        XZB packbits = new XZB(pageInfo.D.G == 1, false);
                        stream.SB(-4L, (EZ)1);
                        NLB his = new NLB(stream.OB, stream.FC, false, 65535, pageInfo.D.F);
                        packbits.P(his, 0, page.DIB, (int)pageInfo.D.E, 0);
                    }
                    break;
                case 130:
                    {
                        // Here the flag given to XZB comes from the image segment's K field rather
                        // than from D.G: it is true for any K other than 1.
                        bool reverse = pageInfo.CE.D.K != 1;
                        XZB ccitt = new XZB(reverse, false);
                        long offset = stream.SB(-4L, (EZ)1);
                        NLB his = new NLB(stream.OB, stream.FC, false, 65535, pageInfo.D.F);
                        ccitt.M(his, 0, page.DIB, (int)pageInfo.D.E, 0);
                    }
                    break;
                case 131:
                    ImGearException.ThrowError((ImGearErrorCodes)2, JMB.B(12290));
                    break;
                case 1:
                    {
                        XZB lzw = new XZB(pageInfo.D.G == 1, false);
                        long offset = stream.SB(-4L, (EZ)1);
                        NLB his = new NLB(stream.OB, stream.FC, false, 65535, pageInfo.D.F);
                        lzw.O(his, 0, page.DIB, (int)pageInfo.D.E, 0);
                    }
                    break;
                case 3:
                    ImGearException.ThrowError((ImGearErrorCodes)2, JMB.B(13137));
                    break;
                case 6:
                    ImGearException.ThrowError((ImGearErrorCodes)2, JMB.B(13258));
                    break;
                case 8:
                    ImGearException.ThrowError((ImGearErrorCodes)2, JMB.B(12547));
                    break;
                case 10:
                    ImGearException.ThrowError((ImGearErrorCodes)2, JMB.B(12705));
                    break;
                case 11:
                    ImGearException.ThrowError((ImGearErrorCodes)2, JMB.B(12837));
                    break;
                default:
                    ImGearException.ThrowError((ImGearErrorCodes)2, JMB.B(12979));
                    break;
            }
        }

        /// <summary>
        /// Reports whether the stream holds an SLB.C or SLB.L record, scanning from offset 0
        /// whatever the current position. It returns false when a length under 8 or an exception
        /// comes before either id, and leaves the stream wherever the scan stopped.
        /// </summary>
        internal bool CX(FH stream)
        {
            stream.SB(0L, (EZ)0);
            stream.FC = (XY)1;
            new ModcaFormat.ULB();
            try
            {
                while (true)
                {
                    ushort length = (ushort)stream.HC();
                    ModcaFormat.SLB id = (ModcaFormat.SLB)(uint)stream.JC();
                    stream.HC();

                    if (length < ModcaFormat.RecordHeaderLength)
                    {
                        break;
                    }
                    if (id == ModcaFormat.SLB.C || id == ModcaFormat.SLB.L)
                    {
                        return true;
                    }
                    stream.SB((long)(length - ModcaFormat.RecordHeaderLength), (EZ)1);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// VLB.P records each page's offset and rewinds the stream, then Q attaches an empty
        /// metadata tree to the list.
        /// </summary>
        public override JY ZO(FH stream, bool load, CY options)
        {
            ModcaFormat.VLB pageList = new ModcaFormat.VLB();
            pageList.P(stream);
            pageList.Q();
            return pageList;
        }

        /// <summary>
        /// Maps the stored unit byte back to library units: 0 gives units 4, 1 gives units 5, and
        /// any other byte, including the 2 WriteHeader writes for unmapped units, gives units 0. A
        /// page saved with units 2 is stored as code 0 and so reads back as units 4.
        /// </summary>
        private ImGearResolutionUnits ToResolutionUnits(byte unitCode)
        {
            ImGearResolutionUnits units = 0;
            switch (unitCode)
            {
                case 0:
                    units = (ImGearResolutionUnits)4;
                    break;
                case 1:
                    units = (ImGearResolutionUnits)5;
                    break;
                default:
                    units = (ImGearResolutionUnits)0;
                    break;
            }
            return units;
        }


        /// <summary>
        /// Scans from offset 0 and throws InvalidDataException on a header shorter than 8.
        /// imageCount starts at -1 and each SLB.C raises it, so it holds the index of the page
        /// being passed. Page 0 stops at the first SLB.L; for another page, SLB.L records met while
        /// imageCount is still below pageIndex are skipped. Example: pageIndex 2 stops at the first
        /// SLB.L after the third SLB.C. The stream then sits just past that record's header, and
        /// D.F holds its payload length.
        /// </summary>
        public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY options)
        {
            bool reading = true;
            int imageCount = -1;
            stream.FC = (XY)1;
            ModcaFormat.ULB info = new ModcaFormat.ULB();
            stream.SB(0, (EZ)0);
            while (reading) {
                ushort length = (ushort)stream.HC();
                SLB id = (SLB)stream.JC();
                stream.HC();
                if (length < RecordHeaderLength) {
                    throw new InvalidDataException();
                }
                switch (id) {
                    case SLB.E:
                        // The record must hold its header plus one unit byte and four shorts (8 +
                        // 1 + 8 = 17); any bytes beyond are skipped. If several such records come
                        // before the chosen page, the last one read wins.
                        if (length < 17) {
                            throw new InvalidDataException();
                        }
                        info.D.A = stream.UB();
                        info.D.B = stream.HC();
                        info.D.C = stream.HC();
                        info.D.D = stream.HC();
                        info.D.E = stream.HC();
                        // Resolution is kept as whole numbers over 1 in the units mapped from the
                        // stored byte. The width and height read above into D.D and D.E are
                        // replaced below by the image segment's values.
                        info.D.H.XNumerator = info.D.B;
                        info.D.H.XDenominator = (int)1;
                        info.D.H.YNumerator = info.D.C;
                        info.D.H.YDenominator = (int)1;
                        info.D.H.Units = this.ToResolutionUnits(info.D.A);
                        stream.SB((long)(length - 17), (EZ)1);
                        break;
                    case SLB.C:
                        imageCount++;
                        stream.SB((long)(length - RecordHeaderLength), (EZ)1);
                        break;
                    case SLB.L:
                        if (pageIndex == 0) {
                            info.D.F = (ushort)(length - RecordHeaderLength);
                        }
                        if (pageIndex != 0 && pageIndex != imageCount) {
                            if (imageCount < pageIndex) {
                                stream.SB((long)(length - RecordHeaderLength), (EZ)1);
                            }
                            break;
                        }
                        else {
                            info.D.F = (ushort)(length - RecordHeaderLength);
                            reading = false;
                            break;
                        }
                    default:
                        stream.SB((long)(length - RecordHeaderLength), (EZ)1);
                        break;
                }
            }
            // Measures how much of the payload IocaImageSegment.AX reads, so the decoder budget covers only
            // what remains.
            long start = stream.PB;
            info.CE = IocaImageSegment.AX(stream);
            // AX reads the image segment from the start of the SLB.L payload; its width and height
            // replace the SLB.E ones, so RO and QO size the page from the segment.
            info.D.D = info.CE.D.D;
            info.D.E = info.CE.D.E;
            long end = stream.PB;
            // When AX consumed less than the whole payload, D.F keeps the remainder: a 1000-byte
            // payload with 40 bytes read leaves 960. When AX read all of it or more, the budget
            // falls back to the segment's own J value.
            if ((long)info.D.F - ((end - start)) > 0) {
                info.D.F = (ushort)((long)info.D.F - ((end - start)));
            }
            else {
                info.D.F = info.CE.D.J;
            }
            // Two-entry palette: index 0 is black and index 1 white, with Green copied from Red in
            // each entry.
            info.YL = new ImGearRGBQuad[2];
            info.YL[0].Red = (byte)0;
            info.YL[0].Green = info.YL[0].Red;
            info.YL[0].Blue = (byte)0;
            info.YL[1].Red = (byte)255;
            info.YL[1].Green = info.YL[1].Red;
            info.YL[1].Blue = (byte)255;
            info.YL[0].Reserved = (byte)0;
            info.YL[1].Reserved = (byte)0;
            if (loadMetadata) {
                info.WL = new ImGearMetadataTree((ImGearMetadataFormats)6, (ushort)6);
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1001, info.CE.D.D, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1002, info.CE.D.E, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1003, info.CE.D.I, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1004, info.D.B, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1005, info.D.C, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1006, info.CE.D.H, (ImGearNativeDataTypes)2, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1007, info.D.A, (ImGearNativeDataTypes)2, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1008, info.CE.D.F, (ImGearNativeDataTypes)2, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)6, (ushort)1009, info.CE.D.K, (ImGearNativeDataTypes)4, false));
            }
            return info;
        }

        /// <summary>
        /// Builds a converter from the page to a single target colour space (ID 3) through ACB.U;
        /// BP treats a null result as unconvertible and throws error 21.
        /// </summary>
        public override FX DP(ImGearRasterPage page, CY options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool force)
        {
            ArrayList colorSpaces = new ArrayList();
            colorSpaces.Add(new MX((ImGearColorSpaceIDs)3, 1, 0, null));
            FX converter = ACB.U(page, colorSpaces, saveOptions, force);
            return converter;
        }

        /// <summary>
        /// Needs at least 5 bytes, then requires byte 2 to be 211 and bytes 3 and 4 to form one of
        /// three pairs; bytes 2 to 4 fall inside a record header's id field. CX then confirms a
        /// page record by rescanning from offset 0, so where PC leaves the stream does not matter.
        /// </summary>
        public override bool GO(FH stream)
        {
            if (!stream.RB(5L))
            {
                return false;
            }
            byte[] signature = stream.PC(5);
            bool known = signature[2] == 211 &&
                ((signature[3] == 166 && signature[4] == 251) ||
                 (signature[3] == 168 && signature[4] == 168) ||
                 (signature[3] == 168 && signature[4] == 223));
            return known && CX(stream);
        }

        public override CY MO()
        {
            ModcaFormat.WLB writeOptions = new ModcaFormat.WLB();
            return writeOptions;
        }

        /// <summary>
        /// Creates the empty page OO described: D.D by D.E pixels, one channel of 1 bit, colour
        /// space ID 2, carrying OO's resolution and metadata tree. info must be the ULB from OO or
        /// the cast throws.
        /// </summary>
        public override ImGearRasterPage RO(HY info)
        {
            int[] bitsPerChannel;
            ImGearRasterPage rasterPage;
            int[] channels = new Int32[1];
            channels[0] = 1;
            bitsPerChannel = channels;
            ModcaFormat.ULB pageInfo = (ModcaFormat.ULB)info;
            rasterPage = new ImGearRasterPage(pageInfo.D.D, pageInfo.D.E, new ImGearColorSpace((ImGearColorSpaceIDs)2), bitsPerChannel, false);
            ImGearPage imGearPage = rasterPage;
            imGearPage.DIB.ImageResolution = pageInfo.D.H;
            imGearPage.Metadata.Child = pageInfo.WL;
            return rasterPage;
        }
     
        /// <summary>
        /// Readies an existing file for another page. An empty stream returns false. Otherwise it
        /// walks records from offset 0 until id 3551111168 (SLB.G, the last record WriteTrailer
        /// writes), a length under 8, or RB rejecting PB + 8. On a match it writes eight 255 bytes
        /// at offset 8, where WriteHeader put the same bytes after the lead record's header, and
        /// returns to the SLB.G header, so the next page's records overwrite the old end records.
        /// </summary>
        private bool PrepareAppend(FH stream)
        {
            bool flag;
            stream.SB((long)0, (EZ)2);
            bool empty = stream.PB == 0;
            if (empty) {
                flag = false;
            }
            else {
                stream.SB(0, (EZ)0);
                uint id = 0;
                while (stream.RB(stream.PB + 8L) && id != 3551111168) {
                    ushort length = (ushort)stream.HC();
                    id = (UInt32)stream.JC();
                    stream.HC();
                    if (id != 3551111168) {
                        if (length < 8) {
                            break;
                        }
                        stream.SB((long)(length - 8L), (EZ)1);
                    }
                    else {
                        // Step back over the 8 header bytes just read, so the stream points at the
                        // start of the SLB.G record.
                        stream.SB(-8L, (EZ)1);
                    }
                }
                if (id != 3551111168) {
                    flag = false;
                }
                else {
                    byte[] fill = new byte[8];
                    for (int i = 0; i < fill.Length; i++) {
                        fill[i] = (byte)255;
                    }
                    long position = stream.PB;
                    stream.SB((long)8, (EZ)0);
                    stream.XB(fill);
                    stream.SB(position, (EZ)0);
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Appends only when the saving mode is non-zero and GO accepts the stream; if
        /// PrepareAppend finds no SLB.G record, writing restarts at offset 0. In all other cases
        /// writing starts at the stream's original position. WriteHeader, the encoded rows for
        /// compressions 0, 3, 4 or 14, and WriteTrailer follow; any other compression writes header
        /// and trailer with no image data between them.
        /// </summary>
        public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CY options)
        {
            stream.FC = (XY)1;
            ModcaFormat.WLB writeOptions = (ModcaFormat.WLB)options;
            using (FX converter = DP(page, options, compression, saveOptions)) {
                bool failed = converter == null;
                if (failed) {
                    ImGearException.ThrowError((ImGearErrorCodes)21, JMB.B(448), 6, (int)compression);
                }
                // start is taken before GO, which reads five bytes and moves the stream, so the
                // else branch can return to it.
                long start = stream.PB;
                if (mode != (ImGearSavingModes)0 && GO(stream)) {
                    // WriteHeader writes the lead record only at position 0, so after a successful
                    // PrepareAppend it is left out and the page joins the existing file; the
                    // fallback to 0 writes a new file over the old bytes.
                    if (!PrepareAppend(stream)) {
                        stream.SB(0, (EZ)0);
                    }
                }
                else {
                    stream.SB(start, (EZ)0);
                }
                WriteHeader(page, stream, writeOptions, converter, compression);
                switch (compression) {
                    case (ImGearCompressions)0:
                    case (ImGearCompressions)3:
                        {
                            // Compressions 0 and 3 share one encoder, a TTB set up with mode 5;
                            // NLB gets an 8153-byte buffer.
                            NLB output = new NLB(stream.OB, stream.FC, false, 8153, page, stream, compression);
                            PTB encoder = (PTB)new TTB(output, false, false, page.DIB.Width, (HQ)5, false, false);
                            encoder.Q();
                            // Rows go top to bottom; a row whose content is null is replaced by
                            // WN.M's row of the page width with offset 0, and the encoder is told
                            // which row is the last.
                            for (int i = 0; i < page.DIB.Height; i++) {
                                ImGearArrayRef row = converter.K(page.DIB, i, converter);
                                int[] pixels = (int[])row.Content;
                                bool missing = pixels == null;
                                if (missing) {
                                    pixels = WN.M(page.DIB.Width);
                                }
                                // The encoders take the row's colour changes, not its pixels.
                                pixels = WN.U(pixels, missing ? 0 : row.Offset, page.DIB.Width);
                                bool last = i == page.DIB.Height - 1;
                                encoder.S(stream, pixels, page.DIB.Width, last);
                            }
                            // R(true) ends the encoding before the output is closed with
                            // WriteDescribedBlock(true); the other encoders call R() with no
                            // argument.
                            encoder.R(true);
                            output.WriteDescribedBlock(true);
                        }
                        break;
                    // Compression 4 uses a QTB, driven through PTB's Q, S and R like the other
                    // encoders.
                    case (ImGearCompressions)4:
                        {
                            NLB output = new NLB(stream.OB, stream.FC, false, 8153, page, stream, compression);
                            QTB encoder = new QTB(output, false, false, page.DIB.Width);
                            ((PTB)encoder).Q();
                            for (int i = 0; i < page.DIB.Height; i++) {
                                ImGearArrayRef row = converter.K(page.DIB, i, converter);
                                int[] pixels = (int[])row.Content;
                                bool missing = pixels == null;
                                if (missing) {
                                    pixels = WN.M(page.DIB.Width);
                                }
                                // The encoders take the row's colour changes, not its pixels.
                                pixels = WN.U(pixels, missing ? 0 : row.Offset, page.DIB.Width);
                                bool last = i == page.DIB.Height - 1;
                                ((PTB)encoder).S(stream, pixels, page.DIB.Width, last);
                            }
                            ((PTB)encoder).R();
                            output.WriteDescribedBlock(true);
                        }
                        break;
                    case (ImGearCompressions)14:
                        {
                            // This encoder sizes its output from IocaImageSegment.ZW() instead of the fixed
                            // 8153 used in the other cases.
                            NLB output = new NLB(stream.OB, stream.FC, false, IocaImageSegment.ZW(), page, stream, compression);
                            PTB encoder = (PTB)new RTB(output, false, false, page.DIB.Width);
                            encoder.Q();
                            for (int i = 0; i < page.DIB.Height; i++) {
                                ImGearArrayRef row = converter.K(page.DIB, i, converter);
                                int[] pixels = (int[])row.Content;
                                bool missing = pixels == null;
                                if (missing) {
                                    pixels = WN.M(page.DIB.Width);
                                }
                                // The encoders take the row's colour changes, not its pixels.
                                pixels = WN.U(pixels, missing ? 0 : row.Offset, page.DIB.Width);
                                bool last = i == page.DIB.Height - 1;
                                encoder.S(stream, pixels, page.DIB.Width, last);
                            }
                            encoder.R();
                            output.WriteDescribedBlock(true);
                        }
                        break;
                    // Compressions 1, 2 and any unlisted value add nothing between header and
                    // trailer.
                    case (ImGearCompressions)1:
                        break;
                    case (ImGearCompressions)2:
                        break;
                    default:
                        break;
                }
                WriteTrailer(stream);
            }
        }
        
        /// <summary>
        /// Writes two empty 8-byte records with ids SLB.D and SLB.I, then a 16-byte SLB.G record
        /// whose payload is eight 255 bytes filled in by BN.O. PrepareAppend looks for that SLB.G
        /// record when adding a page.
        /// </summary>
        private void WriteTrailer(FH stream)
        {
            stream.XB((ushort)8);
            stream.XB((uint)3551132416);
            stream.XB((ushort)0);
            stream.XB((ushort)8);
            stream.XB((uint)3551112960);
            stream.XB((ushort)0);
            ushort endLength = (ushort)16;
            stream.XB(endLength);
            stream.XB((uint)3551111168);
            stream.XB((ushort)0);
            byte fillByte = (byte)255;
            byte[] fill = new byte[8];
            BN.O(fill, fillByte);
            stream.XB(fill);
        }
    
        /// <summary>
        /// Writes the records that precede a page's image data. Only at position 0 does it first
        /// write the 29-byte lead record (SLB.F). Then come empty SLB.H and SLB.J records, a
        /// 23-byte SLB.M sizing record, empty SLB.K, SLB.C and SLB.O records, a 28-byte SLB.Q image
        /// block, a 32-byte SLB.R record, the 17-byte SLB.E record OO reads back, and an empty
        /// SLB.P record.
        /// </summary>
        private void WriteHeader(ImGearRasterPage page, FH stream, ModcaFormat.WLB options, FX converter, ImGearCompressions compression)
        {
            if (stream.PB == 0) {
                new ULB();
                ushort ver_ = (ushort)29;
                stream.XB(ver_);
                stream.XB((uint)3551045632);
                stream.XB((ushort)0);
                // Ten bytes follow the header: eight 255 bytes, which PrepareAppend rewrites at
                // offset 8, and two zeros.
                byte[] bys_ = new byte[10];
                for (int i = 0; i < 8; i++) {
                    bys_[i] = (byte)255;
                }
                stream.XB(bys_);
                stream.XB(LeadParameters);
                stream.XB(LeadTrailer);
            }
            stream.XB((ushort)8);
            stream.XB((uint)3551047424);
            stream.XB((ushort)0);
            stream.XB((ushort)8);
            stream.XB((uint)3551054080);
            stream.XB((ushort)0);
            stream.XB((ushort)23);
            stream.XB((uint)3550916352);
            stream.XB((ushort)0);
            ImGearResolution unit = (ImGearResolution)page.DIB.ImageResolution;
            byte unitCode = 0;
            // Units 3, 5 or 1 are converted to units 5 and stored as code 1; units 2 or 4 are
            // converted to units 4 and stored as code 0; any other units keep their numbers and
            // are stored as code 2, which ToResolutionUnits reads back as units 0.
            if (unit.Units == (ImGearResolutionUnits)3 || unit.Units == (ImGearResolutionUnits)5 || unit.Units == (ImGearResolutionUnits)1) {
                unitCode = (byte)1;
                unit.ConvertUnits((ImGearResolutionUnits)5);
            }
            else if (unit.Units == (ImGearResolutionUnits)2 || unit.Units == (ImGearResolutionUnits)4) {
                unitCode = (byte)0;
                unit.ConvertUnits((ImGearResolutionUnits)4);
            }
            else {
                unitCode = (byte)2;
            }
            stream.XB(unitCode);
            stream.XB(unitCode);
            // Sizes are given in 14400ths of a resolution unit: width times 14400 divided by the X
            // resolution, with 0 replaced by 1. A 1700-pixel width at 200 gives 14400 * 1700 / 200
            // = 122400. Only the last three of ZY.O's four bytes are written, here and again in
            // the SLB.Q record.
            ushort scale = (ushort)14400;
            stream.XB(scale);
            stream.XB(scale);
            uint widthValue = (uint)((int)scale * page.DIB.Width / ((unit.XNumerator == 0 ? 1 : unit.XNumerator)));
            byte[] widthBytes = new byte[4];
            ZY.O(widthValue, widthBytes, 0, (XY)1);
            stream.XB(widthBytes, 1, 3);
            uint heightValue = (uint)((int)scale * page.DIB.Height / (unit.YNumerator == 0 ? 1 : unit.YNumerator));
            byte[] heightBytes = new byte[4];
            ZY.O(heightValue, heightBytes, 0, (XY)1);
            stream.XB(heightBytes, 1, 3);
            byte[] zeros = new byte[3];
            // Closes the SLB.M record: 8 header + 2 unit codes + 4 scale + 3 width + 3 height + 3
            // zeros = 23.
            stream.XB(zeros);
            stream.XB((ushort)8);
            stream.XB((uint)3551119616);
            stream.XB((ushort)0);
            stream.XB((ushort)8);
            stream.XB((uint)3551066880);
            stream.XB((ushort)0);
            stream.XB((ushort)8);
            stream.XB((uint)3551053568);
            stream.XB((ushort)0);
            // 28 = 8 header + 3 ImageBlockPrefix + 2 + 2 unit codes + 4 scale + 3
            // ImageBlockSizePrefix + 3 width + 3 height.
            stream.XB((ushort)28);
            stream.XB((uint)3550898944);
            stream.XB((ushort)0);
            stream.XB(ImageBlockPrefix);
            stream.XB((ushort)2123);
            stream.XB(unitCode);
            stream.XB(unitCode);
            stream.XB(scale);
            stream.XB(scale);
            stream.XB(ImageBlockSizePrefix);
            stream.XB(widthBytes, 1, 3);
            stream.XB(heightBytes, 1, 3);
            // Payload is bytes 1 and 23, six zero bytes, shorts 0 and 11520, then byte 0, six
            // zeros, 0 and 11520 again and byte 1: 8 + 12 + 12 = 32.
            stream.XB((ushort)32);
            stream.XB((uint)3551292160);
            stream.XB((ushort)0);
            stream.XB((byte)1);
            stream.XB((byte)23);
            stream.XB(zeros);
            stream.XB(zeros);
            stream.XB((ushort)0);
            stream.XB((ushort)11520);
            stream.XB((byte)0);
            stream.XB(zeros);
            stream.XB(zeros);
            stream.XB((ushort)0);
            stream.XB((ushort)11520);
            stream.XB((byte)1);
            // The record OO reads: unit byte, X and Y resolution, width and height as shorts, 8 +
            // 1 + 8 = 17; the casts truncate any value above 65535.
            stream.XB((ushort)17);
            stream.XB((uint)3550935808);
            stream.XB((ushort)0);
            stream.XB(unitCode);
            stream.XB((ushort)unit.XNumerator);
            stream.XB((ushort)unit.YNumerator);
            stream.XB((ushort)page.DIB.Width);
            stream.XB((ushort)page.DIB.Height);
            stream.XB((ushort)8);
            stream.XB((uint)3551119104);
            stream.XB((ushort)0);
        }
        
        /// <summary>
        /// Per-page read state that OO fills and RO and QO consume: D holds record values and the
        /// decoder budget, CE the image segment from AX, and VL reports CE's compression.
        /// </summary>
        public class ULB : HY
        {
            public ModcaFormat.TLB D;
            
            /// <summary>
            /// Set by OO from IocaImageSegment.AX; VL and QO read it, so both need OO to have run
            /// first.
            /// </summary>
            public IocaImageSegment.PLB CE;

            public ULB()
            {
                D.G = 0;
                // The resolution is a class here, not a value as D's other fields.
                D.H = new ImGearResolution();
            }

            public override ImGearCompressions VL
            {
                get
                {
                    return CE.VL;
                }
            }
        }
        
        /// <summary>
        /// Page list whose base array B holds each page's stream offset and whose base N holds the
        /// metadata tree.
        /// </summary>
        public class VLB : JY
        {
            public VLB()
            {
            }

            /// <summary>
            /// Scans from offset 0 and adds, for each SLB.C record, the position just past its
            /// header. A length under 8 or an EndOfStreamException ends the scan; any other
            /// exception propagates and skips the rewind to 0 at the end.
            /// </summary>
            public void P(FH stream)
            {
                ArrayList offsets = new ArrayList();
                stream.SB((long)0, (EZ)0);
                stream.FC = (XY)1;
                new ModcaFormat.ULB();
                try {
                    while (true) {
                        ushort length = (ushort)stream.HC();
                        SLB id = (SLB)(uint)stream.JC();
                        stream.HC();
                        if (length < ModcaFormat.RecordHeaderLength) {
                            break;
                        }
                        if (id == SLB.C) {
                            offsets.Add((int)stream.PB);
                            stream.SB((long)(length - ModcaFormat.RecordHeaderLength), (EZ)1);
                        }
                        else {
                            stream.SB((long)(length - ModcaFormat.RecordHeaderLength), (EZ)1);
                        }
                    }
                }
                catch (EndOfStreamException) {
                }
                base.B = new Int32[offsets.Count];
                for (int i = 0; i < offsets.Count; i++) {
                    base.B[i] = (int)offsets[i];
                }
                stream.SB((long)0, (EZ)0);
            }

            /// <summary>
            /// Attaches an empty metadata tree; ZO calls it after P.
            /// </summary>
            public void Q()
            {
                base.N = new ImGearMetadataTree((ImGearMetadataFormats)6, (ushort)6);
            }
        }
        
        /// <summary>
        /// Write options with no settings of their own; MO creates them and BP casts back to this
        /// type.
        /// </summary>
        public class WLB : CY
        {
            public WLB()
            {
            }
        }

        /// <summary>
        /// Record-level page values held in ULB.D; A is the stored unit byte.
        /// </summary>
        internal struct TLB
        {
            // Fields
            public byte A;
            /// <summary>
            /// X resolution from SLB.E, copied into H's numerator.
            /// </summary>
            public short B;
            /// <summary>
            /// Y resolution from SLB.E, copied into H's numerator.
            /// </summary>
            public short C;
            /// <summary>
            /// Width; OO overwrites the SLB.E value with the image segment's.
            /// </summary>
            public short D;
            /// <summary>
            /// Height, likewise overwritten by OO; QO passes it to the decoders as the row count.
            /// </summary>
            public short E;
            /// <summary>
            /// Decoder byte budget: the chosen SLB.L payload minus what AX read, held as a ushort
            /// so at most 65535.
            /// </summary>
            public ushort F;
            /// <summary>
            /// QO passes G == 1 to XZB in most cases; ULB's constructor sets it to 0.
            /// </summary>
            public byte G;
            /// <summary>
            /// Resolution built by OO from A, B and C; ULB's constructor creates the object.
            /// </summary>
            public ImGearResolution H;
        }
    }
}
