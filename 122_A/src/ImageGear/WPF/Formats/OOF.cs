/*
 * Reads and writes OpenXPS packages for the ImageGear format layer, and hands the real work to
 * ImGearXPSDocument. Detection checks for a ZIP 'PK' header and then rewinds. Page counting,
 * raster loading and document loading all read straight from the underlying FileStream. Saving a
 * single vector page wraps it in a one-page XPS document and sends it through ImGearSaveDocument.
 * That method opens or creates a target document, merges pages according to the saving mode and
 * writes the result with SaveAsOOXPS. The resolution parameters registered at construction are
 * read back as ints by ImGearOOFParameters.FromParameters.
 */
using System;
using System.IO;
using System.Printing;
using System.Windows.Xps.Packaging;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.WPF.XPS;
using ImageGear.Windows.Forms;

namespace ImageGear.WPF.Formats
{
    /// <summary>
    /// Format handler for the OOF format flag, identified as "OOF" with the .oxps default
    /// extension; instances come from CreateFormat.
    /// </summary>
    internal class OOF : ImGearFormat
    {
        // Constructors & Destructors

        public OOF()
            : base()
        {
            // InitFormat sets the identity fields first, then InitParameters registers the named
            // resolution entries that ImGearCreateParameters later reads back by name.
            InitFormat();
            InitParameters();
        }

        private void InitParameters()
        {
            // Both resolutions default to 96 and are stored as boxed int values, which
            // FromParameters unboxes with an int cast; a value of any other type stored under
            // these names would make that cast throw.
            Parameters.AddByName(new ImGearControlParameter(ImGearOOFIdentifiers.ImageResolutionXDisplayName, 96));
            Parameters.AddByName(new ImGearControlParameter(ImGearOOFIdentifiers.ImageResolutionYDisplayName, 96));
        }

        public override FormatParameters ImGearCreateParameters()
        {
            // Copies the current resolution values into a typed object, so later changes to
            // Parameters do not alter an instance that was already returned.
            ImGearOOFParameters parameters = ImGearOOFParameters.FromParameters(Parameters);
            return parameters;
        }

        ~OOF()
        {
        }


        // Public static methods
        public static IImGearFormat CreateFormat()
        {
            // Static factory that returns a new handler with its default parameters.
            return new OOF();
        }

        // Public methods
        // Reimplemented protected methods
        private void InitFormat()
        {
            SupportedFormats = ImGearFormats.OOF;
            ID = "OOF";
            DisplayName = "OpenXPS Document";
            DefaultExtension = "*.oxps";
        }

        /// <summary>
        /// Checks only the first two bytes for the ZIP 'PK' signature that OpenXPS packages start
        /// with, so any ZIP archive passes this test. The stream is rewound to offset 0 on both
        /// outcomes, so callers can read from the start afterwards.
        /// </summary>
        public override bool ImGearIsFileType(ImGearFileStream File)
        {
            bool ret = true;

            byte b1 = File.ReadByte();
            byte b2 = File.ReadByte();

            if (b1 == 'P' && b2 == 'K')
            {
                long prevPos = File.Seek(0, System.IO.SeekOrigin.Begin);
                try
                {
                    ret = true;
                }
                catch
                {
                    ret = false;
                }
            }
            else
            {
                ret = false;
            }

            long lastPos = File.Seek(0, System.IO.SeekOrigin.Begin);

            return ret;
        }

        public override int ImToGearGetPageCount(ImGearFileStream File, FormatParameters Parameters)
        {
            int pageCount = 0;
            // The page count comes from ImGearXPSDocument reading the raw FileStream, not the
            // ImGearFileStream wrapper.
            pageCount = ImGearXPSDocument.GetPageCount(File.FileStream);

            return pageCount;
        }

        public override ImageGear.Core.ImGearRasterPage ImGearLoadRasterPage(
            ImGearFileStream File, int PageIndex, RawLoadInfo RawInfo, FormatParameters Parameters)
        {
            ImageGear.Core.ImGearRasterPage imageGearRasterPage;

            // Rendering the requested page into a raster page is left entirely to
            // ImGearXPSDocument.GetPage on the raw stream.
            imageGearRasterPage = ImGearXPSDocument.GetPage(
                File.FileStream, PageIndex);

            return imageGearRasterPage;
        }

