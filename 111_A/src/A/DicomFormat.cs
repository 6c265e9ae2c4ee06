using UU = A.FH;
using CK = A.CY;
using KK = A.KY;
using HK = A.HY;
using DK = A.DY;
using LS = A.FX;
using QCB = A.EZ;
using RL = A.XY;
using System;
using System.IO;
using ImageGear.Core;
using ImageGear.Formats;
using A;
using ImageGear.Formats.DICOM;

namespace A
{
    /// <summary>
    /// The class DicomFormat implements IImGearFormat interface for the DICOM format.
    /// </summary>
    internal class DicomFormat : KY
    {

        #region Constants //---------------------------------------------------------

        /// <summary>
        /// The constant FaxSequenceTag specifies a DICOM tag identifier for a 
        /// sequence that contains image and other information that
        /// is exchanged in fax transmissions.
        /// </summary>
        protected const int FaxSequenceTag = 128;

        /// <summary>
        /// The constant WaveformTag specifies a tag identifier for waveform 
        /// data stored in DICOM files.
        /// </summary>
        protected const int WaveformTag = 4;

        #endregion


        #region Attributes //--------------------------------------------------------

        /// <summary>
        /// Pages are loaded through this backend only when the DICOM backend returns a page with
        /// zero bit depth and the data set holds a WaveformSequence.
        /// </summary>
#if DICOM_WAVEFORM
        private EK tiffBackend;//DICOM backend to handle Multiframe TIFF-DCM files.
        /// <summary>
        /// Load, save, page count and metadata calls all go through this backend. HP and FO cast it
        /// to DEC, so it must stay a DEC instance.
        /// </summary>
        private KK dicomBackend;//DICOM backend to handle non-multiframe DICOM files that are converted
                      //while loading into the C++ dicom format
#else
        private KK dicomBackend;
#endif
        #endregion


        #region Constructors //------------------------------------------------------

        /// <summary>
        /// Standard DICOM constructor.
        /// </summary>
        internal DicomFormat()
        {
            // Control parameters are registered before anything reads them. MO looks each one up
            // by name, so every name read there must be added here.
            InitControlParameters();
            InitFormatProperties();
#if DICOM_WAVEFORM
            tiffBackend = new LDC();
#endif
            dicomBackend = new DEC();
        }

        /// <summary>
        /// Returns a new instance of the DICOM format.
        /// </summary>
        /// <returns>Format class instance.</returns>
        internal static IImGearFormat Create()
        {
            return new DicomFormat();
        }

        #endregion


        #region Private methods //---------------------------------------------------

        /// <summary>
        /// Creates an array of ImGearControlParameter objects
        /// with default values.
        /// </summary>
        private void InitControlParameters()
        {
            // These defaults are what MO copies into DicomSaveOptions. The names must match those
            // used in MO exactly, because GetByName is looked up by the same StringTable.Get keys.
            this.G.B(new ImGearControlParameter(StringTable.Get(208196), ImGearDICOMTransferSyntaxes.AUTODETECT));
            this.G.B(new ImGearControlParameter(StringTable.Get(208217), false));
            this.G.B(new ImGearControlParameter(StringTable.Get(208256), false));
            this.G.B(new ImGearControlParameter(StringTable.Get(208307), ImGearDICOMTransferSyntaxes.DEFAULT));
            this.G.B(new ImGearControlParameter(StringTable.Get(208328), true));
            this.G.B(new ImGearControlParameter(StringTable.Get(208359), true));
            this.G.B(new ImGearControlParameter(StringTable.Get(208384), ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL));
            this.G.B(new ImGearControlParameter(StringTable.Get(208417), true));
            this.G.B(new ImGearControlParameter(StringTable.Get(208456), false));
            this.G.B(new ImGearControlParameter(StringTable.Get(208493), false));
        }

        #endregion

        #region IDicomInterface Members
        /// <summary>
        /// Reads the specified slice from the DICOM file.
        /// </summary>
        public override HK OO(UU file, int index, bool loadMetadata, CK options)
        {
            return this.dicomBackend.OO(file, index, loadMetadata, options);
        }

