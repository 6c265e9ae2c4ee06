/*
 * Reads and writes GIF images: GO checks the signature, TN, EDB and ZO walk the block chain with
 * GifFileInfo to count images or gather header metadata, and OO locates one image by index,
 * reading the extensions before it and resolving its palette into a GifImageInfo. RO turns that
 * info into an empty raster page, and QO, which starts at the code-size byte where OO leaves the
 * stream, decodes the LZW sub-blocks into it and reads the extensions that follow. BP encodes a
 * page as a new file or appends it to an existing one, and FO copies a file block by block while
 * replacing the extensions around one image. When saving, CollectExtensions and the Build methods
 * turn metadata trees shaped like the ones OO and QO build back into extension structs, and
 * WriteExtensions writes them.
 */
using System;
using System.Collections;
using System.IO;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

namespace A {
	/// <summary>
	/// Reads and writes images in the Graphics Interchange Format.
	/// </summary>
	internal class MUB : KY {
		/// <summary>
		/// Bit masks and sizes for the packed flag bytes. Most methods below test the same bits as
		/// literals (128 for a color table, 7 for its size field, 64 for interlace), so a search
		/// for these names will not find every place that depends on them.
		/// </summary>
		private const byte PaletteEntrySize = 3;
		private const byte SignatureLength = 3;
		private const byte GlobalSortFlag = 8;
		private const byte VersionLength = 3;
		private const byte ColorTableSizeMask = 7;
		private const byte InterlaceFlag = 64;
		private const byte ColorTableFlag = 128;
		private const byte TransparencyFlag = 1;
		private const byte UserInputFlag = 2;
		private const byte DisposalFlag = 8;
		private const byte LocalSortFlag = 32;

		/// <summary>
		/// Block ids that start each top-level block after the header. Only
		/// GifFileInfo.FindImageOffsets uses these names; the other loops compare with 59, 44 and
		/// 33 directly.
		/// </summary>
		private const byte TrailerId = 59;			// trailer
		private const byte ImageDescriptorId = 44;	// image descriptor
		private const byte ExtensionIntroducer = 33;	// extension introducer

		/// <summary>
		/// Exactly these four labels pass the label checks in OO, QO and FindImageOffsets; any
		/// other label raises ERR_META_INVALID_TAG_REFERENCED before the extension body is read or
		/// skipped.
		/// </summary>
		private const byte GraphicControlLabel = 249;	// graphic control extension
		private const byte PlainTextLabel = 1;			// plain text extension
		private const byte CommentLabel = 254;			// comment extension
		private const byte ApplicationLabel = 255;		// application extension

		/// <summary>
		/// Sizes of the fixed data block that follows the label; the Write methods emit them as the
		/// literals 4, 12 and 11, and the skip counts 6 and 13 in the Skip methods add the size
		/// byte (and, for graphic control, the terminator) to them.
		/// </summary>
		private const byte GraphicControlBlockSize = 4;
		private const byte PlainTextBlockSize = 12;
		private const byte ApplicationBlockSize = 11;
		private const byte BlockTerminator = 0;

		/// <summary>
		/// ReadApplicationExtension compares the decoded identifier with this value to choose the
		/// XMP path, and BuildApplicationExtension and AddXmpFromForeignMetadata write it into
		/// rebuilt XMP extensions. Its eight characters match the eight identifier bytes the reader
		/// takes from an 11-byte block.
		/// </summary>
		private const string XmpApplicationId = "XMP Data";

		/// <summary>
		/// Registers the format description and the two control parameters in the base-class fields
		/// before any load or save call uses them.
		/// </summary>
		public MUB()
		{
			InitializeFormatInfo();
			InitializeControlParameters();
		}

		/// <summary>
		/// Fallback palette of 256 three-byte RGB entries. OO uses it for bit depths 5 to 8 when
		/// neither the image descriptor nor the logical screen has a color table, and copies only
		/// the first EL.C(BitDepth) entries into the page palette.
		/// </summary>
		private static byte[] DefaultPalette256 = new byte[] {
			0, 0, 0,	85, 0, 0,	170, 0, 0,	255, 0, 0,
			0, 36, 0,	85, 36, 0,	170, 36, 0,	255, 36, 0,
			0, 73, 0,	85, 73, 0,	170, 73, 0,	255, 73, 0,
			0, 109, 0,	85, 109, 0,	170, 109, 0,	255, 109, 0,
			0, 146, 0,	85, 146, 0,	170, 146, 0,	255, 146, 0,
			0, 182, 0,	85, 182, 0,	170, 182, 0,	255, 182, 0,
			0, 219, 0,	85, 219, 0,	170, 219, 0,	255, 219, 0,
			0, 255, 0,	85, 255, 0,	170, 255, 0,	255, 255, 0,
			0, 0, 36,	85, 0, 36,	170, 0, 36,	255, 0, 36,
			0, 36, 36,	85, 36, 36,	170, 36, 36,	255, 36, 36,
			0, 73, 36,	85, 73, 36,	170, 73, 36,	255, 73, 36,
			0, 109, 36,	85, 109, 36,	170, 109, 36,	255, 109, 36,
			0, 146, 36,	85, 146, 36,	170, 146, 36,	255, 146, 36,
			0, 182, 36,	85, 182, 36,	170, 182, 36,	255, 182, 36,
			0, 219, 36,	85, 219, 36,	170, 219, 36,	255, 219, 36,
			0, 255, 36,	85, 255, 36,	170, 255, 36,	255, 255, 36,
			0, 0, 73,	85, 0, 73,	170, 0, 73,	255, 0, 73,
			0, 36, 73,	85, 36, 73,	170, 36, 73,	255, 36, 73,
			0, 73, 73,	85, 73, 73,	170, 73, 73,	255, 73, 73,
			0, 109, 73,	85, 109, 73,	170, 109, 73,	255, 109, 73,
			0, 146, 73,	85, 146, 73,	170, 146, 73,	255, 146, 73,
			0, 182, 73,	85, 182, 73,	170, 182, 73,	255, 182, 73,
			0, 219, 73,	85, 219, 73,	170, 219, 73,	255, 219, 73,
			0, 255, 73,	85, 255, 73,	170, 255, 73,	255, 255, 73,
			0, 0, 109,	85, 0, 109,	170, 0, 109,	255, 0, 109,
			0, 36, 109,	85, 36, 109,	170, 36, 109,	255, 36, 109,
			0, 73, 109,	85, 73, 109,	170, 73, 109,	255, 73, 109,
			0, 109, 109,	85, 109, 109,	170, 109, 109,	255, 109, 109,
			0, 146, 109,	85, 146, 109,	170, 146, 109,	255, 146, 109,
			0, 182, 109,	85, 182, 109,	170, 182, 109,	255, 182, 109,
			0, 219, 109,	85, 219, 109,	170, 219, 109,	255, 219, 109,
			0, 255, 109,	85, 255, 109,	170, 255, 109,	255, 255, 109,
			0, 0, 146,	85, 0, 146,	170, 0, 146,	255, 0, 146,
			0, 36, 146,	85, 36, 146,	170, 36, 146,	255, 36, 146,
			0, 73, 146,	85, 73, 146,	170, 73, 146,	255, 73, 146,
			0, 109, 146,	85, 109, 146,	170, 109, 146,	255, 109, 146,
			0, 146, 146,	85, 146, 146,	170, 146, 146,	255, 146, 146,
			0, 182, 146,	85, 182, 146,	170, 182, 146,	255, 182, 146,
			0, 219, 146,	85, 219, 146,	170, 219, 146,	255, 219, 146,
			0, 255, 146,	85, 255, 146,	170, 255, 146,	255, 255, 146,
			0, 0, 182,	85, 0, 182,	170, 0, 182,	255, 0, 182,
			0, 36, 182,	85, 36, 182,	170, 36, 182,	255, 36, 182,
			0, 73, 182,	85, 73, 182,	170, 73, 182,	255, 73, 182,
			0, 109, 182,	85, 109, 182,	170, 109, 182,	255, 109, 182,
			0, 146, 182,	85, 146, 182,	170, 146, 182,	255, 146, 182,
			0, 182, 182,	85, 182, 182,	170, 182, 182,	255, 182, 182,
			0, 219, 182,	85, 219, 182,	170, 219, 182,	255, 219, 182,
			0, 255, 182,	85, 255, 182,	170, 255, 182,	255, 255, 182,
			0, 0, 219,	85, 0, 219,	170, 0, 219,	255, 0, 219,
			0, 36, 219,	85, 36, 219,	170, 36, 219,	255, 36, 219,
			0, 73, 219,	85, 73, 219,	170, 73, 219,	255, 73, 219,
			0, 109, 219,	85, 109, 219,	170, 109, 219,	255, 109, 219,
			0, 146, 219,	85, 146, 219,	170, 146, 219,	255, 146, 219,
			0, 182, 219,	85, 182, 219,	170, 182, 219,	255, 182, 219,
			0, 219, 219,	85, 219, 219,	170, 219, 219,	255, 219, 219,
			0, 255, 219,	85, 255, 219,	170, 255, 219,	255, 255, 219,
			0, 0, 255,	85, 0, 255,	170, 0, 255,	255, 0, 255,
			0, 36, 255,	85, 36, 255,	170, 36, 255,	255, 36, 255,
			0, 73, 255,	85, 73, 255,	170, 73, 255,	255, 73, 255,
			0, 109, 255,	85, 109, 255,	170, 109, 255,	255, 109, 255,
			0, 146, 255,	85, 146, 255,	170, 146, 255,	255, 146, 255,
			0, 182, 255,	85, 182, 255,	170, 182, 255,	255, 182, 255,
			0, 219, 255,	85, 219, 255,	170, 219, 255,	255, 219, 255,
			0, 255, 255,	85, 255, 255,	170, 255, 255,	255, 255, 255
		};
		/// <summary>
		/// Fallback palette of 16 three-byte entries, used by OO for bit depths 2 to 4 when the
		/// file has no color table at all.
		/// </summary>
		private static byte[] DefaultPalette16 = new byte[] {
			0, 0, 0,
			128, 0, 0,
			0, 128, 0,
			128, 128, 0,
			0, 0, 128,
			128, 0, 128,
			0, 128, 128,
			128, 128, 128,
			0, 0, 0,
			255, 0, 0,
			0, 255, 0,
			255, 255, 0,
			0, 0, 255,
			255, 0, 255,
			0, 255, 255,
			255, 255, 255
		};
		/// <summary>
		/// Two-entry fallback palette for 1-bit images without any color table.
		/// </summary>
		private static byte[] DefaultPaletteMono = new byte[] {
			0, 0, 0,
			255, 255, 255
		};

		/// <summary>
		/// Returns true only when RB(6) passes and the six bytes are the GIF signature followed by
		/// version 87a or 89a; anything shorter or different returns false without an exception.
		/// Unlike OO and TN it makes no SB call first, so the bytes come from wherever the stream
		/// currently stands.
		/// </summary>
		public override bool GO(FH stream)
		{
			bool isGif = false;

			stream.FC = (XY)0;
			if (stream.RB(6L)) {
				byte[] signature = stream.PC(6);
				// Byte 4 is the only place where the two accepted versions differ, hence the
				// single alternative test.
				if ((int)signature[0] == 71 && (int)signature[1] == 73 && (int)signature[2] == 70 && 
					(int)signature[3] == 56 && ((int)signature[4] == 55 || (int)signature[4] == 57) && (int)signature[5] == 97) {
					isGif = true;
				}
			}

			return isGif;
		}

