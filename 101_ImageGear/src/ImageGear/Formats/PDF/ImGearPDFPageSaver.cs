/*
 * Acts as the PDF format filter. It reads page counts, pages, documents and metadata from PDF
 * files, and it writes a single page or a whole document into a new or existing PDF. Settings are
 * kept as named control parameters in m_Parameters, which get default values at construction.
 * SaveOptions turns them into a PDFSaveOptions bag, and every load and save method casts its
 * options argument back to that bag. Loads scan the file into a PDFDocument and then wrap it.
 * Saves build a target document and a source document, copy pages according to the saving mode,
 * write the target from the start of the file, then dispose what they own.
 */
namespace ImageGear.Formats.PDF {
    internal class ImGearPDFPageSaver : ImGearPageSaver {
        /// <summary>
        /// Fills the format description first and then the parameter defaults, so a new instance
        /// can answer both identity and option queries straight away.
        /// </summary>
        public ImGearPDFPageSaver() {
            FillFormatInfo();
            FillDefaultParameters();
        }

        /// <summary>
        /// Factory that returns a fresh saver on each call, each with its own default parameter
        /// set.
        /// </summary>
        public static ImageGear.Formats.IImGearFormat Instance() {
            return new ImGearPDFPageSaver();
        }

        /// <summary>
        /// Sets the identifying data that describes this saver: format id, display name, file type
        /// list, user-facing description and filter.
        /// </summary>
        private void FillFormatInfo() {
            FormatId = ImGearFormats.PDF;
            Name = ImGearPDFUtilsSrc.GetString(28567);
            FileTypesList = ImGearPDFUtilsSrc.GetString(28572);
            UsersDescriptionList = ImGearPDFUtilsSrc.GetString(28605);
            Filter = ImGearPDFUtilsSrc.GetString(28626);
        }

