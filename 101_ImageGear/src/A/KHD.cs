/*
 * Plugs PDF reading and writing into the ImageGear format filter system as a KHD instance, which
 * can only be made through SNB. Construction sets the format identity fields and registers named
 * control parameters in G with their defaults. IO copies the current parameter values into a
 * PdfSettings snapshot, which the count, load and save methods cast back from DI to get the
 * password, text encoding and save values. A save builds a target PHD (opened from the stream when
 * it holds PDF or TIF data, otherwise new) and a source PHD holding the pages. It then copies
 * pages into the target according to the saving mode, optionally runs preflight, writes the target
 * to the stream and disposes what this class created.
 */
using System;

namespace A
{

    internal class KHD : HI
    {
        /// <summary>
        /// Snapshot of the filter's control parameters, filled field by field in IO. Every method
        /// that takes a DI casts it to this type, so settings from another filter make that cast
        /// throw InvalidCastException.
        /// </summary>
        class PdfSettings: DI
        {
            public ImageGear.Formats.PDF.ImGearPDFTextEncoding TextEncoding;
            public bool AddPageFlag;
            public int AddPageValue1;
            public int AddPageValue2;
            public int HorizontalSetting;
            public int VerticalSetting;
            public ImageGear.Formats.PDF.ImGearPDFSaveFlags SaveFlags;
            public int HorizontalLimit;
            public int VerticalLimit;
            public int DepthSetting;
            public int QualitySetting;
            public string Password;
            public ImageGear.Formats.PDF.ImGearPDFSmoothFlags SmoothFlags;
            public ImageGear.Formats.ImGearCompressions Compression;
            public bool RasterFlag;
            public int SaveValue1;
            public int SaveValue2;
            public int ResolutionSetting;
            public ImageGear.Formats.PDF.ImGearPDFPageDrawMode PageDrawMode;
        }

        /// <summary>
        /// Private, so instances come only from SNB; the format info is set before the parameter
        /// list is filled.
        /// </summary>
        private KHD()
        {
            InitializeFormatInfo();
            InitializeParameters();
        }

        public static ImageGear.Formats.IImGearFormat SNB()
        {
            return new KHD();
        }

        #region Initialize form data

        private void InitializeFormatInfo()
        {
            this.A = ImageGear.Formats.ImGearFormats.PDF;
            B = LID.B(643);
            C = LID.B(15964);
            D = LID.B(15983);
            F = LID.B(15994);
        }

