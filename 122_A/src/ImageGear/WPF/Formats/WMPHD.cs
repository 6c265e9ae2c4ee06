/*
 * Loads and saves HD Photo images through the WPF WmpBitmapDecoder and WmpBitmapEncoder. Loading
 * runs in steps that share a WMPHDLoadInfo. ImGearLoadPage opens the decoder and can read the
 * frame's metadata into a TIFF-style tree, ImGearConvertLoadInfoToPage builds the ImageGear page
 * from the stored frame and attaches that tree, and ImGearLoadRasterPageColorProfile then takes an
 * ICC profile from the attached tree. Saving converts the page back to a BitmapSource and applies
 * encoder settings, metadata and color profile. It then merges the new frame with the existing
 * frames according to the saving mode and rewrites the whole file. WMPHDPixelFormatTable decides
 * which pixel formats are stored directly and which are converted first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.WPF.BitmapSourceConversion;

namespace ImageGear.WPF.Formats
{
    /// <summary>
    /// Raster format handler for the HDPHOTO format flag; its identity strings come from
    /// ImGearWMPHDIdentifiers.
    /// </summary>
    internal class WMPHD : ImGearRasterFormat
    {
        /// <summary>
        /// Compared with the first four bytes of the file read as a big-endian 32-bit value.
        /// </summary>
        private const int WMPHD_SIGNATURE = 1229569025;

        // Constructors & Destructors

        public WMPHD()
            : base()
        {
            InitFormat();
            InitParameters();
        }

        ~WMPHD()
        {
        }


        // Public static methods
        public static IImGearFormat CreateFormat()
        {
            return new WMPHD();
        }

        private void InitFormat()
        {
            SupportedFormats = ImGearFormats.HDPHOTO;
            ID = ImGearWMPHDIdentifiers.FormatID;
            DisplayName = ImGearWMPHDIdentifiers.FormatDisplayName;
            DefaultExtension = ImGearWMPHDIdentifiers.FormatExtension;
        }

        /// <summary>
        /// Each parameter starts at the value a newly created WmpBitmapEncoder reports, so an
        /// unchanged parameter set gives the encoder's own defaults. The boxed types (bool, float,
        /// byte, short) must be kept when values are changed, because FromParameters unboxes them
        /// with exact-type casts and a mismatch throws InvalidCastException.
        /// </summary>
        private void InitParameters()
        {
            System.Windows.Media.Imaging.WmpBitmapEncoder defaults = new System.Windows.Media.Imaging.WmpBitmapEncoder();

            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.LosslessName, defaults.Lossless));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.ImageQualityLevelName, defaults.ImageQualityLevel));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.UseCodecOptionsName, defaults.UseCodecOptions));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.QualityLevelName, defaults.QualityLevel));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.OverlapLevelName, defaults.OverlapLevel));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.SubsamplingLevelName, defaults.SubsamplingLevel));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.HorizontalTileSlicesName, defaults.HorizontalTileSlices));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.VerticalTileSlicesName, defaults.VerticalTileSlices));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.FrequencyOrderName, defaults.FrequencyOrder));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.InterleavedAlphaName, defaults.InterleavedAlpha));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.AlphaQualityLevelName, defaults.AlphaQualityLevel));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.CompressedDomainTranscodeName, defaults.CompressedDomainTranscode));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.ImageDataDiscardLevelName, defaults.ImageDataDiscardLevel));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.AlphaDataDiscardLevelName, defaults.AlphaDataDiscardLevel));
            Parameters.AddByName(new ImGearControlParameter(ImGearWMPHDIdentifiers.IgnoreOverlapName, defaults.IgnoreOverlap));
        }

        public override FormatParameters ImGearCreateParameters()
        {
            // Copies the named parameters into the typed ImGearWMPHDParameters that ImGearLoadPage
            // and ImGearSaveRasterPage cast their Parameters argument to.
            ImGearWMPHDParameters parameters = ImGearWMPHDParameters.FromParameters(Parameters);
            return parameters;
        }

        // Public methods
        // Reimplemented protected methods
        public override bool ImGearIsFileType(ImGearFileStream File)
        {
            // Returns false when fewer than four bytes can be read or when reading throws; only an
            // exact signature match returns true.
            bool ret = false;

            try
            {
                byte[] bytes = new byte[4];
                int num_read = File.Read(bytes, 0, 4);
                if (4 == num_read)
                {
                    // The bytes are combined most-significant first, so the result does not depend
                    // on the machine's byte order.
                    int signature = ImGearOrder.ConvertUInt32(bytes, 0, ImGearByteOrder.BigEndian);
                    if (WMPHD_SIGNATURE == signature)
                    {
                        ret = true;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return ret;
        }

        public override int ImToGearGetPageCount(ImGearFileStream File, FormatParameters Parameters)
        {
            // Opens a decoder over the raw FileStream only to count frames; each frame counts as
            // one page.
            System.Windows.Media.Imaging.WmpBitmapDecoder decoder = new System.Windows.Media.Imaging.WmpBitmapDecoder(
                File.FileStream,
                System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
                System.Windows.Media.Imaging.BitmapCacheOption.Default);

            int count = decoder.Frames.Count;

            return count;
        }

        public override LoadInfo ImGearLoadPage(ImGearFileStream File, int PageIndex, bool LoadMetadata, FormatParameters Parameters)
        {
            ImGearWMPHDParameters l_parameters = (ImGearWMPHDParameters)Parameters;
            WMPHDLoadInfo loadInfo = new WMPHDLoadInfo();

            try
            {
                // IgnoreColorProfile stops the decoder from applying the embedded profile. The ICC
                // data can still reach the page through the metadata tree, which
                // ImGearLoadRasterPageColorProfile reads.
                System.Windows.Media.Imaging.WmpBitmapDecoder decoder = new System.Windows.Media.Imaging.WmpBitmapDecoder(
                    File.FileStream,
                    System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat |
                    System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile,
                    System.Windows.Media.Imaging.BitmapCacheOption.Default);

                // Metadata is read only when LoadMetadata is set. A frame without metadata gets an
                // empty wmphoto block, so ReadMetadata always receives an object.
                if (LoadMetadata && (null != decoder.Frames))
                {
                    if (null != decoder.Frames[PageIndex])
                    {
                        loadInfo.Metadata = new ImGearMetadataTree(ImGearMetadataFormats.Tiff, 50);
                        System.Windows.Media.Imaging.BitmapMetadata metadata = (System.Windows.Media.Imaging.BitmapMetadata)decoder.Frames[PageIndex].Metadata;
                        if (null == metadata)
                        {
                            metadata = new System.Windows.Media.Imaging.BitmapMetadata("wmphoto"); 
                        }
                        ReadMetadata(loadInfo.Metadata, metadata);
                    }
                }
                
                // The decoder and page index are kept in the load info, so the later conversion
                // steps use the same frame without reopening the file.
                loadInfo.PageIndex = PageIndex;
                loadInfo.Decoder = decoder;
                loadInfo.Palette = null;
            }
            catch (ImGearException e)
            {
                // Only ImGearException is caught, and it is thrown again through ThrowError with
                // the same code and message; other exceptions pass through unchanged.
                ImGearException.ThrowError(e.ErrorCode, e.Message);
            }

            return loadInfo;
        }

        /// <summary>
        /// Queries the nested wmphoto block of the frame metadata and reads it into the given tree,
        /// using the full rule set.
        /// </summary>
        void ReadMetadata(ImGearMetadataTree imageGearMetadataTree, System.Windows.Media.Imaging.BitmapMetadata metadata)
        {
            ImGearMetadataTree subIFDTree = imageGearMetadataTree;
            CreateMetadataReader().ReadData((System.Windows.Media.Imaging.BitmapMetadata)metadata.GetQuery("wmphoto"), subIFDTree);
        }

        /// <summary>
        /// Creates a new reader on each call, loaded with basic, Exif, GPS, IPTC, ICC and XMP rules
        /// in that order. The same setup is used for reading on load and for writing in
        /// CreateWritableMetadata.
        /// </summary>
        static CWMPHDMetadataReader CreateMetadataReader()
        {
            CWMPHDMetadataReader reader = new CWMPHDMetadataReader();

            reader.Rules.AddRange(CWMPHDMetadataRules.BasicRuleSet);
            reader.Rules.AddRange(CWMPHDMetadataRules.ExifRuleSet);
            reader.Rules.AddRange(CWMPHDMetadataRules.GpsRuleSet);
            reader.Rules.AddRange(CWMPHDMetadataRules.IptcRuleSet);
            reader.Rules.AddRange(CWMPHDMetadataRules.IccRuleSet);
            reader.Rules.AddRange(CWMPHDMetadataRules.XmpRuleSet);

            return reader;
        }

        ImGearBitmapSourceConverter CreateBitmapSourceConverter()
        {
            return new ImGearWMPHDBitmapSourceConverter();
        }

        public override ImageGear.Core.ImGearRasterPage ImGearConvertLoadInfoToPage(LoadInfo loadInfo)
        {
            // Needs a WMPHDLoadInfo produced by ImGearLoadPage, because the cast throws for any
            // other LoadInfo.
            WMPHDLoadInfo mhfLoadInfo = (WMPHDLoadInfo)loadInfo;
            System.Windows.Media.Imaging.BitmapSource nativeBitmapSource = GetNativeByndimapSource(loadInfo);

            ImGearRasterPage page = (ImGearRasterPage)CreateBitmapSourceConverter().CreateImGearPage(nativeBitmapSource);

            // The metadata tree, which is null when metadata was not loaded, becomes the child of
            // the page's metadata so that the color-profile step can search it.
            page.Metadata.Child = mhfLoadInfo.Metadata;

            return page;
        }

        public override void ImGearLoadRasterPageImage(ImGearRasterPage page, ImGearFileStream file,
           LoadInfo loadInfo)
        {
            // Uses the same stored frame again and writes its pixels into an existing page instead
            // of creating a new one.
            System.Windows.Media.Imaging.BitmapSource nativeBitmapSource = GetNativeByndimapSource(loadInfo);

            CreateBitmapSourceConverter().UpdateImGearPage(nativeBitmapSource, page);
        }

        /// <summary>
        /// Looks for the InterColorProfile tag in the tree attached by ImGearConvertLoadInfoToPage.
        /// Without loaded metadata, or without that tag, the page's color profile is left
        /// unchanged, so this step depends on metadata having been loaded first.
        /// </summary>
        public override void ImGearLoadRasterPageColorProfile(ImGearRasterPage page, LoadInfo loadInfo)
        {
            if ((null != page.Metadata) && (null != page.Metadata.Child))
            {
                Byte[] colorProfileBuffer = null;
                ImGearMetadataNode iccNode = ((ImGearMetadataTree)page.Metadata.Child).Children.LookUp(ImGearTIFTagIDs.InterColorProfile);
                if (null != iccNode)
                {
                    // The leaf data is cast to a byte array, which must hold the raw ICC profile.
                    colorProfileBuffer = (Byte[])((ImGearMetadataLeaf)iccNode).Data;
                    page.ColorProfile = new ImGearColorProfile(colorProfileBuffer);
                }
            }
        }

        System.Windows.Media.Imaging.BitmapSource GetNativeByndimapSource(LoadInfo loadInfo)
        {
            WMPHDLoadInfo mhfLoadInfo = (WMPHDLoadInfo)loadInfo;
            // Fetches the stored frame by index and passes it through
            // ConvertToSupportedPlanarConfig before either the page-creation or the page-update
            // path uses it.
            System.Windows.Media.Imaging.BitmapSource nativeBitmapSource =
                mhfLoadInfo.Decoder.Frames[mhfLoadInfo.PageIndex];

            return CreateBitmapSourceConverter().ConvertToSupportedPlanarConfig(nativeBitmapSource);
        }

        public override SaveInfo ImGearCreateSaveInfo(ImGearRasterPage RasterPage, FormatParameters Parameters, ImGearCompressions Compression, ImGearSaveOptions SaveOptions, bool AllowConversion)
        {
            // Builds the list of supported pixel data types from WMPHDPixelFormatTable;
            // CreateSaveInfo compares the page with that list, and AllowConversion is passed
            // through to it.
            WMPHDPixelFormatTable formatTable = new WMPHDPixelFormatTable();
            ArrayList supportedTypes = formatTable.GetSupportedTypes();

            SaveInfo saveInfo = ImGearSaveInfo.CreateSaveInfo(RasterPage, supportedTypes, SaveOptions, AllowConversion);

            return saveInfo;
        }

        public override void ImGearSaveRasterPage(ImGearRasterPage RasterPage, ImGearFileStream File, int PageIndex, ImGearCompressions Compression, ImGearSavingModes SavingMode, ImGearSaveOptions SaveOptions, FormatParameters Parameters)
        {
            // Gets save info from the base-class overload and passes it to the overload below,
            // which rejects a null result.
            SaveInfo saveInfo = base.ImGearCreateSaveInfo(RasterPage, Parameters, Compression, SaveOptions);
            ImGearSaveRasterPage(RasterPage, File, PageIndex, Compression, SavingMode, SaveOptions, Parameters, saveInfo);
        }

        public override void ImGearSaveRasterPage(ImGearRasterPage RasterPage, ImGearFileStream File, int PageIndex, ImGearCompressions Compression, ImGearSavingModes SavingMode, ImGearSaveOptions SaveOptions, FormatParameters Parameters, SaveInfo saveInfo)
        {
            // A null save info is reported as the CannotSavePageDifferentComponents error,
            // together with the HDPHOTO format code and the requested compression.
            if (saveInfo == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorCannotSavePageDifferentComponents,
                    ImGearResManager.LookupString(ExceptionMessageIDs.CannotSavePageDifferentComponents), (int)ImGearFormats.HDPHOTO, (int)Compression);
            }

            // A non-null Parameters must be an ImGearWMPHDParameters or the cast throws; when it
            // is null, the encoder keeps its own default settings.
            ImGearWMPHDParameters l_parameters = (ImGearWMPHDParameters)Parameters;
            WMPHDLoadInfo loadInfo = new WMPHDLoadInfo();

            System.Windows.Media.Imaging.WmpBitmapEncoder encoder = new System.Windows.Media.Imaging.WmpBitmapEncoder();

            System.Windows.Media.Imaging.BitmapSource nativeBitmapSource = CreateBitmapSourceConverter().BitmapSourceFromImGearPage(RasterPage);
            if ((l_parameters != null))
            {
                l_parameters.InitEncoder(encoder);
            }

            // Stays null when the page has no color profile, so the frame is created without color
            // contexts.
            System.Collections.ObjectModel.ReadOnlyCollection<System.Windows.Media.ColorContext> colorCtx = null;

            if (RasterPage.ColorProfile != null)
            {
                Byte[] colorProfile = RasterPage.ColorProfile.ProfileData;
                System.Windows.Media.ColorContext colorContext = IccStreamToColorContext(colorProfile);
                List<System.Windows.Media.ColorContext> colorContextList = new List<System.Windows.Media.ColorContext>();
                colorContextList.Add(colorContext);

                colorCtx = new System.Collections.ObjectModel.ReadOnlyCollection<System.Windows.Media.ColorContext>(colorContextList);
            }

            // The metadata from CreateWritableMetadata is null if building it failed, and the
            // frame is then created without metadata.
            System.Windows.Media.Imaging.BitmapFrame frame = System.Windows.Media.Imaging.BitmapFrame.Create(
                nativeBitmapSource,
                null,
                CreateWritableMetadata(RasterPage),
                colorCtx
            );

            long oldpos = File.Seek(0, SeekOrigin.Begin);

            int origFrameCount = 0;
            // In every mode except Create, the frames already in the file are copied into the
            // encoder first so that the rewritten file keeps them. If opening the decoder throws,
            // the error is ignored and origFrameCount stays 0, so Append and Insert then write a
            // file that holds only the new frame.
            if (SavingMode != ImGearSavingModes.Create) //append or insert or replace
            {
                try
                {
                    System.Windows.Media.Imaging.WmpBitmapDecoder decoder = new System.Windows.Media.Imaging.WmpBitmapDecoder(
                        File.FileStream,
                        System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
                        System.Windows.Media.Imaging.BitmapCacheOption.Default);
                    origFrameCount = decoder.Frames.Count;
                    for (int i = 0; i < origFrameCount; i++)
                    {
                        encoder.Frames.Add(decoder.Frames[i]);
                    }

                }
                catch
                { }
            }

            int tmpPageIndex = PageIndex;

            if (SavingMode == ImGearSavingModes.Replace)
            {
                // Replace requires 0 <= PageIndex < origFrameCount, so with no readable existing
                // frames it always fails with an invalid page index error.
                if ((tmpPageIndex >= origFrameCount) || (tmpPageIndex < 0)) //page index out of range
                {
                    ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorInvalidPageIndex);
                }

                encoder.Frames[tmpPageIndex] = frame;
            }
            else if (ImGearSavingModes.Create == SavingMode || ImGearSavingModes.Append == SavingMode)
            {
                // Create and Append both add the frame at the end; in Create the encoder holds no
                // earlier frames, so the file gets only this one.
                encoder.Frames.Add(frame);
                tmpPageIndex = encoder.Frames.Count;

            }
            else if (ImGearSavingModes.Insert == SavingMode)
            {
                // Insert limits the index to the range [0, frame count]: with 3 existing frames,
                // PageIndex 7 inserts at 3 (the end) and -2 inserts at 0.
                if (tmpPageIndex < 0)
                {
                    tmpPageIndex = 0;
                }
                if (tmpPageIndex > encoder.Frames.Count)
                {
                    tmpPageIndex = encoder.Frames.Count;
                }
                encoder.Frames.Insert(tmpPageIndex, frame);
            }

            // Rewind so the encoder writes the whole file from offset 0; all earlier frames are
            // written again along with the new one.
            long pos = File.Seek(0, SeekOrigin.Begin);
            encoder.Save(File.FileStream);

        }

        /// <summary>
        /// Turns raw ICC bytes into a WPF ColorContext, which this code builds from a URI. The
        /// bytes go into a part of an in-memory package registered in PackageStore, and a pack URI
        /// to that part is passed to the ColorContext constructor.
        /// </summary>
        System.Windows.Media.ColorContext IccStreamToColorContext(Byte[] iccProfileBuffer)
        {
            System.IO.MemoryStream ms = new MemoryStream();
            System.IO.Packaging.Package packImage = System.IO.Packaging.Package.Open(ms, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            Uri packagePath = new Uri("file://IGXPS_MHF_STORE");
            // Registering the package makes the pack URI resolvable. Because the package URI is
            // fixed, it must be removed again before the next call, since PackageStore rejects a
            // URI that is already registered.
            System.IO.Packaging.PackageStore.AddPackage(packagePath, packImage);

            Uri iccPartUri = new Uri("/temp_icc_part", UriKind.Relative);
            System.IO.Packaging.PackagePart iccPart = packImage.CreatePart(iccPartUri, "application/vnd.ms-color.iccprofile");
            iccPart.GetStream().Write(iccProfileBuffer, 0, iccProfileBuffer.Length);

            Uri iccUri = System.IO.Packaging.PackUriHelper.Create(packagePath, iccPart.Uri);

            // Built while the package is still registered, before RemovePackage runs below.
            System.Windows.Media.ColorContext colorContext = new System.Windows.Media.ColorContext(iccUri);

            System.IO.Packaging.PackageStore.RemovePackage(packagePath);

            return colorContext;
        }


        /// <summary>
        /// Builds a new wmphoto metadata block, reserves 4096 bytes of IFD padding and writes the
        /// page's metadata tree into it under ApplicationUse, using the same rule-based reader as
        /// loading. Any exception returns null, which BitmapFrame.Create accepts as no metadata.
        /// </summary>
        System.Windows.Media.Imaging.BitmapMetadata CreateWritableMetadata(ImGearRasterPage page)
        {
            try
            {
                System.Windows.Media.Imaging.BitmapMetadata metaData = new System.Windows.Media.Imaging.BitmapMetadata("wmphoto");

                metaData.SetQuery("/ifd/PaddingSchema:Padding", 4096U);
                CreateMetadataReader().WriteData(metaData, "wmphoto", "ApplicationUse", (ImGearMetadataTree)page.Metadata.Child);

                return metaData;
            }
            catch(System.Exception e)
            {
                String err = e.Message;
            }
            return null;
        }

        /// <summary>
        /// Pixel-format table for this codec. SupportedFormats pairs each WPF format stored
        /// directly with its ImageGear data type, and Conversions gives the supported format that
        /// each other WPF format is turned into. BlackWhite serves both bilevel variants, both
        /// Bgr24 and Rgb24 map to Rgb24, and indexed, packed and floating-point formats are mapped
        /// to 8- or 16-bit-per-channel targets.
        /// </summary>
        internal class WMPHDPixelFormatTable : PixelFormatTable
        {
            public WMPHDPixelFormatTable()
            {
                SupportedFormats = new PixelFormatTable.SupportedFormat[]
                {
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.BlackWhite, PixelDataTypes.Bilevel),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.BlackWhite, PixelDataTypes.BilevelInverted),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Gray8, PixelDataTypes.Gray8),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Gray16, PixelDataTypes.Gray16),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Bgr24, PixelDataTypes.Rgb24),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Rgb24, PixelDataTypes.Rgb24),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Bgra32, PixelDataTypes.Rgba32),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Pbgra32, PixelDataTypes.PremultipliedRgba32),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Rgb48, PixelDataTypes.Rgb48),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Rgba64, PixelDataTypes.Rgba64),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Prgba64, PixelDataTypes.PremultipliedRgba64),
                    new PixelFormatTable.SupportedFormat(System.Windows.Media.PixelFormats.Cmyk32, PixelDataTypes.Cmyk32)
                };

                Conversions = new PixelFormatTable.FormatConversion[]
                {
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Indexed1, System.Windows.Media.PixelFormats.Rgb24),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Indexed2, System.Windows.Media.PixelFormats.Rgb24),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Indexed4, System.Windows.Media.PixelFormats.Rgb24),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Indexed8, System.Windows.Media.PixelFormats.Rgb24),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Gray2, System.Windows.Media.PixelFormats.Gray8),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Gray4, System.Windows.Media.PixelFormats.Gray8),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Bgr555, System.Windows.Media.PixelFormats.Rgb24),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Bgr565, System.Windows.Media.PixelFormats.Rgb24),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Bgr32, System.Windows.Media.PixelFormats.Rgb24),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Bgr101010, System.Windows.Media.PixelFormats.Rgb48),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Rgb128Float, System.Windows.Media.PixelFormats.Rgb48),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Gray32Float, System.Windows.Media.PixelFormats.Gray16),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Rgba128Float, System.Windows.Media.PixelFormats.Rgba64),
                    new PixelFormatTable.FormatConversion(System.Windows.Media.PixelFormats.Prgba128Float, System.Windows.Media.PixelFormats.Prgba64)
                };
            }
        }

        /// <summary>
        /// Converter between BitmapSource and ImageGear pages that uses the table above; both
        /// loading and saving create one.
        /// </summary>
        internal class ImGearWMPHDBitmapSourceConverter : ImGearBitmapSourceConverter
        {
            internal ImGearWMPHDBitmapSourceConverter()
            {
                this.FormatTable = new WMPHDPixelFormatTable();
            }
        }

        /// <summary>
        /// Typed copy of the named parameters. Each field matches the WmpBitmapEncoder property of
        /// the same name and keeps that property's type.
        /// </summary>
        internal class ImGearWMPHDParameters : FormatParameters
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

            public ImGearWMPHDParameters()
            {
            }

            internal static ImGearWMPHDParameters FromParameters(ImGearFormatParameters Params)
            {
                ImGearWMPHDParameters parameters = new ImGearWMPHDParameters();

                parameters.Lossless = (bool)Params.GetByName(ImGearWMPHDIdentifiers.LosslessName).Value;
                parameters.ImageQualityLevel = (float)Params.GetByName(ImGearWMPHDIdentifiers.ImageQualityLevelName).Value;
                parameters.UseCodecOptions = (bool)Params.GetByName(ImGearWMPHDIdentifiers.UseCodecOptionsName).Value;
                parameters.QualityLevel = (byte)Params.GetByName(ImGearWMPHDIdentifiers.QualityLevelName).Value;
                parameters.OverlapLevel = (byte)Params.GetByName(ImGearWMPHDIdentifiers.OverlapLevelName).Value;
                parameters.SubsamplingLevel = (byte)Params.GetByName(ImGearWMPHDIdentifiers.SubsamplingLevelName).Value;
                parameters.HorizontalTileSlices = (short)Params.GetByName(ImGearWMPHDIdentifiers.HorizontalTileSlicesName).Value;
                parameters.VerticalTileSlices = (short)Params.GetByName(ImGearWMPHDIdentifiers.VerticalTileSlicesName).Value;
                parameters.FrequencyOrder = (bool)Params.GetByName(ImGearWMPHDIdentifiers.FrequencyOrderName).Value;
                parameters.InterleavedAlpha = (bool)Params.GetByName(ImGearWMPHDIdentifiers.InterleavedAlphaName).Value;
                parameters.AlphaQualityLevel = (byte)Params.GetByName(ImGearWMPHDIdentifiers.AlphaQualityLevelName).Value;
                parameters.CompressedDomainTranscode = (bool)Params.GetByName(ImGearWMPHDIdentifiers.CompressedDomainTranscodeName).Value;
                parameters.ImageDataDiscardLevel = (byte)Params.GetByName(ImGearWMPHDIdentifiers.ImageDataDiscardLevelName).Value;
                parameters.AlphaDataDiscardLevel = (byte)Params.GetByName(ImGearWMPHDIdentifiers.AlphaDataDiscardLevelName).Value;
                parameters.IgnoreOverlap = (bool)Params.GetByName(ImGearWMPHDIdentifiers.IgnoreOverlapName).Value;

                return parameters;
            }

            /// <summary>
            /// Copies all fifteen fields onto the encoder; ImGearSaveRasterPage calls this before
            /// any frame is added.
            /// </summary>
            public void InitEncoder(System.Windows.Media.Imaging.WmpBitmapEncoder encoder)
            {
                encoder.Lossless = Lossless;
                encoder.ImageQualityLevel = ImageQualityLevel;
                encoder.UseCodecOptions = UseCodecOptions;
                encoder.QualityLevel = QualityLevel;
                encoder.OverlapLevel = OverlapLevel;
                encoder.SubsamplingLevel = SubsamplingLevel;
                encoder.HorizontalTileSlices = HorizontalTileSlices;
                encoder.VerticalTileSlices = VerticalTileSlices;
                encoder.FrequencyOrder = FrequencyOrder;
                encoder.InterleavedAlpha = InterleavedAlpha;
                encoder.AlphaQualityLevel = AlphaQualityLevel;
                encoder.CompressedDomainTranscode = CompressedDomainTranscode;
                encoder.ImageDataDiscardLevel = ImageDataDiscardLevel;
                encoder.AlphaDataDiscardLevel = AlphaDataDiscardLevel;
                encoder.IgnoreOverlap = IgnoreOverlap;
            }
        }

        /// <summary>
        /// Carries the decoder and frame index from ImGearLoadPage to the later conversion steps;
        /// Compression always reports HDPHOTO.
        /// </summary>
        internal class WMPHDLoadInfo : LoadInfo
        {
            private System.Windows.Media.Imaging.WmpBitmapDecoder decoder;
            public int pageIndex;

            public WMPHDLoadInfo()
            {
            }

            public System.Windows.Media.Imaging.WmpBitmapDecoder Decoder
            {
                get { return decoder; }
                set { decoder = value; }
            }

            public int PageIndex
            {
                get { return pageIndex; }
                set { pageIndex = value; }
            }

            public void PrepareSave(ImGearRasterPage page, ImGearWMPHDParameters parameters, ImGearFileStream file, SaveInfo saveInfo)
            {
            }

            public override ImGearCompressions Compression
            {
                get { return ImGearCompressions.HDPHOTO; }
            }
        }
    }
}
