/*
 * Reads, writes and burns in page annotations. Saving to a stream picks a path by save type.
 * Legacy and Wang output goes through WriteLegacyPage, which splices one new page into the page
 * table already in the stream, and XML goes to ArtPageSerializer. On image pages, annotations are
 * carried either as a byte leaf in a raster page's metadata tree or as page XML on a vector page,
 * and SavePage and LoadPage mirror each other across those two carriers. BurnIn draws the page
 * into a bitmap, paints the marks over it and returns a new raster page.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;

namespace ImageGear.ART
{
	public class ImGearART
	{
		internal const string DataStreamName = "ART30Data";
		
		internal const string CountStreamName = "ART30Count";
		
		/// <summary>
		/// These flags are static, so setting one affects every caller in the process; the shown
		/// code only stores and returns them.
		/// </summary>
		public static bool DisablePPM
		{
			get
			{
				return disablePpm;
			}

			set
			{
				disablePpm = value;
			}
		}

		public static bool IsLegacyFontScalingEnabled
		{
			get
			{
				return legacyFontScaling;
			}

			set
			{
				legacyFontScaling = value;
			}
		}

		public static bool IsLegacyAppearanceModeEnabled
		{
			get
			{
				return legacyAppearanceMode;
			}

			set
			{
				legacyAppearanceMode = value;
			}
		}

		public static bool IsLegacyRulerAppearanceModeEnabled
		{
			get
			{
				return legacyRulerAppearanceMode;
			}

			set
			{
				legacyRulerAppearanceMode = value;
			}
		}
		
		static ImGearART()
		{
		}

		/// <summary>
		/// Every instance passes through CheckLicense, so construction throws when the license
		/// check fails.
		/// </summary>
		internal ImGearART()
		{
			CheckLicense();
		}
		
		private static bool disablePpm = false;
		
		private static bool legacyAppearanceMode = false;
		
		private static bool legacyRulerAppearanceMode = false;
		
		private static bool legacyFontScaling = false;
		
		internal static AnnotationConversion.ValueHolder CreateDefaultRecord(AnnotationConversion.MarkData source)
		{
			return new AnnotationConversion.ValueHolder();
		}
		
		/// <summary>
		/// The font is built in World units and its log-font record is filled, then logFont.A is
		/// rescaled by sourceDpi / targetDpi; for example A = 20, source 96 and target 72 give 20 *
		/// 96 / 72 = 26.67.
		/// </summary>
		internal static float FontToWorldSize(string fontName, float size, float sourceDpi, float targetDpi)
		{
			System.Drawing.Font font;
			font = new System.Drawing.Font(fontName, size, System.Drawing.GraphicsUnit.World);
			AnnotationConversion.FC logFont;
			logFont = new AnnotationConversion.FC();
			font.ToLogFont(logFont);
			return (float)sourceDpi * logFont.A / targetDpi;
		}
		
		/// <summary>
		/// This is the reverse of FontToWorldSize, but size is truncated to an int before use (12.7
		/// becomes 12), and the resulting Font.Size is scaled by targetDpi / sourceDpi.
		/// </summary>
		internal static float WorldSizeToFont(string fontName, float size, float sourceDpi, float targetDpi)
		{
			AnnotationConversion.FC logFont;
			logFont = new AnnotationConversion.FC();
			logFont.A = (int)size;
			logFont.N = fontName;
			System.Drawing.Font font;
			font = System.Drawing.Font.FromLogFont(logFont);
			return (float)targetDpi * font.Size / sourceDpi;
		}
		
		/// <summary>
		/// LEGACY and WANG share one writer, and the wang flag is true only for WANG. The changed
		/// flag is cleared after the switch, whichever branch ran.
		/// </summary>
		public static void SavePage(ImGearARTPage artPage, System.IO.Stream stream, int pageNumber, ImGearSavingModes saveMode, ImGearARTSaveType type)
		{
			ImGearARTSaveType saveType;
			saveType = type;
			switch (saveType)
			{
			case ImGearARTSaveType.LEGACY:
			case ImGearARTSaveType.WANG:
				{
					bool wang;
					wang = ImGearARTSaveType.WANG == type;
					WriteLegacyPage(artPage, stream, pageNumber, saveMode, wang);
					break;
				}
			case ImGearARTSaveType.XML:
				{
					AnnotationConversion.ArtPageSerializer serializer;
					serializer = new AnnotationConversion.ArtPageSerializer();
					serializer.SavePage(artPage, stream, saveMode, pageNumber);
					break;
				}
			}
			artPage.MarksChangedNoAccessCheck = false;
		}
		
		/// <summary>
		/// Existing pages are located through the table returned by MC.Y. Its A entries are used as
		/// byte offsets, its B entries as lengths and C as the page count. The stream must be
		/// readable, writable and seekable, because old pages are read back and later rewritten in
		/// place.
		/// </summary>
		internal static void WriteLegacyPage(ImageGear.ART.ImGearARTPage artPage, System.IO.Stream stream, int pageNumber, ImageGear.Formats.ImGearSavingModes saveMode, bool wang)
		{
			long startPosition;
			startPosition = stream.Position;
			AnnotationConversion.MC.LC pageTable;
			pageTable = AnnotationConversion.MC.Y(stream);
			int firstPage;
			firstPage = 0;
			int keptBefore;
			keptBefore = -1;
			int copyFrom;
			copyFrom = 0;
			int copyCount;
			copyCount = -1;
			ImageGear.Formats.ImGearSavingModes mode;
			mode = saveMode;
			// INSERT or REPLACE past the end, or on a stream with no table, falls back to APPEND.
			// For example, page 7 on a five-page stream is appended.
			if ((mode == ImageGear.Formats.ImGearSavingModes.INSERT || mode == ImageGear.Formats.ImGearSavingModes.REPLACE)
				&& (pageTable == null || pageNumber >= pageTable.C))
			{
				mode = ImageGear.Formats.ImGearSavingModes.APPEND;
			}
			switch (mode)
			{
			// OVERWRITE keeps nothing and copies nothing, so writing starts at startPosition and
			// the final count is 1.
			case ImageGear.Formats.ImGearSavingModes.OVERWRITE:
				{
					keptBefore = -1;
					copyCount = -1;
					break;
				}
			// With 5 pages and pageNumber 2, pages 0 and 1 are kept, old page 2 is dropped and old
			// pages 3 and 4 are copied after the new one, giving 2 + 3 = 5 pages.
			case ImageGear.Formats.ImGearSavingModes.REPLACE:
				{
					firstPage = 0;
					keptBefore = pageNumber - firstPage;
					
					copyFrom = keptBefore + 1;
					copyCount = pageTable.C - copyFrom;
					break;
				}
			// With 5 pages and pageNumber 2, pages 0 and 1 are kept, then the new page, then old
			// pages 2 through 4, giving 2 + 4 = 6 pages.
			case ImageGear.Formats.ImGearSavingModes.INSERT:
				{
					firstPage = 0;
					keptBefore = pageNumber - firstPage;
					
					copyFrom = keptBefore;
					copyCount = pageTable.C - copyFrom;
					break;
				}
			// All existing pages are kept and copyCount stays -1, so the copy loop is skipped; 5
			// existing pages become 6.
			case ImageGear.Formats.ImGearSavingModes.APPEND:
				{
					int existingCount;
					existingCount = 0;
					if (pageTable != null)
					{
						existingCount = pageTable.C;
					}
					firstPage = 0;
					keptBefore = existingCount;
					
					copyFrom = keptBefore;
					copyCount = -1;
					break;
				}
			}
			AnnotationConversion.MC writer;
			writer = new AnnotationConversion.MC();
			System.IO.MemoryStream buffer;
			buffer = new System.IO.MemoryStream();
			// The new page goes into the buffer first, so the buffer holds the new page followed
			// by any copied trailing pages; pageCount starts at 1 for it.
			writer.Z(artPage, buffer, 0, saveMode, wang);
			int pageCount;
			pageCount = 1;
			byte[] data;
			int i;
			// Trailing pages are read into memory before anything is written, because the rewrite
			// starts at the end of the kept pages and would overwrite their bytes.
			for ( i = 0; i < copyCount; i = i + 1)
			{
				int index;
				index = copyFrom + i;
				int offset;
				offset = pageTable.A[index];
				int length;
				length = pageTable.B[index];
				data = new byte[length];
				stream.Position = (long) offset;
				stream.Read(data, 0, data.Length);
				buffer.Write(data, 0, data.Length);
				pageCount++;
			}
			int totalCount;
			totalCount = 0;
			stream.Position = startPosition;
			// The write position becomes the end of the last kept page. With nothing kept, it
			// stays at startPosition.
			if (keptBefore > 0)
			{
				int lastKept;
				lastKept = firstPage + keptBefore - 1;
				int keptEnd;
				keptEnd = pageTable.A[lastKept] + pageTable.B[lastKept];
				stream.Position = (long) keptEnd;
				totalCount += keptBefore;
			}
			int bufferSize;
			bufferSize = 4096;
			data = new byte[bufferSize];
			long remaining;
			// buffer.Position marks how much was written, so it is read as the length before being
			// rewound for copying out in 4096-byte chunks.
			remaining = buffer.Position;
			buffer.Position = 0L;
			while(remaining > 0L)
			{
				int read;
				read = buffer.Read(data, 0, data.Length);
				stream.Write(data, 0, read);
				remaining -= (long) read;
			}
			totalCount += pageCount;
			long endPosition;
			endPosition = stream.Position;
			// MC.X is handed the stream at startPosition together with the total page count. The
			// position is then moved back to endPosition, so the caller sees the stream just after
			// the written data.
			stream.Position = startPosition;
			AnnotationConversion.MC.X(stream, totalCount);
			stream.Position = endPosition;
		}
		
		internal static ImGearARTPage ReadPage(System.IO.Stream stream, int pageNumber)
		{
			AnnotationConversion.MC reader = new AnnotationConversion.MC();
			ImGearARTPage imGearARTPage = new ImGearARTPage();
			reader.U(imGearARTPage, stream, pageNumber);
			// The flag is cleared so that a freshly read page does not report unsaved changes.
			imGearARTPage.MarksChangedNoAccessCheck = false;
			return imGearARTPage;
		}
		
		public static void SavePage(ImGearARTPage artPage, ImageGear.Core.ImGearPage page)
		{
			ImageGear.Formats.ImGearMetadataFormats metadataFormat;
			metadataFormat = ImageGear.Formats.ImGearMetadataFormats.UNKNOWN;
			
			object data = null;
			int tag = 0;
			// The serialized bytes are measured by seeking to the end, then read back from the
			// start as one array.
			if (page is ImageGear.Core.ImGearRasterPage)
			{
				AnnotationConversion.BinaryPageStream buffer;
				buffer = AnnotationConversion.BinaryPageStream.Create();
				AnnotationConversion.MC writer = new AnnotationConversion.MC();
				writer.BB(artPage, buffer, null, false);
				buffer.Seek(0L, AnnotationConversion.StreamSeekOrigin.End);
				int length;
				length = (int)buffer.Position;
				buffer.Seek(0L, AnnotationConversion.StreamSeekOrigin.Begin);
				byte[] bytes;
				bytes = buffer.ReadBytes(length);
				metadataFormat = ImageGear.Formats.ImGearMetadataFormats.ART;
				data = bytes;
				
				tag = 32932;
				ImageGear.Core.ImGearMetadataNode node;
				node = page.Metadata.Child;
				// The leaf is stored only when the first metadata child is a tree. Any earlier
				// entry with the same key is removed first, so repeated saves leave a single leaf.
				if (node != null)
				{
					if (node is ImageGear.Core.ImGearMetadataTree)
					{
						ImageGear.Core.ImGearMetadataTree tree;
						tree = (ImageGear.Core.ImGearMetadataTree)node;
						tree.Children.Remove(32932);
						ImageGear.Core.ImGearMetadataLeaf leaf;
						leaf = new ImageGear.Core.ImGearMetadataLeaf(metadataFormat, tag, data, ImageGear.Formats.ImGearNativeDataTypes.BYTE, false);
						int index;
						index = tree.Children.Add(leaf);
					}
				}
				// The raster page also gets the page XML, alongside the binary leaf.
				page.D = AnnotationConversion.ArtPageConverter.PageXmlFromPage(artPage);
			}
			
			else
			{
				if (page is ImageGear.Core.ImGearVectorPage)
				{
					((ImageGear.Core.ImGearVectorPage)page).SB(AnnotationConversion.ArtPageConverter.PageXmlFromPage(artPage), AnnotationConversion.ArtPageConverter.GetMarkBackgroundColors(artPage));
				}
			}
			artPage.MarksChangedNoAccessCheck = false;
		}
		
		/// <summary>
		/// Returns null when the page has no metadata child, that child is not a tree, or neither a
		/// binary leaf nor vector page XML is found. The vector branch is reached only inside the
		/// tree check.
		/// </summary>
		public static ImageGear.ART.ImGearARTPage LoadPage(ImageGear.Core.ImGearPage page)
		{
			ImageGear.ART.ImGearARTPage result;
			result = null;
			ImageGear.Core.ImGearMetadataNode node;
			node = page.Metadata.Child;
			if (node != null)
			{
				if (node is ImageGear.Core.ImGearMetadataTree)
				{
					ImageGear.Core.ImGearMetadataTree tree;
					tree = (ImageGear.Core.ImGearMetadataTree)node;
					ImageGear.Core.ImGearMetadataNode artNode;
					artNode = tree.Children.LookUp(32932);
					if (artNode != null && artNode is ImageGear.Core.ImGearMetadataLeaf)
					{
						ImageGear.Core.ImGearMetadataLeaf leaf;
						leaf = (ImageGear.Core.ImGearMetadataLeaf)artNode;
						byte[] bytes;
						bytes = (byte[])leaf.Data;
						AnnotationConversion.BinaryPageStream stream;
						stream = AnnotationConversion.BinaryPageStream.FromBytes(bytes, 0, bytes.Length, AnnotationConversion.PCB.Read);
						AnnotationConversion.MC reader;
						reader = new AnnotationConversion.MC();
						result = new ImGearARTPage();
						ImageGear.Core.ImGearRasterPage rasterPage;
						rasterPage = null;
						// The raster page is passed to the reader only for raster pages; other
						// page types pass null.
						if (page is ImageGear.Core.ImGearRasterPage)
						{
							rasterPage = page as ImageGear.Core.ImGearRasterPage;
						}
						reader.W(result, stream, (int)stream.Length, null, rasterPage);
					}
					else if (page is ImageGear.Core.ImGearVectorPage)
					{
						object pageXml;
						pageXml = ((ImageGear.Core.ImGearVectorPage)page).RB();
						if (pageXml is ImageGear.ART.XML.ImGearARTPageXML)
						{
							result = new AnnotationConversion.ArtPageConverter().PageFromXml((ImageGear.ART.XML.ImGearARTPageXML)pageXml);
						}
					}
				}
			}
			if (result != null)
			{
				result.MarksChanged = false;
			}
			return result;
		}

		/// <summary>
		/// The MC.NB path returns before the position is saved. Only the converter and serializer
		/// paths rewind the stream to where it started.
		/// </summary>
		public static ImageGear.ART.ImGearARTPage LoadPage(System.IO.Stream stream, int pageNumber)
		{
			if (AnnotationConversion.MC.NB(stream))
			{
				return ReadPage(stream, pageNumber);
			}
			
			ImGearARTPage artPage = null;
			
			long lstreamPos = stream.Position;
			
			// The probe decides between the annotation converter and the range serializer, and the
			// stream is read from its current position in either case.
			bool isAnnotationData = AnnotationConversion.AnnotationPageConverter.CanLoadAnnotations(stream);
			
			if (isAnnotationData)
			{
				AnnotationConversion.AnnotationPageConverter converter = new AnnotationConversion.AnnotationPageConverter();
				artPage = converter.ReadPage(stream, pageNumber);
			}
			else
			{
				AnnotationConversion.ArtPageSerializer serializer = new AnnotationConversion.ArtPageSerializer();
				artPage = serializer.ReadPageRange(stream, pageNumber);
			}
			
			stream.Position = lstreamPos;
			return artPage;
		}

		public static ImGearARTPage LoadPage(System.IO.Stream stream, int pageNumber, ImGearARTLoadEvents events)
		{
            if (AnnotationConversion.MC.NB(stream))
            {
                return ImGearART.ReadPage(stream, pageNumber);
            }

            long position = stream.Position;
            try
            {
                Boolean bValue = AnnotationConversion.AnnotationPageConverter.CanLoadAnnotations(stream);

                if (bValue)
                {
                    AnnotationConversion.AnnotationPageConverter converter = new AnnotationConversion.AnnotationPageConverter();
                    converter.LoadEvents = events;
                    return converter.ReadPage(stream, pageNumber);
                }
                AnnotationConversion.ArtPageSerializer serializer = new AnnotationConversion.ArtPageSerializer();
                serializer.LoadEvents = events;
                return serializer.ReadPageRange(stream, pageNumber);
            }
            finally
            {
                stream.Position = position;
            }
		}

		/// <summary>
		/// The output takes the page's DIB width and height and its resolution, but the pixels are
		/// redrawn into a 24-bit RGB bitmap, so the source pixel format is not kept.
		/// </summary>
		public static ImageGear.Core.ImGearPage BurnIn(ImageGear.Core.ImGearPage page, ImageGear.ART.ImGearARTPage artPage, ImageGear.ART.ImGearARTBurnInOptions burnOptions, int[] groupIndexes)
		{
			int width = page.DIB.Width;
			int height = page.DIB.Height;

			Bitmap bitmap = null;
			try
			{
				bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			}
			catch (OutOfMemoryException ex)
			{
				throw new OutOfMemoryException(AnnotationConversion.StringTable.GetString(2330), ex);
			}
			catch (ArgumentException ex)
			{
				throw new OutOfMemoryException(AnnotationConversion.StringTable.GetString(2330), ex);
			}
			catch (Exception ex)
			{
				ImGearException.H(ImGearErrorCodes.UNEXPECTED_ERROR, AnnotationConversion.StringTable.GetString(2421), ex);
			}

			Graphics graphics = Graphics.FromImage(bitmap);
			// Areas the display does not paint stay black.
			graphics.Clear(Color.Black);

			ImGearPageDisplay imGearPageDisplay = new ImGearPageDisplay();
			imGearPageDisplay.Page = page;
			imGearPageDisplay.Layout.UseImageResolution = false;
			imGearPageDisplay.I = true;

			// The stub reports full-size bounds and no scroll bars, so the display draws the whole
			// page into the bitmap at its size.
			ScrollViewStub scrollableView = new ScrollViewStub(width, height);
			try
			{
				imGearPageDisplay.Draw(scrollableView, graphics);
			}
			catch (OutOfMemoryException ex2)
			{
				throw new OutOfMemoryException(AnnotationConversion.StringTable.GetString(2330), ex2);
			}
			catch (ArgumentException ex2)
			{
				throw new OutOfMemoryException(AnnotationConversion.StringTable.GetString(2330), ex2);
			}
			catch (Exception ex2)
			{
				ImGearException.H(ImGearErrorCodes.UNEXPECTED_ERROR, AnnotationConversion.StringTable.GetString(2421), ex2);
			}

			AnnotationConversion.DrawContext burnInOutputDriver = new AnnotationConversion.DrawContext(graphics, scrollableView);

			// The driver keeps the bitmap alongside the graphics, and the marks are rendered onto
			// the same bitmap the page was drawn into.
			burnInOutputDriver.AB = bitmap;
			artPage.RenderForBurnIn(page, bitmap, scrollableView, imGearPageDisplay, burnInOutputDriver, burnOptions, groupIndexes);

			ImGearRasterPage result = AnnotationConversion.XP.A(bitmap);
			// The resolution is copied from the source page, because the new bitmap does not carry
			// it.
			result.DIB.ImageResolution = page.DIB.ImageResolution;

			return result;
		}
		
		internal static void CheckLicense()
		{
			ImageGear.Core.ImGearLicense.C(ImageGear.Internal.LicenseComponent.ART, 10);
			bool licensed;
			// The call to C runs first and the H result is checked afterward; a false result
			// raises a LICENSE error.
			licensed = ImageGear.Core.ImGearLicense.H();
			if (!licensed)
			{
				ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.LICENSE, AnnotationConversion.StringTable.GetString(2577));
			}
		}
		
		/// <summary>
		/// This fixed, non-scrolling view is used only by BurnIn. Its scroll calls do nothing, and
		/// it reports no visible or enabled bars.
		/// </summary>
		private class ScrollViewStub : IImGearScrollableView
		{
			public ScrollViewStub(int width, int height)
			{
				this.Bounds = new ImageGear.Core.ImGearRectangle(0, 0, width, height);
			}
			
			public void GetScrollParams(ImageGear.Display.ImGearScrollBarType sbType, ref ImageGear.Display.ImGearScrollInfo SI)
			{
			}
			
			public void SetScrollParams(ImageGear.Display.ImGearScrollBarType sbType, ImageGear.Display.ImGearScrollInfo SI, bool bReadraw)
			{
			}
			
			public bool IsScrollBarVisible(ImageGear.Display.ImGearScrollBarType sbType)
			{
				return false;
			}
			
			public bool IsScrollBarEnabled(ImageGear.Display.ImGearScrollBarType sbType)
			{
				return false;
			}
			
			public void ShowScrollBar(ImageGear.Display.ImGearScrollBarType sbType, bool bState)
			{
			}
			
			public void EnableScrollBar(ImageGear.Display.ImGearScrollBarType sbType, bool bState)
			{
			}
			
			public ImageGear.Core.ImGearSize GetScrollBarDimensions(ImageGear.Display.ImGearScrollBarType sbType)
			{
				return default(ImageGear.Core.ImGearSize);
			}
			
			/// <summary>
			/// The client area equals Bounds, which the constructor sets to the full bitmap size.
			/// </summary>
			public ImageGear.Core.ImGearRectangle ClientRectangle
			{
				get
				{
					return Bounds;
				}
			}
			
			public ImageGear.Core.ImGearRectangle Bounds = default(ImageGear.Core.ImGearRectangle);
		}
	}
}