        private void InitializeParameters()
        {
            // Registers 19 named parameters with their defaults. The names are the same keys IO
            // reads back, and each default's boxed type matches the cast there; the PDF enum
            // values are stored as Int32 because IO unboxes them as Int32. A parameter added here
            // therefore needs a matching line in IO.
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3039), ImageGear.Formats.PDF.ImGearPDFTextEncoding.NONE));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3064), false));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3103), 0));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3122), 0));
            
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3823), (Int32)ImageGear.Formats.PDF.ImGearPDF.L));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3846), (Int32)ImageGear.Formats.PDF.ImGearPDF.L));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3275), ImageGear.Formats.PDF.ImGearPDFSaveFlags.PDF_COMRESS_FONTS | ImageGear.Formats.PDF.ImGearPDFSaveFlags.PDF_COMRESS_IMAGES));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(4170), (Int32)ImageGear.Formats.PDF.ImGearPDF.O));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(4203), (Int32)ImageGear.Formats.PDF.ImGearPDF.O));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3812), (Int32)ImageGear.Formats.PDF.ImGearPDF.N));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(4149), (Int32)ImageGear.Formats.PDF.ImGearPDF.P));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3258), LID.B(110)));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3789), ImageGear.Formats.PDF.ImGearPDFSmoothFlags.NONE  | ImageGear.Formats.PDF.ImGearPDFSmoothFlags.PDF_SMOOTH_TEXTS | ImageGear.Formats.PDF.ImGearPDFSmoothFlags.PDF_SMOOTH_IMAGES));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3143), ImageGear.Formats.ImGearCompressions.G4));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3757), false));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3294), 0));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3313), 0));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(414), (Int32)ImageGear.Formats.PDF.ImGearPDF.L));
            G.B(new ImageGear.Formats.ImGearControlParameter(LID.B(3772), 1));
        }

	#endregion

	public override A.DI IO()
	{
            KHD.PdfSettings settings = new KHD.PdfSettings();

            // Values are read at call time, so a later change to G does not alter a PdfSettings
            // that was already returned. A parameter holding a value of a different type from the
            // one cast here makes that line throw.
            settings.TextEncoding = (ImageGear.Formats.PDF.ImGearPDFTextEncoding)G.GetByName(LID.B(3039)).Value;
            settings.AddPageFlag = (bool)G.GetByName(LID.B(3064)).Value;
            settings.AddPageValue1 = (Int32)G.GetByName(LID.B(3103)).Value;
            settings.AddPageValue2 = (Int32)G.GetByName(LID.B(3122)).Value;
            settings.HorizontalSetting = (Int32)G.GetByName(LID.B(3823)).Value;
            settings.VerticalSetting = (Int32)G.GetByName(LID.B(3846)).Value;
            settings.SaveFlags = (ImageGear.Formats.PDF.ImGearPDFSaveFlags)G.GetByName(LID.B(3275)).Value;
            settings.HorizontalLimit = (Int32)G.GetByName(LID.B(4170)).Value;
            settings.VerticalLimit = (Int32)G.GetByName(LID.B(4203)).Value;
            settings.DepthSetting = (Int32)G.GetByName(LID.B(3812)).Value;
            settings.QualitySetting = (Int32)G.GetByName(LID.B(4149)).Value;
            settings.Password = (string)G.GetByName(LID.B(3258)).Value;
            settings.SmoothFlags = (ImageGear.Formats.PDF.ImGearPDFSmoothFlags)G.GetByName(LID.B(3789)).Value;
            settings.Compression = (ImageGear.Formats.ImGearCompressions)G.GetByName(LID.B(3143)).Value;
            settings.RasterFlag = (bool)G.GetByName(LID.B(3757)).Value;
            settings.SaveValue1 = (Int32)G.GetByName(LID.B(3294)).Value;
            settings.SaveValue2 = (Int32)G.GetByName(LID.B(3313)).Value;
            settings.ResolutionSetting = (Int32)G.GetByName(LID.B(414)).Value;
            settings.PageDrawMode = (ImageGear.Formats.PDF.ImGearPDFPageDrawMode)G.GetByName(LID.B(3772)).Value;

	    return settings;
	}

	public override bool CO(RL stream)
	{
	    bool result = false;
	    // Detection rests only on ImGearPDF.U classifying the stream as PDF; any other result, TIF
	    // included, gives false.
	    if(ImageGear.Formats.PDF.ImGearPDF.U(stream) == ImageGear.Formats.ImGearMetadataFormats.PDF)
	    {
		result = true;
	    }
	    return result;
	}

	public override Int32 PN(RL stream, DI settings)
	{
	    PHD document = null;
    	    // The stream is opened with the password from the settings snapshot, and the returned
    	    // number is XK of the opened PHD, read before that PHD is disposed.
    	    KHD.PdfSettings pdfSettings = (KHD.PdfSettings) settings;
	    Int32 pageCount = 0;

  	    document = PHD.FL(stream,pdfSettings.Password);
	    pageCount = document.XK;
	    document.Dispose();
	    
	    return pageCount;
	}

	public override ImageGear.Core.ImGearRasterPage EO(RL stream, Int32 pageIndex, KV format, DI settings)
	{
	    return null;
	}

	public override ImageGear.Core.ImGearPage DO(RL stream, Int32 pageIndex, KV format, DI settings)
	{
	    PHD document = null;
    	    KHD.PdfSettings pdfSettings = (KHD.PdfSettings) settings;
	    ImageGear.Formats.PDF.ImGearPDFPage page = null;
 	    
	    // The document is opened on each call with the settings password and is disposed after the
	    // page object is built from AN(pageIndex).
	    document = PHD.FL(stream,pdfSettings.Password);
	    page = new ImageGear.Formats.PDF.ImGearPDFPage(document.AN(pageIndex),  ImageGear.Formats.ImGearMetadataFormats.PDF);
	    document.Dispose();
	    
	    return page;
	}

	public override void GO(ImageGear.Core.ImGearPage page,RL stream, Int32 pageIndex, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode,
		ImageGear.Formats.ImGearSaveOptions saveOptions, DI settings)
	{
	    ImageGear.Core.ImGearLicense.E(true);

	    // NONE is handled exactly as G4 from here on, so the compression passed to DN for raster
	    // pages is never NONE.
	    if(compression == ImageGear.Formats.ImGearCompressions.NONE)
	    {
		compression = ImageGear.Formats.ImGearCompressions.G4;
	    }
	
    	    KHD.PdfSettings pdfSettings = (KHD.PdfSettings) settings;
	    PHD target = null;

	    // In Overwrite mode the current stream content is never read, and target always comes from
	    // PHD.OC(). In other modes the stream is opened as PDF with the settings password or, for
	    // TIF data, through PHD.HL with four values taken from the TIF filter's own parameters.
	    // Any other format falls through to OC() below.
	    if(savingMode != ImageGear.Formats.ImGearSavingModes.Overwrite)
	    {
		switch(ImageGear.Formats.PDF.ImGearPDF.U(stream))
		{
                case ImageGear.Formats.ImGearMetadataFormats.PDF:
                    target = PHD.FL(stream,pdfSettings.Password);
		    break;

                case ImageGear.Formats.ImGearMetadataFormats.TIF:
		{
		    Int32 tiffIntParam1 = (Int32)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3343)).Value;
		    Int32 tiffIntParam2 = (Int32)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3354)).Value;
		    string tiffStringParam = (string)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3367)).Value;
		    bool tiffBoolParam = (bool)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3396)).Value;

		    target = PHD.HL(stream,tiffIntParam1,tiffIntParam2,tiffStringParam,tiffBoolParam);
		}
		    break;
		}
	    }
	
	    if(target == null)
	    {
		target = PHD.OC();
	    }

	    PHD source = null;
	    // ownsSource tells the finally block whether source was made here. It starts true and is
	    // cleared only when source is taken from an existing ImGearPDFPage.
	    bool     ownsSource = true;
	    try
	    {
            Int32 sourcePage = 0;
	    // The PDF-page test comes before the vector-page test, so an ImGearPDFPage always takes
	    // this branch. Its PHD and page number from HC are used directly instead of building a new
	    // document.
	    if(page is ImageGear.Formats.PDF.ImGearPDFPage)
	    {
	 	source = (page as ImageGear.Formats.PDF.ImGearPDFPage).HC.HE;
		sourcePage = (page as ImageGear.Formats.PDF.ImGearPDFPage).HC.GE;
		ownsSource = false;
	    }
            else if(page is ImageGear.Core.ImGearVectorPage)
            {
                // Other vector pages are refused with E_UNSUPPORTED_FEATURE; because this happens
                // inside the try, the finally block still disposes target.
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.E_UNSUPPORTED_FEATURE);
            }
            else if(page != null)
            {
                source = PHD.OC();
                ImageGear.Core.ImGearColorSpaceIDs colorSpace = ImageGear.Core.ImGearColorSpaceIDs.UNKNOWN;
                // Without save options the color space stays UNKNOWN; otherwise ForceColorspace
                // from the options is passed to DN.
                if (saveOptions != null)
                    colorSpace = saveOptions.ForceColorspace;

                ImageGear.Core.ImGearPage licensedPage = ImageGear.Core.ImGearLicense.F(page);
                source.DN(0, licensedPage, compression, pdfSettings.TextEncoding, pdfSettings.AddPageFlag, pdfSettings.AddPageValue1, pdfSettings.AddPageValue2, colorSpace);
		sourcePage = 0;
            }
	    else
	    {
		// A null page leaves an empty source from OC() with sourcePage 0.
		source = PHD.OC();
	    }

            // Each mode maps to one call, always for one page starting at sourcePage: QN with -1
            // for Overwrite, -2 for Append, the caller's pageIndex for Insert, and SN with
            // pageIndex for Replace. A savingMode outside these four copies nothing, yet the
            // target is still written below.
            switch (savingMode)
            {
                case ImageGear.Formats.ImGearSavingModes.Overwrite: target.QN(-1, source, sourcePage, 1, 0); break;
                case ImageGear.Formats.ImGearSavingModes.Append: target.QN(-2, source, sourcePage, 1, 0); break;
                case ImageGear.Formats.ImGearSavingModes.Insert: target.QN(pageIndex, source, sourcePage, 1, 0); break;
                case ImageGear.Formats.ImGearSavingModes.Replace:  target.SN(pageIndex, source, sourcePage, 1, true); break;
            }

            // Preflight runs on the target after the page copy and before writing, through an
            // ImGearPDFDocument that wraps target. W is called on its page array once for each XK
            // of target before RunPreflight.
            if(HasPreflightOptions(saveOptions))
	    {
		ImageGear.Formats.PDF.ImGearPDFDocument preflightDocument = new ImageGear.Formats.PDF.ImGearPDFDocument(target, (KV)3);
		
		ImageGear.Formats.PDF.ImGearPDFDocumentPageArray preflightPages =
                                          (ImageGear.Formats.PDF.ImGearPDFDocumentPageArray)preflightDocument.Pages;
			
		for(Int32 index = 0; index < target.XK; index++)
		{
		    Int32 pageNumber = preflightPages.W(null);
		}

                RunPreflight(preflightDocument, saveOptions);
	    }

	    // The SB call with 0 comes before YI, which receives the save flags and the two save
	    // values from the settings snapshot, plus the stream.
	    Int64 position = stream.SB(0, default(NL));
	    target.YI(pdfSettings.SaveFlags, pdfSettings.SaveValue1, pdfSettings.SaveValue2, stream);
	    	
	    }
	    finally
	    {
	    // The source belongs to the caller's page when that page is already a PDF page. Disposing
	    // it here would break the caller's page, so only a source built in this method is
	    // disposed, whether or not the save succeeded.
	    if(ownsSource == true && source != null)
	    {
        	source.Dispose();
	    }
	    // target is disposed on every path, including after an error in the page copy, preflight
	    // or writing.
	    target.Dispose();
	    }
	}

	public override ImageGear.Core.ImGearMetadataHead YN(RL stream, ImageGear.Formats.ImGearLoadOptions loadOptions)
	{
	    ImageGear.Core.ImGearMetadataHead metadata = new ImageGear.Core.ImGearMetadataHead();
	    // When LoadDocument returns an ImGearPDFDocument, its Metadata replaces the empty head and
	    // the document is disposed. For any other document type, the new empty head is returned.
	    ImageGear.Core.ImGearDocument document = ImageGear.Formats.ImGearFileFormats.LoadDocument(stream.OB, 0, 0);
	    
	    if(document is ImageGear.Formats.PDF.ImGearPDFDocument)
	    {
	         ImageGear.Formats.PDF.ImGearPDFDocument pdfDocument =  document as ImageGear.Formats.PDF.ImGearPDFDocument;
		 metadata = pdfDocument.Metadata;
		 pdfDocument.Dispose();
	    }

	    return metadata;
	}

	public override ImageGear.Core.ImGearMetadataHead ZN(RL stream, Int32 pageIndex, ImageGear.Formats.ImGearLoadOptions loadOptions)
	{
  	    ImageGear.Core.ImGearMetadataHead metadata = new ImageGear.Core.ImGearMetadataHead();

	    // A fixed head is built with one PDF metadata tree child, created with 13.
	    metadata.Child = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.PDF, 13);

	    return metadata;
	}

	public override void AO(RL source, RL target,ImageGear.Core.ImGearMetadataHead metadata)
	{
	    ImageGear.Core.ImGearDocument document = ImageGear.Formats.ImGearFileFormats.LoadDocument(source.OB, 0, -1);
 	    
	    // Only an ImGearPDFDocument is changed: JB applies the given metadata, then the whole
	    // document is saved to target in Overwrite mode and disposed. If the source is not a PDF
	    // document, nothing is written to target.
	    if(document is ImageGear.Formats.PDF.ImGearPDFDocument)
	    {
	         ImageGear.Formats.PDF.ImGearPDFDocument pdfDocument =  document as ImageGear.Formats.PDF.ImGearPDFDocument;
		 pdfDocument.JB(metadata);
		 pdfDocument.Save(target.OB, ImageGear.Formats.ImGearSavingFormats.PDF, 0, 0, -1, ImageGear.Formats.ImGearSavingModes.Overwrite);
		 pdfDocument.Dispose();
	    }

	}
	
	public override ImageGear.Core.ImGearDocument FO(RL stream, Int32 firstPage, Int32 pageCount, KV format, DI settings)
	{
    	    KHD.PdfSettings pdfSettings = (KHD.PdfSettings) settings;
	    ImageGear.Formats.PDF.ImGearPDFDocument document = null;
	    // The PHD opened here is passed to the new ImGearPDFDocument and is not disposed in this
	    // method.
	    PHD source = PHD.FL(stream,pdfSettings.Password);

	    document = new ImageGear.Formats.PDF.ImGearPDFDocument(source, format);

	    Int32 first = 0;

	    // firstPage is clamped into the range 0 to XK-1. Example with XK = 4: -2 gives 0, 2 stays
	    // 2, and 9 gives 3.
	    if(firstPage < 0)
	    {
  		first = 0;
	    }
	    else if(firstPage >= source.XK)
	    {
		first = source.XK - 1;
	    }
	    else
	    {
		first = firstPage;
	    }

   	    Int32 count = 0;

            // A negative pageCount, or one that runs past the end, means all pages from first to
            // the end. Example with XK = 4 and first = 1: a pageCount of -1 or 7 gives 3, and a
            // pageCount of 2 stays 2.
            if (pageCount < 0 || pageCount > (source.XK - first))
	    {
 		count = source.XK - first;
	    }
	    else
	    {
		count = pageCount;
	    }

	   // W is called on the page array once for each page in the chosen range, count times in all.
	   for(int index=first;index<first+count;index++)
	   {
		ImageGear.Formats.PDF.ImGearPDFDocumentPageArray pages = (ImageGear.Formats.PDF.ImGearPDFDocumentPageArray)document.Pages;

	        Int32 pageNumber = pages.W(null);
	   }

  	   // FB and EB record the range, and HO reads them back so that saving this document passes
  	   // exactly this range on.
  	   document.FB = first;
	   document.EB = count;

	    return document;
	}

	public override void HO(ImageGear.Core.ImGearDocument document, RL stream, Int32 pageIndex, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode,
		ImageGear.Formats.ImGearSaveOptions saveOptions, DI settings)
	{
	    ImageGear.Core.ImGearLicense.E(true);

	    if(compression == ImageGear.Formats.ImGearCompressions.NONE)
	    {
		compression = ImageGear.Formats.ImGearCompressions.G4;
	    }

            // This check runs after NONE has become G4, so only an explicit HUFFMAN_FI or
            // RUNLENGTH combined with preflight options is rejected, before any stream is opened.
            if (HasPreflightOptions(saveOptions))
            {
                if (compression == ImageGear.Formats.ImGearCompressions.HUFFMAN_FI || compression == ImageGear.Formats.ImGearCompressions.RUNLENGTH)
                    ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.E_INVALID_COMPRESSION_PARAM, LID.B(16025));
            }

    	    KHD.PdfSettings pdfSettings = (KHD.PdfSettings) settings;
	    PHD target = null;

	    // Target selection matches GO: a new PHD in Overwrite mode, otherwise one opened from PDF
	    // or TIF stream data, else a new one.
	    if(savingMode != ImageGear.Formats.ImGearSavingModes.Overwrite)
	    {
		switch(ImageGear.Formats.PDF.ImGearPDF.U(stream))
		{
                case ImageGear.Formats.ImGearMetadataFormats.PDF:
                    target = PHD.FL(stream,pdfSettings.Password);
		    break;

                case ImageGear.Formats.ImGearMetadataFormats.TIF:
		{
		    Int32 tiffIntParam1 = (Int32)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3343)).Value;
		    Int32 tiffIntParam2 = (Int32)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3354)).Value;
		    string tiffStringParam = (string)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3367)).Value;
		    bool tiffBoolParam = (bool)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIF).Parameters.GetByName(LID.B(3396)).Value;

		    target = PHD.HL(stream,tiffIntParam1,tiffIntParam2,tiffStringParam,tiffBoolParam);
		}
		    break;
		}
	    }

	    if(target == null)
	    {
		target = PHD.OC();
	    }

	    PHD source = null;
	    bool ownsSource = true;

            // A PDF document lends its own PHD from DB, which is not disposed here; any other
            // document is rebuilt into a new PHD.
            if (document is ImageGear.Formats.PDF.ImGearPDFDocument)
	    {
		source = (document as ImageGear.Formats.PDF.ImGearPDFDocument).DB;
		ownsSource = false;
	    }
            else if (document != null)
            {
                source = PHD.OC();

                ImageGear.Core.ImGearColorSpaceIDs colorSpace = ImageGear.Core.ImGearColorSpaceIDs.UNKNOWN;
                if(saveOptions != null)
                    colorSpace = saveOptions.ForceColorspace;
		    
                // Pages are walked from last to first, and each is passed to DN with 0 as the
                // first argument. Example with three pages: DN sees page 3, then 2, then 1.
                Int32 remaining = document.Pages.Count;
                    while (remaining > 0)
                    {
                        ImageGear.Core.ImGearPage licensedPage = ImageGear.Core.ImGearLicense.F(document.Pages[remaining - 1]);
                        source.DN(0, licensedPage, compression, pdfSettings.TextEncoding, pdfSettings.AddPageFlag, pdfSettings.AddPageValue1, pdfSettings.AddPageValue2, colorSpace);
                        remaining--;
                    }
                }
                else
                {
                    source = PHD.OC();
                }

	    Int32 firstPage = 0;
            Int32 pageCount = document.Pages.Count;

            // A PDF document supplies the range that FO recorded in FB and EB; other documents use
            // 0 and their full page count. Example: a PDF loaded by FO with firstPage 2 and
            // pageCount 3 passes 2 and 3 to QN or SN.
            if(document is ImageGear.Formats.PDF.ImGearPDFDocument)
	    {
		firstPage = (document as ImageGear.Formats.PDF.ImGearPDFDocument).FB;
	        pageCount = (document as ImageGear.Formats.PDF.ImGearPDFDocument).EB;
	    }
	
            // Same mode mapping as GO, but for the whole range; a mode outside the four copies
            // nothing.
            switch (savingMode)
            {
                case ImageGear.Formats.ImGearSavingModes.Overwrite: target.QN(-1, source, firstPage, pageCount, 0); break;
                case ImageGear.Formats.ImGearSavingModes.Append: target.QN(-2, source, firstPage, pageCount, 0); break;
                case ImageGear.Formats.ImGearSavingModes.Insert: target.QN(pageIndex, source, firstPage, pageCount, 0); break;
                case ImageGear.Formats.ImGearSavingModes.Replace: target.SN(pageIndex, source, firstPage, pageCount, true); break;
            }

            
	    // For PDF documents the metadata tree is read from the head's Child; if that tree has
	    // children, the first child is used instead. The tree is turned into bytes by PVB.GB,
	    // decoded as UTF-8 and given to target.KN. KN is still called when no tree was found.
	    if(document is ImageGear.Formats.PDF.ImGearPDFDocument)
	    {
		ImageGear.Core.ImGearMetadataTree metadataTree = null;
		if(document.Metadata != null)
		{
		    metadataTree = (ImageGear.Core.ImGearMetadataTree)document.Metadata.Child;
		}
		if(metadataTree != null)
		{
		    if(metadataTree.Children != null)
		    {
			if(metadataTree.Children.Count > 0)
			{
  	    	            metadataTree = (ImageGear.Core.ImGearMetadataTree)metadataTree.Children[0];
		        }
		    }
		}

                Byte[] meta = new Byte[0];
                       
                if(metadataTree != null)
		{ 
                    meta = PVB.GB(metadataTree); 
		}
                    
		string metaStr = System.Text.Encoding.UTF8.GetString(meta);

                target.KN(metaStr);
            }
            
            // As in GO, preflight works on the target after the pages and metadata are in place.
            if(HasPreflightOptions(saveOptions))
	    {
		ImageGear.Formats.PDF.ImGearPDFDocument preflightDocument = new ImageGear.Formats.PDF.ImGearPDFDocument(target, (KV)3);
		
		ImageGear.Formats.PDF.ImGearPDFDocumentPageArray preflightPages =
                                          (ImageGear.Formats.PDF.ImGearPDFDocumentPageArray)preflightDocument.Pages;
			
		for(Int32 index = 0; index < target.XK; index++)
		{
		    Int32 pageNumber = preflightPages.W(null);
		}

                RunPreflight(preflightDocument, saveOptions);
	    }

	  	
	    Int64 position = stream.SB(0, default(NL));
	    target.YI(pdfSettings.SaveFlags, pdfSettings.SaveValue1, pdfSettings.SaveValue2, stream);
	    	
	    // Only a PHD built here is disposed; a PDF document's DB stays with its document.
	    if(ownsSource == true)
	    {
        	source.Dispose();
	    }
            
	    target.Dispose();
 
	}

	public override bool VN(ImageGear.Core.ImGearPage page, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSaveOptions saveOptions)
	{
		// The decision is left entirely to ImGearPDF.W for the given page, compression and
		// options.
		return ImageGear.Formats.PDF.ImGearPDF.W(page,compression,saveOptions);
	}

	/// <summary>
	/// True only for ImGearPDFSaveOptions whose PreflightOptions is set; null or any other options
	/// type gives false.
	/// </summary>
	private bool HasPreflightOptions(ImageGear.Formats.ImGearSaveOptions saveOptions)
	{ 
	    if(saveOptions != null && saveOptions is ImageGear.Formats.PDF.ImGearPDFSaveOptions)
	    {
                ImageGear.Formats.PDF.ImGearPDFSaveOptions pdfOptions = saveOptions as ImageGear.Formats.PDF.ImGearPDFSaveOptions;
		if(pdfOptions.PreflightOptions != null)
		{
		    return true;
		}
	    }

	    return false;
	}

	/// <summary>
	/// Returns the options only when HasPreflightOptions agrees, so the cast never sees null or
	/// another options type.
	/// </summary>
	private ImageGear.Formats.PDF.ImGearPDFPreflightConvertOptions GetPreflightOptions(ImageGear.Formats.ImGearSaveOptions saveOptions)
	{ 
	    if(HasPreflightOptions(saveOptions) == true)
	    {
		return ((saveOptions as ImageGear.Formats.PDF.ImGearPDFSaveOptions).PreflightOptions);
	    }

	    return null;
	}
	
	/// <summary>
	/// Returns true when there are no preflight options to apply. Otherwise it runs Convert on the
	/// given document and returns true only when the report status is OK.
	/// </summary>
	private bool RunPreflight(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.ImGearSaveOptions saveOptions)
	{
            ImageGear.Formats.PDF.ImGearPDFPreflightConvertOptions PreflightOptions = GetPreflightOptions(saveOptions);

            if (PreflightOptions != null)
            {
                ImageGear.Formats.PDF.ImGearPDFPreflight preflight =
                                        new ImageGear.Formats.PDF.ImGearPDFPreflight(document);
                ImageGear.Formats.PDF.ImGearPDFPreflightReport report = preflight.Convert(PreflightOptions);

                if (report.Status == ImageGear.Formats.PDF.ImGearPDFPreflightStatus.OK)
                   return true;

                return false;
            }
    
	    return true;
	}



   }

}
