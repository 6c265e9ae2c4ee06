/*
 * Reads and writes HD Photo images through WPF's WmpBitmapDecoder and WmpBitmapEncoder. GO checks
 * the first four bytes for the format signature. OO opens a decoder and, when asked, maps the
 * frame's metadata into a tree, keeping both in a WmpReadContext. RO and QO later use that context
 * to convert the chosen frame into a raster page. Saving runs through BP and XO, which build a
 * frame from the page with its metadata and ICC profile, merge it with frames already in the
 * stream by saving mode, and re-encode everything from the stream's start.
 */
namespace A
{
    using ImageGear.Core;
    using ImageGear.Formats;
    using ImageGear.WPF;
    using ImageGear.WPF.BitmapSourceConversion;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.IO.Packaging;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    internal class HDPhotoFormat : KY
    {
        /// <summary>
        /// Compared against the first four bytes read big-endian, so a stream starting 49 49 BC 01
        /// matches.
        /// </summary>
        private const int Signature = 0x4949BC01;
        private const int SignatureVersionZero = 0x4949BC00;

        /// <summary>
        /// Fills the format's identity fields and then registers the encoder settings as control
        /// parameters, so MO can read them back by name.
        /// </summary>
        public HDPhotoFormat()
        {
            this.InitializeFormatInfo();
            this.InitializeControlParameters();
        }

        /// <summary>
        /// Factory that hands out a new, independent instance each time.
        /// </summary>
        public static IImGearFormat MNB()
        {
            return new HDPhotoFormat();
        }

        ~HDPhotoFormat()
        {
        }

        private void InitializeFormatInfo()
        {
            base.A = ImGearFormats.HDPHOTO;
            base.B = YEF.B(0x1765);
            base.C = YEF.B(0x1774);
            base.D = YEF.B(0x1785);
        }

        private void InitializeControlParameters()
        {
            // A fresh encoder supplies the defaults: each parameter starts with the encoder's
            // current value for the matching property, which also fixes its boxed type (bool,
            // float, byte or short) that FromParameters later unboxes.
            WmpBitmapEncoder encoder = new WmpBitmapEncoder();
            base.G.B(new ImGearControlParameter(YEF.B(0x1790), encoder.Lossless));
            base.G.B(new ImGearControlParameter(YEF.B(0x17a1), encoder.ImageQualityLevel));
            base.G.B(new ImGearControlParameter(YEF.B(0x17ba), encoder.UseCodecOptions));
            base.G.B(new ImGearControlParameter(YEF.B(0x17e5), encoder.QualityLevel));
            base.G.B(new ImGearControlParameter(YEF.B(0x1806), encoder.OverlapLevel));
            base.G.B(new ImGearControlParameter(YEF.B(0x1827), encoder.SubsamplingLevel));
            base.G.B(new ImGearControlParameter(YEF.B(0x1850), encoder.HorizontalTileSlices));
            base.G.B(new ImGearControlParameter(YEF.B(0x188b), encoder.VerticalTileSlices));
            base.G.B(new ImGearControlParameter(YEF.B(0x18c2), encoder.FrequencyOrder));
            base.G.B(new ImGearControlParameter(YEF.B(0x18f1), encoder.InterleavedAlpha));
            base.G.B(new ImGearControlParameter(YEF.B(0x1924), encoder.AlphaQualityLevel));
            base.G.B(new ImGearControlParameter(YEF.B(0x194f), encoder.CompressedDomainTranscode));
            base.G.B(new ImGearControlParameter(YEF.B(0x1994), encoder.ImageDataDiscardLevel));
            base.G.B(new ImGearControlParameter(YEF.B(0x19c7), encoder.AlphaDataDiscardLevel));
            base.G.B(new ImGearControlParameter(YEF.B(0x19fa), encoder.IgnoreOverlap));
        }

        /// <summary>
        /// Copies the current parameter values into a new WmpOptions, so later parameter changes do
        /// not reach an options object already returned.
        /// </summary>
        public override CY MO()
        {
            WmpOptions options = WmpOptions.FromParameters(base.G);
            return options;
        }

        public override bool GO(FH stream)
        {
            // Starts false so a short read or any exception, swallowed below, reports the stream
            // as not HD Photo.
            bool isWmp = false;
            try
            {
                byte[] header = new byte[4];
                int bytesRead = stream.WB(header, 0, 4);
                if (bytesRead == 4)
                {
                    // Reading big-endian puts the first byte in the top bits: bytes 49 49 BC 01
                    // give 0x4949BC01, equal to Signature.
                    int value = (int)ImGearUtils.ByteArrayToUInt32(header, 0, ImGearByteOrder.BigEndian);
                    if (value == Signature)
                    {
                        isWmp = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return isWmp;
        }

        public override int TN(FH stream, CY options)
        {
            // Opens a separate decoder just to count frames; PreservePixelFormat keeps frames in
            // their stored format.
            WmpBitmapDecoder decoder = new WmpBitmapDecoder(stream.OB, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            return decoder.Frames.Count;
        }

        public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY options)
        {
            WmpOptions wmpOptions = (WmpOptions)options;
            // The context returned here is what RO, QO and GetFrameSource later cast back, so this
            // method must run first for a given page.
            WmpReadContext context = new WmpReadContext();
            try
            {
                // IgnoreColorProfile keeps the decoder from applying an embedded colour profile to
                // the pixels.
                WmpBitmapDecoder decoder = new WmpBitmapDecoder(stream.OB, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.Default);
                if (loadMetadata && (decoder.Frames != null))
                {
                    // An index past the frame count throws from the frames collection; that is not
                    // caught, because only ImGearException is handled below.
                    if (decoder.Frames[pageIndex] != null)
                    {
                        // A tree is made only when metadata is requested; otherwise WL is not
                        // assigned here.
                        context.WL = new ImGearMetadataTree(ImGearMetadataFormats.WMP, 50);
                        BitmapMetadata inputMetadata = (BitmapMetadata)decoder.Frames[pageIndex].Metadata;
                        if (inputMetadata == null)
                        {
                            // A frame with no metadata gets a new empty BitmapMetadata so
                            // ReadMetadata still has an object to query.
                            inputMetadata = new BitmapMetadata(YEF.B(0x1a27));
                        }
                        this.ReadMetadata(context.WL, inputMetadata);
                    }
                }

                // The decoder stays open in the context; the frame's pixels are decoded later from
                // it, not here.
                context.FrameIndex = pageIndex;
                context.Decoder = decoder;
                context.YL = null;
            }
            catch (ImGearException exception)
            {
                // Rethrows with the same error code and message; exceptions of other types pass
                // through unchanged.
                ImGearException.ThrowError(exception.ErrorCode, exception.Message);
            }
            return context;
        }

        private void ReadMetadata(ImGearMetadataTree metadataTree, BitmapMetadata metadata)
        {
            ImGearMetadataTree tree = metadataTree;
            // Picks a sub-block of the frame metadata by query path and hands it, with the tree,
            // to a freshly built mapper that fills the tree.
            CreateMetadataMapper().B((BitmapMetadata)metadata.GetQuery(YEF.B(0x1a36)), tree);
        }

        /// <summary>
        /// Builds a new mapper per call whose table list holds the root, EXIF, interop, GPS, IPTC
        /// and resource tag tables, in that order; both reading and writing use it.
        /// </summary>
        private static WDF CreateMetadataMapper()
        {
            WDF mapper = new WDF();
            mapper.A.AddRange(MetadataTagTables.RootTags);
            mapper.A.AddRange(MetadataTagTables.ExifTags);
            mapper.A.AddRange(MetadataTagTables.InteropTags);
            mapper.A.AddRange(MetadataTagTables.GpsTags);
            mapper.A.AddRange(MetadataTagTables.IptcTags);
            mapper.A.AddRange(MetadataTagTables.ResourceTags);
            return mapper;
        }

        /// <summary>
        /// Each call gives a new converter whose pixel-format map is WmpPixelFormats, so that table
        /// governs every conversion here.
        /// </summary>
        private ImGearBitmapSourceConverter CreateConverter()
        {
            return new WmpBitmapSourceConverter();
        }

        /// <summary>
        /// Decodes the context's frame into a new raster page and attaches the metadata tree read
        /// by OO; the page's colour profile is not set here.
        /// </summary>
        public override ImGearRasterPage RO(HY readContext)
        {
            WmpReadContext context = (WmpReadContext)readContext;
            BitmapSource source = this.GetFrameSource(readContext);
            ImGearRasterPage page = (ImGearRasterPage)this.CreateConverter().C(source);
            page.Metadata.Child = context.WL;
            return page;
        }

        /// <summary>
        /// Unlike RO, fills a page the caller already has, then sets its colour profile from the
        /// metadata.
        /// </summary>
        public override void QO(ImGearRasterPage page, FH stream, HY readContext)
        {
            BitmapSource source = this.GetFrameSource(readContext);
            this.CreateConverter().F(source, page);
            // The page's colour profile comes from its metadata once the pixels are read.
            this.WO(page, readContext);
        }

        internal void WO(ImGearRasterPage page, HY readContext)
        {
            // Any missing link (no metadata, no child tree, no ICC_PROFILE node) leaves the page's
            // colour profile as it was.
            if (page.Metadata != null)
            {
                if (page.Metadata.Child != null)
                {
                    byte[] data = null;
                    ImGearMetadataNode node = ((ImGearMetadataTree)page.Metadata.Child).Children.LookUp(ImGearTIFTagIDs.ICC_PROFILE);
                    if (node != null)
                    {
                        // A leaf whose data is not a byte array makes this cast throw
                        // InvalidCastException.
                        data = (byte[])((ImGearMetadataLeaf)node).Data;
                        page.ColorProfile = new ImGearColorProfile(data);
                    }
                }
            }
        }

        private BitmapSource GetFrameSource(HY readContext)
        {
            WmpReadContext context = (WmpReadContext)readContext;
            BitmapSource source = context.Decoder.Frames[context.FrameIndex];
            return this.CreateConverter().I(source);
        }

        /// <summary>
        /// Offers the pixel types listed by WmpPixelFormats to ACB.U together with the page and
        /// save options.
        /// </summary>
        public override FX DP(ImGearRasterPage page, CY options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool flag)
        {
            WmpPixelFormats formats = new WmpPixelFormats();
            ArrayList list = formats.GetSupportedTypes();
            return ACB.U(page, list, saveOptions, flag);
        }

        /// <summary>
        /// Gets the save info from the base class's four-argument DP, not from this class's
        /// override, then passes it to XO.
        /// </summary>
        public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CY options)
        {
            FX info = base.DP(page, options, compression, saveOptions);
            this.XO(page, stream, pageIndex, compression, mode, saveOptions, options, info);
        }

        public void XO(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CY options, FX info)
        {
            // A null info stops the save with an ImGearErrorFileOpen error before the stream is
            // touched.
            if (info == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorFileOpen, YEF.B(0x1a3f), 50, (int)compression);
            }
            WmpOptions wmpOptions = (WmpOptions)options;
            WmpBitmapEncoder encoder = new WmpBitmapEncoder();
            BitmapSource source = this.CreateConverter().BitmapSourceFromImGearPage(page);
            // With null options the encoder keeps its own defaults. A non-null CY of another type
            // fails the cast above.
            if (options != null)
            {
                wmpOptions.ApplyTo(encoder);
            }
            // Stays null when the page has no profile, so the frame is created without colour
            // contexts.
            ReadOnlyCollection<ColorContext> colorContexts = null;
            if (page.ColorProfile != null)
            {
                byte[] profileData = page.ColorProfile.ProfileData;
                ColorContext colorContext = this.CreateColorContext(profileData);
                List<ColorContext> colors = new List<ColorContext>();
                colors.Add(colorContext);
                colorContexts = new ReadOnlyCollection<ColorContext>(colors);
            }
            // CreateMetadata returns null when mapping fails, and the frame is then saved with no
            // metadata; no thumbnail is passed.
            BitmapFrame item = BitmapFrame.Create(source, null, this.CreateMetadata(page), colorContexts);
            // Rewinds so the existing frames below are decoded from the start of the file.
            stream.SB(0L, EZ.A);
            int frameCount = 0;
            // OVERWRITE skips reading what is there, so the encoder then holds only the new frame.
            if (mode != ImGearSavingModes.OVERWRITE)
            {
                // Any decoding failure, such as an empty or non-HD Photo stream, is swallowed and
                // leaves frameCount at 0, so the save goes on as if no frames existed.
                try
                {
                    // OnLoad loads each frame fully now, which the re-encode needs because the
                    // same stream is written over below.
                    WmpBitmapDecoder decoder = new WmpBitmapDecoder(stream.OB, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    frameCount = decoder.Frames.Count;
                    for (int i = 0; i < frameCount; i++)
                    {
                        encoder.Frames.Add(decoder.Frames[i]);
                    }
                }
                catch
                {
                }
            }
            // pos starts as the requested page index; a mode matched by none of the branches below
            // leaves the new frame out of the encoder.
            int pos = pageIndex;
            // REPLACE needs pageIndex inside the frames read: with 3 frames, indexes 0 to 2 are
            // replaced, and 3 or -1 raises VALUE_OUT_OF_RANGE.
            if (mode == ImGearSavingModes.REPLACE)
            {
                if ((pos >= frameCount) || (pos < 0))
                {
                    ImGearException.ThrowError(ImGearErrorCodes.VALUE_OUT_OF_RANGE);
                }
                encoder.Frames[pos] = item;
            }
            else if ((mode == ImGearSavingModes.APPEND) || (mode == ImGearSavingModes.OVERWRITE))
            {
                // APPEND and OVERWRITE both add at the end; for OVERWRITE the end is index 0 since
                // nothing was read.
                encoder.Frames.Add(item);
                pos = encoder.Frames.Count;
            }
            else if (mode == ImGearSavingModes.INSERT)
            {
                // INSERT clamps instead of failing: with 3 frames, -2 becomes 0 and 9 becomes 3,
                // which inserts at the end.
                if (pos < 0)
                {
                    pos = 0;
                }
                if (pos > encoder.Frames.Count)
                {
                    pos = encoder.Frames.Count;
                }
                encoder.Frames.Insert(pos, item);
            }
            // Rewinds again, since decoding may have moved the position, so Save writes every
            // frame in the encoder from the start.
            long offset = stream.SB(0L, EZ.A);
            encoder.Save(stream.OB);
        }

        /// <summary>
        /// Wraps raw ICC bytes as a ColorContext, which WPF builds from a URI: the bytes go into a
        /// part of an in-memory package that is registered in PackageStore under a pack URI just
        /// long enough to create the context.
        /// </summary>
        private ColorContext CreateColorContext(byte[] profileData)
        {
            MemoryStream containerStream = new MemoryStream();
            Package package = Package.Open(containerStream, FileMode.Create, FileAccess.ReadWrite);
            try
            {
                Uri packageUri = new Uri(YEF.B(0x1ac9));
                PackageStore.AddPackage(packageUri, package);
                try
                {
                    Uri partUri = new Uri(YEF.B(0x1ada), UriKind.Relative);
                    PackagePart part = package.CreatePart(partUri, YEF.B(0x1af3));
                    using (Stream partStream = part.GetStream())
                    {
                        partStream.Write(profileData, 0, profileData.Length);
                    }
                    Uri profileUri = PackUriHelper.Create(packageUri, part.Uri);
                    ColorContext context = new ColorContext(profileUri);
                    return context;
                }
                finally
                {
                    // Unregistering in finally means a failed write or context creation never
                    // leaves the URI registered, so the next call can register it again.
                    PackageStore.RemovePackage(packageUri);
                }
            }
            finally
            {
                package.Close();
                // Both are closed even on failure, the package before its backing stream.
                containerStream.Close();
            }
        }

        private BitmapMetadata CreateMetadata(ImGearRasterPage page)
        {
            try
            {
                // Sets one query to the uint 0x1000, then maps the page's tree into the block at
                // the same path ReadMetadata reads from.
                BitmapMetadata metadata = new BitmapMetadata(YEF.B(0x1a27));
                metadata.SetQuery(YEF.B(0x1b16), (uint)0x1000);
                CreateMetadataMapper().G(metadata, YEF.B(0x1a36), YEF.B(0x79b), (ImGearMetadataTree)page.Metadata.Child);
                return metadata;
            }
            catch (Exception)
            {
            }
            // Any failure, including a page with no metadata, ends here and yields null.
            return null;
        }

        /// <summary>
        /// Maps WPF pixel formats to page pixel types. BlackWhite is listed for both Binary1 and
        /// Gray1, and Rgb8 pairs with both Bgr24 and Rgb24. Substitutes pair a format that has no
        /// entry with a listed one, for instance Indexed8 with Rgb24, Gray4 with Gray8 and
        /// Rgba128Float with Rgba64.
        /// </summary>
        internal class WmpPixelFormats : PixelFormatMap
        {
            public WmpPixelFormats()
            {
                this.entries = new FormatEntry[] { new FormatEntry(PixelFormats.BlackWhite, PixelImageTypes.Binary1), new FormatEntry(PixelFormats.BlackWhite, PixelImageTypes.Gray1), new FormatEntry(PixelFormats.Gray8, PixelImageTypes.Gray8), new FormatEntry(PixelFormats.Gray16, PixelImageTypes.Gray16), new FormatEntry(PixelFormats.Bgr24, PixelImageTypes.Rgb8), new FormatEntry(PixelFormats.Rgb24, PixelImageTypes.Rgb8), new FormatEntry(PixelFormats.Bgra32, PixelImageTypes.Bgra8), new FormatEntry(PixelFormats.Pbgra32, PixelImageTypes.Pbgra8), new FormatEntry(PixelFormats.Rgb48, PixelImageTypes.Rgb16), new FormatEntry(PixelFormats.Rgba64, PixelImageTypes.Bgra16), new FormatEntry(PixelFormats.Prgba64, PixelImageTypes.Pbgra16), new FormatEntry(PixelFormats.Cmyk32, PixelImageTypes.Cmyk8) };
                this.substitutes = new FormatSubstitute[] { new FormatSubstitute(PixelFormats.Indexed1, PixelFormats.Rgb24), new FormatSubstitute(PixelFormats.Indexed2, PixelFormats.Rgb24), new FormatSubstitute(PixelFormats.Indexed4, PixelFormats.Rgb24), new FormatSubstitute(PixelFormats.Indexed8, PixelFormats.Rgb24), new FormatSubstitute(PixelFormats.Gray2, PixelFormats.Gray8), new FormatSubstitute(PixelFormats.Gray4, PixelFormats.Gray8), new FormatSubstitute(PixelFormats.Bgr555, PixelFormats.Rgb24), new FormatSubstitute(PixelFormats.Bgr565, PixelFormats.Rgb24), new FormatSubstitute(PixelFormats.Bgr32, PixelFormats.Rgb24), new FormatSubstitute(PixelFormats.Bgr101010, PixelFormats.Rgb48), new FormatSubstitute(PixelFormats.Rgb128Float, PixelFormats.Rgb48), new FormatSubstitute(PixelFormats.Gray32Float, PixelFormats.Gray16), new FormatSubstitute(PixelFormats.Rgba128Float, PixelFormats.Rgba64), new FormatSubstitute(PixelFormats.Prgba128Float, PixelFormats.Prgba64) };
            }
        }

        /// <summary>
        /// Converter used by every read and write path here; it sets only the pixel-format map.
        /// </summary>
        internal class WmpBitmapSourceConverter : ImGearBitmapSourceConverter
        {
            internal WmpBitmapSourceConverter()
            {
                base.A = new HDPhotoFormat.WmpPixelFormats();
            }
        }

        /// <summary>
        /// Holds one value per encoder setting, with the same types as the matching
        /// WmpBitmapEncoder properties, so ApplyTo can assign them straight across.
        /// </summary>
        internal class WmpOptions : CY
        {
            public bool Lossless;
            public float ImageQualityLevel;
            public bool UseCodecOptions;
            public byte QualityLevel;
            public byte OverlapLevel;
            public byte SubsamplingLevel;
            public short HorizontalTileSlices;
            public short VerticalTileSlices;
            public bool FrequencyOrder;
            public bool InterleavedAlpha;
            public byte AlphaQualityLevel;
            public bool CompressedDomainTranscode;
            public byte ImageDataDiscardLevel;
            public byte AlphaDataDiscardLevel;
            public bool IgnoreOverlap;

            public WmpOptions()
            {
            }

            /// <summary>
            /// Each value is unboxed to an exact type, so a parameter whose value was replaced by
            /// another numeric type, such as an int where a byte is expected, throws
            /// InvalidCastException.
            /// </summary>
            internal static HDPhotoFormat.WmpOptions FromParameters(ImGearControlParameters parameters)
            {
                return new HDPhotoFormat.WmpOptions { Lossless = (bool)parameters.GetByName(YEF.B(0x1790)).Value, ImageQualityLevel = (float)parameters.GetByName(YEF.B(0x17a1)).Value, UseCodecOptions = (bool)parameters.GetByName(YEF.B(0x17ba)).Value, QualityLevel = (byte)parameters.GetByName(YEF.B(0x17e5)).Value, OverlapLevel = (byte)parameters.GetByName(YEF.B(0x1806)).Value, SubsamplingLevel = (byte)parameters.GetByName(YEF.B(0x1827)).Value, HorizontalTileSlices = (short)parameters.GetByName(YEF.B(0x1850)).Value, VerticalTileSlices = (short)parameters.GetByName(YEF.B(0x188b)).Value, FrequencyOrder = (bool)parameters.GetByName(YEF.B(0x18c2)).Value, InterleavedAlpha = (bool)parameters.GetByName(YEF.B(0x18f1)).Value, AlphaQualityLevel = (byte)parameters.GetByName(YEF.B(0x1924)).Value, CompressedDomainTranscode = (bool)parameters.GetByName(YEF.B(0x194f)).Value, ImageDataDiscardLevel = (byte)parameters.GetByName(YEF.B(0x1994)).Value, AlphaDataDiscardLevel = (byte)parameters.GetByName(YEF.B(0x19c7)).Value, IgnoreOverlap = (bool)parameters.GetByName(YEF.B(0x19fa)).Value };
            }

            /// <summary>
            /// Copies all fifteen settings, overwriting every encoder default; XO calls it only
            /// when options is not null.
            /// </summary>
            public void ApplyTo(WmpBitmapEncoder encoder)
            {
                encoder.Lossless = this.Lossless;
                encoder.ImageQualityLevel = this.ImageQualityLevel;
                encoder.UseCodecOptions = this.UseCodecOptions;
                encoder.QualityLevel = this.QualityLevel;
                encoder.OverlapLevel = this.OverlapLevel;
                encoder.SubsamplingLevel = this.SubsamplingLevel;
                encoder.HorizontalTileSlices = this.HorizontalTileSlices;
                encoder.VerticalTileSlices = this.VerticalTileSlices;
                encoder.FrequencyOrder = this.FrequencyOrder;
                encoder.InterleavedAlpha = this.InterleavedAlpha;
                encoder.AlphaQualityLevel = this.AlphaQualityLevel;
                encoder.CompressedDomainTranscode = this.CompressedDomainTranscode;
                encoder.ImageDataDiscardLevel = this.ImageDataDiscardLevel;
                encoder.AlphaDataDiscardLevel = this.AlphaDataDiscardLevel;
                encoder.IgnoreOverlap = this.IgnoreOverlap;
            }
        }

        /// <summary>
        /// Carries the decoder and frame index from OO to RO, QO and GetFrameSource.
        /// </summary>
        internal class WmpReadContext : HY
        {
            private WmpBitmapDecoder decoder;
            public int Index;

            public WmpReadContext()
            {
            }

            public void PrepareSave(ImGearRasterPage page, HDPhotoFormat.WmpOptions options, FH stream, FX info)
            {
            }

            /// <summary>
            /// Always reports WMP_Ycocg, whatever the file holds.
            /// </summary>
            public override ImGearCompressions VL
            {
                get
                {
                    return ImGearCompressions.WMP_Ycocg;
                }
            }

            public WmpBitmapDecoder Decoder
            {
                get
                {
                    return this.decoder;
                }
                set
                {
                    this.decoder = value;
                }
            }

            /// <summary>
            /// FrameIndex and the public Index field share one value; setting either changes both.
            /// </summary>
            public int FrameIndex
            {
                get
                {
                    return this.Index;
                }
                set
                {
                    this.Index = value;
                }
            }
        }
    }
}