        /// <summary>
        /// Copies information from the given DICOM data block to the given page.
        /// </summary>
        public override void QO(ImGearRasterPage page, UU file, HK slice)
        {
            this.dicomBackend.QO(page, file, slice);
        }

        /// <summary>
        /// Returns an empty DICOM page.
        /// </summary>
        public override ImGearRasterPage RO(HK slice)
        {
            return this.dicomBackend.RO(slice);
        }

    // End of IDicomInterface Members
        #endregion

        #region KY methods
        /// <summary>
        /// Returns a new DicomSaveOptions instance filled from the control parameters.
        /// </summary>
        /// <returns>The newly allocated save options object.</returns>
        public override CK MO()
        {
            // A fresh object is built on every call, so callers may change it without touching the
            // control parameters. SaveFragmented and SaveStudyRootDirectory are always false here,
            // whatever the controls say.
            CK rDefSaveOptions = new DicomSaveOptions();


            ((DicomSaveOptions)rDefSaveOptions).LoadTransferSyntax =
                (ImGearDICOMTransferSyntaxes)this.G.GetByName(StringTable.Get(208196)).Value;
            ((DicomSaveOptions)rDefSaveOptions).SaveBigEndian =
                (bool)this.G.GetByName(StringTable.Get(208217)).Value;
            ((DicomSaveOptions)rDefSaveOptions).AddOriginalDataSet =
                (bool)this.G.GetByName(StringTable.Get(208256)).Value;
            ((DicomSaveOptions)rDefSaveOptions).SaveTransferSyntax =
                (ImGearDICOMTransferSyntaxes)this.G.GetByName(StringTable.Get(208307)).Value;
            ((DicomSaveOptions)rDefSaveOptions).SaveLossy =
                (bool)this.G.GetByName(StringTable.Get(208328)).Value;
            ((DicomSaveOptions)rDefSaveOptions).UseCompactStorage =
                (bool)this.G.GetByName(StringTable.Get(208359)).Value;
            ((DicomSaveOptions)rDefSaveOptions).PlanarConfiguration =
                (ImGearDICOMPlanarConfigurations)this.G.GetByName(StringTable.Get(208384)).Value;
            ((DicomSaveOptions)rDefSaveOptions).SaveFragmented = false;
            ((DicomSaveOptions)rDefSaveOptions).SaveStudyRootDirectory = false;
            ((DicomSaveOptions)rDefSaveOptions).CalculateCharacterSet =
                (bool)this.G.GetByName(StringTable.Get(208417)).Value;
            ((DicomSaveOptions)rDefSaveOptions).UpdateAllSlices =
                (bool)this.G.GetByName(StringTable.Get(208456)).Value;
            ((DicomSaveOptions)rDefSaveOptions).RecalculateSliceThickness =
                (bool)this.G.GetByName(StringTable.Get(208493)).Value;


            return rDefSaveOptions;
        }

