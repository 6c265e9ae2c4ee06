/*
 * Plugs PDF into the generic format framework. It declares the format's identity and fourteen
 * named control parameters, counts and loads PDF files through a native NTFile, and writes single
 * pages or whole documents. Page counting, loading and saving take parameters produced by
 * CreateDefaultParameters, which copies the registered values into a private typed record that
 * those methods cast back to. Saves open or create a target NTFile, stage the pages in a source
 * NTFile, move pages across according to the saving mode, and write the target over the I/O from
 * its start. Whole-file metadata is read and written by loading the document through the
 * file-format registry by file name.
 */
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats.Vector;
using ImageGear.Processing;
using ImageGear.Utilities;
using System;
using System.IO;
using System.Windows.Forms;

namespace ImageGear.Formats.PDF
{
	internal class ImGearPDFFormat : ImGearFormat
	{
		/// <summary>
		/// Typed snapshot of the control parameters, filled only by CreateDefaultParameters.
		/// PageOption1/2, LoadText and LoadFlag are used to open a file for reading. SaveOption1/2
		/// are used to open an existing save target. TextEncoding, RasterFlag, PSType and PSLevel
		/// shape what is written.
		/// </summary>
		private class ImGearPDFFormatParameters : ImGearFormatParameters
		{
			public ImGearPDFTextEncoding TextEncoding;

			public bool RasterFlag;

			public int PageOption1;

			public int PageOption2;

			public int ResolutionX;

			public int ResolutionY;

			public ImGearPSType PSType;

			public ImGearPSLevel PSLevel;

			public int BitDepth;

			public int SaveOption1;

			public int SaveOption2;

			public ImGearPDFSmoothFlags SmoothFlags;

			public string LoadText;

			public bool LoadFlag;
		}

		/// <summary>
		/// Parameters must be registered here before CreateDefaultParameters runs, since it looks
		/// each one up by name.
		/// </summary>
		public ImGearPDFFormat()
		{
			this.InitializeProperties();
			this.InitializeParameters();
		}

		public static IImGearFormat Create()
		{
			return new ImGearPDFFormat();
		}

		private void InitializeProperties()
		{
			base.type = ImGearFormats.PDF;
			base.DefaultExtension = ImGearStrings.Get(19774);
			base.Label = ImGearStrings.Get(19779);
			base.Formatter = ImGearStrings.Get(19812);
			base.Manufacturer = ImGearStrings.Get(19833);
		}