        /// <summary>
        /// Each parameter name added here is looked up again by the same string id in SaveOptions,
        /// which casts its Value to a fixed type. A default's runtime type must therefore match
        /// that cast. For example, the two EPS sizes and the compression level are stored as int,
        /// not as their source type. Renaming or retyping one entry without changing SaveOptions
        /// makes that cast or lookup fail.
        /// </summary>
        private void FillDefaultParameters() {
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(1), ImGearPDFTextEncoding.NONE));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(26), false));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(65), 0));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(84), 0));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(266), (int)ImGearPDF.DefaultEpsSize));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(289), (int)ImGearPDF.DefaultEpsSize));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(14643), ImGearPSType.POSTSCRIPT));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(21339), ImGearPSLevel.LEVEL_3));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(397), (int)ImGearPDF.DefaultCompressionLevel));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(638), 0));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(649), 0));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(446), ImGearPDFSmoothFlags.NONE));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(662), ""));
            m_Parameters.Add(new ImGearControlParameter(ImGearPDFUtilsSrc.GetString(691), true));
        }

        /// <summary>
        /// Copies every parameter's current value into a new PDFSaveOptions. The load and save
        /// methods below expect their options argument to be an object built here, and a different
        /// ImGearOptions subtype fails their cast with InvalidCastException.
        /// </summary>
        public override ImGearOptions SaveOptions() {
            PDFSaveOptions imGearPDFSaveOptionsClass = new PDFSaveOptions();
            imGearPDFSaveOptionsClass.NewCodepage = (ImGearPDFTextEncoding)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(1)).Value;
            imGearPDFSaveOptionsClass.RenderVectorAsBitmap = (bool)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(26)).Value;
            imGearPDFSaveOptionsClass.RasterWidth = (int)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(65)).Value;
            imGearPDFSaveOptionsClass.RasterHeight = (int)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(84)).Value;
            imGearPDFSaveOptionsClass.EPSWidth = (int)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(266)).Value;
            imGearPDFSaveOptionsClass.EPSHeight = (int)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(289)).Value;
            imGearPDFSaveOptionsClass.Type = (ImGearPSType)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(14643)).Value;
            imGearPDFSaveOptionsClass.Level = (ImGearPSLevel)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(21339)).Value;
            imGearPDFSaveOptionsClass.CompressionLevel = (int)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(397)).Value;
            imGearPDFSaveOptionsClass.NewDocWidth = (int)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(638)).Value;
            imGearPDFSaveOptionsClass.NewDocHeight = (int)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(649)).Value;
            imGearPDFSaveOptionsClass.SmoothFlags = (ImGearPDFSmoothFlags)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(446)).Value;
            imGearPDFSaveOptionsClass.Password = (string)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(662)).Value;
            imGearPDFSaveOptionsClass.UseEncryption = (bool)m_Parameters.GetByName(ImGearPDFUtilsSrc.GetString(691)).Value;
            return imGearPDFSaveOptionsClass;
        }

        /// <summary>
        /// Returns true only when the detected format is PDF. A PostScript file therefore is not
        /// claimed here, even though the save methods can scan one as their target.
        /// </summary>
        public override bool IsMyOwnFile(ImGearFileBase file) {
            bool result = false;
            if (ImGearPDF.GetFileFormat(file) == ImGearMetadataFormats.PDF) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Scans the whole file just to read its page count. It uses the raster size, password and
        /// encryption settings from the options, and disposes the scanned document before
        /// returning.
        /// </summary>
        public override int GetPageCount(ImGearFileBase file, ImGearOptions loadOptions) {
            PDFSaveOptions pdfsaveOptions = (PDFSaveOptions)loadOptions;
            PDFDocument pdfdocument = PDFDocument.ScanFile(file, pdfsaveOptions.RasterWidth, pdfsaveOptions.RasterHeight, pdfsaveOptions.Password, pdfsaveOptions.UseEncryption);
            int count = pdfdocument.m_intCount;
            pdfdocument.Dispose();
            return count;
        }

        public override ImageGear.Core.ImGearRasterPage LoadRasterPage(ImGearFileBase file, int intPageNumber, PageLoadSpecification spec, ImGearOptions options) {
            return null;
        }

        /// <summary>
        /// Wraps the requested page object in an ImGearPDFPage. It builds the page from the scanned
        /// document before that document is disposed.
        /// </summary>
        public override ImageGear.Core.ImGearPage LoadPage(ImGearFileBase file, int intPageNumber, PageLoadSpecification spec, ImGearOptions options) {
            PDFSaveOptions pdfsaveOptions = (PDFSaveOptions)options;
            ImGearPDFPage result = null;
            PDFDocument pdfdocument = PDFDocument.ScanFile(file, pdfsaveOptions.RasterWidth, pdfsaveOptions.RasterHeight, pdfsaveOptions.Password, pdfsaveOptions.UseEncryption);
            result = new ImGearPDFPage(pdfdocument.GetPageObject(intPageNumber), ImGearMetadataFormats.PDF);
            pdfdocument.Dispose();
            return result;
        }

        /// <summary>
        /// Writes one page. Except in OVERWRITE mode, the existing file is scanned as the target
        /// when it is PostScript or PDF, using NewDocWidth/NewDocHeight rather than the raster
        /// size. Otherwise the target starts as a new empty document.
        /// </summary>
        public override void SavePage(ImageGear.Core.ImGearPage ipPage, ImGearFileBase file, int intPageNumber, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions saveOptions, ImGearOptions options) {
            ImageGear.Core.ImGearLicense.Check(true);
            // AUTO is replaced by NONE before the compression is passed to AddPage.
            if (compression == ImageGear.Formats.ImGearCompressions.AUTO) {
                compression = ImageGear.Formats.ImGearCompressions.NONE;
            }
            PDFSaveOptions pdfsaveOptions = (PDFSaveOptions)options;
            // Reads the PostScript filter's own parameter, which is needed only if the target file
            // turns out to be PostScript.
            string postScriptParameter = (string)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.POSTSCRIPT).Parameters.GetByName(ImGearPDFUtilsSrc.GetString(429)).Value;
            PDFDocument pdfdocument = null;
            if (savingMode != ImageGear.Formats.ImGearSavingModes.OVERWRITE) {
                switch (ImGearPDF.GetFileFormat(file)) {
                    case ImGearMetadataFormats.POSTSCRIPT:
                        pdfdocument = PDFDocument.ScanPostScriptFile(file, postScriptParameter);
                        break;
                    case ImGearMetadataFormats.PDF:
                        pdfdocument = PDFDocument.ScanFile(file, pdfsaveOptions.NewDocWidth, pdfsaveOptions.NewDocHeight, pdfsaveOptions.Password, pdfsaveOptions.UseEncryption);
                        break;
                }
            }
            // Covers OVERWRITE and any target whose format is neither PostScript nor PDF: both
            // start from an empty document.
            if (pdfdocument == null) {
                pdfdocument = PDFDocument.Create();
            }
            PDFDocument sourceDocument = null;
            int startDocument = 0;
            bool disposeSource = true;
            // A page that already belongs to a PDF is copied from its own document at its own page
            // number. That document is owned by the page, so disposeSource is cleared to keep it
            // alive after the save.
            if (ipPage is ImGearPDFPage) {
                sourceDocument = ((ImGearPDFPage)ipPage).m_impPage.m_impDocument;
                startDocument = ((ImGearPDFPage)ipPage).m_impPage.m_intPageNumber;
                disposeSource = false;
            } else if (ipPage is ImageGear.Core.ImGearVectorPage) {
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.NOT_SUPPORTED);
            } else if (ipPage != null) {
                sourceDocument = PDFDocument.Create();
                ImageGear.Core.ImGearColorSpaceIDs colorSpaceForBitmaps = ImageGear.Core.ImGearColorSpaceIDs.UNKNOWN;
                if (saveOptions != null) {
                    colorSpaceForBitmaps = saveOptions.ForceColorspace;
                }
                ImageGear.Core.ImGearPage imGearPage = ImageGear.Core.ImGearLicense.CheckLicense(ipPage);
                sourceDocument.AddPage(0, imGearPage, compression, pdfsaveOptions.NewCodepage, pdfsaveOptions.RenderVectorAsBitmap, pdfsaveOptions.RasterWidth, pdfsaveOptions.RasterHeight, colorSpaceForBitmaps);
                startDocument = 0;
            } else {
                sourceDocument = PDFDocument.Create();
            }
            // Every mode copies exactly one page from startDocument. OVERWRITE and APPEND pass the
            // fixed positions -1 and -2, INSERT passes the caller's page number, and REPLACE
            // overwrites the page at that number.
            switch (savingMode) {
                case ImageGear.Formats.ImGearSavingModes.OVERWRITE: {
                        pdfdocument.InsertPages(
                            -1,
                            sourceDocument, // source PDF doc to copy the source page from
                            startDocument, // zero based page number in the source PDF doc
                            1, // number of pages to add
                            0
                        );
                        break;
                    }
                case ImageGear.Formats.ImGearSavingModes.APPEND: {
                        pdfdocument.InsertPages(
                            -2,
                            sourceDocument, // source PDF doc to copy the source page from
                            startDocument, // zero based page number in the source PDF doc
                            1, // number of pages to add
                            0
                        );
                        break;
                    }
                case ImageGear.Formats.ImGearSavingModes.INSERT: {
                        pdfdocument.InsertPages(
                            intPageNumber,
                            sourceDocument, // source PDF doc to copy the source page from
                            startDocument, // zero based page number in the source PDF doc
                            1, // number of pages to add
                            0
                        );
                        break;
                    }
                case ImageGear.Formats.ImGearSavingModes.REPLACE: {
                        pdfdocument.ReplacePages(
                            intPageNumber,
                            sourceDocument, // source PDF doc to copy the source page from
                            startDocument, // zero based page number in the source PDF doc
                            1, // number of pages to add
                            true
                        );
                        break;
                    }
            }
            // The target is written from the start of the file. Only temporary source documents
            // are disposed, and the target always is.
            file.Rewind();
            pdfdocument.Save(pdfsaveOptions.Type, pdfsaveOptions.Level, pdfsaveOptions.NewCodepage, file);
            if (disposeSource) {
                sourceDocument.Dispose();
            }
            pdfdocument.Dispose();
        }

        /// <summary>
        /// Scans the file and wraps the result in an ImGearPDFDocument. It then clamps the
        /// requested range and records it. For example, with 10 pages, intStart 12 and intCount 5,
        /// startPage becomes 9, and since 5 &gt; 10 - 9 the count becomes 1. An intCount of -1
        /// takes all pages from startPage to the end.
        /// </summary>
        public override ImageGear.Core.ImGearDocument LoadDocument(ImGearFileBase file, int intStart, int intCount, PageLoadSpecification spec, ImGearOptions loadOptions) {
            PDFSaveOptions pdfsaveOptions = (PDFSaveOptions)loadOptions;
            ImGearPDFDocument result = null;
            PDFDocument pdfdocument = PDFDocument.ScanFile(file, pdfsaveOptions.RasterWidth, pdfsaveOptions.RasterHeight, pdfsaveOptions.Password, pdfsaveOptions.UseEncryption);
            result = new ImGearPDFDocument(pdfdocument, spec);
            int startPage = 0;
            if (intStart < 0) {
                startPage = 0;
            } else if (intStart >= pdfdocument.m_intCount) {
                startPage = pdfdocument.m_intCount - 1;
            } else {
                startPage = intStart;
            }
            int pageCount = 0;
            if (intCount < 0 || intCount > pdfdocument.m_intCount - startPage) {
                pageCount = pdfdocument.m_intCount - startPage;
            } else {
                pageCount = intCount;
            }
            // One CacheOn call is made per page in the clamped range.
            for (int i = startPage; i < startPage + pageCount; i++) {
                ((ImGearPDFDocumentPageArray)result.Pages).CacheOn(null);
            }
            // SaveDocument reads these two fields, so a saved ImGearPDFDocument copies only the
            // pages loaded here.
            result.m_intLoadedStart = startPage;
            result.m_intLoadedCount = pageCount;
            ((ImageGear.Core.ImGearMetadataNode)result.Metadata).Format = ImGearMetadataFormats.PDF;
            // Makes sure the metadata root has a PDF tree tagged 15. An existing tree child is
            // retagged, and its first child is tagged 16 when that child is also a tree.
            if (result.Metadata.Child == null) {
                result.Metadata.Child = new ImageGear.Core.ImGearMetadataTree(ImGearMetadataFormats.PDF, 15);
            } else {
                ImageGear.Core.ImGearMetadataNode child = result.Metadata.Child;
                if (child is ImageGear.Core.ImGearMetadataTree) {
                    child.Format = ImGearMetadataFormats.PDF;
                    child.Tag = 15;
                    child = ((ImageGear.Core.ImGearMetadataTree)child).Children[0];
                    if (child is ImageGear.Core.ImGearMetadataTree) {
                        child.Format = ImGearMetadataFormats.PDF;
                        child.Tag = 16;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Options are built from this saver's current parameter values, not from loadOptions.
        /// Passing intCount 0 makes LoadDocument record a page count of 0. If the loaded document
        /// is not an ImGearPDFDocument, an empty head is returned.
        /// </summary>
        public override ImageGear.Core.ImGearMetadataHead LoadMetadata(ImGearFileBase file, ImageGear.Formats.ImGearLoadOptions loadOptions) {
            ImageGear.Core.ImGearMetadataHead result = new ImageGear.Core.ImGearMetadataHead();
            ImGearOptions options = SaveOptions();
            ImageGear.Core.ImGearDocument doc = LoadDocument(file, 0, 0, PageLoadSpecification.MetadataOnly, options);

            if (doc is ImGearPDFDocument) {
                ImGearPDFDocument imGearPDFDocument = doc as ImGearPDFDocument;
                result = imGearPDFDocument.Metadata;
                imGearPDFDocument.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Does not read the file. It returns a fixed head whose only child is a PDF tree tagged
        /// 15.
        /// </summary>
        public override ImageGear.Core.ImGearMetadataHead LoadPageMetadata(ImGearFileBase file, int intPageNumber, ImageGear.Formats.ImGearLoadOptions loadOptions) {
            return new ImageGear.Core.ImGearMetadataHead {
                Child = new ImageGear.Core.ImGearMetadataTree(ImGearMetadataFormats.PDF, 15)
            };
        }

        /// <summary>
        /// Loads the whole source document by file name through the general loader, applies the new
        /// metadata, and saves it to the target file name in OVERWRITE mode. Nothing is written
        /// when the loaded document is not a PDF document.
        /// </summary>
        public override void UpdateMetadata(ImGearFileBase sourceFile, ImGearFileBase targetFile, ImageGear.Core.ImGearMetadataHead head) {
            ImageGear.Core.ImGearDocument doc = ImageGear.Formats.ImGearFileFormats.LoadDocument(sourceFile.FileName, 0, -1);

            if (doc is ImGearPDFDocument) {
                ImGearPDFDocument imGearPDFDocument = doc as ImGearPDFDocument;
                imGearPDFDocument.UpdateMetadata(head);
                imGearPDFDocument.Save(targetFile.FileName, ImageGear.Formats.ImGearSavingFormats.PDF, 0, 0, -1, ImageGear.Formats.ImGearSavingModes.OVERWRITE);
                imGearPDFDocument.Dispose();
            }
        }

        /// <summary>
        /// Works like SavePage but copies a range of pages. The target is prepared the same way: a
        /// scan of an existing PostScript or PDF file unless in OVERWRITE mode, otherwise a new
        /// document.
        /// </summary>
        public override void SaveDocument(ImageGear.Core.ImGearDocument ipDocument, ImGearFileBase file, int intFirstPageNumber, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions saveOptions, ImGearOptions options) {
            ImageGear.Core.ImGearLicense.Check(true);
            if (compression == ImageGear.Formats.ImGearCompressions.AUTO) {
                compression = ImageGear.Formats.ImGearCompressions.NONE;
            }
            PDFSaveOptions pdfsaveOptions = (PDFSaveOptions)options;
            string postScriptParameter = (string)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.POSTSCRIPT).Parameters.GetByName(ImGearPDFUtilsSrc.GetString(429)).Value;
            PDFDocument pdfdocument = null;
            if (savingMode != ImageGear.Formats.ImGearSavingModes.OVERWRITE) {
                switch (ImGearPDF.GetFileFormat(file)) {
                    case ImGearMetadataFormats.POSTSCRIPT:
                        pdfdocument = PDFDocument.ScanPostScriptFile(file, postScriptParameter);
                        break;
                    case ImGearMetadataFormats.PDF:
                        pdfdocument = PDFDocument.ScanFile(file, pdfsaveOptions.NewDocWidth, pdfsaveOptions.NewDocHeight, pdfsaveOptions.Password, pdfsaveOptions.UseEncryption);
                        break;
                }
            }
            if (pdfdocument == null) {
                pdfdocument = PDFDocument.Create();
            }
            PDFDocument sourceDocument = null;
            bool disposeSource = true;
            // A PDF document is used directly and not disposed, because it still owns its
            // PDFDocument.
            if (ipDocument is ImGearPDFDocument) {
                sourceDocument = ((ImGearPDFDocument)ipDocument).m_impPDFDocument;
                disposeSource = false;
            } else if (ipDocument != null) {
                sourceDocument = PDFDocument.Create();
                ImageGear.Core.ImGearColorSpaceIDs colorSpaceForBitmaps = ImageGear.Core.ImGearColorSpaceIDs.UNKNOWN;
                if (saveOptions != null) {
                    colorSpaceForBitmaps = saveOptions.ForceColorspace;
                }
                // Pages are walked from last to first and each is added at position 0. For pages
                // 1, 2, 3 this gives [3], then [2, 3], then [1, 2, 3], so the original order is
                // kept.
                for (int i = ipDocument.Pages.Count; i > 0; i--) {
                    ImageGear.Core.ImGearPage imGearPage = ImageGear.Core.ImGearLicense.CheckLicense(ipDocument.Pages[i - 1]);
                    sourceDocument.AddPage(0, imGearPage, compression, pdfsaveOptions.NewCodepage, pdfsaveOptions.RenderVectorAsBitmap, pdfsaveOptions.RasterWidth, pdfsaveOptions.RasterHeight, colorSpaceForBitmaps);
                }
            } else {
                sourceDocument = PDFDocument.Create();
            }
            // Non-PDF sources are copied from index 0 for all their pages. PDF sources use the
            // range recorded by LoadDocument. A null document copies 0 pages.
            int intStart = 0;
            int intLoadedCount = ipDocument != null ? ipDocument.Pages.Count : 0;
            if (ipDocument is ImGearPDFDocument) {
                intStart = ((ImGearPDFDocument)ipDocument).m_intLoadedStart;
                intLoadedCount = ((ImGearPDFDocument)ipDocument).m_intLoadedCount;
            }

            switch (savingMode) {
                case ImageGear.Formats.ImGearSavingModes.OVERWRITE: {
                        pdfdocument.InsertPages(
                            -1,
                            sourceDocument, // source PDF doc to copy the source page from
                            intStart, // zero based page number in the source PDF doc
                            intLoadedCount, // number of pages to add
                            0
                        );
                        break;
                    }
                case ImageGear.Formats.ImGearSavingModes.APPEND: {
                        pdfdocument.InsertPages(
                            -2,
                            sourceDocument, // source PDF doc to copy the source page from
                            intStart, // zero based page number in the source PDF doc
                            intLoadedCount, // number of pages to add
                            0
                        );
                        break;
                    }
                case ImageGear.Formats.ImGearSavingModes.INSERT: {
                        pdfdocument.InsertPages(
                            intFirstPageNumber,
                            sourceDocument, // source PDF doc to copy the source page from
                            intStart, // zero based page number in the source PDF doc
                            intLoadedCount, // number of pages to add
                            0
                        );
                        break;
                    }
                case ImageGear.Formats.ImGearSavingModes.REPLACE: {
                        pdfdocument.ReplacePages(
                            intFirstPageNumber,
                            sourceDocument, // source PDF doc to copy the source page from
                            intStart, // zero based page number in the source PDF doc
                            intLoadedCount, // number of pages to add
                            true
                        );
                        break;
                    }
            }
            // If writing fails, the PDF lock is released and pending errors are checked before the
            // exception is rethrown. The finally block disposes the target, and the source only
            // when it is temporary.
            file.Seek(0L, ImGearSeekOrigin.Begin);
            try {
                pdfdocument.Save(pdfsaveOptions.Type, pdfsaveOptions.Level, pdfsaveOptions.NewCodepage, file);
            } catch (System.Exception) {
                ImGearPDF.ReleaseLock();
                ImGearPDF.CheckErrors();
                throw;
            } finally {
                if (disposeSource) {
                    sourceDocument.Dispose();
                }
                pdfdocument.Dispose();
            }
        }

        /// <summary>
        /// Passes the decision on to ImGearPDF.IsPageBitmapped with the same arguments.
        /// </summary>
        public override bool IsSmallPage(ImageGear.Core.ImGearPage ipPage, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSaveOptions saveOptions) {
            return ImGearPDF.IsPageBitmapped(ipPage, compression, saveOptions);
        }

        /// <summary>
        /// Plain holder for the values copied from m_Parameters by SaveOptions.
        /// RasterWidth/RasterHeight are used when scanning files to load and when adding non-PDF
        /// pages. NewDocWidth/NewDocHeight are used when scanning an existing target for
        /// non-overwrite saves.
        /// </summary>
        private class PDFSaveOptions : ImGearOptions {
            public ImGearPDFTextEncoding NewCodepage;

            public bool RenderVectorAsBitmap;

            public int RasterWidth;

            public int RasterHeight;

            public int EPSWidth;

            public int EPSHeight;

            public ImGearPSType Type;

            public ImGearPSLevel Level;

            public int CompressionLevel;

            public int NewDocWidth;

            public int NewDocHeight;

            public ImGearPDFSmoothFlags SmoothFlags;

            public string Password;

            public bool UseEncryption;
        }
    }
}