        /// <summary>
        /// Returns the number of pages (slices) in a DICOM file.
        /// </summary>
        public override int TN(UU file, CK options)
        {
            // first, check if DICOM file is WaveForm
            HK header = this.dicomBackend.OO(file, 0, true, options);
            // Only the header and its metadata are read here, so detecting a waveform does not
            // decode any image data.
            ImGearMetadataNode mdnRoot = header.WL;
            ImGearMetadataNodeList cMDList = ((ImGearMetadataTree)mdnRoot).Children;
            // Without a WaveformSequence the backend's own page count is used. With one, the count
            // is the number of nested data sets, one page per waveform item.
            if (cMDList.LookUpTree(ImGearDICOMTagsIDs.DataSet)?.Children.LookUp(ImGearDICOMTagsIDs.WaveformSequence) == null)
            {
                return this.dicomBackend.TN(file, options);
            }
            else
            {
                // get DataSet node
                cMDList = ((ImGearMetadataTree)mdnRoot).Children;
                // get WaveformSequence node
                ImGearMetadataTree mdnWaveform =
                    ((ImGearMetadataTree)(cMDList.LookUpTree(ImGearDICOMTagsIDs.DataSet)?.Children.LookUp(ImGearDICOMTagsIDs.WaveformSequence)));
                // get nested DataSets list
                ImGearMetadataNodeList cDataSets = mdnWaveform.Children;

                // An empty WaveformSequence gives 0 pages.
                return cDataSets.Count;
            }
        }
#if DICOM_WAVEFORM
        /// <summary>
        /// Loads a DICOM page. Waveform DICOM files are loaded through
        /// the multiframe TIFF backend.
        /// </summary>
        /// <param name="file">The file handle in file format.</param>
        /// <param name="index">A 0-based index of the page to load.</param>
        /// <param name="attributes">A combination of 
        /// ImGearPageAttributes enumeration flags.</param>
        /// <param name="options">Format specific options.</param>
        /// <returns>The newly allocated ImGearPage instance.</returns>
        public override ImGearPage NP(UU file, int index, RU attributes, CK options)
        {
            // call NP method of inner DICOM backend class to load DICOM into page
            ImGearPage page = ((GK)this.dicomBackend).NP(file, index, attributes, options);
            // A non-zero bit depth means the backend decoded real pixels, so the waveform path is
            // skipped.
            if (page.DIB.BitDepth != 0)
                return page;
            
            // check if DICOM file is WaveForm
            ImGearMetadataNode mdnRoot = page.Metadata.Child;
            ImGearMetadataNodeList cMDList = ((ImGearMetadataTree)mdnRoot).Children;
            // A zero-depth page without waveform data is returned as is rather than rerouted.
            if (cMDList.LookUpTree(ImGearDICOMTagsIDs.DataSet)?.Children.LookUp(ImGearDICOMTagsIDs.WaveformSequence) == null)
            {
                return page; // this is not WaveForm DICOM, do nothing
            }

            // Otherwise this needs to be to handled as Multiframe-DICOM-TIFF
            ((LDC)this.tiffBackend).LOB(page);
            try
            {
                ImGearPage ipage = this.tiffBackend.AP(file, index, attributes, new DK(), null);
                return ipage;
            }
            catch (FileNotFoundException ex)
            {
                // A missing library file only raises a warning, and the zero-depth DICOM page is
                // returned instead. A missing native DLL is treated as an error instead.
                ImGearWarning.D(ImGearErrorCodes.VP_LIBTIFF_IS_NOT_FOUND, 
                    StringTable.Get(208534) + ex.FileName + 
                    StringTable.Get(208649));
            }
            catch (System.DllNotFoundException ex)
            {
                ImGearException.ThrowError(ImGearErrorCodes.VP_LIBTIFF_IS_NOT_FOUND, ex.Message);
            }
            // This is reached only after a FileNotFoundException warning.
            return page;
        }

