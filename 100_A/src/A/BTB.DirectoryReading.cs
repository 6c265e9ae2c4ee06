/*
 * Turns the TIFF tags of one image directory into decoding state held in fields of the nested RSB
 * class: compression, size, tiling, samples and bit depths, photometric interpretation, extra
 * samples, fill order, planar layout, palette, strip or tile offsets, byte counts and rows per
 * strip. PP does most of the work. OP and the BM overloads decide whether to run PP or to take
 * size and colour layout from an embedded JPEG header through SP. PP accepts a zero width or
 * height only for JPEG, and the callers then run SP to fill them in, so SP must follow PP on that
 * path. QP and RP split byte blobs into strings, and TP and UP map the library's compression and
 * colour-space values to TIFF compression and photometric values.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

namespace A
{
    internal partial class BTB : BV
    {
        public partial class RSB : YU
        {
            /// <summary>
            /// Passes a TSB built from the caller's offset to JP and returns JP's result unchanged.
            /// </summary>
            public uint LP(XZ stream, USB settings, ImGearLoadOptions options, int offset)
            {
                return JP(stream, settings, options, new TSB(offset));
            }

            /// <summary>
            /// Same as the offset overload but uses a TSB built with no arguments and discards JP's
            /// result.
            /// </summary>
            public void LP(XZ stream, USB settings, ImGearLoadOptions options)
            {
                JP(stream, settings, options, new TSB());
            }

            /// <summary>
            /// Returns the StripOffsets tag converted by CAB. When the tag is absent, or its data
            /// is a single value rather than an array, it returns a one-element array holding
            /// defaultOffset. The result is therefore never null.
            /// </summary>
            int[] GetStripOffsets(int defaultOffset)
            {
                int[] result = null;

                ImGearMetadataLeaf leaf = EP(ImGearTIFTagIDs.StripOffsets);
                if (leaf != null)
                {
                    // A scalar StripOffsets value fails this test and falls through to the
                    // defaultOffset fallback below.
                    if (leaf.Data is System.Array)
                        result = BTB.CAB(leaf.Data);
                }
                if (result == null)
                {
                    result = new int[1];
                    result[0] = defaultOffset;
                }
                return result;
            }

            /// <summary>
            /// Switches GF from JPEG to JPEG_2 only when StripOffsets is present, none of the
            /// JPEGQTables, JPEGACTables or JPEGDCTables tags exist, and LAB accepts the data at
            /// the first strip offset. The stream's FC setting is saved and then restored, so the
            /// caller's stream state is unchanged on the normal path.
            /// </summary>
            void DetectNewStyleJpeg(XZ stream)
            {
                if (GF == ImGearTIFFCompression.JPEG)
                {
                    if (stream != null)
                    {
                        UCB byteOrder = stream.FC;

                        int[] offsets;

                        ImGearMetadataLeaf leaf = EP(ImGearTIFTagIDs.StripOffsets);
                        if (leaf != null)
                        {
                            offsets = BTB.CAB(leaf.Data);
                            // LAB is called with FC forced to UCB.B, whatever setting the TIFF
                            // stream was using for its tags.
                            stream.FC = UCB.B;
                            if (EP(ImGearTIFTagIDs.JPEGQTables) == null && EP(ImGearTIFTagIDs.JPEGACTables) == null)
                            {
                                if (EP(ImGearTIFTagIDs.JPEGDCTables) == null)
                                {
                                    if (BTB.LAB(stream, offsets[0]))
                                    {
                                        GF = ImGearTIFFCompression.JPEG_2;
                                    }
                                }
                            }
                            // Restores the saved FC so that later tag and strip reads see the
                            // TIFF's own setting again.
                            stream.FC = byteOrder;
                        }
                    }
                }
            }

            /// <summary>
            /// When IP() is true, PP is skipped entirely. SP fills size, photometric and sample
            /// fields from the embedded JPEG header, and the strip offsets fall back to SH when no
            /// StripOffsets array exists. Otherwise PP reads the tags. In both cases a zero width
            /// or height on a JPEG image leads to an SP call, which throws if the size is still
            /// zero.
            /// </summary>
            public void OP(XZ stream, USB settings)
            {
                if (IP())
                {
                    // Runs before GetStripOffsets, so the header fields are already filled when
                    // the offsets are set.
                    SP(stream, 0);
                    PF = GetStripOffsets(SH);
                    KC = BTB.EBB(WL);
                }
                else
                {
                    PP(settings, stream);
                }
                // PP lets JPEG images through with HB or IB at zero. Here they get their values
                // from the JPEG stream.
                if (HB == 0 || IB == 0)
                {
                    if (GF == ImGearTIFFCompression.JPEG || GF == ImGearTIFFCompression.JPEG_2)
                    {
                        SP(stream, 0);
                    }
                }
            }

            /// <summary>
            /// Full load sequence: LP runs first through JP, and then OP interprets the result.
            /// This order is required because OP and PP read tags through EP.
            /// </summary>
            public void BM(XZ stream, USB settings, ImGearLoadOptions options)
            {
                LP(stream, settings, options);
                OP(stream, settings);
            }

            /// <summary>
            /// Uses the supplied metadata tree as WL and interprets it with PP using the YG
            /// settings rather than a caller argument. The offset is only applied when a JPEG image
            /// still needs its size from SP, where it is added to SH.
            /// </summary>
            public void BM(XZ stream, TU source, ImGearMetadataTree metadata, int offset)
            {
                // Must be assigned before PP, because PP, EP and EBB all read from WL.
                WL = metadata;
                PP(YG, stream);
                if (HB == 0 || IB == 0)
                {
                    if (GF == ImGearTIFFCompression.JPEG || GF == ImGearTIFFCompression.JPEG_2)
                    {
                        SP(stream, offset);
                    }
                }
            }

            /// <summary>
            /// Reads the directory's tags in a fixed order, because later steps depend on earlier
            /// results. Compression decides the defaults for bits per sample and photometric
            /// interpretation. Samples per pixel sizes the bit-depth and extra-sample arrays. The
            /// offsets count limits rows per strip. Missing tags usually leave a field at a
            /// computed default, or at its current value where no default is assigned. Invalid
            /// size, tile size or sample combinations are reported through
            /// ImGearException.ThrowError.
            /// </summary>
            public void PP(USB settings, XZ stream)
            {
                ImGearMetadataLeaf leaf = EP(ImGearTIFTagIDs.Compression);
                if (leaf == null)
                {
                    // With no Compression tag, settings.U is mapped to the matching TIFF code. A
                    // value with no case here is cast straight to the TIFF enum through ushort, so
                    // the number is kept as is. For example, a NONE setting gives Uncompressed,
                    // and DEFLATE gives Deflate.
                    GF = ImGearCompressions.NONE == settings.U ? ImGearTIFFCompression.Uncompressed : ImGearCompressions.HUFFMAN == settings.U ? ImGearTIFFCompression.CCITT_1D : ImGearCompressions.CCITT_G3 == settings.U ? ImGearTIFFCompression.GROUP_3 : ImGearCompressions.CCITT_G4 == settings.U ? ImGearTIFFCompression.GROUP_4 : ImGearCompressions.LZW == settings.U ? ImGearTIFFCompression.LZW : ImGearCompressions.JPEG == settings.U ? ImGearTIFFCompression.JPEG : ImGearCompressions.PACKED_BITS == settings.U ? ImGearTIFFCompression.Packbits : ImGearCompressions.DEFLATE == settings.U ? ImGearTIFFCompression.Deflate : (ImGearTIFFCompression)(ushort)(short)(int)settings.U;
                }
                else
                {
                    GF = (ImGearTIFFCompression)(int)BAB(leaf.Data);
                }

                // Runs before anything reads GF, so a JPEG_2 result applies to the bit-depth,
                // photometric and byte-count logic below.
                if (GF == ImGearTIFFCompression.JPEG)
                    DetectNewStyleJpeg(stream);

                // Stays 0 when the T4Options tag is absent, which selects the default Group 3 case
                // below.
                int t4Options = 0;

                leaf = EP(ImGearTIFTagIDs.T4Options);
                if (leaf != null)
                {
                    t4Options = AAB(leaf.Data);
                }

                switch (GF)
                {
                case ImGearTIFFCompression.CCITT_1D:
                    CI = NSB.A;
                    break;

                case ImGearTIFFCompression.GROUP_3:
                    // The values are the TIFF T4Options bit flags: 1 sets bit 0 (2-D coding), 4
                    // sets bit 2 (fill bits) and 5 sets both. Any other value, including 0, uses
                    // the default. Other compressions leave CI unchanged.
                    switch (t4Options)
                    {
                    default:
                        CI = NSB.B;
                        break;
                    case 1:
                        CI = NSB.D;
                        break;
                    case 4:
                        CI = NSB.C;
                        break;
                    case 5:
                        CI = NSB.E;
                        break;
                    }
                    break;

                case ImGearTIFFCompression.GROUP_4:
                    CI = NSB.F;
                    break;
                }

                // Reset first, so that a missing ImageWidth or ImageLength tag is seen as zero
                // rather than as a value left from an earlier read.
                HB = 0;
                IB = 0;

                leaf = EP(ImGearTIFTagIDs.ImageWidth);
                if (leaf != null)
                {
                    HB = (int)BAB(leaf.Data);
                }

                leaf = EP(ImGearTIFTagIDs.ImageLength);
                if (leaf != null)
                {
                    IB = (int)BAB(leaf.Data);
                }
                if (HB == 0 || IB == 0)
                {
                    // JPEG data is exempt because the caller can still recover the size from the
                    // JPEG header through SP.
                    if (GF != ImGearTIFFCompression.JPEG && GF != ImGearTIFFCompression.JPEG_2)
                    {
                        // Throw error.
                        ImGearException.ThrowError(ImGearErrorCodes.idVALUE_NOT_ALLOWED, "", HB, IB);
                    }
                }

                // Tiling is turned on only when both TileWidth and TileLength exist. With only one
                // of them, WH, YH and ZH stay unchanged and the image is treated as stripped
                // unless WH was already set.
                if (EP(ImGearTIFTagIDs.TileWidth) != null)
                {
                    if (EP(ImGearTIFTagIDs.TileLength) != null)
                    {
                        WH = true;

                        leaf = EP(ImGearTIFTagIDs.TileWidth);
                        YH = (int)BAB(leaf.Data);

                        leaf = EP(ImGearTIFTagIDs.TileLength);
                        ZH = (int)BAB(leaf.Data);

                        if (YH == 0 || ZH == 0)
                            ImGearException.ThrowError(ImGearErrorCodes.idINVALID_TILE_SIZE, "", HB, IB);
                    }
                }

                // With no SamplesPerPixel tag, OH keeps its current value, and a zero from either
                // source becomes 1.
                leaf = EP(ImGearTIFTagIDs.SamplesPerPixel);
                if (leaf != null)
                {
                    OH = AAB(leaf.Data);
                }
                if (OH == 0)
                {
                    OH = 1;
                }
                leaf = EP(ImGearTIFTagIDs.BitsPerSample);
                if (leaf != null)
                {
                    JE = BTB.CAB(leaf.Data);
                }
                // Without a BitsPerSample tag and with JE unset, only the first entry gets a
                // default: 8 for old-style JPEG, otherwise 1. The remaining entries start at 0 and
                // are filled in by the loop below.
                if (JE == null)
                {
                    JE = new int[OH];
                    if (GF == ImGearTIFFCompression.JPEG)
                    {
                        JE[0] = 8;
                    }
                    else
                    {
                        JE[0] = 1;
                    }
                }
                // Forces JE to have exactly OH entries, truncating or padding with zeros. For
                // example, OH = 3 and a tag of [8] gives [8,0,0], and the loop below then turns
                // that into [8,8,8].
                if (JE.GetLength(0) != OH)
                {
                    int[] resized = new int[OH];
                    int count = System.Math.Min(JE.GetLength(0), resized.GetLength(0));
                    for (int i = 0; i < count; i++)
                    {
                        resized[i] = JE[i];
                    }
                    for (int i = count; i < resized.GetLength(0); i++)
                    {
                        resized[i] = 0;
                    }
                    JE = resized;
                }
                if (JE[0] == 0)
                {
                    JE[0] = 1;
                }
                // Any later entry that is zero or above 256 takes the first entry's value. The
                // first entry itself was already made non-zero above.
                for (int i = 1; i < OH; i++)
                {
                    if (JE[i] == 0 || JE[i] > 256)
                    {
                        JE[i] = JE[0];
                    }
                }
                // Predictor is only looked at for the LZW and Deflate variants. A value of 2
                // selects MSB.B and any other value selects MSB.A. When the tag is absent, DI
                // keeps its current value.
                if (GF == ImGearTIFFCompression.Deflate || GF == ImGearTIFFCompression.DeflateObsolete || GF == ImGearTIFFCompression.LZW)
                {
                    leaf = EP(ImGearTIFTagIDs.Predictor);
                    if (leaf != null)
                    {
                        if (AAB(leaf.Data) == 2)
                            DI = MSB.B;
                        else
                            DI = MSB.A;
                    }
                }

                leaf = EP(ImGearTIFTagIDs.PhotometricInterpretation);
                if (leaf != null)
                {
                    // The tag value goes through short before the enum cast. An out-of-range
                    // number therefore reaches the IsDefined check below rather than failing here.
                    PH = (ImGearPhotoInterpretations)(short)AAB(leaf.Data);
                }

                // Undefined values, including an unset PH when the tag is missing, get a default
                // from the compression. The default depends on OH for uncompressed, LZW, Packbits
                // and JPEG, and MIN_IS_WHITE is used for the CCITT schemes. Other compressions
                // leave PH unchanged.
                if (!System.Enum.IsDefined(typeof(ImGearPhotoInterpretations), PH))
                {
                    switch (GF)
                    {
                    case ImGearTIFFCompression.Uncompressed:
                    case ImGearTIFFCompression.LZW:
                    case ImGearTIFFCompression.Packbits:
                        if (OH > 1)
                        {
                            PH = ImGearPhotoInterpretations.RGB;
                        }
                        else
                        {
                            PH = ImGearPhotoInterpretations.RGB_PALETTE;
                        }
                        break;
                    case ImGearTIFFCompression.CCITT_1D:
                    case ImGearTIFFCompression.GROUP_3:
                    case ImGearTIFFCompression.GROUP_4:
                        PH = ImGearPhotoInterpretations.MIN_IS_WHITE;
                        break;
                    case ImGearTIFFCompression.JPEG:
                        if (OH > 1)
                        {
                            PH = ImGearPhotoInterpretations.RGB;
                        }
                        else
                        {
                            PH = ImGearPhotoInterpretations.MIN_IS_BLACK;
                        }
                        break;
                    }
                }
                // A CMYK label on three samples is read as RGB, so the extra-sample count below
                // does not come out as -1.
                if (PH == ImGearPhotoInterpretations.CMYK && OH == 3)
                {
                    PH = ImGearPhotoInterpretations.RGB;
                }

                // extraSamples is OH minus the colour channels the photometric model needs. For
                // example, RGB with OH = 4 gives 1, and MIN_IS_BLACK with OH = 2 gives 1. Unlisted
                // models count no extra samples.
                int extraSamples;
                switch (PH)
                {
                case ImGearPhotoInterpretations.CMYK:
                    extraSamples = OH - 4;
                    break;
                case ImGearPhotoInterpretations.RGB:
                case ImGearPhotoInterpretations.YCC:
                case ImGearPhotoInterpretations.CIELAB:
                    extraSamples = OH - 3;
                    break;
                case ImGearPhotoInterpretations.MIN_IS_WHITE:
                case ImGearPhotoInterpretations.MIN_IS_BLACK:
                case ImGearPhotoInterpretations.RGB_PALETTE:
                    extraSamples = OH - 1;
                    break;
                default:
                    extraSamples = 0;
                    break;
                }
                if (extraSamples < 0)
                {
                    // Throw error.
                    ImGearException.ThrowError(ImGearErrorCodes.idINVALID_FILE_FORMAT, "SamplesPerPixel, PhotometricInt", (int)OH, (int)PH);
                }

                // The first extra sample defaults to 1 or 0 depending on settings.JB, and the rest
                // default to 0. An ExtraSamples tag then overwrites as many leading entries as
                // both arrays have. Extra values in the tag are ignored, and missing ones keep
                // their defaults.
                if (extraSamples > 0)
                {
                    XH = new short[extraSamples];
                    XH[0] = (short)(settings.JB ? 1 : 0);
                    for (int i = 1; i < extraSamples; i++)
                    {
                        XH[i] = 0;
                    }
                    leaf = EP(ImGearTIFTagIDs.ExtraSamples);
                    if (leaf != null)
                    {
                        short[] extraSampleValues = DAB(leaf.Data);
                        System.Array.Copy(extraSampleValues, 0, XH, 0, System.Math.Min(extraSamples, extraSampleValues.Length));
                    }
                }

                // Only a Photoshop entry that is a metadata tree is used. From resource 1007, the
                // raw _4 bytes are stored in EI. From resource 1006, the _4 bytes are split with
                // QP and stored in FI. Either resource may be missing on its own.
                ImGearMetadataNode node = FP(ImGearTIFTagIDs.Photoshop);
                ImGearMetadataTree photoshop = node as ImGearMetadataTree;
                if (photoshop != null)
                {
                    ImGearMetadataTree resource = (ImGearMetadataTree)photoshop.Children.LookUp(ImGearPHOTOSHOPTagIDs._1007);
                    if (resource != null)
                    {
                        leaf = resource.Children.L(ImGearPHOTOSHOPTagIDs._4);
                        if (leaf != null)
                        {
                            EI = (byte[])leaf.Data;
                        }
                    }
                    resource = (ImGearMetadataTree)photoshop.Children.LookUp(ImGearPHOTOSHOPTagIDs._1006);
                    if (resource != null)
                    {
                        leaf = resource.Children.L(ImGearPHOTOSHOPTagIDs._4);
                        if (leaf != null)
                        {
                            FI = QP((byte[])leaf.Data);
                        }
                    }
                }
                // Defaults to JSB.A. A FillOrder tag stored as ushort or short overrides it, and
                // any other data type is ignored.
                UH = JSB.A;

                leaf = EP(ImGearTIFTagIDs.FillOrder);
                if (leaf != null)
                {
                    if (leaf.Data != null)
                    {
                        if (leaf.Data is ushort)
                            UH = (JSB)((ushort)leaf.Data);
                        else if (leaf.Data is short)
                            UH = (JSB)((ushort)((short)leaf.Data));
                    }
                }
                // Values other than A or B are replaced: Group 3 gets JSB.B and every other
                // compression gets JSB.A.
                if (UH != JSB.A && UH != JSB.B)
                {
                    if (GF == ImGearTIFFCompression.GROUP_3)
                    {
                        UH = JSB.B;
                    }
                    else
                    {
                        UH = JSB.A;
                    }
                }

                // PlanarConfiguration is only read for multi-sample images. Single-sample images
                // always keep GSB.B.
                TH = GSB.B;

                leaf = EP(ImGearTIFTagIDs.PlanarConfiguration);
                if (OH > 1 && leaf != null)
                {
                    TH = (GSB)((ushort)AAB(leaf.Data));
                }

                // A palette is only built for depths of 8 bits or less. Grayscale models use GP.J,
                // and other models are read from ColorMap, which holds all reds, then all greens,
                // then all blues. For example, at 4 bits with 48 values, reds are at 0 to 15,
                // greens at 16 to 31 and blues at 32 to 47.
                if (JE[0] <= 8)
                {
                    if ((PH == ImGearPhotoInterpretations.MIN_IS_WHITE) || (PH == ImGearPhotoInterpretations.MIN_IS_BLACK))
                    {
                        YL = GP.J(JE[0]);
                    }
                    else
                    {
                        leaf = EP(ImGearTIFTagIDs.ColorMap);
                        if (leaf != null)
                        {
                            int paletteSize = GP.C(JE[0]);
                            YL = new ImGearRGBQuad[paletteSize];
                            if (paletteSize > 0)
                            {
                                if (leaf.Data is short[])
                                {
                                    short[] colorMap = (short[])leaf.Data;
                                    int colorMapLength = colorMap.GetLength(0);
                                    // When the map has more triples than the palette holds, a
                                    // warning is raised and only the first paletteSize entries are
                                    // used. The channel start indexes below still come from the
                                    // full map length, so that they land where each channel really
                                    // begins.
                                    int entries = colorMapLength / 3;
                                    if (entries > paletteSize)
                                    {
                                        // Display warning.
                                        ImGearWarning.D(ImGearErrorCodes.idINVALID_FILE_FORMAT, KBC.B(4930));
                                        entries = paletteSize;
                                        colorMapLength = entries * 3;
                                    }
                                    bool sixteenBit = false;
                                    int redIndex = 0;
                                    int greenIndex = colorMap.GetLength(0) / 3;
                                    int blueIndex = greenIndex * 2;
                                    // If any value in the range used is above 255 as an unsigned
                                    // 16-bit number, all values are treated as 16-bit and their
                                    // high byte is kept, so 0xFFFF becomes 255. Otherwise each
                                    // value is used directly as an 8-bit level.
                                    for (int j = 0; j < colorMapLength; j++)
                                    {
                                        if ((ushort)colorMap[j] > 255)
                                        {
                                            sixteenBit = true;
                                            break;
                                        }
                                    }
                                    if (sixteenBit)
                                    {
                                        for (int i = 0; i < entries; i++)
                                        {
                                            YL[i].Red = (byte)(colorMap[redIndex++] >> 8);
                                            YL[i].Green = (byte)(colorMap[greenIndex++] >> 8);
                                            YL[i].Blue = (byte)(colorMap[blueIndex++] >> 8);
                                        }
                                    }
                                    else
                                    {
                                        for (int i = 0; i < entries; i++)
                                        {
                                            YL[i].Red = (byte)colorMap[redIndex++];
                                            YL[i].Green = (byte)colorMap[greenIndex++];
                                            YL[i].Blue = (byte)colorMap[blueIndex++];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Bilevel palette images follow settings.KB. FIX builds a palette with GP.K when
                // none exists; otherwise it makes the darker of the first two entries pure black
                // and the other pure white. KEEP_AS_IS only fills a missing palette, with all
                // entries zeroed. LEGACY only fills a missing palette, using GP.J.
                if (JE[0] == 1 && PH == ImGearPhotoInterpretations.RGB_PALETTE)
                {
                    switch (settings.KB)
                    {
                    case ImGearTIFFBitonalPaletteMode.FIX:
                        if (YL == null)
                        {
                            YL = GP.K(JE[0]);
                        }
                        else
                        {
                            // Compares the brightness sums of the two entries. For example, entry
                            // 0 = (200,200,200), with a sum of 600, against entry 1 = (10,10,10),
                            // with a sum of 30, is not less, so entry 0 becomes white and entry 1
                            // black. Equal sums also take this else branch.
                            if (YL[0].Red + YL[0].Green + YL[0].Blue < YL[1].Red + YL[1].Green + YL[1].Blue)
                            {
                                YL[0].Red = (YL[0].Green = (YL[0].Blue = 0));
                                YL[1].Red = (YL[1].Green = (YL[1].Blue = byte.MaxValue));
                            }
                            else
                            {
                                YL[0].Red = (YL[0].Green = (YL[0].Blue = byte.MaxValue));
                                YL[1].Red = (YL[1].Green = (YL[1].Blue = 0));
                            }
                        }
                        break;
                    case ImGearTIFFBitonalPaletteMode.KEEP_AS_IS:
                        if (YL == null)
                        {
                            YL = GP.I(JE[0]);
                            for (int i = 0; i < YL.Length; i++)
                            {
                                YL[i].Red = (YL[i].Green = (YL[i].Blue = 0));
                            }
                        }
                        break;
                    case ImGearTIFFBitonalPaletteMode.LEGACY:
                        if (YL == null)
                        {
                            YL = GP.J(JE[0]);
                        }
                        break;
                    }
                }

                KC = EBB(WL);

                // SH keeps its current value when JPEGInterchangeFormat is absent. It is used as
                // the fallback offset below and by SP.
                leaf = EP(ImGearTIFTagIDs.JPEGInterchangeFormat);
                if (leaf != null)
                {
                    SH = AAB(leaf.Data);
                }

                // Tile offsets take priority over strip offsets. With neither tag, a single offset
                // is used: SH if it is non-zero, otherwise AI.
                leaf = EP(ImGearTIFTagIDs.TileOffsets);
                if (leaf == null)
                {
                    leaf = EP(ImGearTIFTagIDs.StripOffsets);
                }
                if (leaf != null)
                {
                    PF = BTB.CAB(leaf.Data);
                }
                else
                {
                    PF = new int[1];
                    if (SH != 0)
                    {
                        PF[0] = SH;
                    }
                    else
                    {
                        PF[0] = AI;
                    }
                }

                // A single offset paired with JPEGInterchangeFormatLength takes that length as its
                // only byte count. Otherwise StripByteCounts, then TileByteCounts, are used, and a
                // count array whose length differs from PF is dropped as null. With none of these
                // tags, RH keeps its current value.
                leaf = EP(ImGearTIFTagIDs.JPEGInterchangeFormatLength);
                if (PF.Length == 1 && leaf != null)
                {
                    RH = new int[1];
                    RH[0] = AAB(leaf.Data);
                }
                else
                {
                    leaf = EP(ImGearTIFTagIDs.StripByteCounts);
                    if (leaf == null)
                    {
                        leaf = EP(ImGearTIFTagIDs.TileByteCounts);
                    }
                    if (leaf != null)
                    {
                        RH = BTB.CAB(leaf.Data);
                        if (RH.GetLength(0) != PF.GetLength(0))
                        {
                            RH = null;
                        }
                    }
                }

                // For strips, a RowsPerStrip of 0 becomes 1. The value is then raised to at least
                // IB divided by the strip count and capped at IB. For example, IB = 1000 with 4
                // strips and a tag of 100 gives max(100, 250) = 250. Without the tag, the whole
                // image is one strip of IB rows. Tiled images use the tile height.
                if (!WH)
                {
                    leaf = EP(ImGearTIFTagIDs.RowsPerStrip);
                    if (leaf != null)
                    {
                        QH = AAB(leaf.Data);
                        if (QH == 0)
                        {
                            QH = 1;
                        }
                        QH = System.Math.Max(QH, IB / PF.GetLength(0));
                        QH = System.Math.Min(QH, IB);
                    }
                    else
                    {
                        QH = IB;
                    }
                }
                else
                {
                    QH = ZH;
                }

                leaf = EP(ImGearTIFTagIDs.Orientation);
                if (leaf != null)
                {
                    XE = (ImGearOrientationModes)(int)BAB(leaf.Data);
                }

                leaf = EP(ImGearTIFTagIDs.Software);
                if (leaf != null)
                {
                    if (leaf.Data is string)
                    {
                        string software = (string)leaf.Data;
                        // VH is set when the Software string starts with the text in HI or in II.
                        // The comparison covers only the length of each of those fields.
                        if (string.Compare(software, 0, HI, 0, HI.Length) == 0 || string.Compare(software, 0, II, 0, II.Length) == 0)
                        {
                            VH = true;
                        }
                    }
                }

                // A GSB.A layout with more than one sample but only one offset is changed to
                // GSB.B.
                if (TH == GSB.A && OH > 1)
                {
                    if (PF.GetLength(0) == 1)
                    {
                        TH = GSB.B;
                    }
                }
            }

            /// <summary>
            /// Splits data into strings, each stored as one length byte followed by that many
            /// bytes, each of which becomes a char. For example, [3,'a','b','c',0,2,'x','y'] gives
            /// ["abc","xy"]. A zero length adds nothing. A length that runs past the end is
            /// skipped, and the next byte is then read as a new length. The loop always ends
            /// because each pass advances position.
            /// </summary>
            public static string[] QP(byte[] data)
            {
                string[] result = new string[0];
                int position = 0;
                while (position < data.Length)
                {
                    string text = string.Empty;
                    int length = data[position++];

                    if ((length != 0) && (position + length <= data.Length))
                    {
                        for (int i = 0; i < length; i++)
                        {
                            text += (char)data[position++];
                        }
                        result = (string[])YY.K(result, result.Length + 1);
                        result[result.Length - 1] = text;
                    }
                }
                return result;
            }

            /// <summary>
            /// Splits data into strings, each stored as a 4-byte count from WCB.G followed by that
            /// many 2-byte characters from WCB.C, both using UCB.B. Unlike QP, it stops at the
            /// first count that is negative or larger than the remaining bytes divided by 2, and it
            /// ignores trailing bytes shorter than a count field.
            /// </summary>
            public static string[] RP(byte[] data)
            {
                string[] result = new string[0];
                int position = 0;
                while (position + 4 <= data.Length)
                {
                    string text = string.Empty;
                    int length = WCB.G(data, position, UCB.B);
                    position += 4;
                    if (length < 0 || length > (data.Length - position) / 2)
                    {
                        break;
                    }
                    int index = 0;
                    while (index < length)
                    {
                        text += WCB.C(data, position, UCB.B);
                        index++;
                        position += 2;
                    }
                    result = (string[])YY.K(result, result.Length + 1);
                    result[result.Length - 1] = text;
                }
                return result;
            }

            /// <summary>
            /// With a non-zero SH, reads a JPEG header at SH + offset. It uses the data there
            /// directly when it starts with the SYB.A marker, and otherwise uses the first
            /// StripOffsets entry, throwing if that tag is missing. A parsed frame replaces HB, IB,
            /// OH and JE, and PH for the listed component layouts. Whatever the path, a zero width
            /// or height at the end is reported as an error, including when SH is 0.
            /// </summary>
            internal void SP(XZ stream, int offset)
            {
                if (SH != 0)
                {
                    HAC decoder = new HAC();
                    HAC.ZZB header = null;

                    stream.SB(SH + offset, NCB.A);
                    HAC.TYB options = new HAC.TYB();

                    // FC is set to UCB.B here and is not restored within this method.
                    stream.FC = UCB.B;
                    SYB marker = (SYB)((ushort)stream.HC());
                    if (marker == SYB.A)
                    {
                        // Moves back over the two marker bytes just read, so that decoder.V starts
                        // parsing at the marker itself.
                        stream.SB(-2L, NCB.B);
                        header = decoder.V(stream, options);
                    }
                    else
                    {
                        int stripOffset = 0;
                        ImGearMetadataLeaf leaf = EP(ImGearTIFTagIDs.StripOffsets);
                        if (leaf != null)
                        {
                            if (leaf.Data is System.Array)
                            {
                                stripOffset = BTB.CAB(leaf.Data)[0];
                            }
                            else
                            {
                                stripOffset = AAB(leaf.Data);
                            }
                            stream.SB(stripOffset, NCB.A);
                            header = decoder.V(stream, options);
                        }
                        else
                        {
                            // Throw error.
                            ImGearException.ThrowError(ImGearErrorCodes.idINVALID_FILE_FORMAT, KBC.B(5076));
                        }
                    }
                    if (header != null && header.A != null)
                    {
                        HAC.ZYB frame = header.A;

                        HB = frame.F;
                        IB = frame.E;
                        // Only a rows-per-strip value that is still unset takes the full frame
                        // height. A value taken from RowsPerStrip is kept.
                        if (QH == 0)
                        {
                            QH = IB;
                        }

                        frame.XC(header);

                        // Frame layouts not listed here leave PH as PP or a caller set it.
                        switch (frame.I)
                        {
                        case HAC.VYB.H:
                            PH = ImGearPhotoInterpretations.MIN_IS_BLACK;
                            break;
                        case HAC.VYB.D:
                        case HAC.VYB.E:
                            PH = ImGearPhotoInterpretations.RGB;
                            break;
                        case HAC.VYB.F:
                            PH = ImGearPhotoInterpretations.CMYK;
                            break;
                        case HAC.VYB.C:
                            PH = ImGearPhotoInterpretations.YCC;
                            break;
                        }

                        // Every component gets the frame's single bit depth, so a 3-component
                        // frame with D = 8 gives JE = [8,8,8].
                        OH = frame.G;
                        JE = new int[OH];
                        for (int i = 0; i < frame.G; i++)
                        {
                            JE[i] = frame.D;
                        }
                    }
                }

                if (HB == 0 || IB == 0)
                {
                    // Throw error.
                    ImGearException.ThrowError(ImGearErrorCodes.idVALUE_NOT_ALLOWED, "", HB, IB);
                }
            }

            /// <summary>
            /// Maps a library compression value to a TIFF compression code. UNKNOWN and NONE both
            /// give Uncompressed, and both CCITT_G3 and CCITT_G32D give GROUP_3. JPEG becomes
            /// JPEG_2 when settings.Z is set or the strip mode is YBR411 or YBR420. Values without
            /// a case raise idCOMPRESSION_NOT_SUPPORTED.
            /// </summary>
            public ImGearTIFFCompression TP(ImGearCompressions compression, USB settings)
            {
                ImGearTIFFCompression result = ImGearTIFFCompression.Uncompressed;
                switch (compression)
                {
                case ImGearCompressions.UNKNOWN:
                case ImGearCompressions.NONE:
                    result = ImGearTIFFCompression.Uncompressed;
                    break;

                case ImGearCompressions.HUFFMAN:
                    result = ImGearTIFFCompression.CCITT_1D;
                    break;

                case ImGearCompressions.CCITT_G3:
                    result = ImGearTIFFCompression.GROUP_3;
                    break;

                case ImGearCompressions.CCITT_G32D:
                    result = ImGearTIFFCompression.GROUP_3;
                    break;

                case ImGearCompressions.CCITT_G4:
                    result = ImGearTIFFCompression.GROUP_4;
                    break;

                case ImGearCompressions.LZW:
                    result = ImGearTIFFCompression.LZW;
                    break;

                case ImGearCompressions.JPEG:
                    if (settings.Z || settings.R == ImGearStripModes.YBR411 || settings.R == ImGearStripModes.YBR420)
                        result = ImGearTIFFCompression.JPEG_2;
                    else
                        result = ImGearTIFFCompression.JPEG;
                    break;

                case ImGearCompressions.PACKED_BITS:
                    result = ImGearTIFFCompression.Packbits;
                    break;

                case ImGearCompressions.DEFLATE:
                    result = ImGearTIFFCompression.Deflate;
                    break;

                default:
                    /* throw exception */
                    ImGearException.ThrowError(ImGearErrorCodes.idCOMPRESSION_NOT_SUPPORTED);
                    break;
                }

                return result;
            }

            /// <summary>
            /// Picks the photometric interpretation for an image from its colour space. Indexed
            /// palettes that pass GP.G or GP.H become a grayscale model; other palettes become
            /// RGB_PALETTE. invertPalette is only ever set to true, so the caller must start it as
            /// false. Colour spaces not listed fall back to MIN_IS_WHITE.
            /// </summary>
            public static ImGearPhotoInterpretations UP(RBB image, USB settings, ImGearCompressions compression, ref bool invertPalette)
            {
                ImGearPhotoInterpretations result = ImGearPhotoInterpretations.MIN_IS_WHITE;
                ImGearRGBQuad[] palette = image.B.B;

                ImGearColorSpaceIDs colorSpace = image.A.Value;
                switch (colorSpace)
                {
                case ImGearColorSpaceIDs.Indexed:
                    if (GP.G(palette) || GP.H(palette))
                    {
                        // A 1-bit image uses MIN_IS_WHITE unless settings.P asks for MIN_IS_BLACK,
                        // and deeper images always use MIN_IS_BLACK. The palette must be inverted
                        // when its GP.G or GP.H result disagrees with the chosen model.
                        if (image.C[0] == 1 && settings.P != ImGearPhotoInterpretations.MIN_IS_BLACK)
                            result = ImGearPhotoInterpretations.MIN_IS_WHITE;
                        else
                            result = ImGearPhotoInterpretations.MIN_IS_BLACK;
                        if (((GP.G(palette) && result == ImGearPhotoInterpretations.MIN_IS_WHITE)) || ((GP.H(palette) && result == ImGearPhotoInterpretations.MIN_IS_BLACK)))
                        {
                            invertPalette = true;
                        }
                    }
                    else
                    {
                        result = ImGearPhotoInterpretations.RGB_PALETTE;
                    }
                    break;

                case ImGearColorSpaceIDs.I:
                case ImGearColorSpaceIDs.I | ImGearColorSpaceIDs.Extra:
                case ImGearColorSpaceIDs.I | ImGearColorSpaceIDs.Alpha:
                case ImGearColorSpaceIDs.I | ImGearColorSpaceIDs.Extra | ImGearColorSpaceIDs.Alpha:
                    result = ImGearPhotoInterpretations.MIN_IS_BLACK;
                    break;

                case ImGearColorSpaceIDs.RGB:
                case ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.Extra:
                case ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.Alpha:
                case ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.Extra | ImGearColorSpaceIDs.Alpha:
                    // For JPEG compression, RGB is written as YCC unless the JPEG filter's
                    // "JPEG-TIFF_Photo-Interpretation" parameter equals 1.
                    if (compression == ImGearCompressions.JPEG && (int)ImGearFileFormats.Filters.Get(ImGearFormats.JPEGID).Parameters.GetByName("JPEG-TIFF_Photo-Interpretation").Value != 1)
                        result = ImGearPhotoInterpretations.YCC;
                    else
                        result = ImGearPhotoInterpretations.RGB;
                    break;

                case ImGearColorSpaceIDs.CMYK:
                case ImGearColorSpaceIDs.CMYK | ImGearColorSpaceIDs.Alpha:
                    result = ImGearPhotoInterpretations.CMYK;
                    break;

                case ImGearColorSpaceIDs.CIELab:
                case ImGearColorSpaceIDs.CIELab | ImGearColorSpaceIDs.Alpha:
                    result = ImGearPhotoInterpretations.CIELAB;
                    break;
                }

                return result;
            }
        }
    }
}