		/// <summary>
		/// Counts images by letting GifFileInfo.Read parse the header and walk every block up to
		/// the trailer, then returns its L. The PB value saved before the walk is handed back to SB
		/// with origin 0 afterwards, the same pairing ZO uses; EDB does the walk without it.
		/// </summary>
		public override int TN(FH stream, CY controlParams)
		{
			stream.FC = (XY)0;
			long position = stream.PB;
			MUB.GifFileInfo fileInfo = new MUB.GifFileInfo();
			fileInfo.Read(stream);
			int pageCount = fileInfo.L;
			long restored = stream.SB(position, (EZ)0);

			return pageCount;
		}

		/// <summary>
		/// Bytes needed for a row at the given bits per pixel, rounded up to whole bytes: addition
		/// binds tighter than &amp;, so the bit count plus 7 is cleared to a multiple of 8 and then
		/// shifted down by 3. Example: width 10 at 1 bit gives 17 &amp; -8 = 16, and 16 &gt;&gt; 3
		/// = 2 bytes.
		/// </summary>
		private static int GetPackedRowSize(int width, int bitsPerPixel)
		{
			return (width * bitsPerPixel + 7 & -8) >> 3;
		}

		/// <summary>
		/// Fills the inherited description fields with the GIF format id, the short and long names
		/// and the *.gif file pattern.
		/// </summary>
		private void InitializeFormatInfo()
		{
			A = ImGearFormats.GIF;
			B = "GIF";
			C = "Graphics Interchange Format";
			D = "Graphics Interchange Format";
			F = "*.gif";
		}

		/// <summary>
		/// Declares the two saving options with their defaults. ColorDepth 89 makes BP write an 89a
		/// header plus metadata extensions, 87 an 87a header without them; FastParse true makes BP
		/// flag and write the image interlaced.
		/// </summary>
		private void InitializeControlParameters()
		{
			G.B(new ImGearControlParameter("ColorDepth", 89));
			G.B(new ImGearControlParameter("FastParse", false));
		}

		/// <summary>
		/// Snapshots the current parameter values into a GifControlParams. BP casts its CY argument
		/// back to this type, so control parameters passed to BP must come from here.
		/// </summary>
		public override CY MO()
		{
			MUB.GifControlParams gifParams = new MUB.GifControlParams();

			gifParams.ColorDepth = (int)G.GetByName("ColorDepth").Value;
			gifParams.FastParse = (bool)G.GetByName("FastParse").Value;
			
			return gifParams;
		}

		/// <summary>
		/// Builds the empty raster page for the image OO described: size from the image descriptor
		/// rather than the logical screen, one channel of BitDepth bits in color space I, a fixed
		/// resolution, transparency taken from the palette OO placed in YL, and the metadata tree
		/// OO built in WL. QO is what writes pixel data into such a page.
		/// </summary>
		public override ImGearRasterPage RO(HY imageInfo)
		{
			MUB.GifImageInfo info = (MUB.GifImageInfo)imageInfo;
			ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.I);
			ImGearResolution resolution = new ImGearResolution();
			resolution.Units = ImGearResolutionUnits.INCHES;
			// Both axes get 0 over 1 in inch units; nothing from the file feeds the resolution.
			resolution.XNumerator = resolution.YNumerator = 0; 	resolution.XDenominator = resolution.YDenominator = 1;

			ImGearRasterPage page = new ImGearRasterPage(info.Image.Width, info.Image.Height, colorSpace, new int[] { info.BitDepth }, true);
			// Transparency needs three things: a palette in YL, bit 0 set in the graphic control
			// flags, and a transparent index inside the palette. Example: index 200 with a
			// 16-entry palette leaves the page without transparency. The page keeps the RGB color
			// rather than the index, which is why PrepareTransparency has to search the palette
			// for it when saving.
			if (info.YL != null) {
				if (info.IsTransparent) {
					if (info.GraphicControl.TransparentIndex < info.YL.Length) {
						page.Transparency = new ImGearTransparency(
							info.YL[info.GraphicControl.TransparentIndex].Red,
							info.YL[info.GraphicControl.TransparentIndex].Green,
							info.YL[info.GraphicControl.TransparentIndex].Blue);
					}
				}
			}
			page.DIB.ImageResolution = resolution;
			// WL is null when OO ran with loadMetadata false, so the page then gets no metadata
			// child.
			page.Metadata.Child = info.WL;
			return page;
		}