        /// <summary>
        /// Loads a DICOM raster page without converting it. Use this method
        /// for fast processing.
        /// Throws an exception if the slice cannot be read.
        /// </summary>
        /// <param name="file">The file handle in file format.</param>
        /// <param name="index">A 0-based index of the page to load.</param>
        /// <param name="attributes">A combination of ImGearPageAttributes
        /// enumeration flags that selects whether metadata and image are loaded.</param>
        /// <param name="options">Format specific options that control page loading.</param>
        /// <returns>The newly allocated ImGearRasterPage instance.</returns>
        public override ImGearRasterPage OP(UU file, int index, RU attributes, CK options)
        {
            // get an IK - DICOM slice
            IK pDICOMSlice = this.ReadSlice(file, index, 
                ((((int)attributes) & ((int)RU.P_METADATA)) != 0), options);
            // if returned value is null then there was an error
            if (pDICOMSlice == null)
                ImGearException.ThrowError(ImGearErrorCodes.VP_FILE_INVALID);     
            // allocate a new page
            ImGearRasterPage rPage = this.CreateEmptyPage(pDICOMSlice); // allocate a new page
            // check what else to load
            if ((((int)attributes) & ((int)RU.P_IMAGE)) != 0)
            {
                // The palette must be set before AllocateImage so that the image is allocated
                // against the slice's colour map.
                rPage.DIB.Palette = pDICOMSlice.CM;
                rPage.DIB.AllocateImage();
                // When P_IMAGE is not set, the page keeps its header information but no pixels are
                // allocated.
                this.CopySliceToPage(rPage, file, pDICOMSlice);
            }
            return rPage;
        }
        /// <summary>
        /// Loads a DICOM document through the inner DICOM backend.
        /// </summary>
        /// <param name="file">The file handle in file format.</param>
        /// <param name="firstPage">A 0-based index of the document's first page to load.</param>
        /// <param name="lastPage">A 0-based index of the document's last page to load.</param>
        /// <param name="attributes">A combination of 
        /// ImGearPageAttributes enumeration flags.</param>
        /// <param name="options">Format specific load options.</param>
        /// <returns>The newly allocated ImGearDocument instance.</returns>
        public override ImGearDocument PP(UU file, int firstPage, int lastPage, RU attributes, CK options)
        {
            // call PP method of inner DICOM backend class to load DICOM Document
            return this.dicomBackend.PP(file, firstPage, lastPage, attributes, options);
        }
#endif

        /// <summary>
        /// Checks if the specified page can be saved to the DICOM
        /// format with the given compression.
        /// </summary>
        /// <param name="page">An instance of the ImGearPage class.</param>
        /// <param name="compression">Compression type.</param>
        /// <param name="saveOptions">Save options.</param>
        /// <returns><b>true</b> if the page in the specified format can be saved
        /// with the specified compression, <b>false</b> otherwise.</returns>
        public bool FP(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            // If the page can be saved with the specified compression,
            // return true; otherwise return false.
            bool rIsSaveable = false; // assume not saveable
                          // Is the page a raster page?
            if (page is ImGearRasterPage)
            {
                // Create a default save options object.
                CK pSaveOptions = this.MO();

                // The dry-run result is disposed straight away. Only whether JQ returned non-null
                // matters, and the last argument is false here.
                using (LS kColorized = dicomBackend.DP((ImGearRasterPage)page, pSaveOptions, compression, saveOptions, false)) 
                {
                    // Non-raster pages are never saveable, whatever the compression.
                    rIsSaveable = (kColorized != null);
                }
            }
            // otherwise it is not possible to save non-raster pages
            return rIsSaveable;
        }


        /// <summary>
        /// This returns true only for JPEG_BASELINE_PR_1 with RGB above 24 bits or grey above 8
        /// bits, and it emits a warning for each case. Options that are not DicomSaveOptions give
        /// false.
        /// </summary>
        private bool RequiresUncompressedSave(ImGearPage page, CK options)
        {
            bool rToUncmpDICOM = false;
            DicomSaveOptions pDefOptions = options as DicomSaveOptions;
            if (pDefOptions != null)
            {
                if (pDefOptions.SaveTransferSyntax == ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1)
                {
                    if (page.DIB != null)
                    {
                        ImGearDIB dib = page.DIB;
                        ImGearColorSpace cs = dib.ColorSpace;
                        if (cs.Value == ImGearColorSpaceIDs.RGB)
                        {
                            if (dib.BitDepth > 24)
                            {
                                ImGearWarning.D(ImGearErrorCodes.VP_DICOM_NO_SAVE_OPTIONS,
                                    StringTable.Get(208730) +
                                    dib.BitDepth + StringTable.Get(208809));
                                rToUncmpDICOM = true;
                            }
                        }
                        else if (dib.ColorSpace.Value == ImGearColorSpaceIDs.Gy)
                        {
                            if (dib.BitDepth > 8)
                            {
                                ImGearWarning.D(ImGearErrorCodes.VP_DICOM_NO_SAVE_OPTIONS,
                                    StringTable.Get(208890) +
                                    dib.BitDepth + StringTable.Get(208967));
                                rToUncmpDICOM = true;
                            }
                        }
                    }
                }
            }
            return rToUncmpDICOM;
        }