        public override ImageGear.Core.ImGearPage ImGearLoadVectorPage(ImGearFileStream File, int PageIndex, RawLoadInfo RawInfo,
            FormatParameters Parameters)
        {
            // Loads through ImGearLoadDocument with PageIndex as the start page and returns page 0
            // of that document; the finally block disposes the document on every exit path,
            // including a failed cast.
            ImGearXPSDocument oxps = (ImGearXPSDocument) ImGearLoadDocument(File, PageIndex, 1,
                RawInfo, Parameters);
            try
            {
                ImGearXPSPage page = (ImGearXPSPage) oxps.Pages[0];
                return page;
            }
            finally
            {
                if (null != oxps)
                {
                    oxps.Dispose();
                }
            }

        }

        public override void ImGearSaveVectorPage(ImGearPage sourcePage, ImGearFileStream destinationFile, int destinationPageIndex, ImGearCompressions compression,
            ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, FormatParameters parameters)
        {
            // Wraps the single page in a new XPS document so the document save path can be reused.
            // ImGearSaveDocument receives an ImGearXPSDocument, uses it as is and does not dispose
            // it, so this method disposes it in finally.
            ImGearXPSDocument imGearDocument = new ImGearXPSDocument();
            try
            {
                // The page is inserted at index 0, and its DIB width and height give the page
                // size.
                int InsertPageIndex = imGearDocument.InsertPage(0, sourcePage, sourcePage.DIB.Width, sourcePage.DIB.Height);
                ImGearSaveDocument(imGearDocument, destinationFile, destinationPageIndex, compression, savingMode,
                                  saveOptions, parameters);
            }
            finally
            {
                imGearDocument.Dispose();
            }

        }

        public override ImageGear.Core.ImGearDocument ImGearLoadDocument(ImGearFileStream File, int StartPage, int EndPage, RawLoadInfo RawInfo, FormatParameters Parameters)
        {
            ImGearXPSDocument doc = null;

            // Loads only the StartPage..EndPage range from the raw FileStream; the caller gets a
            // disposable document and must dispose it.
            doc = new ImGearXPSDocument(File.FileStream, StartPage, EndPage);

            return doc;
        }

        /// <summary>
        /// Returns true for an ImGearXPSPage only with FormatDefault compression, and true for any
        /// other non-null page that is not an ImGearVectorPage. It returns false for null, for
        /// other vector pages, or if any of these checks throws.
        /// </summary>
        public override bool ImGearIsVectorPage(ImGearPage Page, ImGearCompressions Compr, ImGearSaveOptions SaveOptions)
        {
            bool ret = false;
            try
            {
                if (Page is ImGearXPSPage)
                {
                    if (Compr == ImGearCompressions.FormatDefault)
                        ret = true;
                }
                else if (!(Page is ImGearVectorPage)
                    && (null != Page))
                {
                    ret = true;
                }
            }
            catch (System.Exception)
            {
            }
            return ret;
        }

