/*
 * Turns one recognized page into PDF content. Each recognized word becomes a text run that is
 * sized and stretched to its box in the page image, and the page image itself can be rebuilt,
 * compressed and placed on the page as well. BC is the only public entry: it picks fonts using
 * flags from GetFontCreateFlags, walks the letters to form words, and calls CreateText and
 * CreateImage, which rely on the raster, color-space, filter and sampling helpers. With
 * OptimizeForPdfa set, BC also builds or extends the document's structure tree through
 * GetStructTreeRoot, GetDocumentElement and AddPartElement, and tags each line and the image
 * through AddTaggedContent and GetParentTreeArray. Fonts are finalized only after the page content
 * is written back, and fonts the method created are disposed at the end while caller-supplied
 * non-Unicode fonts are left alone.
 */
using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Every member is static and BC is the only public method, so all working state lives in
	/// locals and in the PDF objects passed from one helper to the next.
	/// </summary>
	internal class CXE
	{
		private const string StructTreeRootKey = "StructTreeRoot";

		private const string KidsKey = "K";

		private const string ParentKey = "P";

		private const string TypeKey = "Type";

		private const string StructTypeKey = "S";

		private const string PageKey = "Pg";

		private const string AltKey = "Alt";

		private const string ParentTreeKey = "ParentTree";

		private const string ParentTreeNextKeyKey = "ParentTreeNextKey";

		private const string RoleMapKey = "RoleMap";

		private const string MarkInfoKey = "MarkInfo";

		private const string MarkedKey = "Marked";

		private const string StructParentsKey = "StructParents";

		private const string McidKey = "MCID";

		private const string NumsKey = "Nums";

		private const string DivRole = "Div";

		private const string OcrZoneRole = "OCR_Zone";

		private const string FigureRole = "Figure";

		private const string OcrImageRole = "OCR_Image";

		private const string PartRole = "Part";

		private const string OcrPageRole = "OCR_Page";

		private const string DocumentRole = "Document";

		private const string StructTreeRootType = "StructTreeRoot";

		private const string StructElemType = "StructElem";

		private const string PageElemType = "PageElem";

		private const string ImageAltText = "The input image used for OCR of this page";

		/// <summary>
		/// Builds a font from a name and a type, with the encoding named by ABF.B(660). With any
		/// create flag set, the attributes are matched to a system font through FindSysFont and the
		/// font is built from that match. With no flags, the font is built from the attributes
		/// alone, passing 0 and byte.MaxValue and no widths, encoding names or font stream.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEFont CreateFont(string name, string type, ImageGear.Formats.PDF.ImGearPDEFontCreateFlags createFlags)
		{
			ImageGear.Formats.PDF.ImGearPDEFontAttrs fontAttrs = new ImageGear.Formats.PDF.ImGearPDEFontAttrs();
			fontAttrs.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(name);
			fontAttrs.Type = new ImageGear.Formats.PDF.ImGearPDFAtom(type);
			fontAttrs.Encoding = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(660));
			ImageGear.Formats.PDF.ImGearPDEFont result = null;
			// createFlags is zero only when both OptimizeForPdfa and UseUnicodeText are off (see
			// GetFontCreateFlags), so plain non-Unicode output takes the else branch.
			if (createFlags != (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)0)
			{
				ImageGear.Formats.PDF.ImGearPDFSysFont sysFont = ImageGear.Formats.PDF.ImGearPDFSysFont.FindSysFont(fontAttrs, (ImageGear.Formats.PDF.ImGearPDESysFontMatchFlags)0);
				result = new ImageGear.Formats.PDF.ImGearPDEFont(sysFont, createFlags, (ImageGear.Formats.PDF.ImGearPDFAtom)null, (int[])null);
			}
			else
			{
				result = new ImageGear.Formats.PDF.ImGearPDEFont(fontAttrs, 0, byte.MaxValue, (short[])null, (string[])null, (ImageGear.Formats.PDF.ImGearPDFAtom)null, (ImageGear.Formats.PDF.ImGearPDFStream)null, 0, 0, 0);
			}
			return result;
		}

		/// <summary>
		/// Always matches a system font and pairs it with the system encoding named by
		/// encodingName, reusing the font's name atom as the base name. BC calls this overload for
		/// all three font slots when UseUnicodeText is set, each time with ABF.B(2007).
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEFont CreateFont(string name, string type, string encodingName, ImageGear.Formats.PDF.ImGearPDEFontCreateFlags createFlags)
		{
			ImageGear.Formats.PDF.ImGearPDEFontAttrs fontAttrs = new ImageGear.Formats.PDF.ImGearPDEFontAttrs();
			fontAttrs.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(name);
			fontAttrs.Type = new ImageGear.Formats.PDF.ImGearPDFAtom(type);
			ImageGear.Formats.PDF.ImGearPDFSysFont sysFont = ImageGear.Formats.PDF.ImGearPDFSysFont.FindSysFont(fontAttrs, (ImageGear.Formats.PDF.ImGearPDESysFontMatchFlags)0);
			ImageGear.Formats.PDF.ImGearPDFSysEncoding encoding = new ImageGear.Formats.PDF.ImGearPDFSysEncoding(new ImageGear.Formats.PDF.ImGearPDFAtom(encodingName));
			return new ImageGear.Formats.PDF.ImGearPDEFont(sysFont, encoding, fontAttrs.Name, createFlags);
		}

		/// <summary>
		/// Runs the deferred font work once all text is placed. Bit 64 builds the ToUnicode data
		/// and bit 128 builds the widths. Bit 2 then subsets the font and returns, so a font with
		/// both bits 2 and 1 set is subset and never reaches EmbedNow; only bit 1 without bit 2
		/// embeds the whole font.
		/// </summary>
		private static void FinalizeFont(ImageGear.Formats.PDF.ImGearPDEFont font, ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDEFontCreateFlags createFlags)
		{
			if ((createFlags & (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)64) != (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)0)
			{
				font.CreateToUnicodeNow(document);
			}
			if ((createFlags & (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)128) != (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)0)
			{
				font.CreateWidthsNow(document);
			}
			if ((createFlags & (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)2) != (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)0)
			{
				font.SubsetNow(document);
				return;
			}
			if ((createFlags & (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)1) != (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)0)
			{
				font.EmbedNow(document);
			}
		}

		/// <summary>
		/// Derives the font flags from the output options. Traced: both options off gives 0;
		/// OptimizeForPdfa alone with invisible text gives 64; OptimizeForPdfa with VisibleText
		/// gives 65; UseUnicodeText alone gives 203 (64, 1, 128, 8 and 2); both options give 201,
		/// which is the same without the subset bit 2. Any nonzero result also makes BC track used
		/// fonts for FinalizeFont.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEFontCreateFlags GetFontCreateFlags(ImageGear.Recognition.ImGearRecPDFOutputOptions options)
		{
			ImageGear.Formats.PDF.ImGearPDEFontCreateFlags createFlags = (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)0;
			if (options.OptimizeForPdfa || options.UseUnicodeText)
			{
				createFlags |= (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)64;
				// Visible OptimizeForPdfa text, or any Unicode text, adds bit 1, which
				// FinalizeFont turns into EmbedNow unless bit 2 is also set.
				if ((options.OptimizeForPdfa && options.VisibleText) || options.UseUnicodeText)
				{
					createFlags |= (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)1;
					if (options.UseUnicodeText)
					{
						createFlags |= (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)128;
						createFlags |= (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)8;
						// Bit 2 makes FinalizeFont subset instead of embed. It is left off when
						// OptimizeForPdfa is set, so those Unicode fonts go through EmbedNow.
						if (!options.OptimizeForPdfa)
						{
							createFlags |= (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)2;
						}
					}
				}
			}
			return createFlags;
		}

		/// <summary>
		/// Builds one text run for a word. The matrix scales glyphs to fontSize and puts the text
		/// origin at (x, y). The run's horizontal scale is then set so that its measured box width
		/// equals width. Example: a word meant to span 120 points that measures 100 points gets a
		/// scale of 120 / 100 * 100 = 120 percent. With invisible set, render mode 3 is applied in
		/// the same state.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEText CreateText(string text, ImageGear.Formats.PDF.ImGearPDEFont font, int fontSize, bool unicode, double x, double y, double width, bool invisible)
		{
			ImageGear.Formats.PDF.ImGearPDEText pdeText = null;
			// One color space serves for both stroke and fill. Both it and the graphic state are
			// disposed at the end, once the run has been built from them.
			ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(691)));
			ImageGear.Formats.PDF.ImGearPDEGraphicState graphicState = new ImageGear.Formats.PDF.ImGearPDEGraphicState();
			graphicState.StrokeColorSpec.Space = colorSpace;
			graphicState.FillColorSpec.Space = colorSpace;
			// These three are raw fixed-point numbers, not doubles; replacements must be in the
			// same fixed form that the ImGearPDF conversion calls produce.
			graphicState.MiterLimit = 655360;
			graphicState.Flatness = 65536;
			graphicState.LineWidth = 65536;
			ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix = new ImageGear.Formats.PDF.ImGearPDFFixedMatrix();
			matrix.A = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(fontSize);
			matrix.D = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(fontSize);
			matrix.H = ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(x);
			matrix.V = ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(y);
			pdeText = new ImageGear.Formats.PDF.ImGearPDEText();
			bool scaled = false;
			// The Unicode path adds the run with no state, measures it, then removes it and adds
			// it again with the scaled state. It sets scaled so that the generic scaling below
			// does not run a second time. The other path uses the Add overload with an extra
			// matrix argument and is scaled below through RunSetState.
			if (unicode)
			{
				pdeText.Add((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0, text, font, graphicState, (ImageGear.Formats.PDF.ImGearPDETextState)null, matrix);
				ImageGear.Formats.PDF.ImGearPDFFixedRect bbox = pdeText.GetBBox((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0);
				double textWidth = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(bbox.Right) - ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(bbox.Left);
				// A measured width of 0 skips the division and leaves the run with no state change
				// at all.
				if (textWidth != 0.0)
				{
					ImageGear.Formats.PDF.ImGearPDETextState state = pdeText.GetState((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0);
					// The scale is a percentage: target width over measured width, times 100.
					double scale = width / textWidth * 100.0;
					state.Scale = ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(scale);
					if (invisible)
					{
						state.RenderMode = 3; // invisible
					}
					// The run at index 0 is replaced by one carrying the new state; it reuses the
					// same text, font, graphic state and matrix.
					pdeText.Remove((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0, 1);
					pdeText.Add((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0, text, font, graphicState, state, matrix);
					scaled = true;
				}
			}
			else
			{
				pdeText.Add((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0, text, font, graphicState, (ImageGear.Formats.PDF.ImGearPDETextState)null, matrix, (ImageGear.Formats.PDF.ImGearPDFFixedMatrix)null);
			}
			ImageGear.Formats.PDF.ImGearPDFFixedRect bbox2 = pdeText.GetBBox((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0);
			double textWidth2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(bbox2.Right) - ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(bbox2.Left);
			// Runs only when the Unicode path did not already scale, that is for non-Unicode text
			// or when the Unicode measurement was 0.
			if (textWidth2 != 0.0 && !scaled)
			{
				ImageGear.Formats.PDF.ImGearPDETextState state2 = pdeText.GetState((ImageGear.Formats.PDF.ImGearPDETextFlags)1, 0);
				double scale2 = width / textWidth2 * 100.0;
				state2.Scale = ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(scale2);
				if (invisible)
				{
					state2.RenderMode = 3; // invisible
				}
				// RunSetState writes the changed state back onto run 0 in place, with no remove
				// and re-add.
				pdeText.RunSetState(0, state2);
			}
			if (colorSpace != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)colorSpace).Dispose();
			}
			if (graphicState != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)graphicState).Dispose();
			}
			return pdeText;
		}

		/// <summary>
		/// Copies the recognition engine's original page image, row by row through the native read
		/// calls, into a new raster page with the same size and resolution. 1-bit images and 8-bit
		/// images with a palette get color-space ID 3 and a palette from GetPalette. 4-bit images
		/// and 8-bit images without a palette get ID 2, and 24-bit images get ID 1 with three 8-bit
		/// channels. Any other depth throws error 32.
		/// </summary>
		private static ImageGear.Core.ImGearRasterPage CreateRasterPage(ImageGear.Recognition.ImGearRecPage recPage)
		{
			int width = recPage.Image.Width;
			int height = recPage.Image.Height;
			int xRes = recPage.Image.XRes;
			int yRes = recPage.Image.YRes;
			int bitsPerPixel = recPage.Image.BitsPerPixel;
			ImageGear.Core.ImGearColorSpace colorSpace;
			int[] componentBits;
			switch (bitsPerPixel)
			{
			case 1:
				componentBits = new int[]
				{
					bitsPerPixel
				};
				colorSpace = new ImageGear.Core.ImGearColorSpace((ImageGear.Core.ImGearColorSpaceIDs)3);
				break;
			case 4:
				componentBits = new int[]
				{
					bitsPerPixel
				};
				colorSpace = new ImageGear.Core.ImGearColorSpace((ImageGear.Core.ImGearColorSpaceIDs)2);
				break;
			case 8:
			{
				componentBits = new int[]
				{
					bitsPerPixel
				};
				int hasPalette = 0;
				// For 8-bit images the native query reports whether the original image has a
				// palette; GetPalette repeats the same query to obtain the palette itself.
				int errorCode = NativeMethods.kRecIsImgPalette(recPage.Handle.Value, recPage.EC, ImageGear.Recognition.ImageIndex.Original, out hasPalette);
				RecUtils.CheckError(errorCode);
				if (hasPalette != 0)
				{
					colorSpace = new ImageGear.Core.ImGearColorSpace((ImageGear.Core.ImGearColorSpaceIDs)3);
				}
				else
				{
					colorSpace = new ImageGear.Core.ImGearColorSpace((ImageGear.Core.ImGearColorSpaceIDs)2);
				}
				break;
			}
			case 24:
				componentBits = new int[]
				{
					8,
					8,
					8
				};
				colorSpace = new ImageGear.Core.ImGearColorSpace((ImageGear.Core.ImGearColorSpaceIDs)1);
				break;
			default:
				ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)32, ABF.B(470), new object[]
				{
					bitsPerPixel
				});
				return null;
			}
			ImageGear.Core.ImGearRasterPage rasterPage = new ImageGear.Core.ImGearRasterPage(width, height, colorSpace, componentBits, true);
			// Resolution is stored as the image's own X and Y values over a denominator of 1, with
			// units type 2.
			rasterPage.DIB.ImageResolution.Units = (ImageGear.Core.ImGearResolutionUnits)2;
			rasterPage.DIB.ImageResolution.XNumerator = xRes;
			rasterPage.DIB.ImageResolution.XDenominator = 1;
			rasterPage.DIB.ImageResolution.YNumerator = yRes;
			rasterPage.DIB.ImageResolution.YDenominator = 1;
			rasterPage.DIB.Palette = CXE.GetPalette(recPage);
			ushort rowSize;
			// Starting the read reports rowSize, the byte length of one row as the engine delivers
			// it. Once rows are being read, the finally block pairs this call with kRecStopReadImg
			// even if a row read throws.
			int errorCode2 = NativeMethods.kRecStartReadImg(recPage.Handle.Value, recPage.EC, ImageGear.Recognition.ImageIndex.Original, IntPtr.Zero, ImageGear.Recognition.ImGearRecOrientationMode.NO, out rowSize);
			RecUtils.CheckError(errorCode2);
			IntPtr rowBuffer = IntPtr.Zero;
			try
			{
				// Rows arrive in an unmanaged buffer of rowSize bytes and are copied into rowBytes
				// each time, so both buffers are reused for every row.
				rowBuffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem((int)rowSize);
				byte[] rowBytes = new byte[(int)rowSize];
				byte[] pixelBytes = rowBytes;
				// 1- and 4-bit rows are handed, together with rowBytes, to WN.Z or WN.EB along
				// with a separate pixelBytes buffer. 8- and 24-bit rows are read straight from
				// rowBytes, which pixelBytes aliases in that case.
				if (bitsPerPixel == 1 || bitsPerPixel == 4)
				{
					pixelBytes = new byte[width * rasterPage.DIB.ChannelCount * (rasterPage.DIB.BitsPerChannel / 8)];
				}
				ImageGear.Core.ImGearPixelArray pixelArray = new ImageGear.Core.ImGearPixelArray(rasterPage.DIB.Width, rasterPage.DIB.ChannelCount, rasterPage.DIB.BitsPerChannel);
				for (int row = 0; row < height; row++)
				{
					errorCode2 = NativeMethods.kRecReadImg(recPage.Handle.Value, rowBuffer);
					RecUtils.CheckError(errorCode2);
					System.Runtime.InteropServices.Marshal.Copy(rowBuffer, rowBytes, 0, (int)rowSize);
					if (bitsPerPixel != 1)
					{
						if (bitsPerPixel != 4)
						{
							if (bitsPerPixel == 24)
							{
								WN.X(rowBytes, 0, width);
							}
						}
						else
						{
							WN.EB(rowBytes, 0, pixelBytes, 0, width);
						}
					}
					else
					{
						WN.Z(rowBytes, 0, pixelBytes, 0, width);
					}
					// Bytes are taken in order, one per channel per pixel. A 24-bit row of width 2
					// puts bytes 0, 1 and 2 into pixel 0 and bytes 3, 4 and 5 into pixel 1.
					int index = 0;
					for (int column = 0; column < width; column++)
					{
						for (int channel = 0; channel < componentBits.Length; channel++)
						{
							pixelArray[column, channel] = (int)pixelBytes[index++];
						}
					}
					// Each finished row is written starting at column 0 of its row index, so rows
					// fill the raster in the order they are read.
					rasterPage.DIB.UpdateRowFrom(0, row, pixelArray);
				}
			}
			finally
			{
				// The read is stopped even when a row fails, and the buffer is freed only when its
				// allocation succeeded.
				NativeMethods.kRecStopReadImg(recPage.Handle.Value);
				if (rowBuffer != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.FreeCoTaskMem(rowBuffer);
				}
			}
			return rasterPage;
		}

		/// <summary>
		/// Lists entries pairing a color-space ID with a bit depth that suit the chosen
		/// compression, and passes them to ACB.U with the save options and convert; CreateImage
		/// uses the FX result. Compressions 3, 4 and 5 allow only 1-bit ID 3. Compression 7 drops
		/// the 1- and 4-bit ID 3 entries, and compression 9 drops the 8-bit ID 1 and ID 9 entries.
		/// Unlisted compressions, such as 0, allow ID 3 at 1 to 8 bits, 8-bit IDs 1, 9 and 2, and
		/// 16-bit ID 2.
		/// </summary>
		private static FX PrepareImageData(ImageGear.Core.ImGearPage page, bool convert, ImageGear.Core.ImGearColorSpaceIDs forceColorSpace, ImageGear.Formats.ImGearCompressions compression)
		{
			System.Collections.ArrayList formats = new System.Collections.ArrayList();
			switch (compression)
			{
			case (ImageGear.Formats.ImGearCompressions)1:
			case (ImageGear.Formats.ImGearCompressions)7:
			case (ImageGear.Formats.ImGearCompressions)8:
			case (ImageGear.Formats.ImGearCompressions)9:
			case (ImageGear.Formats.ImGearCompressions)10:
			case (ImageGear.Formats.ImGearCompressions)11:
				if (compression != (ImageGear.Formats.ImGearCompressions)7)
				{
					formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 1, 0, null));
					formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 4, 0, null));
				}
				formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 8, 0, null));
				if (compression != (ImageGear.Formats.ImGearCompressions)9)
				{
					formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)1, 8, 0, null));
					formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)9, 8, 0, null));
				}
				formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)2, 8, 0, null));
				break;
			case (ImageGear.Formats.ImGearCompressions)3:
			case (ImageGear.Formats.ImGearCompressions)4:
			case (ImageGear.Formats.ImGearCompressions)5:
				formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 1, 0, null));
				break;
			default:
				for (int bits = 1; bits <= 8; bits++)
				{
					formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, bits, 0, null));
				}
				formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)1, 8, 0, null));
				formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)9, 8, 0, null));
				formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)2, 8, 0, null));
				formats.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)2, 16, 0, null));
				break;
			}
			// The save options from ImGearSaveOptions.H get conversion mode 0 and the caller's
			// forced color space; CreateImage passes ID 0.
			ImageGear.Formats.ImGearSaveOptions saveOptions = ImageGear.Formats.ImGearSaveOptions.H;
			saveOptions.ConversionMode = (ImageGear.Formats.ImGearRasterConversionModes)0;
			saveOptions.ForceColorspace = forceColorSpace;
			return ACB.U(page, formats, saveOptions, convert, true);
		}

		/// <summary>
		/// Supplies the raster palette. 1-bit images get two entries, with index 0 white and index
		/// 1 black. 8-bit images return the engine's palette only when the native query reports
		/// one. Every other depth, and an 8-bit image without a palette, returns null.
		/// </summary>
		private static ImageGear.Core.ImGearRGBQuad[] GetPalette(ImageGear.Recognition.ImGearRecPage recPage)
		{
			int bitsPerPixel = recPage.Image.BitsPerPixel;
			switch (bitsPerPixel)
			{
			case 1:
			{
				ImageGear.Core.ImGearRGBQuad[] palette = new ImageGear.Core.ImGearRGBQuad[2];
				palette[0].Red = palette[0].Green = palette[0].Blue = byte.MaxValue;
				palette[1].Red = palette[1].Green = palette[1].Blue = 0;
				return palette;
			}
			case 8:
			{
				int hasPalette = 0;
				int errorCode = NativeMethods.kRecIsImgPalette(recPage.Handle.Value, recPage.EC, ImageGear.Recognition.ImageIndex.Original, out hasPalette);
				RecUtils.CheckError(errorCode);
				if (hasPalette == 0)
				{
					return null;
				}
				return recPage.Image.GetDIBPalette();
			}
			default:
				return null;
			}
		}

		/// <summary>
		/// Maps a bit depth and palette to a PDF color space. 1-bit images, and 8-bit images with a
		/// palette, get an indexed space over the base named ABF.B(712). 24-bit images use the
		/// ABF.B(712) space directly, while 4-bit images and 8-bit images without a palette use
		/// ABF.B(691). Any other depth throws error 35. A 1-bit call needs a non-null palette,
		/// because the indexed branch reads palette.Length.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEColorSpace CreateColorSpace(int bitsPerPixel, ImageGear.Core.ImGearRGBQuad[] palette)
		{
			ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace = null;
			ImageGear.Formats.PDF.ImGearPDEColorSpace baseColorSpace = null;
			switch (bitsPerPixel)
			{
			case 1:
				baseColorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(712)));
				break;
			default:
				if (bitsPerPixel != 4)
				{
					if (bitsPerPixel != 8)
					{
						if (bitsPerPixel != 24)
						{
							ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)35, ABF.B(731), new object[]
							{
								bitsPerPixel
							});
						}
						else
						{
							colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(712)));
						}
					}
					else if (palette != null)
					{
						baseColorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(712)));
					}
					else
					{
						colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(691)));
					}
				}
				else
				{
					colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(691)));
				}
				break;
			}
			if (baseColorSpace != null)
			{
				// The lookup holds three bytes per entry, in red, green and blue order, and HiVal
				// is the last index. A two-entry palette gives HiVal 1 and a 6-byte table.
				ImageGear.Formats.PDF.ImGearPDEColorDataIndexed indexedData = new ImageGear.Formats.PDF.ImGearPDEColorDataIndexed();
				indexedData.BaseColorSpace = baseColorSpace;
				indexedData.HiVal = palette.Length - 1;
				indexedData.LookUp = new byte[palette.Length * 3];
				for (int i = 0; i < palette.Length; i++)
				{
					indexedData.LookUp[i * 3] = palette[i].Red;
					indexedData.LookUp[i * 3 + 1] = palette[i].Green;
					indexedData.LookUp[i * 3 + 2] = palette[i].Blue;
				}
				// The indexed space is named ABF.B(772); CreatePdeImage compares against that same
				// name to set attribute flag 16.
				colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(772)), indexedData);
			}
			return colorSpace;
		}

		/// <summary>
		/// Maps the image's unit square onto a width-by-height rectangle whose lower-left corner is
		/// (x, y), with no rotation or skew. BC passes the full page size at the origin, so the
		/// image covers the whole page.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFFixedMatrix CreateImageMatrix(int x, int y, int width, int height)
		{
			return new ImageGear.Formats.PDF.ImGearPDFFixedMatrix
			{
				A = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(width),
				D = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(height),
				B = 0,
				C = 0,
				H = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(x),
				V = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(y)
			};
		}

		/// <summary>
		/// Returns a filter spec named for the given text encoding. Values 3 and 2 each get their
		/// own ABF name, and any other value returns a spec with no name set. CreateImage always
		/// passes 2 and adds the result before the compression filter, so it comes first in the
		/// filter array.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEFilterSpec CreateEncodingFilter(ImageGear.Formats.PDF.ImGearPDFTextEncoding encoding)
		{
			ImageGear.Formats.PDF.ImGearPDEFilterSpec filterSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
			switch (encoding)
			{
			case (ImageGear.Formats.PDF.ImGearPDFTextEncoding)3:
				filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(787));
				break;
			case (ImageGear.Formats.PDF.ImGearPDFTextEncoding)2:
				filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(816));
				break;
			}
			return filterSpec;
		}

		/// <summary>
		/// Builds the compression filter. For compressions 3 to 5 and 7 it also builds a parameter
		/// dictionary, returned through filterParams, that serves as both decode and encode
		/// parameters; CreateImage disposes that dictionary later. Compressions 8, 9 and 10 only
		/// name a filter, compression 1 returns null so no compression filter is added, and any
		/// other value throws error 15.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEFilterSpec CreateCompressionFilter(ImageGear.Formats.PDF.ImGearPDFDocument document, ref ImageGear.Formats.PDF.ImGearPDFBasDict filterParams, int width, int height, int bitsPerPixel, ImageGear.Formats.ImGearCompressions compression)
		{
			ImageGear.Formats.PDF.ImGearPDEFilterSpec filterSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
			ImageGear.Formats.PDF.ImGearPDFAtom key = new ImageGear.Formats.PDF.ImGearPDFAtom();
			ImageGear.Formats.PDF.ImGearPDFBasArray horizontalSamples = null;
			ImageGear.Formats.PDF.ImGearPDFBasArray verticalSamples = null;
			uint horizontalCount = 0U;
			uint verticalCount = 0U;
			switch (compression)
			{
			case (ImageGear.Formats.ImGearCompressions)3:
			case (ImageGear.Formats.ImGearCompressions)4:
			case (ImageGear.Formats.ImGearCompressions)5:
				filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(843));
				filterParams = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 2U);
				key.String = ABF.B(872);
				// Compressions 3, 4 and 5 store 0, -1 and 4 under the ABF.B(872) key, followed by
				// the image width under ABF.B(875).
				switch (compression)
				{
				case (ImageGear.Formats.ImGearCompressions)3:
					filterParams.PutInt(key, false, 0);
					break;
				case (ImageGear.Formats.ImGearCompressions)4:
					filterParams.PutInt(key, false, -1);
					break;
				case (ImageGear.Formats.ImGearCompressions)5:
					filterParams.PutInt(key, false, 4);
					break;
				}
				key.String = ABF.B(875);
				filterParams.PutInt(key, false, width);
				filterSpec.DecodeParams = filterParams;
				filterSpec.EncodeParams = filterParams;
				break;
			case (ImageGear.Formats.ImGearCompressions)7:
				filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(890));
				filterParams = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 3U);
				key.String = ABF.B(875);
				filterParams.PutInt(key, false, width);
				key.String = ABF.B(909);
				filterParams.PutInt(key, false, height);
				key.String = ABF.B(918);
				// The component count is 1 for depths up to 8 and depth / 8 above that, so 24-bit
				// data gives 3.
				filterParams.PutInt(key, false, (bitsPerPixel <= 8) ? 1 : (bitsPerPixel / 8));
				filterParams.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(931)), false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(CXE.GetJpegQFactor()));
				// GetJpegSamplingFactors is called twice. The first call passes null arrays only
				// to learn the counts, which are always 3. The second call fills arrays created at
				// those sizes.
				CXE.GetJpegSamplingFactors(null, ref horizontalCount, null, ref verticalCount);
				horizontalSamples = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, horizontalCount);
				verticalSamples = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, verticalCount);
				CXE.GetJpegSamplingFactors(horizontalSamples, ref horizontalCount, verticalSamples, ref verticalCount);
				filterParams.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(946)), horizontalSamples);
				filterParams.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(963)), verticalSamples);
				filterSpec.DecodeParams = filterParams;
				filterSpec.EncodeParams = filterParams;
				break;
			case (ImageGear.Formats.ImGearCompressions)9:
				filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(980));
				break;
			case (ImageGear.Formats.ImGearCompressions)8:
				filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(999));
				break;
			case (ImageGear.Formats.ImGearCompressions)10:
				filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1030));
				break;
			case (ImageGear.Formats.ImGearCompressions)1:
				filterSpec = null;
				break;
			default:
				ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)15);
				break;
			}
			return filterSpec;
		}

		/// <summary>
		/// Rebuilds the page image as a raster and picks a compression when the caller passed 0. It
		/// then converts the pixels to a format that compression accepts and builds the image
		/// element with its color space, placement matrix and filter chain. With compression 0,
		/// 1-bit pages use 4, 4- and 8-bit pages use 10, and 24-bit pages use 7. Other depths keep
		/// 0, which CreateCompressionFilter rejects by throwing.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEImage CreateImage(ImageGear.Recognition.ImGearRecPage recPage, ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.ImGearCompressions compression, int x, int y, int width, int height)
		{
			ImageGear.Core.ImGearRasterPage rasterPage = CXE.CreateRasterPage(recPage);
			int imageWidth = rasterPage.DIB.Width;
			int imageHeight = rasterPage.DIB.Height;
			int bitDepth = rasterPage.DIB.BitDepth;
			if (compression == (ImageGear.Formats.ImGearCompressions)0)
			{
				if (bitDepth != 1)
				{
					if (bitDepth != 4)
					{
						if (bitDepth != 8)
						{
							if (bitDepth == 24)
							{
								compression = (ImageGear.Formats.ImGearCompressions)7;
							}
						}
						else
						{
							compression = (ImageGear.Formats.ImGearCompressions)10;
						}
					}
					else
					{
						compression = (ImageGear.Formats.ImGearCompressions)10;
					}
				}
				else
				{
					compression = (ImageGear.Formats.ImGearCompressions)4;
				}
			}
			// imageData is disposed when this block ends, after CreatePdeImage has copied its rows
			// into its own byte array.
			using (FX imageData = CXE.PrepareImageData(rasterPage, true, (ImageGear.Core.ImGearColorSpaceIDs)0, compression))
			{
				if (imageData == null)
				{
					ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)21, ABF.B(1053), new object[]
					{
						13
					});
				}
				// Compression 11 with 1-, 4- or 8-bit ID 3 data is rejected with error 3 when
				// imageData.B.B, the palette later handed to CreateColorSpace, is null. This check
				// runs before any PDF objects are built.
				if (compression == (ImageGear.Formats.ImGearCompressions)11 && imageData.A.Value == (ImageGear.Core.ImGearColorSpaceIDs)3 && (imageData.C[0] == 1 || imageData.C[0] == 4 || imageData.C[0] == 8) && imageData.B.B == null)
				{
					ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)3, ABF.B(1273), new object[0]);
				}
				int bitsPerPixel = OP.N(imageData.C);
				ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace = CXE.CreateColorSpace(bitsPerPixel, imageData.B.B);
				ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix = CXE.CreateImageMatrix(x, y, width, height);
				ImageGear.Formats.PDF.ImGearPDEFilterArray filters = new ImageGear.Formats.PDF.ImGearPDEFilterArray();
				// Filters are added in order: the encoding filter first, then the compression
				// filter when there is one.
				ImageGear.Formats.PDF.ImGearPDEFilterSpec encodingFilter = CXE.CreateEncodingFilter((ImageGear.Formats.PDF.ImGearPDFTextEncoding)2);
				if (encodingFilter != null)
				{
					filters.AddSpec(encodingFilter);
				}
				ImageGear.Formats.PDF.ImGearPDFBasDict filterParams = null;
				ImageGear.Formats.PDF.ImGearPDEFilterSpec compressionFilter = CXE.CreateCompressionFilter(document, ref filterParams, imageWidth, imageHeight, bitsPerPixel, compression);
				if (compressionFilter != null)
				{
					filters.AddSpec(compressionFilter);
				}
				ImageGear.Formats.PDF.ImGearPDEImage result = CXE.CreatePdeImage(rasterPage.DIB, imageData, matrix, colorSpace, filters);
				// The color space and filter parameters are disposed once CreatePdeImage has used
				// them. The returned image goes to the caller, which in BC disposes it with a
				// using block.
				if (colorSpace != null)
				{
					((ImageGear.Formats.PDF.ImGearPDFObject)colorSpace).Dispose();
				}
				if (filterParams != null)
				{
					((ImageGear.Formats.PDF.ImGearPDFObject)filterParams).Dispose();
				}
				return result;
			}
		}

		/// <summary>
		/// Converts the integer quality setting of format filter 46 into a q-factor using two
		/// joined curves. Below 75 the curve is logarithmic; from 75 up it is a straight line; both
		/// give 0.54234 at 75. Example: quality 50 gives about 2.84 and quality 100 gives about
		/// 0.0083, so a lower quality yields a larger factor.
		/// </summary>
		private static double GetJpegQFactor()
		{
			int quality = (int)ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)46).Parameters.GetByName(ABF.B(1354)).Value;
			double result = 0.0;
			if (quality < 75)
			{
				result = -24.45766 / Math.Log(75.0) * Math.Log((double)quality) + 25.0;
			}
			else
			{
				result = ((double)quality - 75.0) * -0.5340066666666667 / 25.0 + 0.54234;
			}
			return result;
		}

		/// <summary>
		/// Fills three-entry horizontal and vertical sampling arrays from the decimation parameter
		/// of format filter 46. The first entry differs by decimation type, and the other two
		/// entries are 1 or 2. Example: type 3 gives horizontal 2, 1, 1 and vertical 2, 1, 1. Both
		/// counts are set to 3 on every call, which the first call from CreateCompressionFilter
		/// relies on.
		/// </summary>
		private static void GetJpegSamplingFactors(ImageGear.Formats.PDF.ImGearPDFBasArray horizontalSamples, ref uint horizontalCount, ImageGear.Formats.PDF.ImGearPDFBasArray verticalSamples, ref uint verticalCount)
		{
			ImageGear.Formats.JPG.ImGearDecimationTypes decimation = (ImageGear.Formats.JPG.ImGearDecimationTypes)ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)46).Parameters.GetByName(ABF.B(1369)).Value;
			// When either array is null nothing is written and only the counts come back.
			if (horizontalSamples != null && verticalSamples != null)
			{
				switch (decimation)
				{
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)0:
					horizontalSamples.PutInt(0, false, 1);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 1);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)1:
					horizontalSamples.PutInt(0, false, 2);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 1);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)2:
					horizontalSamples.PutInt(0, false, 1);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 2);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)3:
					horizontalSamples.PutInt(0, false, 2);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 2);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)4:
					horizontalSamples.PutInt(0, false, 2);
					horizontalSamples.PutInt(1, false, 2);
					horizontalSamples.PutInt(2, false, 2);
					verticalSamples.PutInt(0, false, 2);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)5:
					horizontalSamples.PutInt(0, false, 4);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 2);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)6:
					horizontalSamples.PutInt(0, false, 2);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 4);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)7:
					horizontalSamples.PutInt(0, false, 4);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 1);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)8:
					horizontalSamples.PutInt(0, false, 1);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 4);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)9:
					horizontalSamples.PutInt(0, false, 4);
					horizontalSamples.PutInt(1, false, 2);
					horizontalSamples.PutInt(2, false, 2);
					verticalSamples.PutInt(0, false, 1);
					verticalSamples.PutInt(1, false, 1);
					verticalSamples.PutInt(2, false, 1);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)10:
					horizontalSamples.PutInt(0, false, 1);
					horizontalSamples.PutInt(1, false, 1);
					horizontalSamples.PutInt(2, false, 1);
					verticalSamples.PutInt(0, false, 4);
					verticalSamples.PutInt(1, false, 2);
					verticalSamples.PutInt(2, false, 2);
					break;
				case (ImageGear.Formats.JPG.ImGearDecimationTypes)11:
					horizontalSamples.PutInt(0, false, 4);
					horizontalSamples.PutInt(1, false, 2);
					horizontalSamples.PutInt(2, false, 2);
					verticalSamples.PutInt(0, false, 4);
					verticalSamples.PutInt(1, false, 2);
					verticalSamples.PutInt(2, false, 2);
					break;
				default:
					break;
				}
			}
			horizontalCount = 3U;
			verticalCount = 3U;
		}

		/// <summary>
		/// Packs the converted rows into one byte array of rowSize times height bytes and wraps it
		/// in a PDF image element. rowSize rounds each row up to whole bytes and uses 16 bits per
		/// pixel for depths 9 to 16. For example, a 1000-pixel row takes (1000 + 7) / 8 = 125 bytes
		/// at 1 bit and 3000 bytes at 24 bits.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDEImage CreatePdeImage(ImageGear.Core.ImGearDIB dib, FX imageData, ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix, ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace, ImageGear.Formats.PDF.ImGearPDEFilterArray filters)
		{
			ImageGear.Formats.PDF.ImGearPDEImage result = null;
			int rowSize = 0;
			int dataSize = 0;
			int bitsPerPixel = OP.N(imageData.C);
			switch (bitsPerPixel)
			{
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
				rowSize = (dib.Width * 16 + 7) / 8;
				break;
			default:
				rowSize = (dib.Width * bitsPerPixel + 7) / 8;
				break;
			}
			dataSize = rowSize * dib.Height;
			byte[] data = new byte[dataSize];
			// One row of packed 4-bit pixels, reused for every row.
			byte[] packed = new byte[rowSize];
			int offset = 0;
			for (int row = 0; row < dib.Height; row++)
			{
				ImageGear.Core.ImGearArrayRef rowRef = imageData.K(dib, row, imageData);
				// When WN.H returns 0 the row content is an int array and goes through WN.S. The
				// other two branches handle byte rows, and each branch advances offset by exactly
				// rowSize.
				if (WN.H(imageData.C) == (WN.UN)0)
				{
					WN.S((int[])rowRef.Content, data, offset, rowSize);
					offset += rowSize;
				}
				else if (imageData.C.Length == 1 && imageData.C[0] == 4)
				{
					// 4-bit rows hold one pixel a byte; each is packed two pixels a byte into its
					// rowSize bytes of data.
					WN.FB((byte[])rowRef.Content, rowRef.Offset, packed, rowSize, dib.Width);
					Array.Copy(packed, 0, data, offset, rowSize);
					offset += rowSize;
				}
				else
				{
					// All other rows are copied verbatim, rowSize bytes from the row's own offset.
					Array.Copy((byte[])rowRef.Content, rowRef.Offset, data, offset, rowSize);
					offset += rowSize;
				}
			}
			ImageGear.Formats.PDF.ImGearPDEImageAttrs imageAttrs = new ImageGear.Formats.PDF.ImGearPDEImageAttrs();
			// Flag 1 is always set, and flag 16 is added only for the indexed color-space name
			// that CreateColorSpace gives palette images.
			imageAttrs.Flags = (ImageGear.Formats.PDF.ImGearPDEImageAttrFlags)1;
			if (colorSpace.Name.String == ABF.B(772))
			{
				imageAttrs.Flags |= (ImageGear.Formats.PDF.ImGearPDEImageAttrFlags)16;
			}
			imageAttrs.Width = dib.Width;
			imageAttrs.Height = dib.Height;
			// Depths 1 to 7 are stored directly, 16 stays 16, and everything else, including 8 and
			// 24, is stored as 8 bits per component.
			switch (bitsPerPixel)
			{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
				imageAttrs.BitsPerComponent = bitsPerPixel;
				break;
			default:
				if (bitsPerPixel != 16)
				{
					imageAttrs.BitsPerComponent = 8;
				}
				else
				{
					imageAttrs.BitsPerComponent = 16;
				}
				break;
			}
			result = new ImageGear.Formats.PDF.ImGearPDEImage(imageAttrs, matrix, (ImageGear.Formats.PDF.ImGearPDEImageDataFlags)0, colorSpace, (ImageGear.Formats.PDF.ImGearPDEColorValue)null, filters, (ImageGear.Formats.PDF.ImGearPDFStream)null, data);
			return result;
		}

		/// <summary>
		/// Returns the catalog's structure tree root, creating it with its type entry and linking
		/// it into the catalog when it is missing. Every call also rewrites the role map and the
		/// mark-info entry, so repeating the call once per page gives the same result. The caller
		/// disposes the returned root, and the catalog handle is disposed here.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFBasDict GetStructTreeRoot(ImageGear.Formats.PDF.ImGearPDFDocument document)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict structTreeRoot = null;
			using (ImageGear.Formats.PDF.ImGearPDFBasDict root = document.GetRoot())
			{
				structTreeRoot = (ImageGear.Formats.PDF.ImGearPDFBasDict)CXE.GetValue(root, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1398)));
				if (structTreeRoot == null)
				{
					structTreeRoot = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, true, 1U);
					structTreeRoot.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1427)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1398)));
					root.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1398)), structTreeRoot);
				}
				CXE.SetRoleMap(document, structTreeRoot);
				CXE.SetMarkInfo(document, root);
			}
			return structTreeRoot;
		}

		/// <summary>
		/// Ensures a role-map dictionary exists under the structure tree root, then writes three
		/// name mappings. The role names used by AddPartElement (ABF.B(1507)) and AddTaggedContent
		/// (ABF.B(1451) and ABF.B(1475)) are the keys mapped here.
		/// </summary>
		private static void SetRoleMap(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFBasDict structTreeRoot)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict roleMap = (ImageGear.Formats.PDF.ImGearPDFBasDict)CXE.GetValue(structTreeRoot, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1436)));
			if (roleMap == null)
			{
				roleMap = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, true, 1U);
				structTreeRoot.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1436)), roleMap);
			}
			roleMap.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1451)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1468)));
			roleMap.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1475)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1494)));
			roleMap.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1507)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1524)));
			((ImageGear.Formats.PDF.ImGearPDFObject)roleMap).Dispose();
		}

		/// <summary>
		/// Writes a new one-entry dictionary holding true under the catalog's ABF.B(1546) key,
		/// replacing any existing entry. The local handle is disposed whether or not the writes
		/// succeed.
		/// </summary>
		private static void SetMarkInfo(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFBasDict root)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict markInfo = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1U);
			try
			{
				markInfo.PutBool(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1533)), false, true);
				root.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1546)), markInfo);
			}
			finally
			{
				if (markInfo != null)
				{
					markInfo.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the single element directly under the structure tree root, to which BC adds one
		/// part element per call. When the root has no kids, a new element is created with an empty
		/// kids array, the ABF.B(1563) type, the ABF.B(1587) role and a parent link to the root,
		/// and it becomes the root's only kid. Existing kids go through WrapKidsInDocumentElement
		/// instead.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFBasDict GetDocumentElement(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFBasDict structTreeRoot)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict result = null;
			ImageGear.Formats.PDF.ImGearPDFBasObj kids = CXE.GetValue(structTreeRoot, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)));
			if (kids != null)
			{
				result = CXE.WrapKidsInDocumentElement(document, structTreeRoot, kids);
			}
			else
			{
				result = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, true, 1U);
				using (ImageGear.Formats.PDF.ImGearPDFBasArray kidsArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 1U))
				{
					result.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), kidsArray);
					result.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1427)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1563)));
					result.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1584)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1587)));
					result.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1604)), structTreeRoot);
					structTreeRoot.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), result);
				}
			}
			return result;
		}

		/// <summary>
		/// Rearranges existing root kids so that one element sits under the root and holds an array
		/// of kids. A single dictionary kid is reused as that element, and its own kids become an
		/// array when they are missing or a single dictionary. A kids array is moved under a new
		/// element, and dictionary kids whose type is absent or ABF.B(1563) are re-parented to it.
		/// Any other kind of kids value returns null.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFBasDict WrapKidsInDocumentElement(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFBasDict structTreeRoot, ImageGear.Formats.PDF.ImGearPDFBasObj kids)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict documentElement = null;
			ImageGear.Formats.PDF.ImGearPDFBasDict result;
			if (kids is ImageGear.Formats.PDF.ImGearPDFBasDict)
			{
				documentElement = (ImageGear.Formats.PDF.ImGearPDFBasDict)kids;
				using (ImageGear.Formats.PDF.ImGearPDFBasObj elementKids = CXE.GetValue(documentElement, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872))))
				{
					// A kids entry that is already an array is left unchanged.
					if (elementKids == null || elementKids is ImageGear.Formats.PDF.ImGearPDFBasDict)
					{
						using (ImageGear.Formats.PDF.ImGearPDFBasArray kidsArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 1U))
						{
							if (elementKids != null)
							{
								kidsArray.Put(0, elementKids);
							}
							documentElement.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), kidsArray);
						}
					}
				}
				result = documentElement;
			}
			else if (kids is ImageGear.Formats.PDF.ImGearPDFBasArray)
			{
				ImageGear.Formats.PDF.ImGearPDFBasArray kidsArray2 = (ImageGear.Formats.PDF.ImGearPDFBasArray)kids;
				documentElement = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, true, 1U);
				uint index = 0U;
				while ((long)index < (long)kidsArray2.Length)
				{
					using (ImageGear.Formats.PDF.ImGearPDFBasObj kid = kidsArray2.Get(index))
					{
						if (kid != null && kid is ImageGear.Formats.PDF.ImGearPDFBasDict)
						{
							ImageGear.Formats.PDF.ImGearPDFBasDict kidDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)kid;
							using (ImageGear.Formats.PDF.ImGearPDFBasName kidType = (ImageGear.Formats.PDF.ImGearPDFBasName)CXE.GetValue(kidDict, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1427))))
							{
								if (kidType == null || kidType.Value.String == ABF.B(1563))
								{
									kidDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1604)), documentElement);
								}
							}
						}
					}
					index += 1U;
				}
				// The root's old kids entry is removed before linking, so the root ends with the
				// new element as its single kid. Example: root kids [A, B] become root kids D,
				// with D's kids [A, B] and both A and B pointing to D as parent.
				structTreeRoot.Remove(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)));
				documentElement.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), kidsArray2);
				documentElement.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1427)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1563)));
				documentElement.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1584)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1587)));
				documentElement.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1604)), structTreeRoot);
				structTreeRoot.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), documentElement);
				((ImageGear.Formats.PDF.ImGearPDFObject)kidsArray2).Dispose();
				result = documentElement;
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Appends a new part element, with an empty kids array of its own, to the document
		/// element's kids and returns it. BC calls this once per call, so each converted page gets
		/// its own part under the one document element. The document element's kids must already be
		/// an array, as they are for any non-null element GetDocumentElement returns.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFBasDict AddPartElement(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFBasDict documentElement)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict partElement = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, true, 1U);
			partElement.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1427)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1563)));
			partElement.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1584)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1507)));
			partElement.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1604)), documentElement);
			using (ImageGear.Formats.PDF.ImGearPDFBasArray kidsArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 1U))
			{
				partElement.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), kidsArray);
				ImageGear.Formats.PDF.ImGearPDFBasArray parentKids = (ImageGear.Formats.PDF.ImGearPDFBasArray)CXE.GetValue(documentElement, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)));
				try
				{
					parentKids.Put(parentKids.Length, partElement);
				}
				finally
				{
					if (parentKids != null)
					{
						parentKids.Dispose();
					}
				}
			}
			return partElement;
		}

		/// <summary>
		/// Wraps content in a marked-content container and links it into the structure tree as one
		/// new element. The marked-content ID is the current length of the page's parent-tree
		/// array, so a page's IDs run 0, 1, 2 in call order. On the third call for a page, mcid is
		/// 2, the element is stored at index 2 of that array, and its kids entry holds the integer
		/// 2. Handles opened here are disposed in nested finally blocks, innermost first.
		/// </summary>
		private static void AddTaggedContent(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFPage page, ImageGear.Formats.PDF.ImGearPDEContent pageContent, ImageGear.Formats.PDF.ImGearPDFBasDict structTreeRoot, ImageGear.Formats.PDF.ImGearPDFBasDict parentElement, ImageGear.Formats.PDF.ImGearPDEContent content, int insertIndex)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict pageDict = page.GetDictionary();
			try
			{
				ImageGear.Formats.PDF.ImGearPDFBasArray parentTreeArray = CXE.GetParentTreeArray(document, pageDict, structTreeRoot);
				try
				{
					ImageGear.Formats.PDF.ImGearPDFBasArray parentKids = CXE.GetKidsArray(document, parentElement);
					try
					{
						ImageGear.Formats.PDF.ImGearPDFBasDict element = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, true, 1U);
						try
						{
							int mcid = parentTreeArray.Length;
							string role = ABF.B(1451);
							// The role is ABF.B(1475) when content ends in an image, as the image
							// content from BC does. Otherwise it is ABF.B(1451), which covers a
							// line of words.
							if (content.ElementCount > 0 && content.GetElement(content.ElementCount - 1) is ImageGear.Formats.PDF.ImGearPDEImage)
							{
								role = ABF.B(1475);
							}
							element.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1584)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(role));
							element.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1427)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1563)));
							element.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1604)), parentElement);
							element.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1607)), pageDict);
							element.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), false, mcid);
							// The element is appended to its parent's kids and stored in the
							// parent tree at the index equal to its ID, so looking up an ID in
							// that array yields this element.
							parentKids.Put(parentKids.Length, element);
							parentTreeArray.Put(mcid, element);
							ImageGear.Formats.PDF.ImGearPDFBasDict properties = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1U);
							try
							{
								properties.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1612)), false, mcid);
								// The container's property dictionary carries the same mcid and
								// its tag is the same role, linking the page content to the
								// structure element. The container is inserted into the page
								// content at insertIndex.
								using (ImageGear.Formats.PDF.ImGearPDEContainer container = new ImageGear.Formats.PDF.ImGearPDEContainer(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1621)), properties, true))
								{
									container.SetMCTag(new ImageGear.Formats.PDF.ImGearPDFAtom(role));
									container.SetContent(content);
									pageContent.AddElement(insertIndex, container);
								}
							}
							finally
							{
								if (properties != null)
								{
									properties.Dispose();
								}
							}
						}
						finally
						{
							if (element != null)
							{
								element.Dispose();
							}
						}
					}
					finally
					{
						if (parentKids != null)
						{
							parentKids.Dispose();
						}
					}
				}
				finally
				{
					if (parentTreeArray != null)
					{
						parentTreeArray.Dispose();
					}
				}
			}
			finally
			{
				if (pageDict != null)
				{
					pageDict.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the element's kids as an array, converting when needed. An existing array is
		/// returned as is; a single kid becomes the first entry of a new array; a missing entry
		/// gets an empty array. New arrays are stored back under the element, and the caller
		/// disposes whatever is returned.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFBasArray GetKidsArray(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFBasDict element)
		{
			ImageGear.Formats.PDF.ImGearPDFBasArray kidsArray = null;
			ImageGear.Formats.PDF.ImGearPDFBasObj kids = CXE.GetValue(element, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)));
			if (kids is ImageGear.Formats.PDF.ImGearPDFBasArray)
			{
				kidsArray = (ImageGear.Formats.PDF.ImGearPDFBasArray)kids;
			}
			else
			{
				kidsArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 1U);
				if (kids != null)
				{
					kidsArray.Put(0, kids);
					((ImageGear.Formats.PDF.ImGearPDFObject)kids).Dispose();
				}
				element.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(872)), kidsArray);
			}
			return kidsArray;
		}

		/// <summary>
		/// Finds or creates a page's array in the parent tree. The page's structParents integer, or
		/// -1 when absent, is looked up among the integer entries of nums; a match followed by an
		/// array returns that array. Otherwise the key becomes one above the largest integer seen,
		/// or 0 when there is none. The root's ABF.B(1695) entry is set to key + 1, and the key and
		/// a new empty array are appended to nums. Example: nums [0, a, 1, b] and a page with no
		/// entry give key 2, next key 3 and nums [0, a, 1, b, 2, c].
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFBasArray GetParentTreeArray(ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFBasDict pageDict, ImageGear.Formats.PDF.ImGearPDFBasDict structTreeRoot)
		{
			ImageGear.Formats.PDF.ImGearPDFBasDict parentTree = null;
			ImageGear.Formats.PDF.ImGearPDFBasArray nums = null;
			ImageGear.Formats.PDF.ImGearPDFBasArray pageArray = null;
			int structParents = -1;
			int key = -1;
			bool isNew = true;
			using (ImageGear.Formats.PDF.ImGearPDFBasObj structParentsValue = CXE.GetValue(pageDict, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1638))))
			{
				if (structParentsValue != null && structParentsValue is ImageGear.Formats.PDF.ImGearPDFBasInt)
				{
					// A structParents entry that is not an integer is treated as absent, which
					// leaves it at -1.
					structParents = ((ImageGear.Formats.PDF.ImGearPDFBasInt)structParentsValue).Value;
				}
			}
			parentTree = (ImageGear.Formats.PDF.ImGearPDFBasDict)CXE.GetValue(structTreeRoot, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1665)));
			if (parentTree != null)
			{
				nums = (ImageGear.Formats.PDF.ImGearPDFBasArray)CXE.GetValue(parentTree, new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1686)));
				if (nums != null)
				{
					uint index = 0U;
					while ((long)index < (long)nums.Length)
					{
						using (ImageGear.Formats.PDF.ImGearPDFBasObj item = nums.Get(index))
						{
							if (item is ImageGear.Formats.PDF.ImGearPDFBasInt)
							{
								ImageGear.Formats.PDF.ImGearPDFBasInt number = (ImageGear.Formats.PDF.ImGearPDFBasInt)item;
								// Only integer items are compared, so array values are skipped by
								// the type check. Every integer seen before a match raises the
								// running maximum key.
								if (number.Value == structParents && (long)(index + 1U) < (long)nums.Length)
								{
									ImageGear.Formats.PDF.ImGearPDFBasObj next = nums.Get(index + 1U);
									if (next is ImageGear.Formats.PDF.ImGearPDFBasArray)
									{
										pageArray = (ImageGear.Formats.PDF.ImGearPDFBasArray)next;
										key = number.Value;
										isNew = false;
										break;
									}
									if (next != null)
									{
										((ImageGear.Formats.PDF.ImGearPDFObject)next).Dispose();
									}
								}
								if (number.Value > key)
								{
									key = number.Value;
								}
							}
						}
						index += 1U;
					}
				}
			}
			// A page whose array was found keeps its key, and the next-key entry is left as it is.
			if (isNew)
			{
				key++;
				structTreeRoot.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1695)), false, key + 1);
			}
			if (structParents < 0)
			{
				// A page that had no entry gets the new key, so later calls for the same page find
				// this array instead of appending another.
				pageDict.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1638)), false, key);
			}
			if (parentTree == null)
			{
				parentTree = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, true, 1U);
				structTreeRoot.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1665)), parentTree);
			}
			if (nums == null)
			{
				nums = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 1U);
				parentTree.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(ABF.B(1686)), nums);
			}
			if (pageArray == null)
			{
				pageArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 1U);
				nums.PutInt(nums.Length, false, key);
				nums.Put(nums.Length, pageArray);
			}
			// The local parentTree and nums handles are disposed here. Only pageArray goes back to
			// the caller, which disposes it.
			if (parentTree != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)parentTree).Dispose();
			}
			if (nums != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)nums).Dispose();
			}
			return pageArray;
		}

		/// <summary>
		/// Reads a dictionary entry and returns null when the key is not present. A null key or a
		/// null dictionary throws error 55, and in the null-dictionary case the key's text is
		/// included in the message. Callers cast the result to the type they expect.
		/// </summary>
		private static ImageGear.Formats.PDF.ImGearPDFBasObj GetValue(ImageGear.Formats.PDF.ImGearPDFBasDict dict, ImageGear.Formats.PDF.ImGearPDFAtom key)
		{
			ImageGear.Formats.PDF.ImGearPDFBasObj result = null;
			if (key == null)
			{
				ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)55, ABF.B(1730));
			}
			if (dict == null)
			{
				ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)55, string.Format(ABF.B(1849), key.String));
			}
			if (dict.Known(key))
			{
				result = dict.Get(key);
			}
			return result;
		}

		/// <summary>
		/// Only space and tab count as blank; other characters, including line breaks, do not.
		/// </summary>
		private static bool IsBlank(char character)
		{
			return character == ' ' || character == '\t';
		}

		/// <summary>
		/// Decides whether the letter at index ends a word. Makeup bit 4 or bit 1 ends it, the last
		/// letter ends it, and otherwise a word ends where blankness changes between this letter
		/// and the next. Blanks therefore form words of their own: in "ab cd" the breaks fall after
		/// b, after the space and after d.
		/// </summary>
		private static bool IsWordEnd(ImageGear.Recognition.ImGearRecLetter[] letters, int index, int count)
		{
			if (((int)letters[index].Makeup & 4) != 0 || ((int)letters[index].Makeup & 1) != 0)
			{
				return true;
			}
			if (index == count - 1)
			{
				return true;
			}
			bool result = CXE.IsBlank(letters[index].Code) ^ CXE.IsBlank(letters[index + 1].Code);
			return result;
		}

		/// <summary>
		/// Writes one recognized page into the PDF document. The page is either a new one sized
		/// from the image at 72 points per inch, or pdfPage with the scale fitted to its box.
		/// IsWordEnd groups letters into words, and each word becomes one text run, added straight
		/// to the page content or, with OptimizeForPdfa, grouped into tagged lines. The page image
		/// is added next when VisibleImage is set, then the content is written back, used fonts are
		/// finalized, and the objects opened here are disposed.
		/// </summary>
		public static void BC(ImageGear.Recognition.ImGearRecPage recPage, ImageGear.Formats.PDF.ImGearPDFDocument document, ImageGear.Formats.PDF.ImGearPDFPage pdfPage, ImageGear.Recognition.ImGearRecPDFOutputOptions options)
		{
			// With no options, defaults are used; drawing onto a supplied page turns VisibleImage
			// off, so only the text is added.
			if (options == null)
			{
				options = new ImageGear.Recognition.ImGearRecPDFOutputOptions();
				if (pdfPage != null)
				{
					options.VisibleImage = false;
				}
			}
			ImageGear.Formats.PDF.ImGearPDEFont serifFont = null;
			ImageGear.Formats.PDF.ImGearPDEFont sansFont = null;
			ImageGear.Formats.PDF.ImGearPDEFont courierFont = null;
			List<ImageGear.Formats.PDF.ImGearPDEFont> usedFonts = new List<ImageGear.Formats.PDF.ImGearPDEFont>();
			ImageGear.Formats.PDF.ImGearPDEFontCreateFlags createFlags = CXE.GetFontCreateFlags(options);
			// Unicode output always creates its own three fonts through the system-font overload,
			// taking only the name and type from any caller font. Otherwise caller fonts are used
			// as given, and only missing slots are created.
			if (options.UseUnicodeText)
			{
				if (options.FontSerif != null)
				{
					serifFont = CXE.CreateFont(options.FontSerif.GetAttributes().Name.String, options.FontSerif.GetAttributes().Type.String, ABF.B(2007), createFlags);
				}
				else
				{
					serifFont = CXE.CreateFont(ABF.B(2028), ABF.B(2051), ABF.B(2007), createFlags);
				}
				if (options.FontSans != null)
				{
					sansFont = CXE.CreateFont(options.FontSans.GetAttributes().Name.String, options.FontSans.GetAttributes().Type.String, ABF.B(2007), createFlags);
				}
				else
				{
					sansFont = CXE.CreateFont(ABF.B(2062), ABF.B(2051), ABF.B(2007), createFlags);
				}
				if (options.FontCourier != null)
				{
					courierFont = CXE.CreateFont(options.FontCourier.GetAttributes().Name.String, options.FontCourier.GetAttributes().Type.String, ABF.B(2007), createFlags);
				}
				else
				{
					courierFont = CXE.CreateFont(ABF.B(2073), ABF.B(2051), ABF.B(2007), createFlags);
				}
			}
			else
			{
				if (options.FontSerif != null)
				{
					serifFont = options.FontSerif;
				}
				else
				{
					serifFont = CXE.CreateFont(ABF.B(2028), ABF.B(2094), createFlags);
				}
				if (options.FontSans != null)
				{
					sansFont = options.FontSans;
				}
				else
				{
					sansFont = CXE.CreateFont(ABF.B(2105), ABF.B(2094), createFlags);
				}
				if (options.FontCourier != null)
				{
					courierFont = options.FontCourier;
				}
				else
				{
					courierFont = CXE.CreateFont(ABF.B(2124), ABF.B(2094), createFlags);
				}
			}
			// 72 over the resolution converts image pixels to points. Example: a 2550 by 3300
			// pixel image at 300 dpi gives a scale of 0.24 and a 612 by 792 point page.
			double scaleX = 72.0 / recPage.Image.XRes;
			double scaleY = 72.0 / recPage.Image.YRes;
			int pageWidth = (int)((double)recPage.Image.Width * scaleX + 0.5);
			int pageHeight = (int)((double)recPage.Image.Height * scaleY + 0.5);
			if (pdfPage == null)
			{
				ImageGear.Formats.PDF.ImGearPDFFixedRect mediaBox = new ImageGear.Formats.PDF.ImGearPDFFixedRect(0, ImageGear.Formats.PDF.ImGearPDF.IntToFixed(pageHeight), ImageGear.Formats.PDF.ImGearPDF.IntToFixed(pageWidth), 0);
				pdfPage = document.CreateNewPage(document.Pages.Count - 1, mediaBox);
			}
			else
			{
				// For an existing page the scales are stretched so that the image maps onto the
				// page's LC box. A 612-point computed width on a 595-point box multiplies scaleX
				// by 595 / 612.
				int boxWidth = pdfPage.LC.Right - pdfPage.LC.Left;
				int boxHeight = pdfPage.LC.Top - pdfPage.LC.Bottom;
				scaleX *= (double)boxWidth / (double)pageWidth;
				scaleY *= (double)boxHeight / (double)pageHeight;
				pageWidth = boxWidth;
				pageHeight = boxHeight;
			}
			ImageGear.Formats.PDF.ImGearPDEContent content = pdfPage.GetContent();
			ImageGear.Formats.PDF.ImGearPDFBasDict structTreeRoot = null;
			ImageGear.Formats.PDF.ImGearPDFBasDict documentElement = null;
			ImageGear.Formats.PDF.ImGearPDFBasDict partElement = null;
			ImageGear.Formats.PDF.ImGearPDEContent lineContent = null;
			// With OptimizeForPdfa, the structure tree is built or extended first and a fresh part
			// element is added; every line and the image of this page hang under that part.
			if (options.OptimizeForPdfa)
			{
				structTreeRoot = CXE.GetStructTreeRoot(document);
				documentElement = CXE.GetDocumentElement(document, structTreeRoot);
				partElement = CXE.AddPartElement(document, documentElement);
			}
			ImageGear.Recognition.ImGearRecLetter[] letters = recPage.GetLetters();
			int letterCount = letters.Length;
			int wordLength = 0;
			ImageGear.Core.ImGearRectangle wordRect = new ImageGear.Core.ImGearRectangle();
			string text = "";
			for (int i = 0; i < letterCount; i++)
			{
				ImageGear.Recognition.ImGearRecLetter letter = letters[i];
				// Letters in any of the four listed languages throw error 32 as soon as one is
				// reached, before that letter's word is added.
				if (letter.Language == ImageGear.Recognition.ImGearRecLanguage.CHS || letter.Language == ImageGear.Recognition.ImGearRecLanguage.CHT || letter.Language == ImageGear.Recognition.ImGearRecLanguage.KRN || letter.Language == ImageGear.Recognition.ImGearRecLanguage.JPN)
				{
					ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)32, ABF.B(2139), new object[]
					{
						0
					});
				}
				bool isWordEnd = false;
				// A new word takes its left edge from its first letter. Bottom then serves as a
				// running sum of baselines, not as an edge.
				if (wordLength == 0)
				{
					wordRect = new ImageGear.Core.ImGearRectangle();
					wordRect.Left = letter.Rect.Left;
				}
				wordRect.Bottom += letter.Baseline;
				wordLength++;
				isWordEnd = CXE.IsWordEnd(letters, i, letterCount);
				text += letter.Code.ToString();
				if (isWordEnd)
				{
					string fontKind = string.Empty;
					double x = (double)wordRect.Left * scaleX;
					// y is pageHeight minus the word's mean baseline in points. Baselines 100, 102
					// and 104 sum to 306; times 0.24 over 3 letters gives 24.48, so on a 792-point
					// page y is 792 - 24.48 + 0.5 = 768.02.
					double y = (double)pageHeight - (double)wordRect.Bottom * scaleY / (double)text.Length + 0.5;
					// The width runs from the word's left edge to the right edge of its last
					// letter inclusive, hence the + 1. CreateText stretches the run to this width.
					double width = scaleX * (double)(letter.Rect.Right - wordRect.Left + 1);
					ImageGear.Formats.PDF.ImGearPDEFont font = null;
					// With FontAttribute bit 64 clear and ForceProportional off, the courier slot
					// is used. Bit 16 picks the sans slot, and everything else gets the serif
					// slot. fontKind only feeds the warning text below.
					if (((int)letter.FontAttribute & 64) == 0 && !options.ForceProportional)
					{
						font = courierFont;
						fontKind = ABF.B(2124);
					}
					else if (((int)letter.FontAttribute & 16) != 0)
					{
						font = sansFont;
						fontKind = ABF.B(2307);
					}
					else
					{
						font = serifFont;
						fontKind = ABF.B(2328);
					}
					// Fonts are tracked for FinalizeFont only when some create flag is set, and
					// each font only once however many words use it.
					if (createFlags != (ImageGear.Formats.PDF.ImGearPDEFontCreateFlags)0 && !usedFonts.Contains(font))
					{
						usedFonts.Add(font);
					}
					// Characters the Unicode font cannot represent only raise warning 49, which
					// gives the font kind, the font name and the missing characters joined by
					// ABF.B(2339). The word is still written.
					if (options.UseUnicodeText && !font.IsTextRepresentable(text))
					{
						IEnumerable<char> unrepresentable = font.FindUnrepresentableCharacters(text);
						string missing = string.Empty;
						foreach (char c in unrepresentable)
						{
							if (missing != string.Empty)
							{
								missing += ABF.B(2339);
							}
							missing += c;
						}
						ImageGear.Core.ImGearWarning.D((ImageGear.Core.ImGearErrorCodes)49, string.Format(ABF.B(2342), new object[]
						{
							fontKind,
							font.GetAttributes().Name.String,
							missing
						}));
					}
					// Font size is the capital-letter height times 100 over the vertical
					// resolution, rounded. Example: 30 pixels at 300 dpi gives 10.5, truncated to
					// 10.
					int fontSize = (int)((double)letter.CapitalLetterHeight * 100.0 / recPage.Image.YRes + 0.5);
					using (ImageGear.Formats.PDF.ImGearPDEText pdeText = CXE.CreateText(text, font, fontSize, options.UseUnicodeText, x, y, width, !options.VisibleText))
					{
						if (pdeText != null)
						{
							if (options.OptimizeForPdfa)
							{
								if (lineContent == null)
								{
									lineContent = ImageGear.Formats.PDF.ImGearPDEContent.CreateEmptyContent();
								}
								// In archival mode, words collect into lineContent until a letter
								// with Makeup bit 8 closes the line. That line then becomes one
								// tagged element. Words after the last such letter are added once
								// all letters are done.
								lineContent.AddElement(2147483646, pdeText);
								if (((int)letter.Makeup & 8) != 0)
								{
									CXE.AddTaggedContent(document, pdfPage, content, structTreeRoot, partElement, lineContent, 2147483646);
									((ImageGear.Formats.PDF.ImGearPDFObject)lineContent).Dispose();
									// Clearing the reference makes the next word start a new line
									// content.
									lineContent = null;
								}
							}
							else
							{
								content.AddElement(2147483646, pdeText);
							}
						}
					}
					// Resetting the count and text makes the next letter open a new word
					// rectangle.
					wordLength = 0;
					text = "";
				}
			}
			// Words after the last line-ending letter are tagged here as one final line.
			if (lineContent != null)
			{
				CXE.AddTaggedContent(document, pdfPage, content, structTreeRoot, partElement, lineContent, 2147483646);
				((ImageGear.Formats.PDF.ImGearPDFObject)lineContent).Dispose();
				lineContent = null;
			}
			if (options.VisibleImage)
			{
				using (ImageGear.Formats.PDF.ImGearPDEImage pdeImage = CXE.CreateImage(recPage, document, options.ImageCompression, 0, 0, pageWidth, pageHeight))
				{
					if (pdeImage != null)
					{
						bool visibleText = options.VisibleText;
						// With visible text the image is inserted at index -1; otherwise it uses
						// the same index as the text runs. With OptimizeForPdfa the image is
						// wrapped in its own content and tagged, taking the image role because its
						// last element is an image.
						ImageGear.Formats.PDF.ImGearPDEInsertElement insertIndex = (ImageGear.Formats.PDF.ImGearPDEInsertElement)2147483646;
						if (visibleText)
						{
							insertIndex = (ImageGear.Formats.PDF.ImGearPDEInsertElement)(-1);
						}
						if (options.OptimizeForPdfa)
						{
							using (ImageGear.Formats.PDF.ImGearPDEContent imageContent = ImageGear.Formats.PDF.ImGearPDEContent.CreateEmptyContent())
							{
								imageContent.AddElement(-1, pdeImage);
								CXE.AddTaggedContent(document, pdfPage, content, structTreeRoot, partElement, imageContent, (int)insertIndex);
							}
						}
						else
						{
							content.AddElement((int)insertIndex, pdeImage);
						}
					}
				}
			}
			pdfPage.SetContent();
			pdfPage.ReleaseContent();
			// FinalizeFont runs for each tracked font only after the content has been written back
			// and released, and the list is cleared afterwards.
			foreach (ImageGear.Formats.PDF.ImGearPDEFont usedFont in usedFonts)
			{
				CXE.FinalizeFont(usedFont, document, createFlags);
			}
			usedFonts.Clear();
			// A font is disposed only when this method created it. That is always the case in
			// Unicode mode; in other modes it applies only to slots the caller left null, so
			// caller-supplied fonts stay with the caller.
			if (serifFont != null && (options.FontSerif == null || options.UseUnicodeText))
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)serifFont).Dispose();
			}
			if (sansFont != null && (options.FontSans == null || options.UseUnicodeText))
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)sansFont).Dispose();
			}
			if (courierFont != null && (options.FontCourier == null || options.UseUnicodeText))
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)courierFont).Dispose();
			}
			// The structure handles and the page content are disposed last, after all tagging is
			// finished.
			if (partElement != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)partElement).Dispose();
			}
			if (documentElement != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)documentElement).Dispose();
			}
			if (structTreeRoot != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)structTreeRoot).Dispose();
			}
			if (content != null)
			{
				((ImageGear.Formats.PDF.ImGearPDFObject)content).Dispose();
			}
		}
	}
}