        /// <summary>
        /// Saves a specific ImGearPage page in the DICOM format.
        /// Uses DicomSaveOptions class to control the saving.
        /// </summary>
        /// <param name="page">The page to save.</param>
        /// <param name="file">The file to save the page into.</param>
        /// <param name="pageIndex">The page index in the file to save to.</param>
        /// <param name="compression">The compression to be used.</param>
        /// <param name="mode">A combination of ImGearSavingModes enumeration flags.</param>
        /// <param name="saveOptions">A save options object.</param>
        /// <param name="formatOptions">DICOM specific save options.</param>
        public override void BP(ImGearRasterPage page, UU file, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CK formatOptions)
        {
            if (compression == ImGearCompressions.NONE)
            {
                // The result is not used. Only the warning from RequiresUncompressedSave takes
                // effect before the backend save.
                bool uncompressDICOMToSaveAsBMP = RequiresUncompressedSave(page, formatOptions);
            }
            this.dicomBackend.BP(page, file, pageIndex, compression, mode, saveOptions, formatOptions); // delegate call
        }
        
        /// <summary>
        /// Saves all pages in the specified document to a file through
        /// the inner DICOM backend.
        /// </summary>
#if DICOM_WAVEFORM
        public override void RP(ImGearDocument document, UU file, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CK formatOptions)
        {
            if (compression == ImGearCompressions.NONE)
            {
                for (int i = 0; i < document.Pages.Count; i++)
                {
                    // Checking stops at the first page that needs an uncompressed save, so at most
                    // one warning is raised per document.
                    bool uncompressDICOMToSaveAsBMP = RequiresUncompressedSave(document.Pages[i], formatOptions);
                    if (uncompressDICOMToSaveAsBMP)
                        break;
                }
            }
            this.dicomBackend.RP(document, file, pageIndex, compression, mode, saveOptions, formatOptions);
        }

#endif
        #endregion

        #region IImGearFormat Members

        /// <summary>
        /// Initializes the standard file format properties.
        /// </summary>
        private void InitFormatProperties()
        {
            this.A = ImGearFormats.DICOM;
            // B and C come from the same string key.
            this.B = StringTable.Get(9869);
            this.C = StringTable.Get(9869);
            this.D = StringTable.Get(9985);
        }

        /// <summary>
        /// Detection without options is not supported; always throws.
        /// </summary>
        /// <param name="file">ImGearFile instance.</param>
        /// <returns>Never returns normally.</returns>
        public bool MP(UU file)
        {
            // Note: this overload does not support detection.
            ImGearException.ThrowError(ImGearErrorCodes.VP_DETECT_ERROR);
            // This is unreachable because ThrowError raises first. It is kept so the method
            // compiles.
            return false;
        }

        /// <summary>
        /// Detects whether the file has DICOM data.
        /// </summary>
        public override bool GO(UU file)
        {
            DK detectInfo = new DK();
            return MP(file, ref detectInfo, this.MO(), null);
        }

        public bool MP(UU file, ref DK detectInfo, CK options, ImGearLoadOptions loadOptions)
        {
            bool rDetected = false;

            // Files shorter than 132 bytes are rejected without parsing.
            if (file.RB(132))
            {
                // YOB may change the file's endian flag while it probes, so the flag is restored
                // afterwards. This keeps a later detection by another format from inheriting it.
                RL bigEndianFlag = file.FC;
                DEC.RDC dcmElement = new DEC.RDC();
                rDetected = DEC.YOB(file, dcmElement, options as DicomSaveOptions);
                file.FC = bigEndianFlag;
            }

            return rDetected;
        }

