/*
 * Implements a PDF format filter on top of GY: it recognises PDF files, counts pages, loads single
 * pages or page ranges, reads and rewrites metadata, and saves pages or whole documents into new
 * or existing PDF files. The constructor registers the format info and a named parameter list in
 * G. MO snapshots those parameters into a PdfFilterOptions, and every load and save method casts
 * its filterOptions argument back to that type. Both save paths, KO and LO, follow the same order:
 * pick a target, build a source, copy pages by saving mode, optionally run preflight on the
 * target, then pass it to XU with the file. Owned objects are released in finally.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.PDF;

namespace A
{
	internal class FMD : GY
	{
		/// <summary>
		/// Private, so QNB is the only way to create an instance from outside; format info is set
		/// before the parameter list is filled.
		/// </summary>
		private FMD()
		{
			this.InitializeFormatInfo();
			this.InitializeParameters();
		}

		/// <summary>
		/// Returns a fresh filter on every call; no instance is shared.
		/// </summary>
		public static IImGearFormat QNB()
		{
			return new FMD();
		}

		/// <summary>
		/// Sets the format identifier in A and fills B, C, D and F from JRD.B lookups.
		/// </summary>
		private void InitializeFormatInfo()
		{
			this.A = ImGearFormats.PDF;
			this.B = JRD.B(198);
			this.C = JRD.B(205);
			this.D = JRD.B(224);
			this.F = JRD.B(235);
		}

		/// <summary>
		/// Each name and value type registered here is read back by MO under the same JRD.B index,
		/// so a name or type changed here must change there too. The enum values from ImGearPDF are
		/// stored as int, which is why MO casts them with (int).
		/// </summary>
		private void InitializeParameters()
		{
			this.G.B(new ImGearControlParameter(JRD.B(1), ImGearPDFTextEncoding.NONE));
			this.G.B(new ImGearControlParameter(JRD.B(26), false));
			this.G.B(new ImGearControlParameter(JRD.B(65), 0));
			this.G.B(new ImGearControlParameter(JRD.B(84), 0));
			this.G.B(new ImGearControlParameter(JRD.B(266), (int)ImGearPDF.L));
			this.G.B(new ImGearControlParameter(JRD.B(289), (int)ImGearPDF.L));
			this.G.B(new ImGearControlParameter(JRD.B(312), ImGearPDFSaveFlags.FULL | ImGearPDFSaveFlags.COLLECT_GARBAGE));
			this.G.B(new ImGearControlParameter(JRD.B(331), (int)ImGearPDF.O));
			this.G.B(new ImGearControlParameter(JRD.B(364), (int)ImGearPDF.O));
			this.G.B(new ImGearControlParameter(JRD.B(397), (int)ImGearPDF.N));
			this.G.B(new ImGearControlParameter(JRD.B(408), (int)ImGearPDF.P));
			this.G.B(new ImGearControlParameter(JRD.B(429), ""));
			this.G.B(new ImGearControlParameter(JRD.B(446), ImGearPDFSmoothFlags.TEXT | ImGearPDFSmoothFlags.IMAGE | ImGearPDFSmoothFlags.BICUBIC_IMAGE));
			this.G.B(new ImGearControlParameter(JRD.B(105), ImGearCompressions.PACKBITS));
			this.G.B(new ImGearControlParameter(JRD.B(469), false));
			this.G.B(new ImGearControlParameter(JRD.B(484), 0));
			this.G.B(new ImGearControlParameter(JRD.B(503), 0));
			this.G.B(new ImGearControlParameter(JRD.B(522), (int)ImGearPDF.L));
			this.G.B(new ImGearControlParameter(JRD.B(547), 1));
			this.G.B(new ImGearControlParameter(JRD.B(564), new ImGearRGBQuad(255, 255, 255, 0)));
			this.G.B(new ImGearControlParameter(JRD.B(601), 0));
		}

		/// <summary>
		/// Copies the current value of every registered parameter into a new PdfFilterOptions. Each
		/// cast assumes the type registered in InitializeParameters; the draw mode is registered as
		/// the int 1 and is read back as ImGearPDFPageDrawMode, which works because the enum has
		/// int as its underlying type.
		/// </summary>
		public override CY MO()
		{
			FMD.PdfFilterOptions options = new FMD.PdfFilterOptions();
			options.TextEncoding = (ImGearPDFTextEncoding)this.G.GetByName(JRD.B(1)).Value;
			options.EncodeFlag = (bool)this.G.GetByName(JRD.B(26)).Value;
			options.EncodeParameter1 = (int)this.G.GetByName(JRD.B(65)).Value;
			options.EncodeParameter2 = (int)this.G.GetByName(JRD.B(84)).Value;
			options.RasterScaleX = (int)this.G.GetByName(JRD.B(266)).Value;
			options.RasterScaleY = (int)this.G.GetByName(JRD.B(289)).Value;
			options.SaveFlags = (ImGearPDFSaveFlags)this.G.GetByName(JRD.B(312)).Value;
			options.ResolutionX = (int)this.G.GetByName(JRD.B(331)).Value;
			options.ResolutionY = (int)this.G.GetByName(JRD.B(364)).Value;
			options.MaxResolution = (int)this.G.GetByName(JRD.B(397)).Value;
			options.RasterParameter = (int)this.G.GetByName(JRD.B(408)).Value;
			options.Password = (string)this.G.GetByName(JRD.B(429)).Value;
			options.SmoothFlags = (ImGearPDFSmoothFlags)this.G.GetByName(JRD.B(446)).Value;
			options.Compression = (ImGearCompressions)this.G.GetByName(JRD.B(105)).Value;
			options.RasterFlag = (bool)this.G.GetByName(JRD.B(469)).Value;
			options.SaveParameter1 = (int)this.G.GetByName(JRD.B(484)).Value;
			options.SaveParameter2 = (int)this.G.GetByName(JRD.B(503)).Value;
			options.RasterQuality = (int)this.G.GetByName(JRD.B(522)).Value;
			options.DrawMode = (ImGearPDFPageDrawMode)this.G.GetByName(JRD.B(547)).Value;
			options.BackgroundColor = (ImGearRGBQuad)this.G.GetByName(JRD.B(564)).Value;
			options.RasterParameter2 = (int)this.G.GetByName(JRD.B(601)).Value;
			return options;
		}

		/// <summary>
		/// A file counts as PDF only when ImGearPDF.V reports ImGearMetadataFormats.PDF.
		/// </summary>
		public override bool GO(FH file)
		{
			bool isPdf = false;
			if (ImGearPDF.V(file) == ImGearMetadataFormats.PDF)
			{
				isPdf = true;
			}
			return isPdf;
		}

		/// <summary>
		/// Opens the file with the configured password, reads LR, and disposes the opened object
		/// before returning the value it read.
		/// </summary>
		public override int TN(FH file, CY filterOptions)
		{
			GPD document = null;
			FMD.PdfFilterOptions options = (FMD.PdfFilterOptions)filterOptions;
			int pageCount = 0;
			document = GPD.TR(file, options.Password);
			pageCount = document.LR;
			document.Dispose();
			return pageCount;
		}

		public override ImGearRasterPage IO(FH file, int pageIndex, IW fileHandling, CY filterOptions)
		{
			return null;
		}

		/// <summary>
		/// The page is built from RT(pageIndex) before the opened object is disposed, so the
		/// returned ImGearPDFPage is created from an object that this method has already disposed.
		/// </summary>
		public override ImGearPage HO(FH file, int pageIndex, IW fileHandling, CY filterOptions)
		{
			GPD document = null;
			FMD.PdfFilterOptions options = (FMD.PdfFilterOptions)filterOptions;
			ImGearPDFPage imGearPDFPage = null;
			document = GPD.TR(file, options.Password);
			imGearPDFPage = new ImGearPDFPage(document.RT(pageIndex), ImGearMetadataFormats.PDF);
			document.Dispose();
			return imGearPDFPage;
		}

		/// <summary>
		/// Saves one page. AUTO compression becomes PACKBITS before anything else runs, so the
		/// encoding step always receives an explicit compression.
		/// </summary>
		public override void KO(ImGearPage page, FH file, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY filterOptions)
		{
			ImGearLicense.E(true);
			if (compression == ImGearCompressions.AUTO)
			{
				compression = ImGearCompressions.PACKBITS;
			}
			FMD.PdfFilterOptions options = (FMD.PdfFilterOptions)filterOptions;
			GPD target = null;
			ImGearPDFDocument imGearPDFDocument = null;
			GPD source = null;
			bool disposeSource = true;
			try
			{
				// In OVERWRITE mode the existing file is never opened. In other modes a PDF is
				// opened with the password, and an XPS file is opened with four settings read from
				// the XPS filter's parameters. Any other format leaves target null.
				if (savingMode != ImGearSavingModes.OVERWRITE)
				{
					switch (ImGearPDF.V(file))
					{
					case ImGearMetadataFormats.PDF:
						target = GPD.TR(file, options.Password);
						break;
					case ImGearMetadataFormats.XPS:
					{
						int xpsSetting1 = (int)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(638)).Value;
						int xpsSetting2 = (int)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(649)).Value;
						string xpsText = (string)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(662)).Value;
						bool xpsFlag = (bool)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(691)).Value;
						target = GPD.VR(file, xpsSetting1, xpsSetting2, xpsText, xpsFlag);
						break;
					}
					}
				}
				// Covers OVERWRITE and any unrecognised existing format: the page goes into the
				// object returned by GPD.YD.
				if (target == null)
				{
					target = GPD.YD();
				}
				int sourcePageIndex = 0;
				// A PDF page supplies its own source and page index through JC. disposeSource is
				// cleared because this method does not own that source.
				if (page is ImGearPDFPage)
				{
					source = ((ImGearPDFPage)page).JC.NV;
					sourcePageIndex = ((ImGearPDFPage)page).JC.MV;
					disposeSource = false;
				}
				else if (page is ImGearVectorPage)
				{
					// A vector page must carry a KYD picture, otherwise an internal error is
					// thrown. The picture goes into a new ImGearPDFDocument whose FB becomes the
					// source. That document is disposed separately in finally, so disposeSource is
					// cleared here.
					KYD artPicture = (page as ImGearVectorPage).WB as KYD;
					if (artPicture == null)
					{
						ImGearException.ThrowError(ImGearErrorCodes.INTERNAL_ERROR);
					}
					imGearPDFDocument = new ImGearPDFDocument();
					source = imGearPDFDocument.FB;
					disposeSource = false;
					TOD pdfArt = new TOD(imGearPDFDocument, artPicture);
					pdfArt.X();
					sourcePageIndex = 0;
				}
				else if (page != null)
				{
					source = GPD.YD();
					// When no save options are given, no colorspace is forced.
					ImGearColorSpaceIDs forceColorspace = ImGearColorSpaceIDs.NONE;
					if (saveOptions != null)
					{
						forceColorspace = saveOptions.ForceColorspace;
					}
					ImGearPage imGearPage = ImGearLicense.F(page);
					// Any other page is passed through ImGearLicense.F and added at index 0 with
					// the encoding options from the filter.
					source.VT(0, imGearPage, compression, options.TextEncoding, options.EncodeFlag, options.EncodeParameter1, options.EncodeParameter2, forceColorspace);
					sourcePageIndex = 0;
				}
				else
				{
					// A null page leaves an empty source from GPD.YD.
					source = GPD.YD();
				}
				// Exactly one page is copied in every mode. OVERWRITE passes -1, APPEND passes -2,
				// and INSERT passes the caller's pageIndex to IU. REPLACE uses KU at pageIndex
				// with true.
				switch (savingMode)
				{
				case ImGearSavingModes.OVERWRITE:
					target.IU(-1, source, sourcePageIndex, 1, 0);
					break;
				case ImGearSavingModes.APPEND:
					target.IU(-2, source, sourcePageIndex, 1, 0);
					break;
				case ImGearSavingModes.INSERT:
					target.IU(pageIndex, source, sourcePageIndex, 1, 0);
					break;
				case ImGearSavingModes.REPLACE:
					target.KU(pageIndex, source, sourcePageIndex, 1, true);
					break;
				}
				// Preflight runs on a wrapper around target, after W(null) has been called once
				// for each of target's LR pages.
				if (this.HasPreflightOptions(saveOptions))
				{
					ImGearPDFDocument preflightDocument = new ImGearPDFDocument(target, IW.ONE_FILE);
					ImGearPDFDocumentPageArray imGearPDFDocumentPageArray = (ImGearPDFDocumentPageArray)preflightDocument.Pages;
					for (int i = 0; i < target.LR; i++)
					{
						int loadedPage = imGearPDFDocumentPageArray.W(null);
					}
					bool converted = this.RunPreflight(preflightDocument, saveOptions);
				}
				long length = file.SB(0L, 0);
				// Both save parameters and the flags come from MO's snapshot. The default flags
				// are FULL combined with COLLECT_GARBAGE.
				target.XU(options.SaveFlags, options.SaveParameter1, options.SaveParameter2, file);
			}
			finally
			{
				// An owned source document is released whether or not the save succeeded.
				if (disposeSource && source != null)
				{
					source.Dispose();
				}
				if (target != null)
				{
					target.Dispose();
				}
				if (imGearPDFDocument != null)
				{
					imGearPDFDocument.Dispose();
				}
			}
		}

		/// <summary>
		/// Loads the file as a document. Only a PDF document yields its Metadata, and that document
		/// is disposed before the metadata is returned. Any other result gives back an empty head.
		/// </summary>
		public override ImGearMetadataHead CO(FH file, ImGearLoadOptions loadOptions)
		{
			ImGearMetadataHead imGearMetadataHead = new ImGearMetadataHead();
			ImGearDocument imGearDocument = ImGearFileFormats.LoadDocument(file.OB, 0, 0);
			if (imGearDocument is ImGearPDFDocument)
			{
				ImGearPDFDocument imGearPDFDocument = imGearDocument as ImGearPDFDocument;
				imGearMetadataHead = imGearPDFDocument.Metadata;
				imGearPDFDocument.Dispose();
			}
			return imGearMetadataHead;
		}

		/// <summary>
		/// Does not read the file: it returns a new head whose child is a fresh PDF metadata tree.
		/// </summary>
		public override ImGearMetadataHead DO(FH file, int pageIndex, ImGearLoadOptions loadOptions)
		{
			ImGearMetadataHead imGearMetadataHead = new ImGearMetadataHead();
			imGearMetadataHead.Child = new ImGearMetadataTree(ImGearMetadataFormats.PDF, 13);
			return imGearMetadataHead;
		}

		/// <summary>
		/// Applies metadata with LB and saves the result to targetFile as a PDF in OVERWRITE mode.
		/// No output is produced when the loaded document is not a PDF.
		/// </summary>
		public override void EO(FH sourceFile, FH targetFile, ImGearMetadataHead metadata)
		{
			ImGearDocument imGearDocument = ImGearFileFormats.LoadDocument(sourceFile.OB, 0, -1);
			if (imGearDocument is ImGearPDFDocument)
			{
				ImGearPDFDocument imGearPDFDocument = imGearDocument as ImGearPDFDocument;
				imGearPDFDocument.LB(metadata);
				imGearPDFDocument.Save(targetFile.OB, ImGearSavingFormats.PDF, 0, 0, -1, ImGearSavingModes.OVERWRITE);
				imGearPDFDocument.Dispose();
			}
		}

		/// <summary>
		/// Opens the PDF, wraps it with the given file handling, and clamps the requested range to
		/// the document. The opened object goes to the ImGearPDFDocument constructor and is not
		/// disposed here.
		/// </summary>
		public override ImGearDocument JO(FH file, int firstPage, int pageCount, IW fileHandling, CY filterOptions)
		{
			FMD.PdfFilterOptions options = (FMD.PdfFilterOptions)filterOptions;
			ImGearPDFDocument imGearPDFDocument = null;
			GPD document = GPD.TR(file, options.Password);
			imGearPDFDocument = new ImGearPDFDocument(document, fileHandling);
			int start = 0;
			// Example with LR = 10: firstPage -3 gives start 0, firstPage 12 gives start 9, and
			// firstPage 4 stays 4.
			if (firstPage < 0)
			{
				start = 0;
			}
			else if (firstPage >= document.LR)
			{
				start = document.LR - 1;
			}
			else
			{
				start = firstPage;
			}
			int count = 0;
			// A negative pageCount, or one larger than the pages left, takes every remaining page.
			// With LR = 10 and start 9, a pageCount of 5 becomes 1.
			if (pageCount < 0 || pageCount > document.LR - start)
			{
				count = document.LR - start;
			}
			else
			{
				count = pageCount;
			}
			for (int i = start; i < start + count; i++)
			{
				ImGearPDFDocumentPageArray imGearPDFDocumentPageArray = (ImGearPDFDocumentPageArray)imGearPDFDocument.Pages;
				imGearPDFDocumentPageArray.W(null);
			}
			// HB and GB hold the loaded range. LO reads them back so it copies only these pages.
			imGearPDFDocument.HB = start;
			imGearPDFDocument.GB = count;
			return imGearPDFDocument;
		}

		/// <summary>
		/// Saves a whole document by the same steps as KO, but it can copy many pages and it
		/// carries PDF metadata across.
		/// </summary>
		public override void LO(ImGearDocument document, FH file, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY filterOptions)
		{
			ImGearLicense.E(true);
			if (compression == ImGearCompressions.AUTO)
			{
				compression = ImGearCompressions.PACKBITS;
			}
			// When preflight is requested, JBIG2 and JBIG compression are rejected before any file
			// is opened.
			if (this.HasPreflightOptions(saveOptions))
			{
				if (compression == ImGearCompressions.JBIG2 || compression == ImGearCompressions.JBIG)
				{
					ImGearException.ThrowError(ImGearErrorCodes.NOT_ENOUGHT_FUNCTIONS, JRD.B(716));
				}
			}
			FMD.PdfFilterOptions options = (FMD.PdfFilterOptions)filterOptions;
			GPD target = null;
			ImGearPDFDocument imGearPDFDocument = null;
			// Same target choice as KO, but made outside the try, so an exception while opening
			// the file leaves nothing to release.
			if (savingMode != ImGearSavingModes.OVERWRITE)
			{
				switch (ImGearPDF.V(file))
				{
				case ImGearMetadataFormats.PDF:
					target = GPD.TR(file, options.Password);
					break;
				case ImGearMetadataFormats.XPS:
				{
					int xpsSetting1 = (int)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(638)).Value;
					int xpsSetting2 = (int)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(649)).Value;
					string xpsText = (string)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(662)).Value;
					bool xpsFlag = (bool)ImGearFileFormats.Filters.Get(ImGearFormats.XPS).Parameters.GetByName(JRD.B(691)).Value;
					target = GPD.VR(file, xpsSetting1, xpsSetting2, xpsText, xpsFlag);
					break;
				}
				}
			}
			if (target == null)
			{
				target = GPD.YD();
			}
			GPD source = null;
			bool disposeSource = true;
			try
			{
				// A PDF document supplies its own source, which this method does not own.
				if (document is ImGearPDFDocument)
				{
					source = (document as ImGearPDFDocument).FB;
					disposeSource = false;
				}
				else if (document != null)
				{
					source = GPD.YD();
					ImGearColorSpaceIDs forceColorspace = ImGearColorSpaceIDs.NONE;
					if (saveOptions != null)
					{
						forceColorspace = saveOptions.ForceColorspace;
					}
					// Pages are taken in order. Raster pages are added at index LR, which places
					// each one after the pages already in the source.
					for (int i = 0; i < document.Pages.Count; i++)
					{
						ImGearPage imGearPage = ImGearLicense.F(document.Pages[i]);
						KYD artPicture = document.Pages[i] is ImGearVectorPage ? (document.Pages[i] as ImGearVectorPage).WB as KYD : null;
						// Vector pages go into a lazily created ImGearPDFDocument, which then
						// replaces source; raster pages added before that point are copied
						// into it first.
						if (artPicture != null)
						{
							if (imGearPDFDocument == null)
							{
								imGearPDFDocument = new ImGearPDFDocument();
								if (source.LR > 0)
								{
									imGearPDFDocument.FB.IU(-2, source, 0, source.LR, 0);
								}
								// Once the earlier pages have been copied across with IU, the old
								// source is disposed. From this point the ImGearPDFDocument owns
								// the source, and finally disposes it.
								source.Dispose();
								source = imGearPDFDocument.FB;
								disposeSource = false;
							}
							TOD pdfArt = new TOD(imGearPDFDocument, artPicture);
							pdfArt.X();
						}
						else
						{
							source.VT(source.LR, imGearPage, compression, options.TextEncoding, options.EncodeFlag, options.EncodeParameter1, options.EncodeParameter2, forceColorspace);
						}
					}
				}
				else
				{
					source = GPD.YD();
				}
				// By default every page is copied from index 0. For a PDF document the range set
				// by JO is used instead: after JO with start 2 and count 3, pages 2 to 4 are
				// copied.
				int j = 0;
				int count = document.Pages.Count;
				if (document is ImGearPDFDocument)
				{
					j = (document as ImGearPDFDocument).HB;
					count = (document as ImGearPDFDocument).GB;
				}
				switch (savingMode)
				{
				case ImGearSavingModes.OVERWRITE:
					target.IU(-1, source, j, count, 0);
					break;
				case ImGearSavingModes.APPEND:
					target.IU(-2, source, j, count, 0);
					break;
				case ImGearSavingModes.INSERT:
					target.IU(pageIndex, source, j, count, 0);
					break;
				case ImGearSavingModes.REPLACE:
					target.KU(pageIndex, source, j, count, true);
					break;
				}
				// Only a PDF document's metadata is carried over. It takes the first child of the
				// head's child tree if that tree has children, converts it to bytes with HSB.GB,
				// decodes the bytes as UTF-8 and passes the text to CU.
				if (document is ImGearPDFDocument)
				{
					ImGearMetadataTree imGearMetadataTree = null;
					if (document.Metadata != null)
					{
						imGearMetadataTree = (ImGearMetadataTree)document.Metadata.Child;
					}
					if (imGearMetadataTree != null && imGearMetadataTree.Children != null && imGearMetadataTree.Children.Count > 0)
					{
						imGearMetadataTree = (ImGearMetadataTree)imGearMetadataTree.Children[0];
					}
					// If no tree is found, the zero-length array is decoded instead.
					byte[] array = new byte[0];
					if (imGearMetadataTree != null)
					{
						array = HSB.GB(imGearMetadataTree);
					}
					string @string = System.Text.Encoding.UTF8.GetString(array);
					target.CU(@string);
				}
				// Preflight happens after all pages and the metadata are in target and before XU,
				// so the conversion runs on the pages that are being saved.
				if (this.HasPreflightOptions(saveOptions))
				{
					ImGearPDFDocument preflightDocument = new ImGearPDFDocument(target, IW.ONE_FILE);
					ImGearPDFDocumentPageArray imGearPDFDocumentPageArray = (ImGearPDFDocumentPageArray)preflightDocument.Pages;
					for (int k = 0; k < target.LR; k++)
					{
						imGearPDFDocumentPageArray.W(null);
					}
					this.RunPreflight(preflightDocument, saveOptions);
				}
				long length = file.SB(0L, 0);
				target.XU(options.SaveFlags, options.SaveParameter1, options.SaveParameter2, file);
			}
			finally
			{
				if (disposeSource && source != null)
				{
					source.Dispose();
				}
				if (target != null)
				{
					target.Dispose();
				}
				if (imGearPDFDocument != null)
				{
					imGearPDFDocument.Dispose();
				}
			}
		}

		/// <summary>
		/// Delegates to ImGearPDF.enhanceToPagesPrivateInfo with the same arguments.
		/// </summary>
		public override bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
		{
			return ImGearPDF.enhanceToPagesPrivateInfo(page, compression, saveOptions);
		}

		/// <summary>
		/// True only for ImGearPDFSaveOptions whose PreflightOptions is non-null. Plain
		/// ImGearSaveOptions never trigger preflight.
		/// </summary>
		private bool HasPreflightOptions(ImGearSaveOptions saveOptions)
		{
			if (saveOptions != null && saveOptions is ImGearPDFSaveOptions)
			{
				ImGearPDFSaveOptions imGearPDFSaveOptions = saveOptions as ImGearPDFSaveOptions;
				if (imGearPDFSaveOptions.PreflightOptions != null)
				{
					return true;
				}
			}
			return false;
		}

		private ImGearPDFPreflightConvertOptions GetPreflightOptions(ImGearSaveOptions saveOptions)
		{
			if (this.HasPreflightOptions(saveOptions))
			{
				return (saveOptions as ImGearPDFSaveOptions).PreflightOptions;
			}
			return null;
		}

		/// <summary>
		/// Returns true when there are no preflight options to apply. Otherwise it runs Convert on
		/// the document and returns true only if the report status is Fixed.
		/// </summary>
		private bool RunPreflight(ImGearPDFDocument document, ImGearSaveOptions saveOptions)
		{
			ImGearPDFPreflightConvertOptions imGearPDFPreflightConvertOptions = this.GetPreflightOptions(saveOptions);
			if (imGearPDFPreflightConvertOptions != null)
			{
				ImGearPDFPreflight imGearPDFPreflight = new ImGearPDFPreflight(document);
				ImGearPDFPreflightReport imGearPDFPreflightReport = imGearPDFPreflight.Convert(imGearPDFPreflightConvertOptions);
				if (imGearPDFPreflightReport.Status == ImGearPDFPreflightStatusCode.Fixed)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Holds the snapshot built by MO. The load and save methods cast filterOptions to this
		/// type with an explicit cast, so passing any other CY throws InvalidCastException.
		/// </summary>
		private class PdfFilterOptions : CY
		{
			public ImGearPDFTextEncoding TextEncoding;

			public bool EncodeFlag;

			public int EncodeParameter1;

			public int EncodeParameter2;

			public int RasterScaleX;

			public int RasterScaleY;

			public ImGearPDFSaveFlags SaveFlags;

			public int ResolutionX;

			public int ResolutionY;

			public int MaxResolution;

			public int RasterParameter;

			/// <summary>
			/// Passed to GPD.TR whenever an existing PDF is opened: in TN, HO and JO, and in the
			/// non-overwrite paths of KO and LO.
			/// </summary>
			public string Password;

			public ImGearPDFSmoothFlags SmoothFlags;

			/// <summary>
			/// Filled by MO but not read by these methods. The save paths use their compression
			/// argument instead.
			/// </summary>
			public ImGearCompressions Compression;

			public bool RasterFlag;

			public int SaveParameter1;

			public int SaveParameter2;

			public int RasterQuality;

			public ImGearPDFPageDrawMode DrawMode;

			public ImGearRGBQuad BackgroundColor;

			public int RasterParameter2;
		}
	}
}