		/// <summary>
		/// Registers the defaults that CreateDefaultParameters reads back. Each default's boxed
		/// type must match the cast used there: the resolutions and bit depth are stored as int, so
		/// the (int) unboxing succeeds, whereas registering a long would make that unboxing throw
		/// InvalidCastException.
		/// </summary>
		private void InitializeParameters()
		{
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3039), ImGearPDFTextEncoding.NONE));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3064), false));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3103), 0));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3122), 0));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3823), (int)ImGearPDF.DefaultResolution));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3846), (int)ImGearPDF.DefaultResolution));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(665), ImGearPSType.POSTSCRIPT));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3332), ImGearPSLevel.LEVEL_3));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3812), (int)ImGearPDF.DefaultBitDepth));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3343), 0));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3354), 0));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3789), ImGearPDFSmoothFlags.NONE));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3367), ""));
			base.Parameters.Add(new ImGearControlParameter(ImGearStrings.Get(3396), true));
		}

		/// <summary>
		/// Builds the typed record by looking up each registered parameter with the same string key
		/// used in InitializeParameters and casting its current Value. The record type is private,
		/// so callers can only obtain it here. Every method below that casts its parameters
		/// argument needs an object from this method; anything else throws InvalidCastException.
		/// </summary>
		public override ImGearFormatParameters CreateDefaultParameters()
		{
			ImGearPDFFormat.ImGearPDFFormatParameters imGearPDFFormatParameters = new ImGearPDFFormat.ImGearPDFFormatParameters();
			imGearPDFFormatParameters.TextEncoding = (ImGearPDFTextEncoding)base.Parameters.GetByName(ImGearStrings.Get(3039)).Value;
			imGearPDFFormatParameters.RasterFlag = (bool)base.Parameters.GetByName(ImGearStrings.Get(3064)).Value;
			imGearPDFFormatParameters.PageOption1 = (int)base.Parameters.GetByName(ImGearStrings.Get(3103)).Value;
			imGearPDFFormatParameters.PageOption2 = (int)base.Parameters.GetByName(ImGearStrings.Get(3122)).Value;
			imGearPDFFormatParameters.ResolutionX = (int)base.Parameters.GetByName(ImGearStrings.Get(3823)).Value;
			imGearPDFFormatParameters.ResolutionY = (int)base.Parameters.GetByName(ImGearStrings.Get(3846)).Value;
			imGearPDFFormatParameters.PSType = (ImGearPSType)base.Parameters.GetByName(ImGearStrings.Get(665)).Value;
			imGearPDFFormatParameters.PSLevel = (ImGearPSLevel)base.Parameters.GetByName(ImGearStrings.Get(3332)).Value;
			imGearPDFFormatParameters.BitDepth = (int)base.Parameters.GetByName(ImGearStrings.Get(3812)).Value;
			imGearPDFFormatParameters.SaveOption1 = (int)base.Parameters.GetByName(ImGearStrings.Get(3343)).Value;
			imGearPDFFormatParameters.SaveOption2 = (int)base.Parameters.GetByName(ImGearStrings.Get(3354)).Value;
			imGearPDFFormatParameters.SmoothFlags = (ImGearPDFSmoothFlags)base.Parameters.GetByName(ImGearStrings.Get(3789)).Value;
			imGearPDFFormatParameters.LoadText = (string)base.Parameters.GetByName(ImGearStrings.Get(3367)).Value;
			imGearPDFFormatParameters.LoadFlag = (bool)base.Parameters.GetByName(ImGearStrings.Get(3396)).Value;
			return imGearPDFFormatParameters;
		}

		/// <summary>
		/// Accepts only content the detector reports as PDF. PostScript is not loadable here, even
		/// though the save paths can open an existing PostScript target.
		/// </summary>
		public override bool CanLoad(ImGearIO io)
		{
			bool result = false;
			if (ImGearPDF.DetectFormat(io) == ImGearMetadataFormats.PDF)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Opens the native file only to read its page count, using the same options as
		/// LoadVectorPage and LoadIncremental, then disposes it.
		/// </summary>
		public override int GetPageCount(ImGearIO io, ImGearFormatParameters parameters)
		{
			ImGearPDFFormat.ImGearPDFFormatParameters imGearPDFFormatParameters = (ImGearPDFFormat.ImGearPDFFormatParameters)parameters;
			NTFile nTFile = NTFile.Open(io, imGearPDFFormatParameters.PageOption1, imGearPDFFormatParameters.PageOption2, imGearPDFFormatParameters.LoadText, imGearPDFFormatParameters.LoadFlag);
			int pageCount = nTFile.PageCount;
			nTFile.Dispose();
			return pageCount;
		}

		public override ImGearRasterPage LoadPage(ImGearIO io, int page_number, ImGearColorSpaceOption forced_colorspace, ImGearFormatParameters parameters)
		{
			return null;
		}

		/// <summary>
		/// Opens the native file with the reading options, wraps the requested page as an
		/// ImGearPDFPage tagged as PDF, and disposes the NTFile handle before returning.
		/// </summary>
		public override ImGearPage LoadVectorPage(ImGearIO io, int page_number, ImGearColorSpaceOption forced_colorspace, ImGearFormatParameters parameters)
		{
			ImGearPDFFormat.ImGearPDFFormatParameters imGearPDFFormatParameters = (ImGearPDFFormat.ImGearPDFFormatParameters)parameters;
			ImGearPDFPage imGearPDFPage = null;
			NTFile nTFile = NTFile.Open(io, imGearPDFFormatParameters.PageOption1, imGearPDFFormatParameters.PageOption2, imGearPDFFormatParameters.LoadText, imGearPDFFormatParameters.LoadFlag);
			imGearPDFPage = new ImGearPDFPage(nTFile.GetPage(page_number), ImGearMetadataFormats.PDF);
			nTFile.Dispose();
			return imGearPDFPage;
		}

		/// <summary>
		/// Writes one page. Any mode other than OVERWRITE first tries to reuse the existing I/O
		/// content as the target: PDF is opened with SaveOption1/2, and PostScript is opened with
		/// the PostScript filter's string parameter. Any other content, like OVERWRITE itself,
		/// starts from an empty NTFile. The page is then staged in a source NTFile and moved across
		/// from sourceIndex.
		/// </summary>
		public override void SavePage(ImGearPage page, ImGearIO io, int page_index, ImGearCompressions compression, ImGearSavingModes saving_mode, ImGearSaveOptions save_options, ImGearFormatParameters parameters)
		{
			ImGearLicense.Verify(true);
			// NONE is promoted to BEST_COMRESSION, so a raster page staged below is not given
			// NONE.
			if (compression == ImGearCompressions.NONE)
			{
				compression = ImGearCompressions.BEST_COMRESSION;
			}
			ImGearPDFFormat.ImGearPDFFormatParameters imGearPDFFormatParameters = (ImGearPDFFormat.ImGearPDFFormatParameters)parameters;
			// Read from the PS filter's parameters rather than this format's; it is only used when
			// the existing target is PostScript.
			string text = (string)ImGearFileFormats.Filters.Get(ImGearFormats.PS).Parameters.GetByName(ImGearStrings.Get(3258)).Value;
			NTFile nTFile = null;
			if (saving_mode != ImGearSavingModes.OVERWRITE)
			{
				ImGearMetadataFormats imGearMetadataFormats = ImGearPDF.DetectFormat(io);
				if (imGearMetadataFormats != ImGearMetadataFormats.PDF)
				{
					if (imGearMetadataFormats == ImGearMetadataFormats.PS)
					{
						nTFile = NTFile.OpenPostScript(io, text);
					}
				}
				else
				{
					nTFile = NTFile.Open(io, imGearPDFFormatParameters.SaveOption1, imGearPDFFormatParameters.SaveOption2, imGearPDFFormatParameters.LoadText, imGearPDFFormatParameters.LoadFlag);
				}
			}
			if (nTFile == null)
			{
				nTFile = NTFile.Create();
			}
			NTFile sourceFile = null;
			int sourceIndex = 0;
			bool disposeSource = true;
			try
			{
			// A page that is already PDF is copied from its own native file, and that file stays
			// owned by the page, so disposeSource keeps it from being disposed below.
			if (page is ImGearPDFPage)
			{
				sourceFile = ((ImGearPDFPage)page).NativePage.File;
				sourceIndex = ((ImGearPDFPage)page).NativePage.Index;
				disposeSource = false;
			}
			else if (page is ImGearVectorPage)
			{
				// Vector pages that are not PDF pages are rejected with a not-implemented error;
				// the finally block still disposes the target.
				ImGearException.ThrowError(ImGearErrorCodes.PLUGIN_ERR_PDF_NOT_FEATURE_IMPLEMENTED_ERROR);
			}
			else if (page != null)
			{
				// Other non-null pages go through ImGearLicense.PrepareRasterPage and are staged
				// as the only page, index 0, of a temporary NTFile that this method owns and
				// disposes.
				sourceFile = NTFile.Create();
				ImGearColorSpaceIDs imageColorspace = ImGearColorSpaceIDs.NA;
				if (save_options != null)
				{
					// save_options may be null, in which case the colorspace stays NA.
					imageColorspace = save_options.ForceColorspace;
				}
				ImGearRasterPage page2 = ImGearLicense.PrepareRasterPage(page);
				sourceFile.AddRasterPage(0, page2, compression, imGearPDFFormatParameters.TextEncoding, imGearPDFFormatParameters.RasterFlag, imGearPDFFormatParameters.PageOption1, imGearPDFFormatParameters.PageOption2, imageColorspace);
				sourceIndex = 0;
			}
			else
			{
				// A null page leaves an empty source file, and the mode switch still asks for one
				// page at index 0 from it.
				sourceFile = NTFile.Create();
			}
			// OVERWRITE and APPEND pass the fixed positions -1 and -2 to InsertPages, INSERT uses
			// page_index, and REPLACE swaps the page at page_index; each of these moves one page.
			// A mode outside these four moves nothing, but the target is still saved.
			switch (saving_mode)
			{
			case ImGearSavingModes.OVERWRITE:
				nTFile.InsertPages(-1, sourceFile, sourceIndex, 1, 0);
				break;
			case ImGearSavingModes.APPEND:
				nTFile.InsertPages(-2, sourceFile, sourceIndex, 1, 0);
				break;
			case ImGearSavingModes.INSERT:
				nTFile.InsertPages(page_index, sourceFile, sourceIndex, 1, 0);
				break;
			case ImGearSavingModes.REPLACE:
				nTFile.ReplacePages(page_index, sourceFile, sourceIndex, 1, true);
				break;
			}
			// Rewinds the I/O so the target is written from the start, replacing what was read
			// from it above.
			io.Reset();
			nTFile.Save(imGearPDFFormatParameters.PSType, imGearPDFFormatParameters.PSLevel, imGearPDFFormatParameters.TextEncoding, io);
			}
			finally
			{
				// Only sources this method created are disposed; a PDF page's native file still
				// belongs to that page.
				if (disposeSource && sourceFile != null)
				{
					sourceFile.Dispose();
				}
				nTFile.Dispose();
			}
		}

		/// <summary>
		/// Opens the file and builds a document that owns the NTFile, then clamps the requested
		/// window. A start below 0 becomes 0, and a start at or past the end becomes the last page.
		/// A negative pages value, or one reaching past the end, takes all remaining pages. For
		/// example, with 10 pages, start 12 and pages 5 give firstPage 9 and pageCount 1, while
		/// start 3 and pages -1 give 3 and 7.
		/// </summary>
		public override ImGearDocument LoadIncremental(ImGearIO io, int start, int pages, ImGearColorSpaceOption forced_colorspace, ImGearFormatParameters parameters)
		{
			ImGearPDFFormat.ImGearPDFFormatParameters imGearPDFFormatParameters = (ImGearPDFFormat.ImGearPDFFormatParameters)parameters;
			ImGearPDFDocument imGearPDFDocument = null;
			NTFile nTFile = NTFile.Open(io, imGearPDFFormatParameters.PageOption1, imGearPDFFormatParameters.PageOption2, imGearPDFFormatParameters.LoadText, imGearPDFFormatParameters.LoadFlag);
			imGearPDFDocument = new ImGearPDFDocument(nTFile, forced_colorspace);
			int firstPage = 0;
			if (start < 0)
			{
				firstPage = 0;
			}
			else if (start >= nTFile.PageCount)
			{
				firstPage = nTFile.PageCount - 1;
			}
			else
			{
				firstPage = start;
			}
			int pageCount = 0;
			if (pages >= 0 && pages <= nTFile.PageCount - firstPage)
			{
				pageCount = pages;
			}
			else
			{
				pageCount = nTFile.PageCount - firstPage;
			}
			// Adds one null slot per page in the window; no page is loaded here. FirstPageIndex
			// and LoadedPageCount record the window, so SaveDocument copies exactly these pages
			// from the native file.
			for (int i = firstPage; i < firstPage + pageCount; i++)
			{
				((ImGearPDFDocumentPageArray)imGearPDFDocument.Pages).AppendPage(null);
			}
			imGearPDFDocument.FirstPageIndex = firstPage;
			imGearPDFDocument.LoadedPageCount = pageCount;
			// Stamps the metadata as PDF. If no tree exists, it creates one with tag 15. Otherwise
			// it retags the existing tree with 15 and its first child with 16, which requires an
			// existing tree to have at least one child because Children[0] is read.
			imGearPDFDocument.Metadata.Format = ImGearMetadataFormats.PDF;
			if (imGearPDFDocument.Metadata.Child == null)
			{
				imGearPDFDocument.Metadata.Child = new ImGearMetadataTree(ImGearMetadataFormats.PDF, 15);
			}
			else
			{
				ImGearMetadataNode child = imGearPDFDocument.Metadata.Child;
				if (child is ImGearMetadataTree)
				{
					((ImGearMetadataTree)child).Format = ImGearMetadataFormats.PDF;
					((ImGearMetadataTree)child).Tag = 15;
					child = ((ImGearMetadataTree)child).Children[0];
					if (child is ImGearMetadataTree)
					{
						((ImGearMetadataTree)child).Format = ImGearMetadataFormats.PDF;
						((ImGearMetadataTree)child).Tag = 16;
					}
				}
			}
			return imGearPDFDocument;
		}

		/// <summary>
		/// Loads the document by file name through the format registry rather than through io,
		/// keeps its metadata head and disposes the document. Anything other than a PDF document
		/// yields a fresh, empty head.
		/// </summary>
		public override ImGearMetadataHead LoadMetadata(ImGearIO io, ImGearLoadOptions load_options)
		{
			ImGearMetadataHead imGearMetadataHead = new ImGearMetadataHead();
			ImGearDocument imGearDocument = ImGearFileFormats.LoadDocument(io.Filename, 0, 0);
			if (imGearDocument is ImGearPDFDocument)
			{
				ImGearPDFDocument imGearPDFDocument = imGearDocument as ImGearPDFDocument;
				imGearMetadataHead = imGearPDFDocument.Metadata;
				imGearPDFDocument.Dispose();
			}
			return imGearMetadataHead;
		}

		/// <summary>
		/// Per-page metadata is not read from the file: each call returns a new head holding a PDF
		/// tree with tag 15, the same shape LoadIncremental creates.
		/// </summary>
		public override ImGearMetadataHead LoadMetadata(ImGearIO io, int page_index, ImGearLoadOptions load_options)
		{
			return new ImGearMetadataHead
			{
				Child = new ImGearMetadataTree(ImGearMetadataFormats.PDF, 15)
			};
		}

		/// <summary>
		/// Loads the source by file name, applies the metadata and saves the result to the target's
		/// file name in OVERWRITE mode. A source that does not load as a PDF document leaves the
		/// target untouched.
		/// </summary>
		public override void SaveMetadata(ImGearIO source_io, ImGearIO target_io, ImGearMetadataHead metadata)
		{
			ImGearDocument imGearDocument = ImGearFileFormats.LoadDocument(source_io.Filename, 0, -1);
			if (imGearDocument is ImGearPDFDocument)
			{
				ImGearPDFDocument imGearPDFDocument = imGearDocument as ImGearPDFDocument;
				imGearPDFDocument.ApplyMetadata(metadata);
				imGearPDFDocument.Save(target_io.Filename, ImGearSavingFormats.PDF, 0, 0, -1, ImGearSavingModes.OVERWRITE);
				imGearPDFDocument.Dispose();
			}
		}

		/// <summary>
		/// Selects the target the same way as SavePage, but moves a range of pages. A PDF document
		/// supplies its own native file and the window recorded by LoadIncremental. Other documents
		/// are rasterized page by page into a temporary NTFile, and their whole page count is
		/// moved.
		/// </summary>
		public override void SaveDocument(ImGearDocument document, ImGearIO io, int document_index, ImGearCompressions compression, ImGearSavingModes saving_mode, ImGearSaveOptions save_options, ImGearFormatParameters parameters)
		{
			ImGearLicense.Verify(true);
			if (compression == ImGearCompressions.NONE)
			{
				compression = ImGearCompressions.BEST_COMRESSION;
			}
			ImGearPDFFormat.ImGearPDFFormatParameters imGearPDFFormatParameters = (ImGearPDFFormat.ImGearPDFFormatParameters)parameters;
			string text = (string)ImGearFileFormats.Filters.Get(ImGearFormats.PS).Parameters.GetByName(ImGearStrings.Get(3258)).Value;
			NTFile nTFile = null;
			if (saving_mode != ImGearSavingModes.OVERWRITE)
			{
				ImGearMetadataFormats imGearMetadataFormats = ImGearPDF.DetectFormat(io);
				if (imGearMetadataFormats != ImGearMetadataFormats.PDF)
				{
					if (imGearMetadataFormats == ImGearMetadataFormats.PS)
					{
						nTFile = NTFile.OpenPostScript(io, text);
					}
				}
				else
				{
					nTFile = NTFile.Open(io, imGearPDFFormatParameters.SaveOption1, imGearPDFFormatParameters.SaveOption2, imGearPDFFormatParameters.LoadText, imGearPDFFormatParameters.LoadFlag);
				}
			}
			if (nTFile == null)
			{
				nTFile = NTFile.Create();
			}
			NTFile sourceFile = null;
			bool disposeSource = true;
			if (document is ImGearPDFDocument)
			{
				sourceFile = ((ImGearPDFDocument)document).NativeFile;
				disposeSource = false;
			}
			else if (document != null)
			{
				sourceFile = NTFile.Create();
				ImGearColorSpaceIDs imageColorspace = ImGearColorSpaceIDs.NA;
				if (save_options != null)
				{
					imageColorspace = save_options.ForceColorspace;
				}
				// Walks pages from last to first, adding each with index 0: with 3 pages, i runs
				// 3, 2, 1 and reads Pages[2], Pages[1], Pages[0].
				for (int i = document.Pages.Count; i > 0; i--)
				{
					ImGearRasterPage page = ImGearLicense.PrepareRasterPage(document.Pages[i - 1]);
					sourceFile.AddRasterPage(0, page, compression, imGearPDFFormatParameters.TextEncoding, imGearPDFFormatParameters.RasterFlag, imGearPDFFormatParameters.PageOption1, imGearPDFFormatParameters.PageOption2, imageColorspace);
				}
			}
			else
			{
				sourceFile = NTFile.Create();
			}
			int firstPage = 0;
			// A null document moves zero pages from an empty source.
			int pageCount = (document != null) ? document.Pages.Count : 0;
			if (document is ImGearPDFDocument)
			{
				firstPage = ((ImGearPDFDocument)document).FirstPageIndex;
				pageCount = ((ImGearPDFDocument)document).LoadedPageCount;
			}
			switch (saving_mode)
			{
			case ImGearSavingModes.OVERWRITE:
				nTFile.InsertPages(-1, sourceFile, firstPage, pageCount, 0);
				break;
			case ImGearSavingModes.APPEND:
				nTFile.InsertPages(-2, sourceFile, firstPage, pageCount, 0);
				break;
			case ImGearSavingModes.INSERT:
				nTFile.InsertPages(document_index, sourceFile, firstPage, pageCount, 0);
				break;
			case ImGearSavingModes.REPLACE:
				nTFile.ReplacePages(document_index, sourceFile, firstPage, pageCount, true);
				break;
			}
			// Rewinds so the target is written from offset 0.
			long position = io.Seek(0L, ImGearSeekOrigin.Begin);
			try
			{
				nTFile.Save(imGearPDFFormatParameters.PSType, imGearPDFFormatParameters.PSLevel, imGearPDFFormatParameters.TextEncoding, io);
			}
			catch (Exception)
			{
				// On a failed write, the native library's resources and state are reset through
				// ImGearPDF before the exception is rethrown; the finally block still disposes
				// both files.
				ImGearPDF.ReleaseResources();
				ImGearPDF.RestoreState();
				throw;
			}
			finally
			{
				// sourceFile is non-null here, since every branch above assigns it; a PDF
				// document's own file is left alone.
				if (disposeSource)
				{
					sourceFile.Dispose();
				}
				nTFile.Dispose();
			}
		}

		public override bool PreflightSplitDocument(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions save_options)
		{
			// Delegates to ImGearPDF.PreflightSplit with the same arguments.
			return ImGearPDF.PreflightSplit(page, compression, save_options);
		}
	}
}