        /// <summary>
        /// Loads DICOM specific metadata without loading any image
        /// data from the specified file and puts it into the ImGearMetadataHead
        /// instance.
        /// </summary>
        public void HP(UU a_file, UU a_cmdfile, ImGearMetadataHead a_head)
        {
            // Metadata is always read from the start of the file, whatever the caller's position.
            // The returned position is not used to restore it.
            long currFPos=a_file.SB(0, QCB.A);

            DicomSaveOptions myDefSaveOptions = (DicomSaveOptions)this.MO();
            DEC.VDC header = (DEC.VDC)this.dicomBackend.OO(a_file, 0, false, myDefSaveOptions);
            // A header with zero J or K in CS is reported as an invalid LUT, and no metadata is
            // read.
            if (header.CS.J > 0 && header.CS.K > 0)
            {
                DEC myDEC = (DEC)this.dicomBackend;
                myDEC.ZOB(a_file, a_cmdfile, a_head, header);
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.VP_DICOM_INVALID_LUT,
                    StringTable.Get(209044));
            }
        }

        /// <summary>
        /// Loads metadata from stream or updates metadata. 
        /// For DICOM metadata should be always in file.
        /// </summary>
        public void KP(UU a_file, UU a_cmdfile, ImGearMetadataHead a_head) 
        {
            // Page 0 is always used, because DICOM metadata is read from the file itself.
            FO(a_file, a_cmdfile, a_head, 0);
        }