		/// <summary>
		/// Locates image pageIndex and returns a GifImageInfo describing it, with the stream left
		/// just past its descriptor and local color table. Blocks are taken in order: images before
		/// the target are skipped whole, extensions are read only while imageCount equals
		/// pageIndex, and the rest are skipped. Metadata goes into a tag-5 tree when loadMetadata
		/// is set. A trailer before the target raises ERR_IMAGE_ID_NOT_FOUND.
		/// </summary>
		public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY controlParams, DY callback, ImageGear.Formats.ImGearLoadOptions options)
		{
			stream.FC = (XY)0;
			stream.SB(0L, (EZ)0);
			// ReadHeader consumes the signature, version, logical screen descriptor and any global
			// color table, so the loop below starts at the first block.
			MUB.GifImageInfo info = ReadHeader(stream);
			// Kept on the info because QO, which reads the extensions after the image data, has no
			// options argument of its own.
			info.ParseXmp = options.ParseXMP;

			MUB.GifControlParams gifParams = (MUB.GifControlParams)controlParams;

			if (loadMetadata) {
				// Root tag 5 is the same tag CollectExtensions looks for when metadata is written
				// back, so trees made here can be fed to BP and FO.
				info.WL = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 5);
			}

			info.HasGraphicControl = false;
			// Collects the extension structs returned by ReadExtension in file order; only the
			// first graphic control among them is used below.
			ArrayList extensions = new ArrayList();
			bool found = false;
			uint imageCount = 0u;
			// The loop ends on the trailer (59) or when the target separator is found; any byte
			// other than 59, 44 or 33 raises ERR_META_INVALID_TAG_REFERENCED.
			while (!found) {
				byte blockId = stream.UB();
				if (blockId == 59) {
					break;
				}

				if (blockId == 44) {
					// Post-increment compares the old count. With pageIndex 1: the first separator
					// tests 0 == 1, is skipped and leaves imageCount at 1; the extensions that
					// follow match imageCount == pageIndex and are read; the second separator
					// tests 1 == 1 and ends the search.
					if (imageCount++ == pageIndex) {
						found = true;
					} else {
						// A skipped image spans its descriptor with optional local table, one
						// code-size byte (the 1 passed to SB) and its LZW data sub-blocks; all
						// three must be passed over to reach the next block id.
						SkipImageDescriptor(stream);
						stream.SB( 1L, (EZ)1 );
						SkipSubBlocks(stream);
					}
				} else if (blockId == 33) {
					// The switch only validates: the four known labels pass, anything else throws
					// before the extension body is touched.
					byte label = stream.UB();
					switch (label) {
					case 1:
						break;
					case 249:
						break;
					case 254:
						break;
					case byte.MaxValue:
						break;
					default:
						ImGearException.ThrowError(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED, "Ext", (int)label);
						break;
					}

					// Extensions before the first image belong to page 0, those between image k-1
					// and image k to page k. Extensions after the target image are left for QO.
					if (imageCount == pageIndex) {
						ReadExtension(stream, info.WL, extensions, label, loadMetadata, options.ParseXMP);
					} else {
						SkipExtension(stream, label);
					}
				} else {
					ImGearException.ThrowError(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED, "type", (int)blockId);
				}
			}

			if (found) {
				// On success the stream sits after the descriptor and local table, at the
				// code-size byte that QO takes first.
				ReadImageDescriptor(stream, info);
				if (loadMetadata) {
					info.AddImageMetadata(info.WL);
					// The local color table is added as a tag-64 leaf only when the flags declare
					// it and it was actually read.
					if ((info.Image.Flags & ColorTableFlag) == ColorTableFlag && info.Image.ColorTable != null) {
						int index = info.WL.Children.Add(
							new ImGearMetadataLeaf(
							ImGearMetadataFormats.mftGif87a,
							64, 
							info.Image.ColorTable, 
							ImGearNativeDataTypes.BYTE, 
							true));
					}
				}

				// Palette choice: the image's local table first, then the global table, and only
				// when both are absent a built-in palette chosen by BitDepth.
				byte[] colorTable = null;
				if ((info.Image.Flags & ColorTableFlag) == ColorTableFlag) {
					colorTable = info.Image.ColorTable;
				} else {
					if ((info.Screen.Flags & ColorTableFlag) == ColorTableFlag) {
						colorTable = info.Screen.ColorTable;
					} else {
						// BitDepth is always (flags & 7) + 1, from the screen flags or the local
						// flags, so it lies in 1 to 8 and one of these cases always applies.
						switch (info.BitDepth) {
							// 2 entry, standard black/white
						case 1:
							colorTable = MUB.DefaultPaletteMono;
							break;
							// 16-entry palette
						case 2:
						case 3:
						case 4:
							colorTable = MUB.DefaultPalette16;
							break;
							// Standard 256-color palette
						case 5:
						case 6:
						case 7:
						case 8:
							colorTable = MUB.DefaultPalette256;
							break;
						}
					}
				}
				// Only the first graphic control extension before the image counts. Without one,
				// GraphicControl stays zeroed and IsTransparent is false.
				foreach (object extension in extensions) {
					if (extension is MUB.GraphicControlExtension) {
						info.HasGraphicControl = true;
						info.GraphicControl = (MUB.GraphicControlExtension)extension;
						break;
					}
				}
				// The page palette holds EL.C(BitDepth) entries taken three bytes at a time from
				// the chosen table, so the table must be at least three times that long.
				if (colorTable != null) {
					int colorCount = EL.C(info.BitDepth);
					info.YL = new ImGearRGBQuad[colorCount];
					for (int i = 0; i < colorCount; i++) {
						int offset = i * 3;
						info.YL[i].Red = colorTable[offset];
						info.YL[i].Green = colorTable[offset + 1];
						info.YL[i].Blue = colorTable[offset + 2];
					}
				}
			} else {
				// Reached when the trailer comes before the requested image, for example pageIndex
				// 3 in a file with two images.
				ImGearException.ThrowError(ImGearErrorCodes.ERR_IMAGE_ID_NOT_FOUND);
			}
			return info;
		}
		/// <summary>
		/// Convenience overload with no callback and default ImGearLoadOptions, so XMP parsing
		/// follows that type's default ParseXMP.
		/// </summary>
		public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY controlParams)
		{ 
			return OO(stream, pageIndex, loadMetadata, controlParams, default(DY), new ImGearLoadOptions());
		}

		/// <summary>
		/// Copies a chain of size-prefixed data blocks verbatim, size bytes included, up to and
		/// including the zero-length terminator, so the target holds a complete chain.
		/// </summary>
		private void CopySubBlocks(FH source, FH target)
		{
			byte size = source.UB();
			target.XB(size);

			while (size != 0) {
				byte[] data = source.PC(size);
				NQ.E(data);
				target.XB(data);
				size = source.UB();
				target.XB(size);
			}
		}

		/// <summary>
		/// Copies one image after its separator byte: the eight bytes of position and size, the
		/// flags byte, the local color table when bit 128 is set, the code-size byte and the LZW
		/// data sub-blocks.
		/// </summary>
		private void CopyImageBlock(FH source, FH target)
		{
			target.XB(source.PC(8));
			byte flags = source.UB();
			target.XB(flags);
			if ((flags & 128) == 128) {
				// Table length is 3 * 2^((flags & 7) + 1); size field 7 gives 3 * 256 = 768 bytes,
				// size field 0 gives 6.
				long tableSize = 3 * (1 << (int)((flags & 7) + 1));
				target.XB(source.PC((int)tableSize));
			}
			target.XB(source.UB());
			CopySubBlocks(source, target);
		}

		/// <summary>
		/// Each accepted extension can be copied as a plain sub-block chain because its fixed part
		/// starts with its own size byte; a graphic control extension copies as 4, four data bytes,
		/// then 0. An unknown label throws after the label itself was already copied.
		/// </summary>
		private void CopyExtensionBlock(FH source, FH target)
		{
			byte label = source.UB();
			target.XB(label);
			switch (label) {
			case 1:
			case 249:
			case 254:
			case byte.MaxValue:
				CopySubBlocks(source, target);
				return;
			}

			ImGearException.ThrowError(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED, "Ext", (int)label);
		}

		/// <summary>
		/// Copies a GIF from source to target block by block while replacing the extensions around
		/// image pageIndex with ones rebuilt from metadata. Extensions are copied unchanged until
		/// the target image; from its separator to the next image, existing extensions are dropped,
		/// and for pageIndex 0 so are those before the first image. The leading list from
		/// CollectExtensions goes right before the target's separator and the trailing list right
		/// after its data.
		/// </summary>
		public override void FO(FH source, FH target, ImGearMetadataHead metadata, int pageIndex)
		{
			// Saved so that a missing page can hand the target's start back to SB before the error
			// is raised.
			long startPosition = target.PB;
			source.FC = (XY)0;
			target.FC = (XY)0;

			try {
				MUB.GifImageInfo info = ReadHeader(source);
				WriteHeader(target, info);
				int imageIndex = -1;
				byte blockId = source.UB();
				target.XB(blockId);
				// True from the start only for page 0, so extensions ahead of the first image are
				// treated as belonging to that page and are replaced.
				bool isTarget = (uint)pageIndex == 0u;
				while ((int)blockId != 59) {
					switch (blockId) {
					case 33:
						if (!isTarget) {
							CopyExtensionBlock(source, target);
						} else {
							// The loop has already copied the 33 introducer to the target; the -1
							// given to SB pairs with that byte, and the source extension is
							// skipped rather than copied.
							target.SB(-1L, (EZ)1);
							SkipExtension(source, source.UB());
						}
						break;
					case 44:
						imageIndex++;
						// Recomputed at every separator, so after the target image the flag turns
						// false at the next image and extensions are copied again.
						isTarget = (imageIndex == pageIndex || (uint)pageIndex == 0u && imageIndex == -1);
						if (isTarget) {
							ArrayList leadingList = new ArrayList();
							ArrayList trailingList = new ArrayList();
							CollectExtensions(metadata, leadingList, trailingList);
							// The same pairing with the 44 already copied: the leading extensions
							// are written first, then the separator again, the image itself, and
							// the trailing extensions.
							long position = target.SB(-1L, (EZ)1);
							WriteExtensions(target, leadingList);
							target.XB(blockId);
							CopyImageBlock(source, target);
							WriteExtensions(target, trailingList);
						} else {
							CopyImageBlock(source, target);
						}
						break;
					}
					blockId = source.UB();
					target.XB(blockId);
				}
				// imageIndex ends as the index of the last image; a larger pageIndex means the
				// page was never met, e.g. pageIndex 2 in a two-image file ends with imageIndex 1.
				if (pageIndex > imageIndex) {
					long restored = target.SB(startPosition, (EZ)0);
					ImGearException.ThrowError(ImGearErrorCodes.ERR_IMAGE_ID_NOT_FOUND);
				}
			} catch (EndOfStreamException) {
				// A source that ends before its trailer produces a warning rather than an
				// exception; the target keeps whatever was copied up to then.
				ImGearWarning.D(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED, "GIF Ext Block 0x01");
			}
		}

		/// <summary>
		/// Encodes a page as GIF. For pageIndex 0 a new header with a global palette is written;
		/// for any other index, an existing GIF with at least one image is appended to and its
		/// header reused. Then come the leading extensions (89 only), the image descriptor at 0,0,
		/// the LZW data, the trailing extensions (89 only) and the trailer. The page must fit one
		/// of the 1- to 8-bit palette formats DP offers.
		/// </summary>
		public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions options, CY controlParams)
		{
			// DP picks the palette format with validation on; a null result means no format fits
			// and the save stops with ERR_OPERATION_NOT_DEFINED. The using block disposes the
			// format when saving ends.
			using (FX colorFormat = DP(page, controlParams, compression, options, true)) {
				if (colorFormat == null) {
					ImGearException.ThrowError(ImGearErrorCodes.ERR_OPERATION_NOT_DEFINED, "GIF", 5, (int)compression);
				}
				MUB.GifControlParams gifParams = (MUB.GifControlParams)controlParams;
				stream.FC = (XY)0;
				bool appending = false;
				MUB.GifImageInfo info = null;
				// Appending requires the stream to already hold a valid signature and at least one
				// image; otherwise the fields ReadHeader filled are overwritten and a full header
				// is written.
				if (pageIndex != 0) {
					info = ReadHeader(stream);
					if ((int)info.Signature[0] == 71 && (int)info.Signature[1] == 73 && (int)info.Signature[2] == 70 && 
						(int)info.Version[0] == 56 && ((int)info.Version[1] == 55 || (int)info.Version[1] == 57) && (int)info.Version[2] == 97) {
						stream.SB(0L, (EZ)0);
						// EDB walks all blocks up to the trailer; the -1 given to SB afterwards
						// pairs with that trailer byte, which the final XB(59) writes again after
						// the appended image.
						int pageCount = EDB(stream);
						if (pageCount > 0) {
							appending = true;
							long position = stream.SB(-1L, (EZ)1);
						}
					}
				} else {
					info = new MUB.GifImageInfo();
				}
				MUB.ExtensionLists extensionLists = CollectExtensions(page, colorFormat);
				if (!appending) {
					info.Signature = NQ.A("GIF");
					if (gifParams.ColorDepth == 87) {
						info.Version = NQ.A("87a");
					} else {
						info.Version = NQ.A("89a");
					}
					info.Screen.Width = (ushort)page.DIB.Width;
					info.Screen.Height = (ushort)page.DIB.Height;
					info.Screen.BackgroundIndex = 0;
					info.Screen.PixelAspect = 0;
					// Bit 128 declares a global table and the low three bits hold bit depth minus
					// one. Example: colorFormat.C[0] = 8 gives 7 | 128 = 135, declaring a table of
					// 256 entries.
					info.Screen.Flags = (byte)((int)(colorFormat.C[0] - 1) | 128);
					ImGearRGBQuad[] palette = colorFormat.B.B;
					// The global table gets one three-byte RGB triple per entry of the chosen
					// format's palette.
					info.Screen.ColorTable = new byte[palette.Length * 3];
					for (int i = 0; i < palette.Length; i++) {
						int offset = i * 3;
						info.Screen.ColorTable[offset] = palette[i].Red;
						info.Screen.ColorTable[offset + 1] = palette[i].Green;
						info.Screen.ColorTable[offset + 2] = palette[i].Blue;
					}
					WriteHeader(stream, info);
				}
				// Only version 89 output carries extensions; with 87 the metadata-derived
				// extensions, including the transparency one, are not written.
				if (gifParams.ColorDepth == 89) {
					WriteExtensions(stream, extensionLists.Leading);
				}

				// The descriptor always sits at 0,0 with the page size, and ColorTable is never
				// set here, so no local table follows.
				info.Image.Left = 0;
				info.Image.Top = 0;
				info.Image.Width = (ushort)page.DIB.Width;
				info.Image.Height = (ushort)page.DIB.Height;
				// Bit 64 is the interlace flag; WriteImageData reads it back from info.Image.Flags
				// to order rows. Without FastParse, Flags stays zero both for a new info and when
				// appending, since ReadHeader never fills Image.
				if (gifParams.FastParse) {
					info.Image.Flags = 64;
				}
				WriteImageDescriptor(stream, info.Image);
				WriteImageData(page, stream, info, colorFormat);
				if (gifParams.ColorDepth == 89) {
					WriteExtensions(stream, extensionLists.Trailing);
				}
				// A trailer closes the file after every save, appends included.
				stream.XB((byte)59);
			}
		}

		/// <summary>
		/// Flattens the page into one byte per pixel in file row order, LZW-encodes it in one pass
		/// with ZXB at the format's bit depth, and writes the code-size byte, the compressed bytes
		/// as sub-blocks of at most 255 bytes and a zero terminator.
		/// </summary>
		private void WriteImageData(ImGearRasterPage page, FH stream, MUB.GifImageInfo info, FX colorFormat)
		{
			ImGearDIB dib = page.DIB;
			int bitDepth = (int)colorFormat.C[0];
			ZXB encoder = new ZXB(bitDepth, true);
			FH compressed;
			compressed = FH.DC();
			bool interlaced = (info.Image.Flags & MUB.InterlaceFlag) == MUB.InterlaceFlag;
			int packedSize = MUB.GetPackedRowSize((int)dib.Width, 1);
			byte[] packedRow = new byte[packedSize];
			byte[] pixels = new byte[(int)(dib.Width * dib.Height)];
			// Interlace order: pass 0 takes rows 0, 8, 16 and so on, pass 1 starts at 4 step 8,
			// pass 2 at 2 step 4, pass 3 at 1 step 2; the while loop passes over passes that have
			// no rows. Example: height 10 yields 0, 8, 4, 2, 6, 1, 3, 5, 7, 9, and output row i
			// holds source row row.
			int pass = 0;
			int row = -8;
			int step = 8;
			for (int i = 0; i < (int)dib.Height; i++) {
				int offset = (int)(dib.Width * i);
				if (interlaced) {
					row += step;
					while (row >= (int)dib.Height) {
						switch (++pass) {
						case 1:
							row = 4;
							step = 8;
							break;
						case 2:
							row = 2;
							step = 4;
							break;
						case 3:
							row = 1;
							step = 2;
							break;
						}
					}
				} else {
					row = i;
				}
				ImGearArrayRef raster = colorFormat.K(dib, row, colorFormat);
				// 1-bit pages take a separate path: the row goes through WN.S into packedRow,
				// sized by GetPackedRowSize for one bit per pixel, and through WN.Z into pixels;
				// other depths are copied straight from the raster.
				if (dib.BitDepth == 1) {
					WN.S((int[])raster.Content, packedRow, 0, packedSize);
					WN.Z(packedRow, 0, pixels, offset, (int)dib.Width);
				} else {
					System.Array.Copy((byte[])raster.Content, raster.Offset, pixels, offset, (int)dib.Width);
				}
			}
			encoder.P(pixels, compressed);
			// 1-bit images declare a code size of 2, every other depth declares itself; the
			// encoder was still built with the unadjusted depth.
			byte codeSize = (byte)((bitDepth != 1) ? bitDepth : 2);
			stream.XB(codeSize);
			int remaining = (int)compressed.PB;
			long position = compressed.SB(0L, (EZ)0);
			// blockSize stays 255 until fewer bytes remain. Example: 600 compressed bytes go out
			// as blocks of 255, 255 and 90, then the zero terminator after the loop.
			for (byte blockSize = 255; remaining != 0; remaining -= (int)blockSize) {
				if (remaining < 255) {
					blockSize = (byte)remaining;
				}
				stream.XB((byte)blockSize);
				byte[] buffer = compressed.PC((int)blockSize);
				stream.XB(buffer, 0, (int)blockSize);
			}
			stream.XB((byte)0);
		}

		/// <summary>
		/// Decodes the image whose descriptor OO just read: takes the code-size byte, gathers the
		/// data sub-blocks into one buffer, LZW-decodes it with NTB, and places each decoded row
		/// into the page, mapping interlaced order back to screen rows. When OO built metadata, it
		/// then reads the extensions that follow the image into a separate tree.
		/// </summary>
		public override void QO(ImGearRasterPage page, FH stream, HY imageInfo)
		{
			ImGearDIB dib = page.DIB;
			MUB.GifImageInfo info = (MUB.GifImageInfo)imageInfo;
			int codeSize = stream.UB();
			NTB decoder = new NTB(codeSize, true);
			FH compressed = FH.DC();
			try {
				byte blockSize;
				// Sub-block payloads are appended without their size bytes; a stream that ends
				// mid-chain only warns, and decoding proceeds on what was gathered.
				while ((blockSize = stream.UB()) != 0) {
					compressed.XB(stream.PC((int)blockSize));
				}
			} catch (EndOfStreamException) {
				ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, "GIF-LZW");
			}
			long position = compressed.SB(0L, (EZ)0);
			byte[] pixels = decoder.Q(compressed, 0u);
			bool interlaced = (info.Image.Flags & MUB.InterlaceFlag) == MUB.InterlaceFlag;
			int packedSize = MUB.GetPackedRowSize((int)dib.Width, 1);
			byte[] packedRow = new byte[packedSize];
			int[] unpackedRow = WN.O((int)dib.Width);
			int pass = 0;
			int row = -8;
			int step = 8;
			// The same pass walk as WriteImageData, used in reverse: decoded row i is stored into
			// page row row, so with height 10 the fourth decoded row goes to row 2.
			for (int i = 0; i < (int)dib.Height; i++) {
				int offset = (int)(dib.Width * i);
				if (interlaced) {
					row += step;
					while (row >= (int)dib.Height) {
						switch (++pass) {
						case 1:
							row = 4;
							step = 8;
							break;
						case 2:
							row = 2;
							step = 4;
							break;
						case 3:
							row = 1;
							step = 2;
							break;
						}
					}
				} else {
					row = i;
				}
				// 1-bit pages are written through the DIB cast to WY and its F array, after the
				// decoded bytes pass through WN.AB and WN.R; other depths copy bytes into the
				// raster directly.
				if (dib.BitDepth == 1) {
					WY bitonalDib = (WY)page.DIB;
					WN.AB(pixels, offset, packedRow, packedSize, (int)dib.Width);
					WN.R(packedRow, 0, unpackedRow, (int)dib.Width);
					bitonalDib.F[row] = WN.P(unpackedRow);
				} else {
					ImGearArrayRef raster = dib.GetRaster(row);
					// When decoding produced fewer bytes than the image needs, the last covered
					// row may be partial (Math.Min), and the first row with no data stops the loop
					// with a warning, leaving the remaining rows untouched.
					if (pixels.Length - offset > 0) {
						System.Array.Copy(pixels, offset, (byte[])raster.Content, raster.Offset, System.Math.Min((int)dib.Width, pixels.Length - offset));
					} else {
						ImGearWarning.D( ImGearErrorCodes.ERR_RASTER_MEMORY_COORRUPT, "GIF-LZW: data insufficient"  );
						break;
					}
				}
			}
			// Runs only when metadata was requested, since WL is null otherwise. Extensions after
			// the image are gathered until the next separator, the trailer or any other
			// non-extension byte, and the byte that stops the loop has already been taken.
			if (info.WL != null) {
				ArrayList extensions = new ArrayList();
				// Tag 4095 groups the after-image extensions; the tree is attached to WL only if
				// something was read into it.
				ImGearMetadataTree trailingTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 4095);
				try {
					while (true) {
						byte blockId = stream.UB();
						if (blockId == 59 || blockId == 44) {
							break;
						}
						if (blockId != 33) {
							break;
						}
						byte label = stream.UB();
						switch (label) {
						case 1:
							break;
						case 249:
							break;
						case 254:
							break;
						case byte.MaxValue:
							break;
						default:
							ImGearException.ThrowError(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED, "Ext", (int)label);
							break;
						}
						ReadExtension(stream, trailingTree, extensions, label, true, info.ParseXmp);
					}
				} catch (EndOfStreamException) {
					ImGearWarning.D(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED, "GIF Ext Block 0x01");
				}
				if (trailingTree.Children.Count > 0) {
					info.WL.Children.Add(trailingTree);
				}
			}
		}

		/// <summary>
		/// Parses the signature, version and logical screen descriptor in file order and, when flag
		/// bit 128 is set, the global color table of 3 * 2^BitDepth bytes. BitDepth comes from the
		/// size field whether or not a table is present. Example: flags 247 has size field 7, so
		/// BitDepth is 8 and a 768-byte table follows.
		/// </summary>
		private static MUB.GifImageInfo ReadHeader(FH stream)
		{
			MUB.GifImageInfo result = new MUB.GifImageInfo();
			result.Signature = stream.PC(3);
			result.Version = stream.PC(3);
			result.Screen.Width = (ushort)stream.HC();
			result.Screen.Height = (ushort)stream.HC();
			result.Screen.Flags = stream.UB();
			result.Screen.BackgroundIndex = stream.UB();
			result.Screen.PixelAspect = stream.UB();
			result.BitDepth = (byte)((result.Screen.Flags & 7) + 1);
			if ((result.Screen.Flags & 128) == 128) {
				if (result.BitDepth == 0) {
					ImGearException.ThrowError(ImGearErrorCodes.ERR_INVALID_BITDEPTH, "GIF", (int)result.BitDepth);
				}
				int length = 3 * (1 << result.BitDepth);
				result.Screen.ColorTable = stream.PC(length);
			}
			return result;
		}

		/// <summary>
		/// Passes over an image descriptor whose separator was already taken: eight bytes of
		/// position and size, the flags byte, and the local color table when bit 128 is set. The
		/// code-size byte and data sub-blocks are left to the caller.
		/// </summary>
		private static void SkipImageDescriptor(FH stream)
		{
			long position = stream.SB(8L, (EZ)1);
			byte flags = stream.UB();
			if ((flags & 128) == 128) {
				long tableSize = 3 * (1 << ((flags & 7) + 1));
				position = stream.SB(tableSize, (EZ)1);
			}
		}

		/// <summary>
		/// Passes over a chain of size-prefixed blocks, ending just after the zero-length
		/// terminator.
		/// </summary>
		private static void SkipSubBlocks(FH stream)
		{
			byte size = stream.UB();
			while (size != 0) {
				long position = stream.SB((long)size, (EZ)1);
				size = stream.UB();
			}
		}

		/// <summary>
		/// Labels outside the four known ones fall through with nothing consumed; every caller
		/// validates the label first.
		/// </summary>
		private static void SkipExtension(FH stream, byte label)
		{
			switch (label) {
			case 1:
				SkipPlainTextExtension(stream);
				break;
			case 249:
				SkipGraphicControlExtension(stream);
				break;
			case 254:
				SkipCommentExtension(stream);
				break;
			case 255:
				SkipApplicationExtension(stream);
				break;
			}
		}

		/// <summary>
		/// Six bytes: the size byte 4, the four data bytes and the zero terminator.
		/// </summary>
		private static void SkipGraphicControlExtension(FH stream)
		{
			stream.SB(6L, (EZ)1);
		}

		/// <summary>
		/// Thirteen covers the size byte 12 and its twelve bytes; the text follows as sub-blocks.
		/// If either step throws, SkipSubBlocks is tried once more from wherever the stream then
		/// stands.
		/// </summary>
		private static void SkipPlainTextExtension(FH stream)
		{
			try {
				stream.SB((long)13, (EZ)1);
				SkipSubBlocks(stream);
			} catch {
				SkipSubBlocks(stream);
			}
		}

		/// <summary>
		/// A comment extension has no fixed block, only text sub-blocks.
		/// </summary>
		private static void SkipCommentExtension(FH stream)
		{
			MUB.SkipSubBlocks(stream);
		}

		/// <summary>
		/// The application block's own size byte (normally 11) gives how much identifier and code
		/// to pass over before the data sub-blocks.
		/// </summary>
		private static void SkipApplicationExtension(FH stream)
		{
			byte blockSize = stream.UB();
			long position = stream.SB((long)blockSize, (EZ)1);
			SkipSubBlocks(stream);
		}

		/// <summary>
		/// Reads the extension body after its label, adding metadata to tree when loadMetadata is
		/// set, and appends the boxed struct to extensions so OO can look for a graphic control
		/// among them. Callers pass only the four validated labels.
		/// </summary>
		private void ReadExtension(FH stream, ImGearMetadataTree tree, ArrayList extensions, byte label, bool loadMetadata, bool parseXmp)
		{
			object extension = null;
			switch (label) {
				case 249: extension = this.ReadGraphicControlExtension(stream, tree, loadMetadata); break;
				case 1: extension = this.ReadPlainTextExtension(stream, tree, loadMetadata); break;
				case 254: extension = this.ReadCommentExtension(stream, tree, loadMetadata); break;
				case 255: extension = this.ReadApplicationExtension(stream, tree, loadMetadata, parseXmp); break;
			}
			int index = extensions.Add(extension);
		}

		/// <summary>
		/// Reads a graphic control extension: size byte, packed flags, two-byte delay, transparent
		/// index and terminator. With metadata on, the delay (3989) and index (3990) go directly
		/// under a tag-249 tree and the three flag fields under a tag-3985 subtree, the layout
		/// BuildGraphicControlExtension reads back.
		/// </summary>
		private object ReadGraphicControlExtension(FH stream, ImGearMetadataTree tree, bool loadMetadata)
		{
			MUB.GraphicControlExtension result;
			result = default(MUB.GraphicControlExtension);
			ImGearMetadataTree extensionTree = null;
			ImGearMetadataTree flagsTree = null;
			if (loadMetadata) {
				extensionTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 249);
				flagsTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 3985);
			}

			try {
				byte blockSize = stream.UB();
				result.Flags = stream.UB();
				if (loadMetadata) {
					// Disposal is bits 2 to 4, user input bit 1, transparency bit 0. Example:
					// flags 9 gives disposal (9 >> 2) & 7 = 2, user input false and transparency
					// true.
					byte disposal = (byte)((result.Flags >> 2) & 7);
					int index = flagsTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 3986, 
						disposal, ImGearNativeDataTypes.BYTE, false));
					bool flag = (result.Flags & 2) == 2;
					flagsTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 3987, 
						flag, ImGearNativeDataTypes.BOOL, false));
					flag = ((result.Flags & 1) == 1);
					flagsTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 3988, 
						flag, ImGearNativeDataTypes.BOOL, false));
				}

				result.DelayTime = (ushort)stream.HC();
				if (loadMetadata) {
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 3989, 
						result.DelayTime, ImGearNativeDataTypes.SHORT, false));
				}

				result.TransparentIndex = stream.UB();
				if (loadMetadata) {
					extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 3990, 
						result.TransparentIndex, ImGearNativeDataTypes.BYTE, false));
				}

				// A non-zero byte where the terminator belongs raises an error, whereas a stream
				// ending early only warns and returns the fields read so far.
				if (stream.UB() != 0) {
					ImGearException.ThrowError(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED);
				}
			} catch (EndOfStreamException) {
				ImGearWarning.D(ImGearErrorCodes.ERR_INVALID_COMMENT, "GIF Graphic Control Ext Block");
			}
			// Subtrees are attached only when non-empty, so an extension cut off at its first byte
			// adds nothing to the tree.
			if (loadMetadata) {
				if (flagsTree.Children.Count > 0) {
					int index = extensionTree.Children.Add(flagsTree);
				}
				if (extensionTree.Children.Count > 0) {
					int index = tree.Children.Add(extensionTree);
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a plain text extension: size byte, four two-byte grid values, cell width and
		/// height, foreground and background color indexes, then text sub-blocks. Each value
		/// becomes a leaf tagged 17 to 25 under a tag-1 tree that is attached only when non-empty.
		/// </summary>
		private object ReadPlainTextExtension(FH stream, ImGearMetadataTree tree, bool loadMetadata)
		{
			MUB.PlainTextExtension result;
			result = default(MUB.PlainTextExtension);
			ImGearMetadataTree extensionTree = null;
			if (loadMetadata) {
				extensionTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 1);
			}

			try {
				byte blockSize = stream.UB();
				result.GridLeft = (ushort)stream.HC();
				if (loadMetadata) {
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 17, 
						result.GridLeft, ImGearNativeDataTypes.SHORT, false));
				}

				result.GridTop = (ushort)stream.HC();
				if (loadMetadata) {
					extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 18, 
						result.GridTop, ImGearNativeDataTypes.SHORT, false));
				}

				result.GridWidth = (ushort)stream.HC();
				if (loadMetadata) {
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 19, 
						result.GridWidth, ImGearNativeDataTypes.SHORT, false));
				}

				result.GridHeight = (ushort)stream.HC();
				if (loadMetadata) {
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 20, 
						result.GridHeight, ImGearNativeDataTypes.SHORT, false));
				}

				result.CellWidth = stream.UB();
				if (loadMetadata) {
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 21, 
						result.CellWidth, ImGearNativeDataTypes.BYTE, false));
				}

				result.CellHeight = stream.UB();
				if (loadMetadata) {
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 22, 
						result.CellHeight, ImGearNativeDataTypes.BYTE, false));
				}

				result.ForeColorIndex = stream.UB();
				if (loadMetadata) {
					extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 23, 
						result.ForeColorIndex, ImGearNativeDataTypes.BYTE, false));
				}

				result.BackColorIndex = stream.UB();
				if (loadMetadata) {
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 24, 
						result.BackColorIndex, ImGearNativeDataTypes.BYTE, false));
				}

				// The text may span several sub-blocks; ReadSubBlocks joins them before the string
				// leaf is built from them.
				result.Text = this.ReadSubBlocks(stream);
				if (loadMetadata) {
					extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 25,
						NQ.E(result.Text.Length, result.Text, 0), ImGearNativeDataTypes.STRING, false));
				}
			} catch (EndOfStreamException) {
				ImGearWarning.D(ImGearErrorCodes.ERR_INVALID_COMMENT, "GIF Graphic Control Ext Block");
			}
			if (loadMetadata) {
				if (extensionTree.Children.Count > 0) {
					tree.Children.Add(extensionTree);
				}
			}

			return result;
		}

		/// <summary>
		/// The comment text is joined from its sub-blocks and stored as a tag-254 leaf directly on
		/// tree, without the wrapping subtree the other extensions use.
		/// </summary>
		private object ReadCommentExtension(FH stream, ImGearMetadataTree tree, bool loadMetadata)
		{
			MUB.CommentExtension result;
			result = default(MUB.CommentExtension);
			try {
				result.Text = this.ReadSubBlocks(stream);
				if (loadMetadata) {
					tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 254, NQ.E(result.Text.Length, result.Text, 0), ImGearNativeDataTypes.STRING, false));
				}
			} catch (EndOfStreamException) {
				ImGearWarning.D(ImGearErrorCodes.ERR_INVALID_COMMENT, "GIF Comment Ext Block");
			}

			return result;
		}

		/// <summary>
		/// Parses an XMP packet stored as application extension data. The last 257 bytes are left
		/// out: with 1000 bytes of data, the first 743 go to HSB.O as a read-only MemoryStream.
		/// Data of 257 bytes or less yields an empty tag-4084 tree and a warning instead, so
		/// callers always get a tree.
		/// </summary>
		private ImGearMetadataTree ParseXmpBlock(byte[] data)
		{
			ImGearMetadataTree xmpTree = null;

			// The last 257 bytes of the block hold the XMP magic trailer.
			int length = data.Length - 257;
			if (0 < length) {
				xmpTree = HSB.O(new MemoryStream(data, 0, length, false));
				xmpTree.Format = ImGearMetadataFormats.mftGif87a;
				xmpTree.Tag = 4084;
				xmpTree.Name = "XMP Block in extension";
			} else {
				ImGearWarning.D(ImGearErrorCodes.ERR_INVALID_COMMENT, "Insufficient data in XMP Extension Block");
				xmpTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 4084, "XMP Block in extension");
			}

			return xmpTree;
		}

		/// <summary>
		/// Reads an application extension: a size byte, an identifier of up to eight bytes, the
		/// rest of the block as the authentication code, then data sub-blocks. Identifier (4081),
		/// code (4082) and data go under a tag-255 tree; when XMP parsing is on and identifier and
		/// three-byte code match the XMP values, the data is parsed into an XMP tree instead of
		/// kept as a raw 4083 leaf.
		/// </summary>
		private object ReadApplicationExtension(FH stream, ImGearMetadataTree tree, bool loadMetadata, bool parseXmp)
		{
			MUB.ApplicationExtension result;
			result = default(MUB.ApplicationExtension);
			ImGearMetadataTree extensionTree = null;
			if (loadMetadata) {
				extensionTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 255);
			}

			try {
				byte blockSize = stream.UB();
				string identifier = string.Empty;
				// The block size is split between identifier and code: 11 gives 8 and 3, while a
				// size of 5 gives a 5-byte identifier and an empty code.
				int identifierLength = Math.Min((int)blockSize, 8);
				result.Identifier = stream.PC(identifierLength);
				byte[] authCode;
				if (loadMetadata) {
					identifier = NQ.E(result.Identifier);
					int index = extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 4081, 
						identifier, ImGearNativeDataTypes.STRING, false));
				}

				authCode = stream.PC((int)blockSize - identifierLength);
				result.AuthCode = authCode;
				if (loadMetadata) {
					extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 4082, 
						result.AuthCode, ImGearNativeDataTypes.BYTE, false));
				}

				result.Data = this.ReadSubBlocks(stream);
				if (loadMetadata) {
					// The identifier string is computed only when metadata is loaded, which is
					// also the only time this test runs. On the XMP path the identifier and code
					// leaves are passed again to Children.P with their last argument true before
					// the parsed tree is added.
					if (parseXmp && identifier == XmpApplicationId && result.AuthCode.Length == 3 && result.AuthCode[0] == 88 && result.AuthCode[1] == 77 && result.AuthCode[2] == 80) {
						int idIndex = extensionTree.Children.P(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 4081, 
							identifier, ImGearNativeDataTypes.STRING, true));
						int authIndex = extensionTree.Children.P(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 4082, 
							result.AuthCode, ImGearNativeDataTypes.BYTE, true));
						int xmpIndex = extensionTree.Children.Add(this.ParseXmpBlock(result.Data));
					} else {
						extensionTree.Children.Add(new ImGearMetadataLeaf( ImGearMetadataFormats.mftGif87a, 4083, 
							result.Data, ImGearNativeDataTypes.BYTE, false));
					}
				}
			} catch (EndOfStreamException) {
				ImGearWarning.D(ImGearErrorCodes.ERR_INVALID_COMMENT, "GIF Comment Ext Block");
			}

			if (loadMetadata) {
				if (extensionTree.Children.Count > 0) {
					tree.Children.Add(extensionTree);
				}
			}

			return result;
		}

		/// <summary>
		/// Joins the payloads of a sub-block chain, dropping the size bytes. A chain that starts
		/// with 0 gathers nothing; a stream ending mid-chain yields the bytes gathered so far after
		/// a warning.
		/// </summary>
		private byte[] ReadSubBlocks(FH stream)
		{
			byte[] data = null;
			FH buffer = FH.DC();

			try {
				byte size;
				while ((size = stream.UB()) != 0) {
					byte[] block = stream.PC(size);
					buffer.XB(block);
				}
			} catch (EndOfStreamException) {
				ImGearWarning.D(ImGearErrorCodes.ERR_INVALID_COMMENT, "GIF Comment Block");
			}

			int length = (int)buffer.PB;
			buffer.SB(0L, (EZ)0);
			data = buffer.PC(length);

			return data;
		}

		/// <summary>
		/// Parses the descriptor after its separator: left, top, width, height and flags, then the
		/// local color table when bit 128 is set. Only then is BitDepth replaced by the local size
		/// field; otherwise the screen value from ReadHeader stays in force.
		/// </summary>
		private void ReadImageDescriptor(FH stream, MUB.GifImageInfo info)
		{
			info.Image.Left = (ushort)stream.HC();
			info.Image.Top = (ushort)stream.HC();
			info.Image.Width = (ushort)stream.HC();
			info.Image.Height = (ushort)stream.HC();
			info.Image.Flags = stream.UB();

			if ((info.Image.Flags & 128) == 128) {
				info.BitDepth = (byte)((info.Image.Flags & 7) + 1);
				if (info.BitDepth == 0) {
					ImGearException.ThrowError(ImGearErrorCodes.ERR_INVALID_BITDEPTH, "GIF", (int)info.BitDepth);
				}
				int length = 3 * (1 << info.BitDepth);
				info.Image.ColorTable = stream.PC(length);
			}
		}

		/// <summary>
		/// Counts images by the same walk as TN, but without FC reset or any SB call around it; BP
		/// calls it to decide whether it may append.
		/// </summary>
		public int EDB(FH stream)
		{
			MUB.GifFileInfo fileInfo = new MUB.GifFileInfo();
			fileInfo.Read(stream);
			int pageCount = fileInfo.L;
			return pageCount;
		}

		/// <summary>
		/// Returns a GifFileInfo whose metadata holds only the header and logical screen subtrees;
		/// image-level metadata comes from OO.
		/// </summary>
		public override JY ZO(FH stream, bool loadMetadata, CY controlParams)
		{
			stream.FC = (XY)0;
			long position = stream.PB;
			MUB.GifFileInfo fileInfo = new MUB.GifFileInfo();
			fileInfo.Read(stream);
			fileInfo.BuildMetadata();
			long restored = stream.SB(position, (EZ)0);
			return fileInfo;
		}

		/// <summary>
		/// When the page metadata is not in GIF format, any XMP tree HSB.AC yields is packed by
		/// BuildXmpPacket into an application extension with the XMP identifier and the fixed
		/// three-byte code. CollectExtensions passes its trailing list, so this extension is
		/// written after the image data.
		/// </summary>
		private void AddXmpFromForeignMetadata(ImGearMetadataHead metadata, ArrayList extensions, ImGearPage page, FX colorFormat)
		{
			if (metadata.Format != ImGearMetadataFormats.mftGif87a) {
				ImGearMetadataTree xmpTree = HSB.AC(metadata);
				if (xmpTree != null) {
					MUB.ApplicationExtension extension;
					extension = default(MUB.ApplicationExtension);
					extension.Data = this.BuildXmpPacket(xmpTree, page, colorFormat);
					extension.Identifier = NQ.A(XmpApplicationId);
					extension.AuthCode = new byte[] {
						88,
						77,
						80
					};
					int index = extensions.Add(extension);
				}
			}
		}

		/// <summary>
		/// Builds the extension lists BP writes from the page metadata. A GIF tree with root tag 5,
		/// as OO creates, is mapped child by child into structs; metadata of any other format
		/// contributes only XMP. The transparency extension is added or patched last.
		/// </summary>
		private MUB.ExtensionLists CollectExtensions(ImGearRasterPage page, FX colorFormat)
		{
			MUB.ExtensionLists lists = new MUB.ExtensionLists();
			ImGearMetadataNode child = (page.Metadata != null) ? page.Metadata.Child : null;
			if (child != null && child is ImGearMetadataTree) {
				ImGearMetadataTree root = (ImGearMetadataTree)child;
				if (root.Format == ImGearMetadataFormats.mftGif87a && root.Tag == 5) {
					foreach (object obj in root.Children) {
						ImGearMetadataNode node = (ImGearMetadataNode)obj;
						// A child in another format, or a leaf with null data, ends the whole scan
						// rather than just that child.
						if (node.Format != ImGearMetadataFormats.mftGif87a) {
							break;
						}
						if (node is ImGearMetadataLeaf) {
							ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
							if (leaf.Data == null) {
								break;
							}
							ImGearGIFTagIDs tag = (ImGearGIFTagIDs)leaf.Tag;
							// A leaf with the header-extension tag becomes a comment extension in
							// the leading list; other leaves are ignored.
							if (tag == ImGearGIFTagIDs.gifeHeaderExtension) {
								MUB.CommentExtension comment = default(MUB.CommentExtension);
								comment.Text = NQ.A((string)leaf.Data);
								lists.Leading.Add(comment);
							}
						} else if (node is ImGearMetadataTree) {
							ImGearMetadataTree subtree = (ImGearMetadataTree)node;
							ImGearGIFTagIDs subtreeTag = (ImGearGIFTagIDs)subtree.Tag;
							// The nested tests send plain text subtrees to the
							// BuildPlainTextExtension call after the if, graphic control to
							// BuildGraphicControlExtension, application to
							// BuildApplicationExtension and the extension-block tree into the
							// trailing list; every other tag continues to the next child.
							if (subtreeTag <= ImGearGIFTagIDs.gitGraphicControlExtension) {
								if (subtreeTag != ImGearGIFTagIDs.gitPlainTextExtension) {
									if (subtreeTag != ImGearGIFTagIDs.gitGraphicControlExtension) {
										continue;
									}
									this.BuildGraphicControlExtension(subtree, lists.Leading);
									continue;
								}
							} else {
								if (subtreeTag == ImGearGIFTagIDs.gitApplicationExtension) {
									this.BuildApplicationExtension(subtree, lists.Leading, page, colorFormat);
									continue;
								}
								if (subtreeTag != ImGearGIFTagIDs.gifTreeExtensionBlock) {
									continue;
								}
								this.CollectExtensionBlockTree(subtree, lists.Trailing, page, colorFormat);
								continue;
							}
							this.BuildPlainTextExtension(subtree, lists.Leading);
						}
					}
				} else {
					this.AddXmpFromForeignMetadata(page.Metadata, lists.Trailing, page, colorFormat);
				}
			}
			// Runs whatever the metadata held, so a transparent page gets a graphic control
			// extension even without GIF metadata.
			PrepareTransparency(ref lists, page, colorFormat);
			return lists;
		}

		/// <summary>
		/// The same walk as the page overload, used by FO. With no page or color format,
		/// application and extension-block subtrees are built with nulls, so BuildXmpPacket skips
		/// HSB.MC and HSB.RC; non-GIF metadata contributes nothing and no transparency step runs.
		/// </summary>
		private void CollectExtensions( ImGearMetadataHead metadata, ArrayList leading, ArrayList trailing )
		{
			ImGearMetadataNode child = metadata.Child;

			if( child != null )
			{
				if ( child is ImGearMetadataTree )
				{
					ImGearMetadataTree root = (ImGearMetadataTree)child;
					if( root.Format == ImGearMetadataFormats.mftGif87a &&
						root.Tag == 5 )
					{
						foreach (object obj in root.Children)
						{
							ImGearMetadataNode node = (ImGearMetadataNode)obj;
							if( node.Format != ImGearMetadataFormats.mftGif87a )
							{
								break;
							}

							if( node is ImGearMetadataLeaf )
							{
								ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
								if( leaf.Data == null )
								{
									break;
								}

								ImGearGIFTagIDs tag = (ImGearGIFTagIDs)leaf.Tag;
								if (tag == ImGearGIFTagIDs.gifeHeaderExtension) {
									MUB.CommentExtension comment = default(MUB.CommentExtension);
									comment.Text = NQ.A((string)leaf.Data);
									leading.Add(comment);
								}
							}
							else if( node is ImGearMetadataTree )
							{
								ImGearMetadataTree subtree = (ImGearMetadataTree)node;
								ImGearGIFTagIDs subtreeTag = (ImGearGIFTagIDs)subtree.Tag;

								if ( subtreeTag <= ImGearGIFTagIDs.gitGraphicControlExtension )
								{
									if (subtreeTag != ImGearGIFTagIDs.gitPlainTextExtension)
									{
										if( subtreeTag != ImGearGIFTagIDs.gitGraphicControlExtension )
										{
											continue;
										}
										BuildGraphicControlExtension(subtree, leading);
										continue;
									}
								}
								else
								{
									if (subtreeTag == ImGearGIFTagIDs.gitApplicationExtension)
									{
										BuildApplicationExtension(subtree, leading, null, null);
										continue;
									}
									if (subtreeTag != ImGearGIFTagIDs.gifTreeExtensionBlock)
									{
										continue;
									}
									CollectExtensionBlockTree(subtree, trailing, null, null);
									continue;
								}
								BuildPlainTextExtension(subtree, leading);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes the leading list carry the page's transparent color as a palette index. The
		/// palette comes from the chosen format, else from the DIB; without transparency or any
		/// palette, or when the color is not in the palette, the lists stay as they are.
		/// </summary>
		private void PrepareTransparency(ref MUB.ExtensionLists lists, ImGearRasterPage page, FX colorFormat)
		{
			// this only needs to happen if we have a transparency.
			if (null == page.Transparency)
				return;

			ImGearRGBQuad[] pal;

			if( colorFormat.B.B != null )
				pal = colorFormat.B.B;
			else
				pal = page.DIB.Palette;

			// if there is no palette, then we can't prepare the transparent index...this would be weird.
			if( null == pal )
				return;

			// The search runs from the end, so the last graphic control extension in the list is
			// the one patched; count ends at -1 when there is none.
			int count = lists.Leading.Count - 1;
			while (0 <= count)
			{
				if (lists.Leading[count] is MUB.GraphicControlExtension)
				{
					break;
				}
				count--;
			}

			// Also from the end, so duplicate colors resolve to the highest index: with entries
			// black, white, white and a white transparent color, index 2 is used.
			int count2 = pal.Length - 1;
			while (0 <= count2)
			{
				if (pal[count2].Red == page.Transparency.DisplayColor.Red &&
					pal[count2].Green == page.Transparency.DisplayColor.Green &&
					pal[count2].Blue == page.Transparency.DisplayColor.Blue)
				{
					break;
				}
				count2--;
			}
			if( ( count2 >= 0 ) && ( count2 < pal.Length ) )
			{
				if (0 <= count)
				{
					// The list holds boxed structs, so the unboxed copy is changed and stored
					// back; without the assignment the list would keep the old values.
					MUB.GraphicControlExtension extension = (MUB.GraphicControlExtension)lists.Leading[count];
					extension.TransparentIndex = (byte)count2;
					extension.Flags |= 1;
					lists.Leading[count] = extension;
				}
				else
				{
					// Otherwise a new extension with only the transparency bit set, zero delay and
					// the found index is appended after the other leading extensions.
					MUB.GraphicControlExtension extension;
					extension = default(MUB.GraphicControlExtension);
					extension.DelayTime = 0;
					extension.TransparentIndex = (byte)count2;
					extension.Flags = 1;
					int index = lists.Leading.Add(extension);
				}
			}
		}

		/// <summary>
		/// Maps the children of an extension-block tree into extensions. Only subtrees tagged
		/// graphic control, plain text or application are built; leaves and other tags are passed
		/// over.
		/// </summary>
		private void CollectExtensionBlockTree( ImGearMetadataTree tree, ArrayList extensions, ImGearPage page, FX colorFormat )
		{
			foreach (object obj in tree.Children)
			{
				ImGearMetadataNode node = (ImGearMetadataNode)obj;
				if (node is ImGearMetadataTree)
				{
					ImGearMetadataTree subtree = (ImGearMetadataTree)node;
					switch ((ImGearGIFTagIDs)subtree.Tag)
					{
					case ImGearGIFTagIDs.gitGraphicControlExtension:
						this.BuildGraphicControlExtension(subtree, extensions);
						break;
					case ImGearGIFTagIDs.gitPlainTextExtension:
						this.BuildPlainTextExtension(subtree, extensions);
						break;
					case ImGearGIFTagIDs.gitApplicationExtension:
						this.BuildApplicationExtension( subtree, extensions, page, colorFormat );
						break;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds a graphic control extension from the layout ReadGraphicControlExtension
		/// produces: delay and transparent index as direct leaves, the flag fields in a tag-3985
		/// subtree. A leaf with null data ends the scan at its level; the extension is still
		/// appended, with zero in every field not set by then.
		/// </summary>
		private void BuildGraphicControlExtension( ImGearMetadataTree tree, ArrayList extensions )
		{
			MUB.GraphicControlExtension extension = default(MUB.GraphicControlExtension);
			foreach (object obj in tree.Children)
			{
				ImGearMetadataNode node = (ImGearMetadataNode)obj;
				if (node is ImGearMetadataLeaf)
				{
					ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
					if (leaf.Data == null)
					{
						break;
					}
					switch ((ImGearGIFTagIDs)leaf.Tag)
					{
					case ImGearGIFTagIDs.gitDelayTime:
						extension.DelayTime = (ushort)leaf.Data;
						continue;
					case ImGearGIFTagIDs.gitTransparencyIndex:
						extension.TransparentIndex = (byte)leaf.Data;
						continue;
					default:
						continue;
					}
				}
				else if (node is ImGearMetadataTree)
				{
					ImGearMetadataTree flagsTree = (ImGearMetadataTree)node;
					if (flagsTree.Tag == 3985)
					{
						foreach (object flagObj in flagsTree.Children)
						{
							ImGearMetadataNode flagNode = (ImGearMetadataNode)flagObj;
							if (flagNode is ImGearMetadataLeaf)
							{
								ImGearMetadataLeaf flagLeaf = (ImGearMetadataLeaf)flagNode;
								if (flagLeaf.Data == null)
								{
									break;
								}
								switch ((ImGearGIFTagIDs)flagLeaf.Tag)
								{
								case ImGearGIFTagIDs.gifGcReserved:
									// The reserved-tagged leaf holds the disposal value, masked to
									// three bits and shifted to bits 2 to 4, so 2 becomes 8. Each
									// flag is ORed in, so repeated leaves accumulate rather than
									// replace.
									extension.Flags |= (byte)(((byte)flagLeaf.Data & 7) << 2);
									break;
								case ImGearGIFTagIDs.gifGcUserInput:
									if ((bool)flagLeaf.Data)
									{
										extension.Flags |= 2;
									}
									break;
								case ImGearGIFTagIDs.gifGcTransparencyFlag:
									if ((bool)flagLeaf.Data)
									{
										extension.Flags |= 1;
									}
									break;
								}
							}
						}
					}
				}
			}

			int index = extensions.Add(extension);
		}

		/// <summary>
		/// Rebuilds a plain text extension from tagged leaves; subtrees are ignored, a null-data
		/// leaf ends the scan, and fields without a leaf keep their zero default while Text stays
		/// null.
		/// </summary>
		private void BuildPlainTextExtension( ImGearMetadataTree tree, ArrayList extensions )
		{
			MUB.PlainTextExtension extension;
			extension = default(MUB.PlainTextExtension);
			foreach (object obj in tree.Children)
			{
				ImGearMetadataNode node = (ImGearMetadataNode)obj;
				if (node is ImGearMetadataLeaf)
				{
					ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
					if (leaf.Data == null)
					{
						break;
					}
					switch ((ImGearGIFTagIDs)leaf.Tag)
					{
					case ImGearGIFTagIDs.gifPlainTextGridLeft:
						extension.GridLeft = (ushort)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextGridTop:
						extension.GridTop = (ushort)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextGridWidth:
						extension.GridWidth = (ushort)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextGridHeight:
						extension.GridHeight = (ushort)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextCharWidth:
						extension.CellWidth = (byte)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextCharHeight:
						extension.CellHeight = (byte)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextForeColorIndex:
						extension.ForeColorIndex = (byte)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextBackColorIndex:
						extension.BackColorIndex = (byte)leaf.Data;
						break;
					case ImGearGIFTagIDs.gifPlainTextData:
						extension.Text = NQ.A((string)leaf.Data);
						break;
					}
				}
			}

			extensions.Add(extension);
		}

		/// <summary>
		/// Serializes an XMP tree for an application extension and appends the 257-byte trailer
		/// that ParseXmpBlock leaves out again on reading. HSB.MC and HSB.RC are applied to the
		/// clone only when both a page and a color format are given, which FO's path never
		/// supplies. A null packet becomes an empty one, giving data of exactly 257 bytes.
		/// </summary>
		private byte[] BuildXmpPacket( ImGearMetadataTree tree, ImGearPage page, FX colorFormat )
		{
			ImGearMetadataTree xmpTree = (ImGearMetadataTree)tree.Clone();
			if( page != null && colorFormat != null )
			{
				HSB.MC( xmpTree, ImGearFormats.GIF );
				HSB.RC( xmpTree, page, colorFormat );
			}

			byte[] packet = HSB.GB( xmpTree );
			if( packet == null )
			{
				packet = new byte[0];
			}

			// save room for 257 more bytes for the XMP magic trailer.
			byte[] result = new byte[ packet.Length + 257 ];
			Array.Copy( packet, result, packet.Length );
			result[ packet.Length ] = 1;

			// The trailer is the byte 1 followed by 255, 254 and so on down to 0: i = 1 writes 255
			// and i = 256 writes 0.
			for (int i = 1; i < 257; i++)
			{
				result[ (packet.Length + i )] = (byte)(256 - i);
			}

			return result;
		}

		/// <summary>
		/// Rebuilds an application extension from identifier, code and data leaves. A tag-4084
		/// subtree, as ParseXmpBlock creates, replaces the data with a freshly built XMP packet and
		/// forces the XMP identifier and code, whatever the leaves held. A leaf with null data ends
		/// the scan.
		/// </summary>
		private void BuildApplicationExtension(ImGearMetadataTree tree, ArrayList extensions, ImGearPage page, FX colorFormat)
		{
			MUB.ApplicationExtension extension = default(MUB.ApplicationExtension);
			bool hasXmp = false;
			foreach (object obj in tree.Children) {
				ImGearMetadataNode node = (ImGearMetadataNode)obj;
				if (node is ImGearMetadataLeaf) {
					ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
					if (leaf.Data == null) {
						break;
					}
					switch ((ImGearGIFTagIDs)leaf.Tag) {
						case ImGearGIFTagIDs.gifAppId:
							extension.Identifier = NQ.A((string)leaf.Data);
							break;
						case ImGearGIFTagIDs.gifAppAuth:
							// Array Clone gives the extension its own byte arrays rather than
							// those held by the metadata leaves.
							extension.AuthCode = (byte[])((byte[])leaf.Data).Clone();
							break;
						case ImGearGIFTagIDs.gifAppData:
							extension.Data = (byte[])((byte[])leaf.Data).Clone();
							break;
					}
				} else if (node is ImGearMetadataTree) {
					if (node.Tag == 4084) {
						extension.Data = this.BuildXmpPacket((ImGearMetadataTree)node, page, colorFormat);
						hasXmp = true;
					}
				}
			}
			if (hasXmp) {
				extension.Identifier = NQ.A(XmpApplicationId);
				extension.AuthCode = new byte[] {
					88,
					77,
					80
				};
			}
			extensions.Add(extension);
		}

		/// <summary>
		/// Writes the header fields in the order ReadHeader reads them; the global table goes out
		/// only when bit 128 is set and a table is present.
		/// </summary>
		private void WriteHeader(FH stream, MUB.GifImageInfo info)
		{
			stream.XB(info.Signature);
			stream.XB(info.Version);
			stream.XB(info.Screen.Width);
			stream.XB(info.Screen.Height);
			stream.XB(info.Screen.Flags);
			stream.XB(info.Screen.BackgroundIndex);
			stream.XB(info.Screen.PixelAspect);
			if ((info.Screen.Flags & 128) == 128) {
				if (info.Screen.ColorTable != null) {
					stream.XB(info.Screen.ColorTable);
				}
			}
		}

		/// <summary>
		/// Writes each extension in list order according to its struct type; any other object in
		/// the list is passed over.
		/// </summary>
		private void WriteExtensions( FH stream, ArrayList extensions )
		{
			foreach( object extension in extensions )
			{
				if( extension is MUB.GraphicControlExtension )
				{
					WriteGraphicControlExtension( stream, (MUB.GraphicControlExtension)extension );
					continue;
				}

				if( extension is MUB.PlainTextExtension )
				{
					WritePlainTextExtension( stream, (MUB.PlainTextExtension)extension );
					continue;
				}

				if( extension is MUB.CommentExtension )
				{
					WriteCommentExtension( stream, (MUB.CommentExtension)extension );
					continue;
				}

				if( extension is MUB.ApplicationExtension )
				{
					WriteApplicationExtension( stream, (MUB.ApplicationExtension)extension );
					continue;
				}
			}
		}

		/// <summary>
		/// Writes the separator and descriptor fields in the order ReadImageDescriptor reads them;
		/// the local table follows only when bit 128 is set and a table is present.
		/// </summary>
		private void WriteImageDescriptor(FH stream, MUB.ImageDescriptor descriptor)
		{
			stream.XB((byte)44);
			stream.XB(descriptor.Left);
			stream.XB(descriptor.Top);
			stream.XB(descriptor.Width);
			stream.XB(descriptor.Height);
			stream.XB(descriptor.Flags);
			if ((descriptor.Flags & 128) == 128 && descriptor.ColorTable != null) {
				stream.XB(descriptor.ColorTable);
			}
		}

		/// <summary>
		/// Introducer, label, block size 4, flags, delay, transparent index and terminator, the
		/// layout ReadGraphicControlExtension and SkipGraphicControlExtension expect.
		/// </summary>
		private void WriteGraphicControlExtension(FH stream, MUB.GraphicControlExtension extension)
		{
			stream.XB((byte)33);
			stream.XB((byte)249);
			stream.XB((byte)4);
			stream.XB(extension.Flags);
			stream.XB(extension.DelayTime);
			stream.XB(extension.TransparentIndex);
			stream.XB((byte)0);
		}

		/// <summary>
		/// Block size 12 covers the four grid values, the cell size and the two color indexes; the
		/// text follows as sub-blocks.
		/// </summary>
		private void WritePlainTextExtension(FH stream, MUB.PlainTextExtension extension)
		{
			stream.XB((byte)33);
			stream.XB((byte)1);
			stream.XB((byte)12);
			stream.XB(extension.GridLeft);
			stream.XB(extension.GridTop);
			stream.XB(extension.GridWidth);
			stream.XB(extension.GridHeight);
			stream.XB(extension.CellWidth);
			stream.XB(extension.CellHeight);
			stream.XB(extension.ForeColorIndex);
			stream.XB(extension.BackColorIndex);
			this.WriteSubBlocks(stream, extension.Text);
		}

		/// <summary>
		/// Comment text is written only as sub-blocks after the label.
		/// </summary>
		private void WriteCommentExtension(FH stream, MUB.CommentExtension extension)
		{
			stream.XB((byte)33);
			stream.XB((byte)254);
			this.WriteSubBlocks(stream, extension.Text);
		}

		/// <summary>
		/// The size byte 11 counts an eight-byte identifier plus a three-byte code; Identifier is
		/// written as stored, while AuthCode is fitted to exactly three bytes below.
		/// </summary>
		private void WriteApplicationExtension(FH stream, MUB.ApplicationExtension extension)
		{
			stream.XB( (byte)33 );
			stream.XB( (byte)255 );
			stream.XB( (byte)11 );
			stream.XB( extension.Identifier );
			
			// Shorter codes are padded with zeros and longer ones cut: a two-byte code gives its
			// two bytes and then 0.
			byte[] segment = new byte[3];
			Array.Copy( extension.AuthCode, 0, segment, 0, Math.Min( extension.AuthCode.Length, segment.Length ) );
			stream.XB( segment );
			WriteSubBlocks( stream, extension.Data );
		}

		/// <summary>
		/// Splits data into size-prefixed blocks of at most 255 bytes and ends with a zero
		/// terminator. Example: 300 bytes become blocks of 255 and 45, then 0; empty data writes
		/// the terminator alone.
		/// </summary>
		private void WriteSubBlocks(FH stream, byte[] data)
		{
			int remaining = data.Length;
			byte blockSize = 255;
			int offset = 0;
			while (remaining != 0) {
				if (remaining < 255) {
					blockSize = (byte)remaining;
				}
				stream.XB(blockSize);
				stream.XB(data, offset, (int)blockSize);
				remaining -= (int)blockSize;
				offset += (int)blockSize;
			}
			stream.XB((byte)0);
		}

		public override FX DP(ImageGear.Core.ImGearRasterPage page, CY controlParams, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSaveOptions options, bool validatePalette)
		{
			ArrayList formats = new ArrayList();
			for (int i = 1; i <= 8; i++)
			{
				formats.Add(new MX(ImGearColorSpaceIDs.I, i, 0, null)); // RGB
			}
			FX colorFormat = ACB.U(page, formats, options, validatePalette);
			if (validatePalette && colorFormat != null && colorFormat.B.B == null) {
				ImGearException.ThrowError(ImGearErrorCodes.ERR_PALETTE_REQUIRED, "GIF");
			}
			return colorFormat;
		}

		/// <summary>
		/// Per-image state passed from OO to RO and QO: header fields, logical screen and image
		/// descriptors, the effective bit depth and the graphic control that applies. OO also
		/// stores the page palette in YL and the metadata tree in WL.
		/// </summary>
		private class GifImageInfo : HY
		{
			public byte[] Signature;

			public byte[] Version;

			public MUB.ScreenDescriptor Screen;

			public MUB.ImageDescriptor Image;

			/// <summary>
			/// Bits per palette index, from the screen flags and replaced by the local flags when
			/// the image has its own table; always 1 to 8.
			/// </summary>
			public byte BitDepth;

			/// <summary>
			/// Set by OO when a graphic control extension preceded the image.
			/// </summary>
			public bool HasGraphicControl;

			public MUB.GraphicControlExtension GraphicControl;

			/// <summary>
			/// Defaults to true but OO overwrites it from the load options; QO passes it on when
			/// reading extensions after the image.
			/// </summary>
			public bool ParseXmp = true;

			/// <summary>
			/// Tests bit 0 of the graphic control flags; a zeroed GraphicControl, as when no
			/// extension was found, reads as not transparent.
			/// </summary>
			public bool IsTransparent
			{
				get
				{
					return ((int)this.GraphicControl.Flags & 1) > 0;
				}
			}

			/// <summary>
			/// Adds a tag-16 subtree with signature (257) and version (258) as string leaves;
			/// GifFileInfo.BuildMetadata calls it.
			/// </summary>
			public void AddHeaderMetadata(ImGearMetadataTree tree)
			{
				MUB.GifImageInfo info = this;
				ImGearMetadataTree headerTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 16);
				int index = tree.Children.Add(headerTree);
				headerTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 
					257, NQ.E(info.Signature.Length, info.Signature, 0), ImGearNativeDataTypes.STRING, true));
				headerTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 
					258, NQ.E(info.Version.Length, info.Version, 0), ImGearNativeDataTypes.STRING, true));
			}

			/// <summary>
			/// Adds a tag-32 subtree with width, height, a tag-517 flags subtree, background index
			/// and pixel aspect, then the global table as a tag-48 leaf beside it on the outer
			/// tree. Example: flags 247 gives table present true, color resolution (247 &gt;&gt; 4)
			/// &amp; 7 = 7, sort flag (bit 8) false and size field 7.
			/// </summary>
			public void AddScreenMetadata(ImGearMetadataTree tree)
			{
				MUB.GifImageInfo info = this;
				ImGearMetadataTree screenTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 32);
				int index = tree.Children.Add(screenTree);
				screenTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 
					513, info.Screen.Width, ImGearNativeDataTypes.SHORT, true));
				int heightIndex = screenTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 514, info.Screen.Height, ImGearNativeDataTypes.SHORT, true));
				ImGearMetadataTree flagsTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 517);
				screenTree.Children.Add(flagsTree);
				bool flag = (info.Screen.Flags & 128) == 128;
				flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 518, 
					flag, ImGearNativeDataTypes.BOOL, true));
				byte value = (byte)((info.Screen.Flags >> 4) & 7);
				int resolutionIndex = flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 519, 
					value, ImGearNativeDataTypes.BYTE, true));
				flag = (info.Screen.Flags & 8) == 8;
				flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 520, 
					flag, ImGearNativeDataTypes.BOOL, true));
				value = (byte)(info.Screen.Flags & 7);
				flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 521, 
					value, ImGearNativeDataTypes.BYTE, true));
				int backgroundIndex = screenTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 515, 
					info.Screen.BackgroundIndex, ImGearNativeDataTypes.BYTE, true));
				screenTree.Children.Add( new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 516, 
					info.Screen.PixelAspect, ImGearNativeDataTypes.BYTE, true) );

				if ((info.Screen.Flags & 128) == 128 && info.Screen.ColorTable != null) {
					int tableIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 48, info.Screen.ColorTable, ImGearNativeDataTypes.BYTE, true));
				}
			}

			/// <summary>
			/// Adds a tag-44 subtree with position, size and the four fields of the flags byte
			/// (local table 128, interlace 64, sort 32, size field). It always attaches to this
			/// instance's WL, which is what OO passes as the argument.
			/// </summary>
			public void AddImageMetadata(ImGearMetadataTree tree)
			{
				MUB.GifImageInfo info = this;
				ImGearMetadataTree imageTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 44);
				info.WL.Children.Add(imageTree);
				imageTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 
					705, info.Image.Left, ImGearNativeDataTypes.SHORT, true));
				int topIndex = imageTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 
					706, info.Image.Top, ImGearNativeDataTypes.SHORT, true));
				int widthIndex = imageTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 
					707, info.Image.Width, ImGearNativeDataTypes.SHORT, true));
				int heightIndex = imageTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.mftGif87a, 
					708, info.Image.Height, ImGearNativeDataTypes.SHORT, true));
				ImGearMetadataTree flagsTree = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 709);
				imageTree.Children.Add(flagsTree);
				bool flag = (info.Image.Flags & 128) == 128;
				flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 710, 
					flag, ImGearNativeDataTypes.BOOL, true));
				flag = ((info.Image.Flags & 64) == 64);
				flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 711, 
					flag, ImGearNativeDataTypes.BOOL, true));
				flag = (info.Image.Flags & 32) == 32;
				flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 712, 
					flag, ImGearNativeDataTypes.BOOL, true));
				byte value = (byte)(info.Image.Flags & 7);
				int sizeIndex = flagsTree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.mftGif87a, 713, 
					value, ImGearNativeDataTypes.BYTE, true));
			}

			/// <summary>
			/// GIF image data is always LZW-compressed, so every image reports LZW.
			/// </summary>
			public override ImGearCompressions VL
			{
				get
				{
					return ImGearCompressions.LZW;
				}
			}
		}

		/// <summary>
		/// Scans a whole file once: the header, then every block to the trailer, recording where
		/// each image starts. TN and EDB count images from it and ZO adds header metadata; Read
		/// must run before BuildMetadata, which uses the header kept here.
		/// </summary>
		private class GifFileInfo : JY
		{
			private MUB.GifImageInfo header;

			/// <summary>
			/// ReadHeader leaves the stream at the first block, which is where FindImageOffsets has
			/// to start.
			/// </summary>
			public void Read(FH stream)
			{
				this.header = MUB.ReadHeader(stream);
				this.B = this.FindImageOffsets(stream);
			}

			/// <summary>
			/// Walks blocks until the trailer, passing over image bodies and validated extensions.
			/// A stream that ends early warns and keeps the offsets found; bytes that are neither
			/// 59, 44 nor 33 are passed over one at a time.
			/// </summary>
			private int[] FindImageOffsets(FH stream)
			{
				ArrayList offsets = new ArrayList();
				try {
					while (true) {
						byte blockId = stream.UB();
						if (blockId == MUB.TrailerId) {
							break;
						}
						if (blockId == MUB.ImageDescriptorId) {
							// Records the PB value taken right after the separator byte, as an
							// int.
							offsets.Add((int)stream.PB);
							MUB.SkipImageDescriptor(stream);
							long position = stream.SB(1L, (EZ)1);
							MUB.SkipSubBlocks(stream);
						} else if (blockId == MUB.ExtensionIntroducer) {
							byte label = stream.UB();
							switch (label) {
							case 1:
								break;
							case 249:
								break;
							case 254:
								break;
							case byte.MaxValue:
								break;
							default:
								ImGearException.ThrowError(ImGearErrorCodes.ERR_META_INVALID_TAG_REFERENCED, "Ext", (int)label);
								break;
							}

							MUB.SkipExtension(stream, label);
						}
					}
				} catch (EndOfStreamException) {
					ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, "GIF Ext Block");
				}

				int[] result = new int[offsets.Count];
				for (int i = 0; i < offsets.Count; i++) {
					result[i] = (int)offsets[i];
				}
				return result;
			}

			/// <summary>
			/// Builds a root tag-5 tree, the same root OO uses, holding the header and screen
			/// subtrees.
			/// </summary>
			public void BuildMetadata()
			{
				this.A = new ImGearMetadataTree(ImGearMetadataFormats.mftGif87a, 5);
				this.header.AddHeaderMetadata(this.A);
				this.header.AddScreenMetadata(this.A);
			}
		}

		/// <summary>
		/// Saving options from MO. ColorDepth 87 selects an 87a header and any other value 89a, but
		/// extensions are written only for exactly 89. FastParse makes BP write interlaced data.
		/// </summary>
		private class GifControlParams : CY
		{
			public int ColorDepth;

			public bool FastParse;
		}

		/// <summary>
		/// Extensions to write around one image: Leading before its descriptor, Trailing after its
		/// data.
		/// </summary>
		private class ExtensionLists
		{
			public MUB.ScreenDescriptor Screen = default(MUB.ScreenDescriptor);

			public MUB.ImageDescriptor Image = default(MUB.ImageDescriptor);

			public ArrayList Leading = new ArrayList();

			public ArrayList Trailing = new ArrayList();
		}

		/// <summary>
		/// Logical screen fields as ReadHeader and WriteHeader handle them; ColorTable holds raw
		/// RGB triples and is null when the file has none.
		/// </summary>
		private struct ScreenDescriptor
		{
			public ushort Width;

			public ushort Height;

			public byte Flags;

			public byte BackgroundIndex;

			public byte PixelAspect;

			public byte[] ColorTable;
		}
		/// <summary>
		/// Image descriptor fields; ColorTable is the local RGB table, null when the flags declare
		/// none.
		/// </summary>
		private struct ImageDescriptor
		{
			public ushort Left;

			public ushort Top;

			public ushort Width;

			public ushort Height;

			public byte Flags;

			public byte[] ColorTable;
		}

		/// <summary>
		/// Graphic control fields; in Flags bit 0 marks transparency, bit 1 user input and bits 2
		/// to 4 disposal, as ReadGraphicControlExtension decodes them.
		/// </summary>
		private struct GraphicControlExtension
		{
			public byte Flags;

			public ushort DelayTime;

			public byte TransparentIndex;
		}
		/// <summary>
		/// Plain text extension fields in the order they appear in the file.
		/// </summary>
		private struct PlainTextExtension
		{
			public ushort GridLeft;

			public ushort GridTop;

			public ushort GridWidth;

			public ushort GridHeight;

			public byte CellWidth;

			public byte CellHeight;

			public byte ForeColorIndex;

			public byte BackColorIndex;

			public byte[] Text;
		}
		/// <summary>
		/// Raw comment bytes joined from the sub-blocks.
		/// </summary>
		private struct CommentExtension
		{
			public byte[] Text;
		}

		/// <summary>
		/// On reading, Identifier holds up to eight bytes and AuthCode the rest of the fixed block;
		/// Data is the joined sub-block payload.
		/// </summary>
		private struct ApplicationExtension
		{
			public byte[] Identifier;

			public byte[] AuthCode;

			public byte[] Data;
		}
	}
}
