/*
 * Reads and writes the Netpbm image family, subtypes P1 through P6, as 1-bit bitmaps, 8- or 16-bit
 * gray, or 8- or 16-bit-per-channel RGB. Reading takes four calls in order. GO checks the two-byte
 * signature and OO parses the text header into a PbmImage, optionally with a metadata tree. RO
 * builds an empty raster page from that header, and QO fills its rows from the stream. Writing
 * goes through BP, which picks plain (ASCII) or raw (binary) output from the compression, then
 * calls WriteHeader and WriteImageData. The nested FFB class tokenizes ASCII sample data, and the
 * subtype character is the switch both directions branch on.
 */
#pragma warning disable 0067

using System;
using System.Collections;

using ImageGear.Formats;
using ImageGear.Core;

namespace A
{
    internal class PbmFormat : KY
    {
        #region Consts Definitions
        /// <summary>
        /// The magic number is this letter followed by one subtype digit: 1 to 3 select the plain
        /// ASCII forms and 4 to 6 the raw binary forms of bitmap, gray and color.
        /// </summary>
        private const char MagicPrefix = 'P';
        private const char PlainBitmap = '1';
        private const char RawBitmap = '4';
        private const char PlainGray = '2';
        private const char RawGray = '5';
        private const char PlainColor = '3';
        private const char RawColor = '6';
        private const char Space = ' ';
        private const char Tab = '\t';
        private const char CarriageReturn = '\r';
        private const char LineFeed = '\n';
        private const char ReturnChar = '\r';
        private const char CommentMarker = '#';

        /// <summary>
        /// Tags of the metadata tree OO builds: HeaderTag marks the tree itself and the others its
        /// leaves; WriteHeader looks for the same header tag and CommentTag when saving.
        /// </summary>
        private const int HeaderTag = 10;
        private const int SubTypeTag = 0;
        private const int WidthTag = 1;
        private const int HeightTag = 2;
        private const int MaxValueTag = 3;
        private const int BitsPerChannelTag = 4;
        private const int CommentTag = 5;
        #endregion

        /// <summary>
        /// Sets the format identity first, then registers the one control parameter, whose value is
        /// DFB.A, the plain mode.
        /// </summary>
        public PbmFormat()
        {
            InitializeFormatInfo();
            AddControlParameters();
        }

        /// <summary>
        /// Lists the pixel layouts the writer can emit (gray at 1, 8 and 16 bits, RGB at 8 and 16
        /// bits per channel) and lets ACB.U pick one for the page.
        /// </summary>
        public override FX DP(ImageGear.Core.ImGearRasterPage page, CY parameters, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSaveOptions options, bool flag)
        {
            ArrayList list = new ArrayList();
            int index_BW = list.Add(new MX(ImGearColorSpaceIDs.Gy, 1, 0, null));
            list.Add(new MX(ImGearColorSpaceIDs.Gy, 8, 0, null));
            list.Add(new MX(ImGearColorSpaceIDs.Gy, 16, 0, null));
            list.Add(new MX(ImGearColorSpaceIDs.RGB, 8, 0, null));
            list.Add(new MX(ImGearColorSpaceIDs.RGB, 16, 0, null));

            FX encoder_to_use = ACB.U(page, list, options, flag);
            return encoder_to_use;
        }