        public override void ImGearSaveDocument(ImGearDocument document, ImGearFileStream File, int PageIndex, ImGearCompressions Compr, ImGearSavingModes SavingMode, ImGearSaveOptions SaveOptions, FormatParameters Parameters)
        {
            if (Compr == ImGearCompressions.FormatDefault)
                Compr = ImGearCompressions.Uncompressed;

            ImGearOOFParameters l_parameters = (ImGearOOFParameters)Parameters;
            ImGearXPSDocument xpsDoc = null;

            // In every mode except Create, an existing OpenXPS file is opened so new pages can be
            // merged into it; if the file fails detection, the merge starts from an empty
            // document. In Create mode xpsDoc stays null until the switch below assigns firstDoc.
            if ((SavingMode != ImageGear.Formats.ImGearSavingModes.Create) && ImGearIsFileType(File))
            {
                xpsDoc = new ImGearXPSDocument(File.FileStream);
            }
            else if (SavingMode != ImageGear.Formats.ImGearSavingModes.Create)
            {
                xpsDoc = ImGearXPSDocument.CreateNew();
            }

            ImGearXPSDocument firstDoc = null;
            // firstDoc holds the pages to write. It is the caller's document when that is already
            // XPS, a copy for any other document type, and an empty document when document is
            // null.
            if (document is ImGearXPSDocument)
            {
                firstDoc = (ImGearXPSDocument)document;
            }
            else if(null != document)
            {
                firstDoc = ImGearXPSDocument.CreateNew();

                {
                    //copy pages from doc to firstDoc
                    for (int i = document.Pages.Count; i > 0; i --)
                    {
                        // Iterating from the last page and always inserting at 0 keeps the
                        // original order: for pages A, B, C the list grows to C, then B C, then A
                        // B C.
                        firstDoc.InsertPage(0, document.Pages[i - 1],
                            document.Pages[i - 1].DIB.Width, document.Pages[i - 1].DIB.Height);
                    }
                }
            }
            else
                firstDoc = ImGearXPSDocument.CreateNew();

            int pagesCount = firstDoc.Pages.Count;

            switch (SavingMode)
            {
                // Create writes firstDoc alone, so any existing content of the file is not kept.
                case ImageGear.Formats.ImGearSavingModes.Create:
                    xpsDoc = firstDoc;
                    break;
                // Append adds each new page after the existing ones, in order.
                case ImageGear.Formats.ImGearSavingModes.Append:
                    for (int i = 0; i < firstDoc.Pages.Count; i++)
                    {
                        int insertedPageIndex = xpsDoc.Pages.Add(firstDoc.Pages[i]);
                    }
                    break;

                case ImageGear.Formats.ImGearSavingModes.Insert:
                    // Insert places new page i at PageIndex + i, so PageIndex 2 with two new pages
                    // puts them at positions 2 and 3 in their original order.
                    for (int i = 0; i < firstDoc.Pages.Count; i++)
                    {
                        xpsDoc.Pages.Insert(PageIndex + i, firstDoc.Pages[i]);
                    }
                    break;
                case ImageGear.Formats.ImGearSavingModes.Replace:
                    // Replace overwrites existing positions and appends once it runs past the end.
                    // With 3 existing pages, PageIndex 2 and two new pages, page 2 is overwritten
                    // and the second new page becomes page 3.
                    for (int i = 0; i < firstDoc.Pages.Count; i++)
                    {
                        if (PageIndex + i < xpsDoc.Pages.Count)
                        {
                            xpsDoc.Pages[PageIndex + i] = firstDoc.Pages[i];
                        }
                        else
                        {
                            int insertedPageIndex = xpsDoc.Pages.Add(firstDoc.Pages[i]);
                        }
                    }
                    break;
                default:
                    break;
            }
            // Rewind so the package is written from offset 0.
            long oldpos = File.Seek(0, System.IO.SeekOrigin.Begin);
            xpsDoc.SaveAsOOXPS(File);
            // Only documents created in this method are disposed. xpsDoc is skipped when it is
            // firstDoc (Create mode), and firstDoc is skipped when it is the caller's own
            // document.
            if (xpsDoc != firstDoc)
                xpsDoc.Dispose();
            if (firstDoc != document)
                firstDoc.Dispose();

        }
    }

    /// <summary>
    /// Specifies ImGearParameters properties and methods to get
    /// the list of available parameters for OOF.
    /// </summary>
    internal class ImGearOOFParameters : FormatParameters
    {
        /// <summary>
        /// Horizontal resolution copied from the named parameter; ResolutionY holds the vertical
        /// one.
        /// </summary>
        public int ResolutionX;
        public int ResolutionY;

        /// <summary>
        /// Reads the resolution values from the format parameters
        /// into a new ImGearOOFParameters instance.
        /// </summary>
        /// <param name="Params">Format parameters to read from.</param>
        public static ImGearOOFParameters FromParameters(ImGearFormatParameters Params)
        {
            ImGearOOFParameters parameters = new ImGearOOFParameters();

            // Each value is looked up by its display-name identifier, so both names must already
            // be registered in Params.
            parameters.ResolutionX = (int) Params.GetByName(ImGearOOFIdentifiers.ImageResolutionXDisplayName).Value;
            parameters.ResolutionY = (int)Params.GetByName(ImGearOOFIdentifiers.ImageResolutionYDisplayName).Value;

            return parameters;
        }
    }
}
