/*
 * Connects a JPEG 2000 codec to the format framework by passing managed pages and streams to
 * native routines in Jpeg2kNativeMethods. Detection looks for a codestream marker pair or a
 * wrapped-file box signature at the start of the stream and always puts the position back.
 * LoadPage copies a PageState into unmanaged memory, lets the native header reader fill metadata
 * and a DibBuffer, and keeps the results in a DecodedPage that CreateRasterPage turns into an
 * ImGearRasterPage. WriteRasterPage then hands the raster read to native code, starting at the
 * stream position LoadPage recorded in the static openedSources map. Saving builds a SaveContext
 * of accepted channel layouts and writes through DecodedPage.EncodeToStream, while CopyMetadata
 * rewrites metadata natively from one stream to another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.JPEG2K;

namespace AssemblyInfo
{
    class Jpeg2000Format : FormatPluginBase
    {
        /// <summary>
        /// Root tag of the JPEG2K metadata tree; LoadPage builds trees with it and ReadHeaderInfo
        /// reads only a tree that carries it.
        /// </summary>
        private const int MetadataRootTag = 45;

        //
        // Constructor
        //
        public Jpeg2000Format() : base()
        {
            this.InitializeFormatInfo();
            this.InitializeParameters();
            // Native setup runs on every construction, after the managed format info and default
            // parameters are in place.
            Jpeg2kNativeMethods.Initialize();
        }

        /// <summary>
        /// Maps each source given to LoadPage to its position at that moment so WriteRasterPage can
        /// seek back to it; shared by all instances and pruned by RemoveDisposedSources.
        /// </summary>
        private static Dictionary<DataSource, long> openedSources;

        static Jpeg2000Format()
        {
            openedSources = new Dictionary<DataSource, long>();
        }

        //
        // This method creates a new instance of the format class.
        // Use this method as a part of the plug-in module initialization routine
        // to add this format to the list of supported formats.
        //
        public static IImGearFormat Create()
        {
            Jpeg2000Format obj = new Jpeg2000Format();
            return obj;
        }

        private void InitializeFormatInfo()
        {
            this.A = ImGearFormats.JPEG2K;
            // Display strings come from the embedded table by offset; without a table they are the
            // offsets as text.
            B = EmbeddedStringTable.ReadString(1955);
            C = EmbeddedStringTable.ReadString(1962);
            D = EmbeddedStringTable.ReadString(1981);
            F = EmbeddedStringTable.ReadString(2028);
        }

        private void InitializeParameters()
        {
            // Fills G with the codec defaults; CreateDefaultOptions later builds its options from
            // G.
            ImGearJPEG2K.SetDefaultParameters(this.G);
        }

        //
        // This method creates an object representing the set of all flags and settings
        // defining format load mode including load options which are common for this format.
        //
        public override CodecHandle CreateDefaultOptions()
        {
            CodecHandle ret = ImGearJPEG2K.ReadOptions(G);
            return ret;
        }

        //
        // This method creates an object representing the set of all flags an settings
        // defining format save mode including save options which are common for this format
        // and also including save options which are algorithm-specific for this format.
        //
        public override CodecHandle ApplyOptions(FormatTypes.Jpeg2KOptionFlags flags)
        {
            // Starts from the defaults and overrides exactly two settings: A true selects a raw
            // codestream and false the wrapped file format; B true selects the reversible filter
            // and false the irreversible one.
            ImGearJPEG2K.Jpeg2KOptions ret = (ImGearJPEG2K.Jpeg2KOptions)CreateDefaultOptions();
            if (flags.A == true)
            {
                ret.FileFormat = ImGearJPEG2KType.CODESTREAM;
            }
            else
            {
                ret.FileFormat = ImGearJPEG2KType.FILE_FORMAT;
            }

            if (flags.B == true)
            {
                ret.Filter = ImGearJPEG2KFilters.REVERSIBLE;
            }
            else
            {
                ret.Filter = ImGearJPEG2KFilters.IRREVERSIBLE;
            }

            return ret;
        }

        // Returns TRUE if the data is a JPEG2K codestream.
        public bool IsJpeg2KCodestream(DataSource source)
        {            
            bool isJpeg = false;
            // Position saved so the finally block can restore it whatever happens, leaving the
            // caller's stream unmoved.
            long pos = source.PB;
            try
            {
                //
                // Check if file has at least 4 bytes.
                //
                if (source.QB >= 4)
                {
                    //
                    // Check if file has JPEG marker at the beginning.
                    //
                    byte[] bytes = source.PC(4);
                    // Needs the byte pairs FF 4F and then FF 51 at the start; any exception during
                    // the read is swallowed and reported as false.
                    if ((bytes[0] == 0xFF) && (bytes[1] == 0x4F))
                    {
                        if (bytes[2] == 0xFF && bytes[3] == 0x51)
                        {
                            isJpeg = true;
                        }
                    }
                }
            }
            catch 
            {
            }
            finally
            {
                long ret = source.SB(pos, StreamSeekMode.A);
            }
            return isJpeg;
        }

        public override bool IsJpeg2KFile(DataSource source)
        {
            //
            // Check for code stream and then for the JP2 file signature
            //
            bool isJpeg = IsJpeg2KCodestream(source);
            // Taken after IsJpeg2KCodestream, which has already restored the position, so both
            // checks read from the same start.
            long pos = source.PB;
            try
            {
                // The wrapped-file check runs only when the codestream check fails. It needs 23
                // bytes: bytes 4 to 7 and 20 to 22 must match the fixed box signature. The
                // position is restored afterwards.
                if(!isJpeg)
                {
                    if(source.QB >= 23)
                    {
                        byte[] bytes = source.PC(23);
                        if (bytes[4] == 0x6A && bytes[5] == 0x50 && bytes[6] == 0x20 && bytes[7] == 0x20 &&
                            bytes[20] == 0x6A && bytes[21] == 0x70 && bytes[22] == 0x32)
                        {
                            isJpeg = true;
                        }

                    }
                }
            }
            catch
            {}
            finally
            {
                source.SB(pos, StreamSeekMode.A);
            }

            return isJpeg;
        }

        public override int GetPageCount(DataSource source, CodecHandle options)
        {
            //
            // This is a single image (page) JPEG2K format
            //
            int ret = 1;
            // Always one page, whatever the source or options.
            return ret;
        }

        /// <summary>
        /// Probes each tracked source with a one-byte read; only ObjectDisposedException marks it
        /// for removal, and other failures keep it. Removal happens in a second loop because a
        /// Dictionary cannot be changed while its keys are being enumerated.
        /// </summary>
        static void RemoveDisposedSources()
        {
            List<DataSource> toRemove = new List<DataSource>();
            foreach (DataSource f in openedSources.Keys)
            {
                try
                {
                    f.RB(1);
                }
                catch (ObjectDisposedException)
                {
                    toRemove.Add(f);
                }
                catch
                {
                }
            }
            foreach (DataSource f in toRemove)
            {
                bool x = openedSources.Remove(f);
            }
        }

        public override PageInfo LoadPage(DataSource source, int pageIndex, bool flag, CodecHandle options)
        {
            // A source must not already be tracked when it is loaded, since Dictionary.Add rejects
            // a duplicate key with an exception.
            openedSources.Add(source, source.PB);

            ImGearJPEG2K.Jpeg2KOptions element = (ImGearJPEG2K.Jpeg2KOptions)options;
            DecodedPage ret = new DecodedPage();

            ret.SourceOptions = element;
            Jpeg2kNativeMethods.PageState ioData = new Jpeg2kNativeMethods.PageState();
            IntPtr structAlloc = IntPtr.Zero;

            try
            { 
                //
                // Initialize local variables and allocate memory for I-style structures
                //
                ret.WL = new ImGearMetadataTree(ImGearMetadataFormats.JPEG2K, MetadataRootTag);
                
                ioData.Context = source;
                ioData.MetadataHead = new ImGearMetadataHead(ImGearMetadataFormats.JPEG2K);

                //
                // Prepare structure IO_STRUCT to pass the info into the native codec
                //

                ImGearJPEG2K.NativeOptions ml = new ImGearJPEG2K.NativeOptions(element, ImGearJPEG2KCompressions.LOSSY, pageIndex);
                ret.EncodeSettings = ml;

                long len = source.PB;
                int bands = 0;
                int n = 1;

                int advancedMeta = 0;

                // The native side receives the PageState as a copy in an unmanaged block; finally
                // releases it with DestroyStructure and then FreeHGlobal.
                structAlloc = Marshal.AllocHGlobal(Marshal.SizeOf(ioData));
                Marshal.StructureToPtr(ioData, structAlloc, false);

                //
                // Open the codestream
                //
                IntPtr rasterDataReference;

                // Reads the header through the marshaled block and returns in rasterDataReference
                // a pointer to the DibBuffer that describes the raster.
                Jpeg2kNativeMethods.get_ig_jp2_net_header(structAlloc, ref ml, element.Weights, out rasterDataReference);

                // Takes the tree the native reader hung under the metadata head and detaches it,
                // so the page keeps it before ioData is disposed in finally.
                ret.WL = ioData.MetadataHead.Child as ImGearMetadataTree;
                ioData.MetadataHead.Child = null;

                Jpeg2kNativeMethods.DibBuffer ret_val = (Jpeg2kNativeMethods.DibBuffer)Marshal.PtrToStructure(rasterDataReference, typeof(Jpeg2kNativeMethods.DibBuffer));

                n = ret_val.ChannelCount;

                // Depth of the first channel only; CreateRasterPage repeats it for every band.
                ret.FillValue = ret_val.ChannelDepths[0];

                // bands is 0 here, so every channel counts as a component and the start offset is
                // 0; a ChannelCount of 3 gives 3 components.
                ret.ComponentCount = n - bands;
                ret.StartOffset = bands;

                ret.Width = ret_val.Width;
                ret.Height = ret_val.Height;
                ret.ColorSpaceId = ret_val.ColorSpace;

                if (advancedMeta != 0)
                {
                    ret.IsReversed = true;
                }
                else
                {
                    ret.IsReversed = false;
                }

                // PixelData is read as 4-byte entries with bytes 2, 1, 0 going to red, green, blue
                // and byte 3 to Reserved; 1024 bytes give 256 palette entries.
                if (ret_val.PixelData != null)
                {
                    ret.YL = new ImGearRGBQuad[(ret_val.PixelData.Length / 4)];
                    for (int i = 0; i < ret.YL.Length; ++i)
                    {
                        ret.YL[i].Red = ret_val.PixelData[i * 4 + 2];
                        ret.YL[i].Green = ret_val.PixelData[i * 4 + 1];
                        ret.YL[i].Blue = ret_val.PixelData[i * 4 + 0];
                        ret.YL[i].Reserved = ret_val.PixelData[i * 4 + 3];
                    }
                }
            }
            catch (ImGearException ex)
            {
                // Codec errors are rethrown with the same code and message; other exception types
                // pass through untouched.
                ImGearException.ThrowError(ex.ErrorCode, ex.Message);
            }
            finally
            {
                if (structAlloc != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(structAlloc, typeof(Jpeg2kNativeMethods.PageState));
                    Marshal.FreeHGlobal(structAlloc);
                }
                ioData.Dispose();
            }

            // Runs after every load so sources disposed since the last call stop being tracked.
            RemoveDisposedSources();
            
            return ret;
        }

        public override PageInfo LoadPageWithOptions(DataSource source, int pageIndex, bool flag, CodecHandle options, ReadContext context, ImGearLoadOptions loadOptions)
        {
            PageInfo ret = LoadPage(source, pageIndex, flag, options);

            // After a plain load, XMP metadata is parsed into the page's tree according to the
            // load options.
            ImGearJPEG2K.ParseXmpMetadata(ret.WL, loadOptions, 28, 29,
                30, ImGearMetadataFormats.JPEG2K, 31);
            return ret;
        }

        public static ImGearColorSpace CreateColorSpace(ImGearColorSpaceIDs colorSpaceId, int alphaMode)
        {
            ImGearColorSpace ret;
            // alphaMode 0 keeps the colour space as given, 1 adds the Alpha flag, and any other
            // value adds both Alpha and Premultiplied.
            if (alphaMode == 0)
            {
                ret = new ImGearColorSpace(colorSpaceId);
            }
            else if (alphaMode == 1)
            {
                ret = new ImGearColorSpace(colorSpaceId | ImGearColorSpaceIDs.Alpha);
            }
            else
            {
                ret = new ImGearColorSpace(colorSpaceId | ImGearColorSpaceIDs.Alpha | ImGearColorSpaceIDs.Premultiplied);
            }
            return ret;
        }

        /// <summary>
        /// Carries what LoadPage decodes to CreateRasterPage and WriteRasterPage, along with the
        /// native settings and source options WriteRasterPage needs to read the raster afterwards.
        /// </summary>
        internal class DecodedPage : PageInfo
        {
            #region Private Type Members

            private int width;
            private int height;
            private int componentCount;
            private int fillValue;
            private int startOffset;
            private ImGearColorSpaceIDs colorSpaceId;
            private bool isReversed;
            private int resolutionX;
            private int resolutionY;

            public byte[] ScratchBuffer;
            private byte[][] channelBuffers;

            public ImGearJPEG2K.NativeOptions EncodeSettings;
            public ImGearJPEG2K.Jpeg2KOptions SourceOptions;
            #endregion

            #region Public Constructors

            public DecodedPage() : base()
            {
                // Holds four per-channel buffers.
                channelBuffers = new byte[4][];
            }
            #endregion

            #region Public Properties

            public bool IsReversed { get { return isReversed; } set { isReversed = value; } }

            public int FillValue { get { return fillValue; } set { fillValue = value; } }

            public int ComponentCount { get { return componentCount; } set { componentCount = value; } }
            public int ResolutionX { get { return resolutionX; } set { resolutionX = value; } }
            public int ResolutionY { get { return resolutionY; } set { resolutionY = value; } }

            public int Width { get { return width; } set { width = value; } }
            public int Height { get { return height; } set { height = value; } }

            public int StartOffset { get { return startOffset; } set { startOffset = value; } }

            public ImGearColorSpaceIDs ColorSpaceId { get { return colorSpaceId; } set { colorSpaceId = value; } }
            #endregion

            #region Private Members

            /// <summary>
            /// Copies a PageState holding the raster, the target stream and the page metadata into
            /// an unmanaged block and calls the native writer with native settings built from
            /// options with page index 0.
            /// </summary>
            public void EncodeToStream(ImGearRasterPage page, Jpeg2000Format.JpegMetadata metadata, ImGearJPEG2K.Jpeg2KOptions options, DataSource target, SaveContext context)
            {
                ImGearJPEG2K.NativeOptions SaveMethodControls = new ImGearJPEG2K.NativeOptions(options, ImGearJPEG2KCompressions.LOSSY, 0);

                // Initialize local variables and allocate memory for I-style structures
                //
                Jpeg2kNativeMethods.PageState ioData = new Jpeg2kNativeMethods.PageState();
                IntPtr structAlloc = IntPtr.Zero;

                try
                {
                    ioData.Raster = page;
                    ioData.Context = target;
                    ioData.MetadataHead = page.Metadata;

                    structAlloc = Marshal.AllocHGlobal(Marshal.SizeOf(ioData));
                    Marshal.StructureToPtr(ioData, structAlloc, false);
                    Jpeg2kNativeMethods.ig_net_jp2_write(structAlloc, ref SaveMethodControls, options.Weights);
                }
                finally
                {
                    ioData.Dispose();
                    if (structAlloc != IntPtr.Zero)
                    {
                        Marshal.DestroyStructure(structAlloc, typeof(Jpeg2kNativeMethods.PageState));
                        Marshal.FreeHGlobal(structAlloc);
                    }
                }
            }
            #endregion
            #region Public Methods

            /// <summary>
            /// Always reports JPEG 2000 compression for a decoded page.
            /// </summary>
            public override ImGearCompressions Compression { get { return ImGearCompressions.JPEG_2000; } }
            #endregion
        }


        /// <summary>
        /// Values ReadHeaderInfo collects from the page's JPEG2K metadata; a field stays null when
        /// its leaf is missing or has another data type.
        /// </summary>
        internal class JpegMetadata
        {
            public object Version;
            public object Layers;
            public object Label;
            public object Quality;
            public object Comment;
        }


        public override ImGearRasterPage CreateRasterPage(PageInfo pageInfo)
        {
            int[] band_nbits;
            ImGearRasterPage page = null;

            // pageInfo must be a DecodedPage, as LoadPage returns; any other type makes the cast
            // throw InvalidCastException.
            DecodedPage svar = (DecodedPage)pageInfo;
            // One entry per component, all at the same depth; 3 components of depth 8 give {8, 8,
            // 8}.
            band_nbits = new int[svar.ComponentCount];
            for (int i = 0; i < svar.ComponentCount; i++)
            {
                band_nbits[i] = svar.FillValue;
            }
            page = new ImGearRasterPage(
                svar.Width,
                svar.Height,
                new ImGearColorSpace(svar.ColorSpaceId),
                band_nbits, false);

            // Resolution is stored as ResolutionX/1 by ResolutionY/1 in inches.
            page.DIB.ImageResolution = new ImGearResolution(svar.ResolutionX, 1, svar.ResolutionY, 1, ImGearResolutionUnits.INCHES);
            page.DIB.Palette = svar.YL;

            // Attaches the tree LoadPage took from the native reader under the new page's metadata
            // head.
            _ = page.Metadata.Child = svar.WL;

            return page;
        }



        public override void WriteRasterPage(ImGearRasterPage page, DataSource source, PageInfo pageInfo)
        {
            // Reset the position to the one recorded by LoadPage().
            if (openedSources.ContainsKey(source))
            {
                // Seeks to the position recorded for this source; an untracked source starts at 0.
                source.PB = openedSources[source];
            }
            else
            {
                source.PB = 0;
            }

            // pageInfo must be the DecodedPage from LoadPage, since its EncodeSettings and
            // SourceOptions drive the native read.
            DecodedPage element = (DecodedPage)pageInfo;            

            Jpeg2kNativeMethods.PageState ioData = new Jpeg2kNativeMethods.PageState();
            IntPtr structAlloc = IntPtr.Zero;
            try
            {
                //
                // Setup variables
                //
                
                ioData.Context = source;
                ioData.Raster = page;
                ioData.MetadataHead = new ImGearMetadataHead(ImGearMetadataFormats.JPEG2K);

                long outfilelen = source.PB;


                //
                // Get some block memory for IO_STRUCT, because I want to pass IO_STRUCT to native drivers we will
                // unmarshal at that end.
                //

                structAlloc = Marshal.AllocHGlobal(Marshal.SizeOf(ioData));
                Marshal.StructureToPtr(ioData, structAlloc, false);


                // Native raster read into page, using the encode settings LoadPage stored and the
                // weights of the original options.
                Jpeg2kNativeMethods.ig_net_jp2_read(structAlloc, ref element.EncodeSettings, element.SourceOptions.Weights, 1);
            }
            finally
            {
                if (structAlloc != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(structAlloc, typeof(Jpeg2kNativeMethods.PageState));
                    Marshal.FreeHGlobal(structAlloc);
                }
                ioData.Dispose();
            }

            // Prunes sources disposed since the last load or write.
            RemoveDisposedSources();
        }


        private JpegMetadata ReadHeaderInfo(ImGearRasterPage page)
        {
            JpegMetadata return_toc = new JpegMetadata();
            // Only a JPEG2K tree carrying MetadataRootTag is read; the scan stops at the first
            // leaf of another format, and non-leaf children are skipped.
            ImGearMetadataNode workNode = page.Metadata.Child;
            if (workNode != null)
            {
                if (workNode is ImGearMetadataTree)
                {
                    ImGearMetadataTree svar = (ImGearMetadataTree)workNode;
                    if (svar.Format == ImGearMetadataFormats.JPEG2K && svar.Tag == MetadataRootTag)
                    {
                        foreach (ImGearMetadataNode node in svar.Children)
                        {
                            if (node is ImGearMetadataLeaf)
                            {
                                ImGearMetadataLeaf svar2 = (ImGearMetadataLeaf)node;
                                if (svar2.Format != ImGearMetadataFormats.JPEG2K)
                                {
                                    break;
                                }

                                // Each tag fills one field only when the data has the expected
                                // type: ints for the height, width and BPC tags, strings for the
                                // component-count and colour-space tags.
                                switch ((ImGearJP2TagIDs)svar2.Tag)
                                {
                                    case ImGearJP2TagIDs.IMAGE_HEADER_BOX_HEIGHT:
                                        if (svar2.Data is int)
                                        {
                                            return_toc.Version = svar2.Data;
                                        }
                                        break;
                                    case ImGearJP2TagIDs.IMAGE_HEADER_BOX_WIDTH:
                                        if (svar2.Data is int)
                                        {
                                            return_toc.Layers = svar2.Data;
                                        }
                                        break;
                                    case ImGearJP2TagIDs.IMAGE_HEADER_BOX_NUM_COMPONENTS:
                                        if (svar2.Data is string)
                                        {
                                            return_toc.Label = svar2.Data;
                                        }
                                        break;
                                    case ImGearJP2TagIDs.IMAGE_HEADER_BOX_BPC:
                                        if (svar2.Data is int)
                                        {
                                            return_toc.Quality = svar2.Data;
                                        }
                                        break;
                                    case ImGearJP2TagIDs.IMAGE_HEADER_BOX_COLOURSPACE:
                                        if (svar2.Data is string)
                                        {
                                            return_toc.Comment = svar2.Data;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return return_toc;
        }

        public override SaveContext CreateSaveContext(ImGearRasterPage page, CodecHandle options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool flag)
        {            
            ArrayList rgbIDs = new ArrayList();
            ImGearJPEG2K.Jpeg2KOptions element = (ImGearJPEG2K.Jpeg2KOptions)options;

            if (element.FileFormat == ImGearJPEG2KType.FILE_FORMAT)
            {
                rgbIDs.Add(new ChannelDescriptor(ImGearColorSpaceIDs.I, 1, 0, null));
                rgbIDs.Add(new ChannelDescriptor(ImGearColorSpaceIDs.I, 4, 0, null));
                rgbIDs.Add(new ChannelDescriptor(ImGearColorSpaceIDs.I, 8, 0, null));
            }
            rgbIDs.Add(new ChannelDescriptor(ImGearColorSpaceIDs.Gy, 8, 0, null));
            rgbIDs.Add(new ChannelDescriptor(ImGearColorSpaceIDs.Gy, 16, 0, null));

            int RGBIndex = rgbIDs.Add(new ChannelDescriptor(ImGearColorSpaceIDs.RGB, 8, 0, null));

            // The list of layouts and the save options decide the returned context.
            SaveContext ret = SaveHelper.U(page, rgbIDs, saveOptions, flag);
            return ret;
        }

        public override void SavePage(ImGearRasterPage page, DataSource target, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CodecHandle options)
        {
            // Builds a context through the base class, delegates the save, and disposes the
            // context even when the save throws.
            SaveContext cisInput = base.CreateSaveContext(page, options, compression, saveOptions);
            try
            {
                SavePageWithContext(page, target, pageNumber, compression, savingMode, saveOptions, options, cisInput);
            }
            finally
            {
                if (cisInput != null)
                    cisInput.Dispose();
            }
        }

        public override void SavePageWithContext(ImGearRasterPage page, DataSource target, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CodecHandle options, SaveContext context)
        {
            // A null context means the page could not be prepared, and the save stops with an
            // error that names the format and compression.
            if (context == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.IMAGE_SAVE_INVALID_INPUT_RASTER_BITS_PER_PIXEL, EmbeddedStringTable.ReadString(2047), (int)ImGearFormats.JPEG2K, (int)compression);
            }

            ImGearJPEG2K.Jpeg2KOptions FormatControls = (ImGearJPEG2K.Jpeg2KOptions)options;
            DecodedPage svar = new DecodedPage();
            // Read before UpdatePageMetadata, so it sees the page's metadata as given; the node
            // returned by the update is set back as the page's metadata child after the write.
            JpegMetadata toc = ReadHeaderInfo(page);
            ImGearMetadataNode metasNode = ImGearJPEG2K.UpdatePageMetadata(page, context, 28, 29,
                30, ImGearMetadataFormats.JPEG2K, ImGearFormats.JPEG2K, 31);

            svar.EncodeToStream(page, toc, FormatControls, target, context);

            ImGearJPEG2K.SetMetadataChild(page, metasNode);
        }

        public override void CopyMetadata(DataSource source, DataSource target, ImGearMetadataHead metadata, int flags)
        {
            Jpeg2kNativeMethods.PageState ioData_in = new Jpeg2kNativeMethods.PageState();
            Jpeg2kNativeMethods.PageState ioData_out = new Jpeg2kNativeMethods.PageState();
            IntPtr structAlloc = IntPtr.Zero;
            IntPtr structAlloc2 = IntPtr.Zero;

            try
            {
                ioData_in.Context = source;
                ioData_out.Context = target;
                ioData_out.MetadataHead = metadata;
                // metadata.Child must be an ImGearMetadataTree, or the cast throws before any
                // native work.
                ioData_out.CurrentTree = (ImGearMetadataTree)metadata.Child;
                ioData_out.Raster = new ImGearRasterPage(null, null, ioData_out.MetadataHead, null, null, null);



                structAlloc = Marshal.AllocHGlobal(Marshal.SizeOf(ioData_in));
                Marshal.StructureToPtr(ioData_in, structAlloc, false);
                structAlloc2 = Marshal.AllocHGlobal(Marshal.SizeOf(ioData_out));
                Marshal.StructureToPtr(ioData_out, structAlloc2, false);

                ImGearJPEG2K.Jpeg2KOptions FormatControls = (ImGearJPEG2K.Jpeg2KOptions)this.CreateDefaultOptions();

                ImGearMetadataTree headTree = (ImGearMetadataTree)metadata.Child;
                // An int leaf under the BPC tag whose value is 0 or 1 is cast to the file format;
                // any other value or type keeps the default.
                ImGearMetadataLeaf leaf = headTree.Children.L(ImGearJP2TagIDs.IMAGE_HEADER_BOX_BPC);
                if (null != leaf)
                {
                    if (leaf.Data is int)
                    {
                        int value = (int)leaf.Data;
                        if (value == 0 || value == 1)
                        {
                            FormatControls.FileFormat = (ImGearJPEG2KType)value;
                        }
                    }
                }

                ImGearJPEG2K.NativeOptions svar = new ImGearJPEG2K.NativeOptions(FormatControls, ImGearJPEG2KCompressions.LOSSY, 0);


                // Native call reading metadata through the source block and writing it through the
                // target block.
                Jpeg2kNativeMethods.ig_net_jp2_update_page_metadata(structAlloc, structAlloc2, ref svar, 0);
            }
            finally
            {
                // Each block is freed and its PageState disposed even if the native call throws.
                if (structAlloc != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(structAlloc, typeof(Jpeg2kNativeMethods.PageState));
                    Marshal.FreeHGlobal(structAlloc);
                }
                ioData_in.Dispose();

                if (structAlloc2 != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(structAlloc2, typeof(Jpeg2kNativeMethods.PageState));
                    Marshal.FreeHGlobal(structAlloc2);
                }
                ioData_out.Dispose();
            }
        }
    }
}