        /// <summary>
        /// Builds an empty page whose layout mirrors the header parsed by OO: bitmaps become 1-bit
        /// gray, gray one 8- or 16-bit channel, color three channels of equal depth; BitsPerChannel
        /// 16, set when MaxValue exceeds 255, selects the 16-bit layouts.
        /// </summary>
        public override ImGearRasterPage RO(HY image)
        {
            PbmImage pbm = (PbmImage)image;
            ImGearRasterPage page = null;
            int[] bits;
            // The format carries no resolution, so both axes get 0/1 with the default units.
            ImGearResolution resolution = new ImGearResolution();
            resolution.Units = default(ImGearResolutionUnits);
            resolution.XNumerator = resolution.YNumerator = 0;
            resolution.XDenominator = 1;
            resolution.YDenominator = 1;

            switch (pbm.Header.SubType)
            {
                case PlainBitmap:
                case RawBitmap:
                    bits = new int[1] {1};
                    page = new ImGearRasterPage(pbm.Header.Width, pbm.Header.Height, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), bits, false);
                    break;
                case PlainGray:
                case RawGray:
                    bits = new int[1];
                    if (pbm.Header.BitsPerChannel == 16)
                    {
                        bits[0] = 16;
                    }
                    else
                    {
                        bits[0] = 8;
                    }
                    page = new ImGearRasterPage(pbm.Header.Width, pbm.Header.Height, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), bits, false);
                    break;
                case PlainColor:
                case RawColor:
                    bits = new int[3];
                    if (pbm.Header.BitsPerChannel == 16)
                    {
                        bits[0] = bits[1] = bits[2] = 16;
                    }
                    else
                    {
                        bits[0] = bits[1] = bits[2] = 8;
                    }
                    page = new ImGearRasterPage(pbm.Header.Width, pbm.Header.Height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), bits, false);
                    break;
            }

            page.DIB.ImageResolution = resolution;
            // Attaches the tree built in OO, which exists only when OO was called with
            // readMetadata true.
            page.Metadata.Child = (ImGearMetadataNode)pbm.WL;

            return page;
        }

        /// <summary>
        /// Format detection needs RB(2) to succeed, then accepts 'P' followed by any of the six
        /// subtype digits; anything else returns false.
        /// </summary>
        public override bool GO(FH stream)
        {
            if (!stream.RB(2))
            {
                return false;
            }

            stream.FC = XY.B;

            byte first = stream.UB();

            if (first == (byte)MagicPrefix)
            {
                byte second = stream.UB();
                switch (second)
                {
                    case (byte)PlainBitmap:
                    case (byte)PlainGray:
                    case (byte)PlainColor:
                    case (byte)RawBitmap:
                    case (byte)RawGray:
                    case (byte)RawColor:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the stream onto the next byte that is neither whitespace (any byte up to 0x20) nor
        /// inside a '#' comment, without scanning past end. It always reads one byte and finishes
        /// by stepping back one, so the caller's next read returns the byte that stopped the scan;
        /// if the first byte is already not whitespace, the position ends where it started.
        /// </summary>
        private void SkipWhitespace(FH stream, long end)
        {
            byte num = stream.UB();

            if (num >= 0x0)
            {
                if (num <= 0x20)
                {
                    if (stream.PB < end)
                    {
                        do
                        {
                            num = stream.UB();

                            // A '#' (35) starts a comment: bytes up to CR or LF are dropped, and
                            // that line end counts as whitespace, so the outer loop keeps going.
                            if (num == 35)
                            {
                                do
                                {
                                    num = stream.UB();
                                    if ((num == 0xa) || (num == 0xd))
                                    {
                                        break;
                                    }
                                }
                                while (stream.PB < end);
                            }
                        }
                        while ((stream.PB < end) && (((num >= 0x0) && (num <= 0x20)) && (num != 35)));
                    }
                }
            }

            stream.SB(-1L, EZ.B);
        }

        /// <summary>
        /// Captures the text of one '#' comment line before the dimensions, without the '#' or the
        /// line terminator, and leaves the stream on the next token. With no comment it returns a
        /// single space byte and steps back so the non-whitespace byte is read again. Example: for
        /// "# hi" plus LF the loop counts 4 bytes (space, 'h', 'i', LF), so the 3 bytes " hi" are
        /// read.
        /// </summary>
        private byte[] ReadComment(FH stream, long end)
        {
            long position;
            byte[] buffer2 = new byte[] { 0x20 };
            byte[] buffer = buffer2;

            int num2 = 0;
            byte num = stream.UB();
            while ((num <= 0x20) && (stream.PB < end))
            {
                num = stream.UB();
            }
            if (num == 35)
            {
                position = stream.PB;
                do
                {
                    num = stream.UB();
                    num2++;
                }
                while ((num != 0xa) && ((num != 0xd) && (stream.PB < end)));

                // A count of 1 means the terminator came right after '#', so the default space
                // buffer stays; otherwise rewind to just after '#' and read the text minus the
                // terminator, which leaves the terminator as the next byte for SkipWhitespace.
                if (num2 > 1)
                {
                    stream.SB(position, EZ.A);
                    buffer = stream.PC(num2 - 1);
                }
                this.SkipWhitespace(stream, end);
            }
            else
            {
                long position2 = stream.SB(-1L, EZ.B);
            }

            return buffer;
        }
        
        /// <summary>
        /// Parses one unsigned decimal header field: skips whitespace and comments, then
        /// accumulates digits until a non-digit, which is consumed, or until end. For "640 480" it
        /// returns 640 with the stream just past the space. No digits gives 0, and a value beyond
        /// int.MaxValue throws OverflowException from the checked arithmetic.
        /// </summary>
        private int ReadNumber(FH stream, long end)
        {
            int num = 0;
            this.SkipWhitespace(stream, end);
            byte num2;
            do
            {
                num2 = stream.UB();
                if ((num2 >= 0x30) && (num2 <= 0x39))
                {
                    num = checked(num * 10);
                    num = checked(num + (num2 - 0x30));
                }
            }
            while (((num2 >= 0x30) && ((num2 <= 0x39) && (stream.PB < end))));
            return num;
        }

        /// <summary>
        /// Parses the header into a PbmImage; the final ReadNumber consumes the one byte after the
        /// last field, so the stream is left at the first sample.
        /// </summary>
        public override HY OO(FH stream, int index, bool readMetadata, CY parameters)
        {
            PbmImage new_pbm = new PbmImage();
            // EndPosition is the stream length, found by seeking to the end; every header scan is
            // bounded by it.
            stream.SB(0L, EZ.C);
            new_pbm.EndPosition = stream.PB;
            // Offset 1 skips the 'P', so the next byte is the subtype digit that GO checks.
            stream.SB(1L, EZ.A);
            new_pbm.Header.SubType = (char)stream.UB();

            // Only plain subtypes capture a comment before the width; in raw files a comment there
            // is skipped by SkipWhitespace inside ReadNumber.
            if ((((new_pbm.Header.SubType == PlainBitmap) || (new_pbm.Header.SubType == PlainGray)) || (new_pbm.Header.SubType == PlainColor)))
            {
                new_pbm.Header.Comment = ReadComment(stream, new_pbm.EndPosition);
            }

            new_pbm.Header.Width = ReadNumber(stream, new_pbm.EndPosition);
            new_pbm.Header.Height = ReadNumber(stream, new_pbm.EndPosition);

            // Bitmaps have no maximum-value field, so 1 is implied; the other subtypes must give
            // at least 1 because the readers divide by it.
            if ((new_pbm.Header.SubType == PlainBitmap) || (new_pbm.Header.SubType == RawBitmap))
            {
                new_pbm.Header.MaxValue = 1;
            }
            else
            {
                new_pbm.Header.MaxValue = ReadNumber(stream, new_pbm.EndPosition);
                if (new_pbm.Header.MaxValue < 1)
                {
                    throw new System.IO.InvalidDataException("PNM maximum sample value must be greater than zero.");
                }
            }

            // Values above 255 need two bytes per sample: MaxValue 1023 gives 16 bits, 255 gives
            // 8.
            if (new_pbm.Header.MaxValue > 255)
            {
                new_pbm.Header.BitsPerChannel = 16;
            }
            else
            {
                new_pbm.Header.BitsPerChannel = 8;
            }

            if (readMetadata) //if I need metadata
            {
                // The tree holds the parsed fields as leaves under HeaderTag; the comment leaf is
                // added only for plain subtypes, the only ones whose comment was read.
                new_pbm.WL = new ImGearMetadataTree(ImGearMetadataFormats.PBM, HeaderTag);
                int child_pos = new_pbm.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PBM, SubTypeTag, new_pbm.Header.SubType, ImGearNativeDataTypes.ASCII, true));
                child_pos = new_pbm.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PBM, WidthTag, new_pbm.Header.Width, ImGearNativeDataTypes.SLONG, true));
                child_pos = new_pbm.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PBM, HeightTag, new_pbm.Header.Height, ImGearNativeDataTypes.SLONG, true));
                child_pos = new_pbm.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PBM, MaxValueTag, new_pbm.Header.MaxValue, ImGearNativeDataTypes.SLONG, true));
                child_pos = new_pbm.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PBM, BitsPerChannelTag, new_pbm.Header.BitsPerChannel, ImGearNativeDataTypes.SLONG, true));

                if ((new_pbm.Header.SubType == PlainBitmap) || (new_pbm.Header.SubType == PlainGray) || (new_pbm.Header.SubType == PlainColor))
                {
                    child_pos = new_pbm.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PBM, CommentTag, new_pbm.Header.Comment, ImGearNativeDataTypes.STRING, false));
                }
            }
            return new_pbm;
        }

        /// <summary>
        /// No format-specific options object is supplied.
        /// </summary>
        public override CY MO()
        {
            return null;
        }

        /// <summary>
        /// A file always reports one page.
        /// </summary>
        public override int TN(FH stream, CY parameters)
        {
            return 1;
        }
        #region Save
        /// <summary>
        /// Writes the magic number, a comment line for plain subtypes, the dimensions and, for gray
        /// and color, the maximum value, then returns the chosen subtype through subType for
        /// WriteImageData. Plain subtypes end each header line with CR LF, raw ones with LF only.
        /// </summary>
        private void WriteHeader(ImageGear.Core.ImGearRasterPage page, FH stream, DFB mode, FX output, ref char subType)
        {
            ImGearMetadataNode metadata = page.Metadata != null ? page.Metadata.Child : null;
            PbmImage pbm_instance = new PbmImage();
            if (metadata != null)
            {
                ImGearMetadataTree tree = metadata as ImGearMetadataTree;
                if (tree != null)
                {
                    // Check PBM header metadata tag
                    if ((tree.Format == ImGearMetadataFormats.PBM) && ((int)tree.Tag == HeaderTag))
                    {
                        // Only a comment leaf is taken from metadata, and scanning stops at the
                        // first leaf of another format; width, height and depth come from the page
                        // and the encoder layout instead.
                        foreach (ImGearMetadataNode child in tree.Children)
                        {
                            // Check PBM metadata formats
                            ImGearMetadataLeaf leaf = child as ImGearMetadataLeaf;
                            if (leaf != null)
                            {
                                if (leaf.Format != ImGearMetadataFormats.PBM)
                                {
                                    break;
                                }

                                // Check PBM metadata tags and values
                                switch ((int)leaf.Tag)
                                {
                                    case CommentTag:
                                        {
                                            String str_pgm_type = leaf.Data as String;
                                            if (str_pgm_type != null)
                                            {
                                                pbm_instance.Header.Comment = NQ.A(str_pgm_type);
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            // Sums channel depths: 1 is a bitmap, 8 or 16 one gray channel, 0x18 (3×8) or 0x30
            // (3×16) RGB; mode DFB.A picks the plain form of each.
            switch (GetTotalBitDepth(output))
            {
                case 1:
                    pbm_instance.Header.SubType = mode == DFB.A ? PlainBitmap : RawBitmap;
                    break;

                case 8:
                case 16:
                    pbm_instance.Header.SubType = mode == DFB.A ? PlainGray : RawGray;
                    break;

                case 0x18:
                case 0x30:
                    pbm_instance.Header.SubType = mode == DFB.A ? PlainColor : RawColor;
                    break;
            }

            pbm_instance.Header.Width = page.DIB.Width;
            pbm_instance.Header.Height = page.DIB.Height;

            stream.FC = XY.B;
            stream.XB((byte)MagicPrefix);
            stream.XB((byte)(pbm_instance.Header.SubType));

            if ((pbm_instance.Header.SubType == PlainBitmap) ||
                (pbm_instance.Header.SubType == PlainGray) ||
                (pbm_instance.Header.SubType == PlainColor))
            {
                stream.XB((byte)CarriageReturn);
            }

            stream.XB((byte)LineFeed);

            if ((pbm_instance.Header.SubType == PlainBitmap) ||
                (pbm_instance.Header.SubType == PlainGray) ||
                (pbm_instance.Header.SubType == PlainColor))
            {
                // Plain output gets a comment line even without a metadata comment, in which case
                // it is a bare '#'.
                stream.XB((byte)CommentMarker);
                if (pbm_instance.Header.Comment != null)
                {
                    stream.XB(pbm_instance.Header.Comment);
                }
                stream.XB((byte)CarriageReturn);
                stream.XB((byte)LineFeed);
            }

            byte[] WidthBytes = NQ.D(pbm_instance.Header.Width);
            stream.XB(WidthBytes);
            stream.XB((byte)Space);

            byte[] HeightsBytes = NQ.D(pbm_instance.Header.Height);
            stream.XB(HeightsBytes);

            if ((pbm_instance.Header.SubType == PlainBitmap) ||
                (pbm_instance.Header.SubType == PlainGray) ||
                (pbm_instance.Header.SubType == PlainColor))
            {
                stream.XB((byte)CarriageReturn);
            }

            stream.XB((byte)LineFeed);

            if ((pbm_instance.Header.SubType != PlainBitmap) &&
                (pbm_instance.Header.SubType != RawBitmap))
            {
                byte[] MaxValBytes;

                // The maximum value is the full range of the sample size, 255 for 8-bit and 65535
                // for 16-bit channels, so samples are written without rescaling.
                if (output.C[0] == 8)
                {
                    MaxValBytes = NQ.D(byte.MaxValue);
                }
                else
                {
                    MaxValBytes = NQ.D(ushort.MaxValue);
                }

                stream.XB(MaxValBytes);

                if ((pbm_instance.Header.SubType == PlainBitmap) ||
                    (pbm_instance.Header.SubType == PlainGray) ||
                    (pbm_instance.Header.SubType == PlainColor))
                {
                    stream.XB((byte)CarriageReturn);
                }

                stream.XB((byte)LineFeed);
            }

            subType = pbm_instance.Header.SubType;
        }

        /// <summary>
        /// Writes gray and color rows. Width here counts samples, not pixels: a 100-pixel RGB row
        /// gives 300. Plain subtypes write each sample as decimal text followed by a space and end
        /// each row with CR LF; raw subtypes write the row's sample array as stored, as 16-bit or
        /// 8-bit values by the first channel's depth.
        /// </summary>
        private void WriteSamples(ImageGear.Core.ImGearRasterPage page, FH stream, char subType, FX output)
        {
            int Width = page.DIB.Width * output.C.Length;
            byte[] ByteArray = new byte[10];
            ImGearArrayRef raster;
            int sample = 0;
            for (int H = 0; H < page.DIB.Height; H++)
            {
                // output.K supplies row H; its samples start at raster.Offset inside
                // raster.Content.
                raster = output.K(page.DIB, H, output);

                if (subType == PlainGray || (subType == PlainColor))
                {
                    for (int i = 0; i < Width; i++)
                    {
                        if (output.C[0] == 16)
                        {
                            // The 16-bit samples sit in a short array; the ushort cast makes a
                            // stored -1 print as 65535.
                            sample = (ushort)((short[])raster.Content)[raster.Offset + i];
                            ByteArray = NQ.D(sample);
                        }
                        else
                        {
                            ByteArray = NQ.D((int)((byte[])raster.Content)[raster.Offset + i]);
                        }
                        stream.XB(ByteArray);
                        stream.XB((byte)Space);
                    }
                }
                else
                {
                    if (output.C[0] == 16)
                    {
                        stream.XB((short[])raster.Content, raster.Offset, Width);
                    }
                    else
                    {
                        stream.XB((byte[])raster.Content, raster.Offset, Width);
                    }
                }

                if (subType == PlainColor || subType == PlainGray)
                {
                   stream.XB((byte)CarriageReturn);
                   stream.XB((byte)LineFeed);
                }
            }
        }

        /// <summary>
        /// Adds up the per-channel bit depths of the chosen layout: three 8-bit channels give 24.
        /// </summary>
        private int GetTotalBitDepth(FX output)
        {
            int iSize = 0;

            for (int i = 0; i < output.C.Length; i++)
            {
                iSize += output.C[i];
            }

            return iSize;
        }

        /// <summary>
        /// Writes 1-bit rows. Bytes per row are the row's bit count rounded up to a multiple of 8,
        /// then divided by 8: width 10 gives (10+7)&amp;~7 = 16 bits, so 2 bytes. WN.S packs the
        /// row's int raster into those bytes before output.
        /// </summary>
        private void WriteBitmap(ImageGear.Core.ImGearRasterPage page, FH stream, char subType, FX output)
        {
            int PixelsPerByte = (page.DIB.Width * this.GetTotalBitDepth(output) + 7) & ~7;
            PixelsPerByte = PixelsPerByte >> 3;
            byte[] ByteArray = new byte[PixelsPerByte];
            int H = 0;

            while (H < page.DIB.Height)
            {
                ImageGear.Core.ImGearArrayRef raster = output.K(page.DIB, H, output);
                WN.S((int[])raster.Content, ByteArray, raster.Offset, PixelsPerByte);
                byte IV;
                int H2 = 0;
                int W = 0;

                // Plain output walks each byte from the most significant bit and stops at the page
                // width, so padding bits are never written; a clear bit becomes '1' and a set bit
                // '0', each followed by a space, with CR LF per row.
                if (subType == PlainBitmap)
                {
                    int I = 0;
                    while ((W < page.DIB.Width) && (I < ByteArray.Length))
                    {
                        IV = ByteArray[I];
                        H2 = 0;

                        while (H2 < 8 && W < page.DIB.Width)
                        {
                            if ((IV & 0x80) == 0)
                            {
                                stream.XB((byte)'1');
                            }
                            else
                            {
                                stream.XB((byte)'0');
                            }

                            IV =(byte) (IV << 1);
                            H2++;
                            W++;
                            stream.XB((byte)Space);
                        }
                        I++;
                    }

                    stream.XB((byte)CarriageReturn);
                    stream.XB((byte)LineFeed);
                }
                else
                {
                    // Raw output inverts every packed byte, padding included, the same mapping as
                    // the plain branch, and writes the whole row.
                    for (int I = 0; I < ByteArray.Length; I++) ByteArray[I] = (byte)~ByteArray[I];
                    stream.XB(ByteArray);
                }
                H++;
            }
        }

        /// <summary>
        /// Routes bitmaps to the packed-bit writer and gray or color to the sample writer; an
        /// unmatched subtype writes no pixel data.
        /// </summary>
        private void WriteImageData(ImageGear.Core.ImGearRasterPage page, FH stream, char subType, FX output)
        {
            switch (subType)
            {
                case PlainBitmap:
                case RawBitmap:
                    this.WriteBitmap(page, stream, subType, output);
                    return;

                case PlainGray:
                case PlainColor:
                case RawGray:
                case RawColor:
                    this.WriteSamples(page, stream, subType, output);
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Saves one page. Compression NONE or the value 1 selects raw output (DFB.B), any other
        /// value plain (DFB.A). The encoder layout from base.DP must exist before anything is
        /// written and is disposed in finally whether writing succeeds or throws. The header goes
        /// first because it decides the subtype WriteImageData switches on.
        /// </summary>
        public override void BP(ImageGear.Core.ImGearRasterPage page, FH stream, int index, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions options, CY parameters)
        {
            char imageType = ' ';
            ImGearDIB pbm_image = page.DIB;
            PbmOptions pbm_options = (PbmOptions)parameters;
            DFB num = (((compression == ImageGear.Formats.ImGearCompressions.NONE) || (compression == (ImageGear.Formats.ImGearCompressions)1)) || (compression == ImageGear.Formats.ImGearCompressions.NONE)) ? DFB.B : DFB.A;
            FX saveOutType = base.DP(page, parameters, compression, options);
            try
            {
                if (saveOutType == null)
                {
                    ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.CAN_NOT_SAVE, JMB.B(448), 10, (int)compression);
                }

                this.WriteHeader(page, stream, num, saveOutType, ref imageType);
                this.WriteImageData(page, stream, imageType, saveOutType);
            }
            finally
            {
                if (saveOutType != null)
                {
                    ((IDisposable)saveOutType).Dispose();
                }
            }
        }

        private void AddControlParameters()
        {
            G.B(new ImageGear.Formats.ImGearControlParameter(JMB.B(717), DFB.A));
        }

        /// <summary>
        /// Sets the format identifier and three strings fetched from JMB.B by index.
        /// </summary>
        private void InitializeFormatInfo()
        {
            this.A = ImGearFormats.PBM;
            this.B = JMB.B(726);
            this.C = JMB.B(733);
            this.D = JMB.B(788);
        }

        /// <summary>
        /// Fills each gray row of dib from plain text or raw bytes. Each sample is clamped to
        /// MaxValue and stretched to the destination depth: with MaxValue 15, an 8-bit input of 7
        /// becomes 7*255/15 = 119; with MaxValue 1000, a 16-bit input of 500 becomes 500*65535/1000
        /// = 32767.
        /// </summary>
        private void ReadGray(PbmFormat.PbmImage image, SK dib, FH stream)
        {
            int width_of_buffer = dib.Width;
            int real_depth = dib.BitDepth;
            byte cur_pixel;
            int input_value;

            // We have ASCII string, so create text stream
            PbmFormat.FFB tmp_text_stream;
            // Only the plain subtype reads through the text tokenizer; the FFB made for raw data
            // is never read from.
            if (image.Header.SubType == PlainGray)
            {
                tmp_text_stream = new PbmFormat.FFB(stream);
            }
            else
            {
                tmp_text_stream = new PbmFormat.FFB();
            }

            try
            {
                for (int i_row = 0; i_row < dib.Height; i_row++)
                {
                    ImGearArrayRef tmp_row = dib.GetRaster(i_row);
                    cur_pixel = 0;

                    for (int i_width = 0; i_width < dib.Width; i_width++)
                    {
                        if (image.Header.SubType == PlainGray)
                        {
                            input_value = tmp_text_stream.D();
                        }
                        else
                        {
                            if (image.Header.BitsPerChannel == 16)
                            {
                                // Raw samples are two bytes when MaxValue exceeds 255, one byte
                                // otherwise.
                                input_value = stream.HC();
                            }
                            else
                            {
                                input_value = stream.UB();
                            }
                        }

                        if (input_value > image.Header.MaxValue)
                        {
                            input_value = image.Header.MaxValue;
                        }

                        if (image.Header.BitsPerChannel == 16)
                        {
                            // The multiply is done in long because an input times 65535 can exceed
                            // the int range.
                            input_value = (int)((input_value * (long)ushort.MaxValue) / image.Header.MaxValue);
                            ((short[])tmp_row.Content)[tmp_row.Offset + i_width] = (short)input_value;
                        }
                        else
                        {
                            input_value = (input_value * 0xff) / image.Header.MaxValue;
                            cur_pixel = (byte)input_value;
                            ((byte[])tmp_row.Content)[tmp_row.Offset + i_width] = cur_pixel;
                        }
                    }
                }
            }
            catch (System.IO.EndOfStreamException)
            {
                // A short file keeps the rows read so far and only raises a warning instead of
                // failing.
                ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.INTERNAL_ERROR, JMB.B(823));
            }
            finally
            {
                // The stream is rewound to its start whether or not the read completed.
                stream.SB(0L, EZ.A);
            }
        }

        /// <summary>
        /// Fills RGB rows with three samples per pixel in R, G, B order, scaled by MaxValue as in
        /// ReadGray. Plain data is tokenized value by value, raw 16-bit data is read one two-byte
        /// sample at a time, and raw 8-bit data is read a whole row at once and rescaled in place.
        /// </summary>
        private void ReadColor(PbmFormat.PbmImage image, SK dib, FH stream)
        {
            int input_value;
            // Bytes per packed row: width 4 at 24 bits is 96 bits, so 12 bytes.
            int width_of_buffer = ((dib.Width * dib.BitDepth + 7) & ~7) >> 3;

            // We have ASCII string, so create text stream
            PbmFormat.FFB tmp_text_stream;
            if (image.Header.SubType == PlainColor)
            {
                tmp_text_stream = new PbmFormat.FFB(stream);
            }
            else
            {
                tmp_text_stream = new PbmFormat.FFB();
            }

            try
            {
                for (int i_row = 0; i_row < dib.Height; i_row++)
                {
                    ImageGear.Core.ImGearArrayRef tmp_row = dib.GetRaster(i_row);

                    if (image.Header.SubType == PlainColor)
                    {
                        for (int i_width = 0; i_width < dib.Width; i_width++)
                        {
                            for (int i_component = 0; i_component < 3; i_component++) // RGB = 3
                            {
                                input_value = tmp_text_stream.D();

                                if (input_value > image.Header.MaxValue)
                                {
                                    input_value = image.Header.MaxValue;
                                }

                                if (image.Header.BitsPerChannel == 16)
                                {
                                    input_value = (int)((input_value * (long)ushort.MaxValue) / image.Header.MaxValue);
                                    ((short[])tmp_row.Content)[tmp_row.Offset + 3 * i_width + i_component] = (short)input_value;
                                }
                                else
                                {
                                    input_value = (input_value * 0xff) / image.Header.MaxValue;
                                    ((byte[])tmp_row.Content)[tmp_row.Offset + 3 * i_width + i_component] = (byte)input_value;
                                }
                            }
                        }
                    }
                    else if (image.Header.BitsPerChannel == 16)
                    {
                        // Each two-byte sample is scaled by 65535/MaxValue, multiplying in long.
                        for (int i_width = 0; i_width < dib.Width; i_width++)
                        {
                            for (int i_component = 0; i_component < 3; i_component++) // RGB = 3
                            {
                                ((short[])tmp_row.Content)[tmp_row.Offset + 3 * i_width + i_component] = (short)((stream.HC() * (long)ushort.MaxValue) / image.Header.MaxValue);
                            }
                        }
                    }
                    else
                    {
                        // With 8-bit raw data MaxValue is at most 255, so each byte is one sample;
                        // the loop then clamps each to MaxValue and scales it to 0..255.
                        stream.VB((byte[])tmp_row.Content, tmp_row.Offset, width_of_buffer);

                        for (int i_value = 0; i_value < width_of_buffer; i_value++)
                        {
                            ((byte[])tmp_row.Content)[tmp_row.Offset + i_value] = (byte)((Math.Min((int)((byte[])tmp_row.Content)[tmp_row.Offset + i_value], image.Header.MaxValue) * 0xff) / image.Header.MaxValue);
                        }
                    }
                }
            }
            catch (System.IO.EndOfStreamException)
            {
                // As in ReadGray, truncated data only produces a warning.
                ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.INTERNAL_ERROR, JMB.B(888));
            }
            finally
            {
                long tmp2 = stream.SB(0L, EZ.A);
            }
        }

        /// <summary>
        /// Reads ASCII bitmap rows one digit at a time, packs them most-significant-bit first into
        /// tmp_row, then turns the packed row into the DIB's row form through WN.R and WN.P. A
        /// digit 0 sets the bit and any other digit leaves it clear, the inverse of the file's
        /// values, matching the inversion in the writers.
        /// </summary>
        private void ReadPlainBitmap(PbmFormat.PbmImage image, WY dib, FH stream)
        {
            int num;

            int width_of_buffer = ((dib.Width * dib.BitDepth + 7) & ~7) >> 3;
            byte[] tmp_row = new byte[width_of_buffer];

            PbmFormat.FFB tmp_text_stream = new PbmFormat.FFB(stream);// We have ASCII string, so create text stream

            int[] tmp_bitonal_array = WN.O(dib.Width);
            try
            {
                for (int i_row = 0; i_row < dib.Height; i_row++)
                {
                    int pixel = 0;
                    int i_new_row = 0;
                    byte cur_pixel = 0;

                    for (pixel = 0; pixel < dib.Width; ++pixel)
                    {
                        num = tmp_text_stream.ReadBit();

                        cur_pixel <<= 1;

                        if (num == 0)
                        {
                            ++cur_pixel;
                        }

                        // A full byte is stored after every eighth pixel (indices 7, 15, ...), and
                        // accumulation restarts.
                        if ((pixel > 0) && (((pixel + 1) % 8) == 0))
                        {
                            tmp_row[i_new_row] = cur_pixel;
                            ++i_new_row;
                            cur_pixel = 0;
                        }
                    }

                    // A partial last byte is shifted up to the high bits: width 10 leaves 2 bits
                    // after one full byte, and 8 - 10 % 8 = 6 moves them to bits 7 and 6. When the
                    // width is a multiple of 8, i_new_row already equals width_of_buffer and
                    // nothing is added.
                    if (i_new_row < width_of_buffer)
                    {
                        cur_pixel <<= 8 - (pixel % 8); // Last byte is aligned to the most significant bit
                        tmp_row[i_new_row] = cur_pixel;
                    }

                    // now convert calculated array to 1 bit ImageGear DIB
                    WN.R(tmp_row, 0, tmp_bitonal_array, dib.Width);

                    dib.F[i_row] = WN.P(tmp_bitonal_array);
                }
            }
            catch (System.IO.EndOfStreamException)
            {
            }
            finally
            {
                // Truncated data ends reading silently with the rows decoded so far, and the
                // stream is then rewound to its start.
                long tmp2 = stream.SB(0L, EZ.A);
            }
        }

        /// <summary>
        /// Reads each packed row straight from the stream, inverts every byte so a file 1 becomes a
        /// clear bit, and converts the row as the plain reader does.
        /// </summary>
        private void ReadRawBitmap(PbmFormat.PbmImage image, WY dib, FH stream)
        {
            int width_of_buffer = ((dib.Width * dib.BitDepth + 7) & ~7) >> 3;
            byte[] tmp_row = new byte[width_of_buffer];
            int[] tmp_bitonal_array = WN.O(dib.Width);

            try
            {
                for (int i_row = 0; i_row < dib.Height; i_row++)
                {
                    stream.VB(tmp_row, 0, width_of_buffer);

                    for (int i_width = 0; i_width < width_of_buffer; i_width++)
                    {
                        tmp_row[i_width] = (byte)~(tmp_row[i_width]);
                    }
                    WN.R(tmp_row, 0, tmp_bitonal_array, dib.Width);

                    dib.F[i_row] = WN.P(tmp_bitonal_array);
                }
            }
            catch (System.IO.EndOfStreamException)
            {
            }
            finally
            {
                stream.SB(0L, EZ.A);
            }
        }

        /// <summary>
        /// Chooses the plain or raw bitmap reader; both take the WY view of the DIB.
        /// </summary>
        private void ReadBitmap(PbmFormat.PbmImage image, WY dib, FH stream)
        {
            if (image.Header.SubType == PlainBitmap)
            {
                ReadPlainBitmap(image, dib, stream);
            }
            else
            {
                ReadRawBitmap(image, dib, stream);
            }
        }

        /// <summary>
        /// Reads pixel data into a page built by RO for the same PbmImage, starting where OO left
        /// the stream; the DIB casts (WY for bitmaps, SK otherwise) assume that pairing.
        /// </summary>
        public override void QO(ImageGear.Core.ImGearRasterPage page, FH stream, HY image)
        {
            PbmImage pbm = (PbmImage)image;

            switch (pbm.Header.SubType)
            {
                case PlainBitmap:
                case RawBitmap:
                    this.ReadBitmap(pbm, (WY)page.DIB, stream);
                    return;

                case PlainColor:
                case RawColor:
                    this.ReadColor(pbm, (SK)page.DIB, stream);
                    return;

                case PlainGray:
                case RawGray:
                    this.ReadGray(pbm, (SK)page.DIB, stream);
                    return;
            }
        }        

        /// <summary>
        /// Parse result handed from OO to RO and QO: the header fields plus EndPosition, the stream
        /// length that bounds header scanning.
        /// </summary>
        private class PbmImage : HY
        {
            public PbmHeader Header;
            public long EndPosition;

            /// <summary>
            /// Both branches return NONE, so every subtype reports no compression.
            /// </summary>
            public override ImageGear.Formats.ImGearCompressions VL
            {
                get
                {
                    if (Header.SubType == PlainBitmap || Header.SubType == PlainGray || Header.SubType == PlainColor)
                    {
                        return ImGearCompressions.NONE;
                    }
                    else
                    {
                        return ImGearCompressions.NONE;
                    }
                }
            }
        }

        private class PbmOptions : CY
        {
            
        }

        #region Classes and Structs
        /// <summary>
        /// SubType is the digit character after 'P'; BitsPerChannel is 16 when MaxValue exceeds
        /// 255, else 8; Comment holds the comment bytes without '#' or the line end.
        /// </summary>
        private struct PbmHeader
        {
            public char SubType;
            public int Width;
            public int Height;
            public int MaxValue;
            public uint BitsPerChannel;
            public byte[] Comment;
        }

        /// <summary>
        /// Output mode: A produces the plain ASCII subtypes and B the raw binary ones, as
        /// WriteHeader maps them.
        /// </summary>
        public enum DFB
        {
            A = 1,
            B = 2
        }

        /// <summary>
        /// Tokenizer for ASCII sample data that keeps one byte of lookahead in current. It reads up
        /// to end, the stream length measured at construction, and substitutes a space for the
        /// lookahead once the end is reached so a final number still terminates.
        /// </summary>
        internal class FFB
        {
            private FH stream;
            private long end;
            private byte current;
            /// <summary>
            /// A reader with no stream, for raw paths where no token is read.
            /// </summary>
            public FFB()
            {
                end = 0x0;
            }
            /// <summary>
            /// Measures the stream length by seeking to the end and restoring the position, then
            /// reads the first lookahead byte.
            /// </summary>
            public FFB(FH source)
            {
                long position = source.PB;
                long position2 = source.SB(0L, EZ.C);
                this.end = source.PB;
                source.SB(position, EZ.A);
                this.stream = source;

                this.current = source.UB();
            }

            /// <summary>
            /// Returns the next unsigned decimal number, skipping non-digit bytes before it. For
            /// "12 7" the first call returns 12 and leaves the space as lookahead, and the next
            /// returns 7. The byte after the last digit becomes the new lookahead.
            /// </summary>
            public int D()
            {
                int auto = 0;
                while ((this.current < 0x30) || ((this.current > 0x39) && (this.stream.PB < this.end)))
                {
                    this.current = this.stream.UB();
                }

                while ((this.current >= 0x30) && (this.current <= 0x39))
                {
                    auto = (auto * 10) + (this.current - 0x30);
                    if (this.stream.PB >= this.end)
                    {
                        this.current = (byte)Space;
                        break;
                    }
                    this.current = this.stream.UB();
                }

                return auto;
            }

            /// <summary>
            /// Returns the value of a single digit, not a whole number, so packed bitmap text such
            /// as "0110" yields four pixels. The following byte, or a space at end, becomes the
            /// lookahead.
            /// </summary>
            internal int ReadBit()
            {
                while ((this.current < 0x30) || (this.current > 0x39))
                {
                    this.current = this.stream.UB();
                }

                int bit = this.current - 0x30;
                this.current = (this.stream.PB < this.end) ? this.stream.UB() : (byte)Space;
                return bit;
            }
        }
        #endregion
    }
}