        /// <summary>
        /// Loads DICOM specific metadata without loading any image
        /// data from the specified file and puts it into the ImGearMetadataHead
        /// instance.
        /// </summary>
        public override void FO(UU a_file, UU a_cmdfile, ImGearMetadataHead a_head, int nPageIndex)
        {
            a_file.SB(0, QCB.A);

            DicomSaveOptions myDefSaveOptions = (DicomSaveOptions)this.MO();
            DEC.VDC header = (DEC.VDC)this.dicomBackend.OO(a_file, 0, false, myDefSaveOptions);
            if (header.CS.J > 0 && header.CS.K > 0)
            {
                //try/catch added to return friendlier error messages
                //when metadata can't be loaded from the file
                try
                {
                    DEC myDEC = (DEC)this.dicomBackend;
                    // Any failure in ZOB is replaced by a generic internal error, and the original
                    // exception is dropped.
                    myDEC.ZOB(a_file, a_cmdfile, a_head, header);
                }
                catch (Exception)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.VP_INTERNAL_ERROR,
                        StringTable.Get(209129));
                }
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.VP_DICOM_INVALID_LUT,
                    StringTable.Get(209044));
            }
        }

        /// <summary>
        /// Loads DICOM specific metadata without loading any image
        /// data from the specified file and puts it into the ImGearMetadataHead
        /// instance.
        /// </summary>
        public ImGearMetadataHead IP(UU file, ImGearLoadOptions loadOptions)
        {
            return DO(file, 0, loadOptions);
        }

        /// <summary>
        /// Loads DICOM specific metadata without loading any image
        /// data from the specified file and puts it into the ImGearMetadataHead
        /// instance.
        /// </summary>
        public override ImGearMetadataHead DO(UU file, int index, ImGearLoadOptions loadOptions)
        {
            ImGearMetadataHead rHead = null;
            // The options are rebuilt from the control parameters. loadOptions is not used.
            HK dcmBlock = dicomBackend.OO(file, index, true, MO());
            if (dcmBlock != null)
            {
                DEC.VDC dcm = (DEC.VDC)dcmBlock;
                if (dcm.WL != null)
                {
                    rHead = new ImGearMetadataHead(dcm.WL.Format);
                    rHead.Child = dcm.WL;
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.VP_CANNOT_LOAD_METADATA,
                        StringTable.Get(209174));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.VP_CANNOT_LOAD_METADATA,
                    StringTable.Get(209239));
            }

            // This returns null, with a warning, when there is no block or no metadata tree.
            return rHead;
        }

        
        #endregion // IImGearFormat Members

        #region DicomSaveOptions class -- DICOM save options
        /// <summary>
        /// A DICOM specific definition of save options.
        /// </summary>
        public class DicomSaveOptions: CK
        {
            /// <summary>
            /// Transfer syntax used to read the DICOM file.
            /// </summary>
            public ImGearDICOMTransferSyntaxes LoadTransferSyntax;
            
            /// <summary>
            /// Whether to save big-endian for 16-bit and 32-bit data. 
            /// N/A for explicit VR big endian.
            /// </summary>
            public bool SaveBigEndian;
            
            /// <summary>
            /// Whether to add original dataset (used only in transcoding case)
            /// </summary>
            public bool AddOriginalDataSet;

            /// <summary>
            /// Transfer Syntax for saving DICOM file.
            /// </summary>
            public ImGearDICOMTransferSyntaxes SaveTransferSyntax;

            /// <summary>
            /// Whether to save lossy DICOM image if possible. Ignored for the
            /// lossless DICOM transfer syntaxes.
            /// </summary>
            public bool SaveLossy;

            /// <summary>
            /// Whether to use compact storage if possible. 
            /// N/A for NO_TEMP_FILE mode.
            /// </summary>
            public bool UseCompactStorage;

            /// <summary>
            /// Planar configuration for saving DICOM file.
            /// </summary>
            public ImGearDICOMPlanarConfigurations PlanarConfiguration;

            /// <summary>
            /// Control whether to save fragmented DICOM files. 
            /// N/A for NO_TEMP_FILE mode.
            /// </summary>
            public bool SaveFragmented;

            /// <summary>
            /// Control whether save Study Root Directory Record. 
            /// N/A for NO_TEMP_FILE mode.
            /// </summary>
            public bool SaveStudyRootDirectory;

            /// <summary>
            /// Defines if the DICOM interface will calculate Character Set for the
            /// output file. Character set is a string that defines what language is used
            /// on the file, and different stations may handle the message differently.
            /// </summary>
            public bool CalculateCharacterSet;

            /// <summary>
            /// Controls whether to update slices while adding another slice in 
            /// MULTI_PAGE (append) mode. Applies only for multislice files. DICOM
            /// slice is actually a complete file, and the slice header contains
            /// information regarding all slices in the file. Therefore, normally every 
            /// file is updated every time the next slice is added. If the
            /// IRZ_DICOM_UPDATE_ALL_SLICES, then, when in ImGearSMMultipage save mode,
            /// only the slice being added will be updated. Without the control parameter
            /// some of the information in the file may be invalid.
            /// 
            /// NOTE: Using thus control parameter may damage/corrupt your file.
            /// </summary>
            public bool UpdateAllSlices;

            /// <summary>
            /// Controls whether to recalculate slice thickness. Slice thickness
            /// is calculated based on the distance between the slices and is saved
            /// in different parameters (depending the tags the file uses).
            /// </summary>
            public bool RecalculateSliceThickness;

            /// <summary>
            /// Creates a new instance of DicomSaveOptions.
            /// </summary>
            public DicomSaveOptions() { }

            /// <summary>
            /// Maps the load syntax to the backend's mode. UNKNOWN, AUTODETECT and any unlisted
            /// syntax all map to KEC.A. The save syntax plays no part.
            /// </summary>
            public KEC TransferSyntaxMode
            {
                get
                {
                    KEC eReturn;
                    switch (this.LoadTransferSyntax)
                    {
                        case ImGearDICOMTransferSyntaxes.UNKNOWN:
                        case ImGearDICOMTransferSyntaxes.AUTODETECT:
                            eReturn = KEC.A;
                            break;

                        case ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE:
                            eReturn = KEC.B;
                            break;

                        case ImGearDICOMTransferSyntaxes.EXPLICIT_VR_LE:
                            eReturn = KEC.E;
                            break;

                        case ImGearDICOMTransferSyntaxes.EXPLICIT_VR_BE:
                            eReturn = KEC.D;
                            break;

                        case ImGearDICOMTransferSyntaxes.PART_10:
                            eReturn = KEC.C;
                            break;

                        default:
                            eReturn = KEC.A;
                            break;
                    }
                    return eReturn;
                }
            }
        }		// DicomSaveOptions class -- DICOM save options
        #endregion

    }	// class DicomFormat

}	// namespace A
