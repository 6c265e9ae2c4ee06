/*
 * Writes TIFF pages into a multi-page file and reads TIFF headers and IFD directories back into
 * metadata trees. For saving, DP picks the pixel formats a page may be converted to for a given
 * compression. UP then picks a codec through GCB from the factories registered with HCB, and ICB
 * encodes strips or tiles, recording where each one landed in the IFD's GH and TH arrays. ECB
 * splices the new IFD into the chain of next-IFD links, and FCB then rewrites the page-number tags
 * on every IFD in that chain. For reading, VSB parses the header and walks the IFD chain, while
 * WSB.JP loads one IFD and expands embedded Photoshop, IPTC, SubIFD and XMP blocks into subtrees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;
using MetadataLeaf = ImageGear.Core.ImGearMetadataLeaf;
using ImGearTIFTagIds = ImageGear.Formats.ImGearTIFTagIDs;
using ImGearTIFFCompression = ImageGear.Formats.TIF.ImGearTIFFCompression;
using ImGearPhotoInterpretations = ImageGear.Formats.ImGearPhotoInterpretations;
 
namespace A{
	internal partial class GTB : KY
	{
		/// <summary>
		/// ECB and FCB only test for these two saving modes; any other mode takes neither the
		/// replace path nor the default-mode seek.
		/// </summary>
		private const ImageGear.Formats.ImGearSavingModes DefaultSavingMode = (ImageGear.Formats.ImGearSavingModes)0;
		private const ImageGear.Formats.ImGearSavingModes ReplaceSavingMode = (ImageGear.Formats.ImGearSavingModes)3;

		/// <summary>
		/// DP sorts these compressions into three groups: full-colour ones allow bilevel, gray and
		/// colour formats, the bilevel ones allow only 1-bit intensity, and JPEG allows only
		/// colour.
		/// </summary>
		private const ImageGear.Formats.ImGearCompressions FullColorCompressionA = ImageGear.Formats.ImGearCompressions.NONE;
		private const ImageGear.Formats.ImGearCompressions BilevelCompressionA = (ImageGear.Formats.ImGearCompressions)2;
		private const ImageGear.Formats.ImGearCompressions BilevelCompressionB = (ImageGear.Formats.ImGearCompressions)3;
		private const ImageGear.Formats.ImGearCompressions BilevelCompressionC = (ImageGear.Formats.ImGearCompressions)4;
		private const ImageGear.Formats.ImGearCompressions BilevelCompressionD = (ImageGear.Formats.ImGearCompressions)5;
		private const ImageGear.Formats.ImGearCompressions FullColorCompressionB = ImageGear.Formats.ImGearCompressions.LZW;
		private const ImageGear.Formats.ImGearCompressions JpegCompression = ImageGear.Formats.ImGearCompressions.JPEG;
		private const ImageGear.Formats.ImGearCompressions FullColorCompressionC = ImageGear.Formats.ImGearCompressions.PACKBITS;
		private const ImageGear.Formats.ImGearCompressions FullColorCompressionD = ImageGear.Formats.ImGearCompressions.DEFLATE;

		/// <summary>
		/// DP compares the photometric option against these two values to narrow the colour format
		/// list.
		/// </summary>
		private const ImageGear.Formats.ImGearPhotoInterpretations RgbPhotometric = (ImageGear.Formats.ImGearPhotoInterpretations)2;
		private const ImageGear.Formats.ImGearPhotoInterpretations SeparatedPhotometric = (ImageGear.Formats.ImGearPhotoInterpretations)5;

		/// <summary>
		/// Colour space ids passed to MX when DP builds the list of acceptable save formats.
		/// </summary>
		private const ImageGear.Core.ImGearColorSpaceIDs BgrColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)1;
		private const ImageGear.Core.ImGearColorSpaceIDs RgbColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)2;
		private const ImageGear.Core.ImGearColorSpaceIDs IntensityColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)3;
		private const ImageGear.Core.ImGearColorSpaceIDs CmyColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)6;
		private const ImageGear.Core.ImGearColorSpaceIDs OtherColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)9;
		private const ImageGear.Core.ImGearColorSpaceIDs BgrAlphaColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)513;
		private const ImageGear.Core.ImGearColorSpaceIDs RgbAlphaColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)514;
		private const ImageGear.Core.ImGearColorSpaceIDs BgrExtraColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)1025;
		private const ImageGear.Core.ImGearColorSpaceIDs RgbExtraColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)1026;
		private const ImageGear.Core.ImGearColorSpaceIDs CmykColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)1030;
		private const ImageGear.Core.ImGearColorSpaceIDs OtherExtraColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)1033;
		private const ImageGear.Core.ImGearColorSpaceIDs BgrAlphaExtraColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)1537;
		private const ImageGear.Core.ImGearColorSpaceIDs RgbAlphaExtraColorSpace = (ImageGear.Core.ImGearColorSpaceIDs)1538;

		/// <summary>
		/// Error codes handed to ImGearException.ThrowError by DP, VSB.O and GCB.
		/// </summary>
		private const ImageGear.Core.ImGearErrorCodes SaveErrorCode = (ImageGear.Core.ImGearErrorCodes)3;
		private const ImageGear.Core.ImGearErrorCodes ByteOrderErrorCode = (ImageGear.Core.ImGearErrorCodes)10;
		private const ImageGear.Core.ImGearErrorCodes CodecErrorCode = (ImageGear.Core.ImGearErrorCodes)13;

		/// <summary>
		/// Standard TIFF tag ids used when renumbering pages and when expanding embedded metadata
		/// blocks in WSB.
		/// </summary>
		private const ImageGear.Formats.ImGearTIFTagIDs NewSubfileTypeTag = (ImageGear.Formats.ImGearTIFTagIDs)254;
		private const ImageGear.Formats.ImGearTIFTagIDs CompressionTag = (ImageGear.Formats.ImGearTIFTagIDs)259;
		private const ImageGear.Formats.ImGearTIFTagIDs PageNumberTag = (ImageGear.Formats.ImGearTIFTagIDs)297;
		private const ImageGear.Formats.ImGearTIFTagIDs SubIfdsTag = (ImageGear.Formats.ImGearTIFTagIDs)330;
		private const ImageGear.Formats.ImGearTIFTagIDs JpegInterchangeFormatTag = (ImageGear.Formats.ImGearTIFTagIDs)513;
		private const ImageGear.Formats.ImGearTIFTagIDs XmpTag = (ImageGear.Formats.ImGearTIFTagIDs)700;
		private const ImageGear.Formats.ImGearTIFTagIDs IptcTag = (ImageGear.Formats.ImGearTIFTagIDs)33723;
		private const ImageGear.Formats.ImGearTIFTagIDs PhotoshopTag = (ImageGear.Formats.ImGearTIFTagIDs)34377;

		private const ImageGear.Formats.ImGearPHOTOSHOPTagIDs IptcResourceTag = (ImageGear.Formats.ImGearPHOTOSHOPTagIDs)1028;

		private const ImageGear.Formats.ImGearMetadataFormats TiffMetadataFormat = (ImageGear.Formats.ImGearMetadataFormats)20;

		private const ImageGear.Formats.ImGearNativeDataTypes UnspecifiedNativeType = (ImageGear.Formats.ImGearNativeDataTypes)0;
		private const ImageGear.Formats.ImGearNativeDataTypes SubIfdNativeType = ImageGear.Formats.ImGearNativeDataTypes.BYTE;
		private const ImageGear.Formats.ImGearNativeDataTypes ShortNativeType = ImageGear.Formats.ImGearNativeDataTypes.SHORT;

		private const ImageGear.Formats.ImGearFormats JpegFormat = (ImageGear.Formats.ImGearFormats)46;

		private const ImageGear.Core.ImGearOrientationModes TopLeftOrientation = (ImageGear.Core.ImGearOrientationModes)1;

		private const ImageGear.Core.ImGearResolutionUnits MetersUnits = ImageGear.Core.ImGearResolutionUnits.METERS;
		private const ImageGear.Core.ImGearResolutionUnits InchesUnits = ImageGear.Core.ImGearResolutionUnits.INCHES;
		private const ImageGear.Core.ImGearResolutionUnits CentimetersUnits = ImageGear.Core.ImGearResolutionUnits.CENTIMETERS;
		private const ImageGear.Core.ImGearResolutionUnits TenInchesUnits = ImageGear.Core.ImGearResolutionUnits.DP10I;
		private const ImageGear.Core.ImGearResolutionUnits TenCentimetersUnits = ImageGear.Core.ImGearResolutionUnits.PP10CM;

		/// <summary>
		/// Evaluates to options.HB || (options.IB &amp;&amp; XVB.EB(metadata)), so XVB.EB is only
		/// called when HB is false and IB is true.
		/// </summary>
		private bool CCB(GTB.ZSB options, ImageGear.Core.ImGearMetadataHead metadata)
		{
			return (!options.HB) ? (options.IB && XVB.EB(metadata)) : options.HB;
		}

		/// <summary>
		/// Writes up to four metadata trees with YSB.Z at the same base offset. Second is written
		/// only when first is non-null, and third only when second is also non-null. Fourth depends
		/// only on first, not on second.
		/// </summary>
		private void DCB(FH stream, ImageGear.Core.ImGearMetadataTree first, ImageGear.Core.ImGearMetadataTree second, ImageGear.Core.ImGearMetadataTree third, ImageGear.Core.ImGearMetadataTree fourth, int baseOffset)
		{
			if (first != null)
			{
				GTB.YSB.Z(first, stream, baseOffset, 0);
				if (second != null)
				{
					GTB.YSB.Z(second, stream, baseOffset, 0);
					if (third != null)
					{
						GTB.YSB.Z(third, stream, baseOffset, 0);
					}
				}
				if (fourth != null)
				{
					GTB.YSB.Z(fourth, stream, baseOffset, 0);
				}
			}
		}

		/// <summary>
		/// Links the IFD at newIfdOffset into the chain. Each YSB.N call returns an IFD's next
		/// link, and the later seek of -4 relative to the current position relies on it leaving the
		/// stream just past that 4-byte link. Replace trace with pageIndex 2: one loop step leaves
		/// the stream after IFD0's link with nextOffset = IFD1. The replace block reads IFD1.next =
		/// IFD2, then IFD2.next = IFD3, and seeks back to IFD1's link. IFD1 then points to the new
		/// IFD, and the new IFD points to IFD3, so IFD2 drops out of the chain.
		/// </summary>
		private void ECB(FH stream, int pageIndex, int pageCount, int newIfdOffset, ImageGear.Formats.ImGearSavingModes mode)
		{
			bool isFirstPage = pageIndex == 0;
			// Offset 4 is the header's first-IFD link, the field that VSB.W writes as a zero
			// placeholder.
			stream.SB(4L, EZ.A);
			int nextOffset = stream.JC();
			// Replace mode stops one page earlier so the last link read belongs to the predecessor
			// of the page being replaced.
			if (mode == ReplaceSavingMode)
			{
				pageIndex--;
			}
			for (int i = 0; i < pageIndex; i++)
			{
				// The walk never follows more links than there are existing pages.
				if (i >= pageCount)
				{
					break;
				}
				stream.SB((long)nextOffset, EZ.A);
				nextOffset = GTB.YSB.N(stream);
			}
			if (mode == ReplaceSavingMode)
			{
				long position = stream.PB;
				int followingOffset = 0;
				stream.SB((long)nextOffset, EZ.A);
				followingOffset = GTB.YSB.N(stream);
				// For a later page, the replaced IFD's own successor becomes the new page's
				// successor. For page 0, nextOffset is already the replaced IFD, so one hop is
				// enough.
				if (!isFirstPage && followingOffset > 0)
				{
					stream.SB((long)followingOffset, EZ.A);
					followingOffset = GTB.YSB.N(stream);
				}
				if (isFirstPage)
				{
					// For page 0 the link to overwrite is the header field, whose end was saved in
					// position before the hop.
					stream.SB(position, EZ.A);
				}
				else
				{
					// Re-reading the predecessor IFD puts the stream back just after its link,
					// ready for the -4 seek below.
					stream.SB((long)nextOffset, EZ.A);
					GTB.YSB.N(stream);
				}
				nextOffset = followingOffset;
			}
			// Overwrites the predecessor's link, or the header field for page 0, so that it points
			// to the new IFD.
			stream.SB(-4L, EZ.B);
			stream.XB(newIfdOffset);
			// In default mode the new page is spliced in before the old successor. nextOffset
			// already holds that successor, so the write below keeps the chain intact.
			if (mode == DefaultSavingMode && nextOffset != 0)
			{
				stream.SB((long)nextOffset, EZ.A);
				GTB.YSB.N(stream);
			}
			// Reads the new IFD to reach its own next link, then points that link at nextOffset. A
			// zero there makes the new IFD the last page.
			stream.SB((long)newIfdOffset, EZ.A);
			GTB.YSB.N(stream);
			stream.SB(-4L, EZ.B);
			stream.XB(nextOffset);
		}

		/// <summary>
		/// Walks the IFD chain from the header and rewrites NewSubfileType (value 2U) and
		/// PageNumber [i, total] on each IFD. The chain must already hold totalPages IFDs, so the
		/// new page has to be linked first. For example, three existing pages saved in default mode
		/// give total 4, and the IFDs get [0,4], [1,4], [2,4] and [3,4].
		/// </summary>
		private void FCB(FH stream, int pageIndex, int pageCount, ImageGear.Formats.ImGearSavingModes mode)
		{
			int totalPages;
			if (mode == ReplaceSavingMode)
			{
				totalPages = pageCount;
			}
			else
			{
				// Every mode other than replace adds a page, so the total grows by one.
				totalPages = pageCount + 1;
			}
			ushort[] pageNumber = new ushort[2];
			pageNumber[0] = 0;
			pageNumber[1] = (ushort)totalPages;
			stream.SB(4L, EZ.A);
			int nextOffset = stream.JC();
			for (int i = 0; i < totalPages; i++)
			{
				stream.SB((long)nextOffset, EZ.A);
				GTB.YSB.O(stream, NewSubfileTypeTag, GTB.NSB.D, 1, 2U);
				// The seek is repeated because the first YSB.O call moves the stream. The second
				// call's return value is used as the next IFD offset for the following pass.
				stream.SB((long)nextOffset, EZ.A);
				pageNumber[0] = (ushort)i;
				nextOffset = GTB.YSB.O(stream, PageNumberTag, GTB.NSB.C, 2, pageNumber);
			}
		}

		/// <summary>
		/// Builds the list of formats the page may be saved in, then lets ACB.U choose one with the
		/// strip height from AAB. Tracing the branches: a bilevel-only compression yields just
		/// 1-bit intensity. JPEG drops the Other and CMY/CMYK entries, and also drops 16-bit when
		/// the JPEG filter's QB option is not 1. A separated photometric drops every BGR entry, and
		/// both separated and RGB photometrics drop 12-bit CMY/CMYK. A compression that matches no
		/// case leaves every flag false and the list empty.
		/// </summary>
		public override FX DP(ImageGear.Core.ImGearRasterPage page, CY options, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSaveOptions saveOptions, bool strict)
		{
			GTB.ZSB tiffOptions = (GTB.ZSB)options;
			ArrayList formats = new ArrayList();
			bool allowBilevel = false;
			bool allowGray = false;
			bool allowColor = false;
			bool rgbPhotometric = false;
			bool separatedPhotometric = false;
			bool allow16Bit = true;
			NVB jpegFilter;
			NVB.LVB jpegOptions;
			switch (compression)
			{
			case FullColorCompressionA:
			case FullColorCompressionB:
			case FullColorCompressionC:
				allowBilevel = true;
				allowGray = true;
				allowColor = true;
				break;
			case BilevelCompressionA:
			case BilevelCompressionB:
			case BilevelCompressionC:
			case BilevelCompressionD:
				allowBilevel = true;
				break;
			case JpegCompression:
				allowColor = true;
				// The JPEG filter's current options are read only to decide whether 16-bit colour
				// formats can be offered.
				jpegFilter = (NVB)ImageGear.Formats.ImGearFileFormats.Filters.Get(JpegFormat);
				jpegOptions = (NVB.LVB)((KY)jpegFilter).MO();
				if (jpegOptions.QB != 1)
				{
					allow16Bit = false;
				}
				break;
			case FullColorCompressionD:
				allowBilevel = true;
				allowGray = true;
				allowColor = true;
				break;
			}
			if (tiffOptions.P == RgbPhotometric)
			{
				rgbPhotometric = true;
			}
			else if (tiffOptions.P == SeparatedPhotometric)
			{
				separatedPhotometric = true;
			}
			if (allowBilevel)
			{
				formats.Add(new MX(IntensityColorSpace, 1, 0, null));
			}
			if (allowGray)
			{
				formats.Add(new MX(IntensityColorSpace, 4, 0, null));
				formats.Add(new MX(IntensityColorSpace, 8, 0, null));
			}
			if (allowColor)
			{
				formats.Add(new MX(RgbColorSpace, 8, 0, null));
				formats.Add(new MX(RgbAlphaColorSpace, 8, 0, null));
				formats.Add(new MX(RgbAlphaExtraColorSpace, 8, 0, null));
				formats.Add(new MX(RgbExtraColorSpace, 8, 0, null));
				formats.Add(new MX(RgbColorSpace, 12, 0, null));
				formats.Add(new MX(RgbAlphaColorSpace, 12, 0, null));
				formats.Add(new MX(RgbAlphaExtraColorSpace, 12, 0, null));
				formats.Add(new MX(RgbExtraColorSpace, 12, 0, null));
				if (allow16Bit)
				{
					formats.Add(new MX(RgbColorSpace, 16, 0, null));
					formats.Add(new MX(RgbAlphaColorSpace, 16, 0, null));
					formats.Add(new MX(RgbAlphaExtraColorSpace, 16, 0, null));
					formats.Add(new MX(RgbExtraColorSpace, 16, 0, null));
				}
				if (!separatedPhotometric)
				{
					formats.Add(new MX(BgrColorSpace, 8, 0, null));
					formats.Add(new MX(BgrAlphaColorSpace, 8, 0, null));
					formats.Add(new MX(BgrAlphaExtraColorSpace, 8, 0, null));
					formats.Add(new MX(BgrExtraColorSpace, 8, 0, null));
					formats.Add(new MX(BgrColorSpace, 12, 0, null));
					formats.Add(new MX(BgrAlphaColorSpace, 12, 0, null));
					formats.Add(new MX(BgrAlphaExtraColorSpace, 12, 0, null));
					formats.Add(new MX(BgrExtraColorSpace, 12, 0, null));
					if (allow16Bit)
					{
						formats.Add(new MX(BgrColorSpace, 16, 0, null));
						formats.Add(new MX(BgrAlphaColorSpace, 16, 0, null));
						formats.Add(new MX(BgrAlphaExtraColorSpace, 16, 0, null));
						formats.Add(new MX(BgrExtraColorSpace, 16, 0, null));
					}
				}
				// Other colour spaces are offered only when neither RGB photometric nor JPEG is in
				// use.
				if (!rgbPhotometric && compression != JpegCompression)
				{
					formats.Add(new MX(OtherColorSpace, 8, 0, null));
					formats.Add(new MX(OtherExtraColorSpace, 8, 0, null));
					formats.Add(new MX(OtherColorSpace, 12, 0, null));
					formats.Add(new MX(OtherExtraColorSpace, 12, 0, null));
					if (allow16Bit)
					{
						formats.Add(new MX(OtherColorSpace, 16, 0, null));
						formats.Add(new MX(OtherExtraColorSpace, 16, 0, null));
					}
				}
				if (compression != JpegCompression)
				{
					formats.Add(new MX(CmyColorSpace, 8, 0, null));
					formats.Add(new MX(CmykColorSpace, 8, 0, null));
					if (!separatedPhotometric && !rgbPhotometric)
					{
						formats.Add(new MX(CmyColorSpace, 12, 0, null));
						formats.Add(new MX(CmykColorSpace, 12, 0, null));
					}
					if (allow16Bit)
					{
						formats.Add(new MX(CmyColorSpace, 16, 0, null));
						formats.Add(new MX(CmykColorSpace, 16, 0, null));
					}
				}
			}
			int rowsPerStrip;
			int otherValue;
			// AAB derives rowsPerStrip from the options and the page size. The second output is
			// not used here.
			GTB.AAB(tiffOptions, page.DIB.Width, page.DIB.Height, out rowsPerStrip, out otherValue);
			FX.QBB request = new FX.QBB(saveOptions);
			request.A = strict;
			request.C = formats;
			request.F = rowsPerStrip;
			FX result = global::A.ACB.U(page, request);
			// In strict mode, an intensity result whose B.B is null is rejected with SaveErrorCode
			// instead of being returned.
			if (strict && result != null && result.A.Value == IntensityColorSpace && result.B.B == null)
			{
				ImageGear.Core.ImGearException.ThrowError(SaveErrorCode, KBC.B(4793));
			}
			return result;
		}

		/// <summary>
		/// Returns a codec from the first registered factory whose B equals codecType, so
		/// registration order decides which factory wins when several match. If none matches,
		/// ThrowError is called with a message naming the codec type.
		/// </summary>
		private GTB.ETB GCB(GTB.StripCodecType codecType, ImageGear.Core.ImGearDIB dib, GTB.WSB ifd, FH stream, FX format, EQ encoder)
		{
			GTB.DTB factory;
			for (IEnumerator enumerator = this.PI.GetEnumerator(); enumerator.MoveNext(); )
			{
				object item = enumerator.Current;
				factory = (item as GTB.DTB);
				if (factory != null && factory.B == codecType)
				{
					GTB.ETB result = factory.A(dib, ifd, stream, format, encoder);
					return result;
				}
			}
			ImageGear.Core.ImGearException.ThrowError(CodecErrorCode, KBC.B(2373) + codecType.ToString() + KBC.B(2370));
			return null;
		}

		/// <summary>
		/// Registration order matters: GCB scans PI front to back.
		/// </summary>
		internal void HCB(GTB.DTB factory)
		{
			this.PI.Add(factory);
		}

		/// <summary>
		/// Encodes one plane. Each strip or tile's start position goes into GH and its encoded
		/// length (end minus start) into TH. The strips per plane are GH.Length divided by the
		/// channel count of ifd.II. For example, six strips and three channels give two per plane,
		/// so plane 1 fills indexes 2 and 3. In chunky layout all strips are written in one call,
		/// which passes plane 0.
		/// </summary>
		private void ICB(ImageGear.Core.ImGearDIB dib, FH stream, GTB.WSB ifd, GTB.ETB codec, int plane)
		{
			int stripsPerPlane = ifd.GH.Length / ifd.II.C.Length;
			bool isPlanar = ifd.VH == GTB.LSB.A;
			int stripCount = isPlanar ? stripsPerPlane : ifd.GH.Length;
			int row = 0;
			if (!ifd.YH)
			{
				int width = dib.Width;
				for (int i = 0; i < stripCount; i++)
				{
					int index = plane * stripsPerPlane + i;
					ifd.GH[index] = (int)stream.PB;
					// For strips, AB returns the row where the next strip starts, so strip heights
					// come from the codec rather than from this loop.
					row = codec.AB(stream, row, 0, width, plane);
					ifd.TH[index] = (int)stream.PB - ifd.GH[index];
				}
			}
			else
			{
				int tileWidth = 0;
				int tileCount = 0;
				// The tile count per plane is ceil(height/BI) × ceil(width/AI). It is needed
				// before encoding so planar indexes can be offset by plane × tileCount.
				for (int y = 0; y < dib.Height; y += ifd.BI)
				{
					for (int x = 0; x < dib.Width; x += ifd.AI)
					{
						tileCount++;
					}
				}
				int tile = 0;
				for (row = 0; row < dib.Height; row += ifd.BI)
				{
					for (int column = 0; column < dib.Width; column += ifd.AI)
					{
						int index = plane * tileCount + tile;
						// The last tile in a row is clipped. For example, width 100 with AI 64
						// gives tiles of width 64 and 36.
						tileWidth = Math.Min(ifd.AI, dib.Width - column);
						ifd.GH[index] = (int)stream.PB;
						codec.AB(stream, row, column, tileWidth, plane);
						ifd.TH[index] = (int)stream.PB - ifd.GH[index];
						tile++;
					}
				}
			}
			// BB is called once after every plane's strips or tiles have been encoded.
			codec.BB();
		}

		/// <summary>
		/// Maps the IFD's TIFF compression to a codec type. Uncompressed and Packbits share the
		/// Simple codec but receive different encoder objects (FTB and MQ). Planar layout encodes
		/// each channel of the format in a separate ICB call, while chunky layout uses a single
		/// call.
		/// </summary>
		private void UP(ImageGear.Core.ImGearRasterPage page, FH stream, GTB.WSB ifd, FX format)
		{
			GTB.ETB codec = null;
			ImageGear.Core.ImGearDIB dib = page.DIB;
			ImGearTIFFCompression compression = ifd.VG;
			switch (compression)
			{
			case ImageGear.Formats.TIF.ImGearTIFFCompression.Uncompressed:
				codec = this.GCB(GTB.StripCodecType.Simple, dib, ifd, stream, format, new GTB.FTB());
				break;
			case ImageGear.Formats.TIF.ImGearTIFFCompression.LZW:
				codec = this.GCB(GTB.StripCodecType.LZW, dib, ifd, stream, format, null);
				break;
			case ImageGear.Formats.TIF.ImGearTIFFCompression.CCITT_1D:
			case ImageGear.Formats.TIF.ImGearTIFFCompression.GROUP_3:
			case ImageGear.Formats.TIF.ImGearTIFFCompression.GROUP_4:
				codec = this.GCB(GTB.StripCodecType.Group34, dib, ifd, stream, format, null);
				break;
			case ImageGear.Formats.TIF.ImGearTIFFCompression.Packbits:
				codec = this.GCB(GTB.StripCodecType.Simple, dib, ifd, stream, format, new MQ());
				break;
			case ImageGear.Formats.TIF.ImGearTIFFCompression.DeflateObsolete:
			case ImageGear.Formats.TIF.ImGearTIFFCompression.Deflate:
				codec = this.GCB(GTB.StripCodecType.Deflate, dib, ifd, stream, format, null);
				break;
			case ImageGear.Formats.TIF.ImGearTIFFCompression.JPEG:
			case ImageGear.Formats.TIF.ImGearTIFFCompression.JPEG_2:
				codec = this.GCB(GTB.StripCodecType.JPEG, dib, ifd, stream, format, null);
				break;
			}
			if (ifd.VH == GTB.LSB.A)
			{
				for (int i = 0; i < format.C.Length; i++)
				{
					this.ICB(dib, stream, ifd, codec, i);
				}
			}
			else
			{
				this.ICB(dib, stream, ifd, codec, 0);
			}
		}

		/// <summary>
		/// Reads the header from offset 0 and returns null unless header.L is at least 2. It parses
		/// the IFD at header.M(0) with the given options and looks for metadata node 1100. Only
		/// when that node exists does it parse an XVB.WVB from header.M(1) and return it.
		/// </summary>
		public override IY WO(FH stream, int pageIndex, bool flag, CY options)
		{
			XVB.WVB preview = null;
			GTB.VSB header = new GTB.VSB();
			stream.SB(0L, EZ.A);
			header.P(stream, true, true);
			if (header.L < 2)
			{
				return null;
			}
			GTB.WSB ifd = new GTB.WSB();
			stream.SB((long)header.M(0), EZ.A);
			ifd.BM(stream, (GTB.ZSB)options, new ImageGear.Formats.ImGearLoadOptions());
			ifd.BG = (GTB.ZSB)options;
			ImageGear.Core.ImGearMetadataNode node = ifd.WL.Children.LookUp(1100);
			if (node == null)
			{
				return null;
			}
			stream.SB((long)header.M(1), EZ.A);
			preview = new XVB.WVB();
			preview.BM(stream);
			return preview;
		}

		/// <summary>
		/// Only XVB.WVB data is converted. Any other IY, or null, yields null.
		/// </summary>
		public override ImageGear.Core.ImGearRasterPage YO(IY data)
		{
			if (data is XVB.WVB)
			{
				return XVB.N((XVB.WVB)data);
			}
			return null;
		}

		/// <summary>
		/// Does nothing unless data is an XVB.WVB.
		/// </summary>
		public override void XO(ImageGear.Core.ImGearRasterPage page, FH stream, IY data)
		{
			if (data is XVB.WVB)
			{
				XVB.O(page, stream, (XVB.WVB)data);
			}
		}

		/// <summary>
		/// Normalises units to ones that KCB can express: DP10I becomes inches, and meters and
		/// PP10CM become centimetres. Other units are left unchanged.
		/// </summary>
		public static void JCB(ref ImageGear.Core.ImGearResolution resolution)
		{
			switch (resolution.Units)
			{
			case TenInchesUnits:
				resolution.ConvertUnits(InchesUnits);
				return;
			case MetersUnits:
			case TenCentimetersUnits:
				resolution.ConvertUnits(CentimetersUnits);
				return;
			}
		}

		/// <summary>
		/// Centimetres and inches map directly, and every other unit maps to NoAbsoluteUnit.
		/// Calling JCB first makes meters come out as Centimeter here.
		/// </summary>
		public static ImageGear.Formats.TIF.ImGearTIFFResolutionUnit KCB(ImageGear.Core.ImGearResolutionUnits units)
		{
			if (units == CentimetersUnits)
			{
				return ImageGear.Formats.TIF.ImGearTIFFResolutionUnit.Centimeter;
			}
			if (units != InchesUnits)
			{
				return ImageGear.Formats.TIF.ImGearTIFFResolutionUnit.NoAbsoluteUnit;
			}
			return ImageGear.Formats.TIF.ImGearTIFFResolutionUnit.Inch;
		}

		/// <summary>
		/// Holds a tag (A), a native data type (B) and an int (C). Comparer D orders entries by tag
		/// and comparer E orders them by data type.
		/// </summary>
		private class KSB
		{
			public GTB.NSB A;

			public ImageGear.Formats.ImGearNativeDataTypes B;

			public int C;

			public KSB(GTB.NSB A, ImageGear.Formats.ImGearNativeDataTypes B, int C)
			{
				this.A = A;
				this.B = B;
				this.C = C;
			}

			public static readonly IComparer<GTB.KSB> D = new GTB.KSB.ISB();

			public static readonly IComparer<GTB.KSB> E = new GTB.KSB.JSB();

			private class ISB : IComparer<GTB.KSB>
			{
				/// <summary>
				/// Both operands lie in 0..65535, so the int difference cannot overflow.
				/// </summary>
				public int Compare(GTB.KSB x, GTB.KSB y)
				{
					// Tag ids are compared as unsigned 16-bit values.
					return (int)(ushort)x.A - (int)(ushort)y.A;
				}
			}

			private class JSB : IComparer<GTB.KSB>
			{
				public int Compare(GTB.KSB x, GTB.KSB y)
				{
					// Orders entries by the numeric value of their native data type.
					return (int)(x.B - y.B);
				}
			}
		}

		/// <summary>
		/// Holds TIFF header state: the byte-order mark, the version, and an offset base added to
		/// every IFD offset when seeking.
		/// </summary>
		public class VSB : JY
		{
			public VSB()
			{
				this.offsetBase = 0;
			}

			public VSB(int offsetBase)
			{
				this.offsetBase = offsetBase;
			}

			/// <summary>
			/// Builds a header for writing: XY.A selects mark 18761 and any other order selects
			/// 19789, with version 42.
			/// </summary>
			public VSB(XY byteOrder)
			{
				this.offsetBase = 0;
				this.byteOrderMark = (byteOrder == XY.A) ? (short)18761 : (short)19789;
				this.version = 42;
			}

			public short R
			{
				get
				{
					return this.version;
				}
			}

			public short S
			{
				get
				{
					return this.byteOrderMark;
				}
			}

			public XY T
			{
				get
				{
					// Any mark other than 18761 reports XY.B, including a mark that was never
					// read.
					return (this.byteOrderMark != 18761) ? XY.B : XY.A;
				}
			}

			public int U
			{
				get
				{
					return this.offsetBase;
				}
			}

			public void P(FH stream, bool filter, bool strict)
			{
				// Passes int.MaxValue as maxCount, which lifts the limit on how many IFD offsets
				// are collected.
				this.P(stream, filter, 2147483647, strict);
			}

			/// <summary>
			/// The stream is set to XY.A before the mark is read. 18761 keeps XY.A, 19789 switches
			/// to XY.B, and any other value throws ByteOrderErrorCode. The version is then read in
			/// the chosen order.
			/// </summary>
			public void O(FH stream)
			{
				stream.FC = XY.A;
				this.byteOrderMark = stream.HC();
				if (this.byteOrderMark != 18761)
				{
					if (this.byteOrderMark == 19789)
					{
						stream.FC = XY.B;
					}
					else
					{
						ImageGear.Core.ImGearException.ThrowError(ByteOrderErrorCode);
					}
				}
				this.version = stream.HC();
			}

			public void P(FH stream, bool filter, int maxCount, bool strict)
			{
				this.O(stream);
				// Position now sits on the first-IFD link. It is saved so that a second pass can
				// re-read the link from the same place.
				long position = stream.PB;
				this.B = this.ReadIfdOffsets(stream, filter, strict, true, maxCount);
				stream.SB(position, EZ.A);
				if (this.B.Length == 0)
				{
					// If the first pass finds no IFDs, the chain is walked again with strictCheck
					// forced to true.
					this.B = this.ReadIfdOffsets(stream, filter, true, true, maxCount);
				}
			}

			/// <summary>
			/// Follows next-IFD links from the current position and collects the offsets of IFDs
			/// that pass YSB.W validation, or of every parsed IFD when filter is false. The walk
			/// ends at a zero link, a position that stream.RB rejects, maxCount entries, or an IFD
			/// whose link points to itself. Stored offsets exclude offsetBase.
			/// </summary>
			private int[] ReadIfdOffsets(FH stream, bool filter, bool strictCheck, bool fullCheck, int maxCount)
			{
				uint offset = (uint)stream.JC();
				ArrayList offsets = new ArrayList();
				GTB.YSB ifd = new GTB.YSB(this.offsetBase);
				while (offset != 0U && stream.RB(offset + this.offsetBase) && offsets.Count < maxCount)
				{
					stream.SB(offset + this.offsetBase, EZ.A);
					try
					{
						ifd.M(stream);
					}
					catch (IOException)
					{
						// An IOException during parsing replaces the reader with a fresh YSB, so
						// the broken IFD's partial data is not reused.
						ifd = new GTB.YSB(this.offsetBase);
					}
					if (ifd.B != null)
					{
						if (GTB.YSB.W(ifd, strictCheck, fullCheck) || !filter)
						{
							offsets.Add(offset);
						}
					}
					if (offset == ifd.I)
					{
						offset = 0U;
					}
					else
					{
						offset = ifd.I;
					}
				}
				int[] result = new int[offsets.Count];
				for (int i = 0; i < offsets.Count; i++)
				{
					result[i] = (int)((uint)offsets[i]);
				}
				return result;
			}

			/// <summary>
			/// Exposes the byte-order mark and version as SHORT leaves (tags 59937 and 59938) in a
			/// new metadata tree.
			/// </summary>
			public void Q()
			{
				this.N = new ImageGear.Core.ImGearMetadataTree(TiffMetadataFormat, 20);
				this.N.Children.Add(new MetadataLeaf(TiffMetadataFormat, 59937, this.byteOrderMark, ShortNativeType, true));
				this.N.Children.Add(new MetadataLeaf(TiffMetadataFormat, 59938, this.version, ShortNativeType, true));
			}

			/// <summary>
			/// Writes an 8-byte header: mark, magic 42, then a zero first-IFD link that ECB later
			/// overwrites at offset 4.
			/// </summary>
			public void W(FH stream)
			{
				XY byteOrder = (this.byteOrderMark == 18761) ? XY.A : XY.B;
				stream.FC = byteOrder;
				stream.XB(this.byteOrderMark);
				stream.XB(TiffMagic);
				int firstIfdOffset = 0;
				stream.XB(firstIfdOffset);
			}

			/// <summary>
			/// Same as the other W, except that the mark is recomputed from byteOrder first, so
			/// later calls to T and S report that order.
			/// </summary>
			public void W(FH stream, XY byteOrder)
			{
				this.byteOrderMark = (byteOrder == XY.A) ? (short)18761 : (short)19789;
				stream.FC = byteOrder;
				stream.XB(this.byteOrderMark);
				stream.XB(TiffMagic);
				int firstIfdOffset = 0;
				stream.XB(firstIfdOffset);
			}

			private const short TiffMagic = 42;

			private short byteOrderMark = 18761;

			private short version;

			private int offsetBase;
		}

		public partial class WSB : HY
		{
			/// <summary>
			/// The explicit cast returns null when the tag is absent, but throws
			/// InvalidCastException when the node is a subtree rather than a leaf. FP returns the
			/// node without casting.
			/// </summary>
			public ImageGear.Core.ImGearMetadataLeaf EP(ImGearTIFTagIds tagId)
			{
				return (ImageGear.Core.ImGearMetadataLeaf)base.WL.Children.LookUp((int)tagId);
			}

			public ImageGear.Core.ImGearMetadataNode FP(ImGearTIFTagIds tagId)
			{
				return base.WL.Children.LookUp((int)tagId);
			}

			/// <summary>
			/// Runs only when tag 34665 is present as a leaf. XVB then reads from the stream into
			/// this IFD's metadata tree, using the given offset base. The stream position and byte
			/// order are restored afterwards, because the reader moves both.
			/// </summary>
			private void GP(FH stream, int offsetBase)
			{
				ImageGear.Core.ImGearMetadataNode node = base.WL.Children.LookUp(34665);
				if (node != null && node is ImageGear.Core.ImGearMetadataLeaf)
				{
					long position = stream.PB;
					XY byteOrder = stream.FC;
					XVB exif = new XVB(offsetBase);
					exif.A = base.WL;
					exif.G(stream);
					stream.SB(position, EZ.A);
					stream.FC = byteOrder;
				}
			}

			/// <summary>
			/// Replaces a raw leaf with a parsed subtree for the Photoshop, IPTC, SubIFDs and XMP
			/// tags. The leaf stays in place whenever parsing yields nothing. Stream position and
			/// byte order are restored after every case, so callers can expand tags one after
			/// another.
			/// </summary>
			private void HP(FH stream, ImGearTIFTagIds tagId)
			{
				ImageGear.Core.ImGearMetadataNode node = base.WL.Children.LookUp((int)tagId);
				if (node != null && node is ImageGear.Core.ImGearMetadataLeaf)
				{
					ImageGear.Core.ImGearMetadataLeaf leaf = (ImageGear.Core.ImGearMetadataLeaf)node;
					long position = stream.PB;
					XY byteOrder = stream.FC;
					switch (tagId)
					{
					case PhotoshopTag:
						if (leaf.Data is byte[])
						{
							byte[] photoshopData = (byte[])leaf.Data;
							FH photoshopStream = FH.CC(photoshopData, 0, photoshopData.Length, XY.B);
							ImageGear.Core.ImGearMetadataTree photoshopTree = WXB.F(photoshopStream, TiffMetadataFormat, 34377, photoshopData.Length);
							if (photoshopTree != null)
							{
								base.WL.Children.Remove(leaf);
								base.WL.Children.Add(photoshopTree);
							}
						}
						break;
					case IptcTag:
						if (leaf.Data is byte[])
						{
							byte[] iptcData = (byte[])leaf.Data;
							FH iptcStream = FH.CC(iptcData, 0, iptcData.Length, XY.B);
							ImageGear.Core.ImGearMetadataTree iptcTree = XTB.I(iptcStream, TiffMetadataFormat, 33723);
							if (iptcTree != null)
							{
								base.WL.Children.Remove(leaf);
								base.WL.Children.Add(iptcTree);
							}
						}
						break;
					case SubIfdsTag:
					{
						int[] subIfdOffsets;
						if (leaf.Data is Array)
						{
							// SubIFDs may hold an array of offsets or a single value. Both are
							// normalised to an int array.
							subIfdOffsets = GTB.HAB(leaf.Data);
						}
						else
						{
							subIfdOffsets = new int[]
							{
								GTB.FAB(leaf.Data)
							};
						}
						bool anyAdded = false;
						for (int i = 0; i < subIfdOffsets.Length; i++)
						{
							if (stream.RB((long)subIfdOffsets[i]))
							{
								stream.SB((long)subIfdOffsets[i], EZ.A);
								GTB.YSB reader = new GTB.YSB();
								reader.M(stream);
								ImageGear.Core.ImGearMetadataTree subIfdTree = reader.S(stream);
								if (subIfdTree != null)
								{
									// Only SubIFD trees with at least one child are kept, and each
									// is retagged 330 so it sits under the SubIFDs id.
									if (subIfdTree.Children.Count > 0)
									{
										subIfdTree.Tag = 330;
										base.WL.Children.Add(subIfdTree);
										if (!anyAdded)
										{
											anyAdded = true;
										}
									}
								}
							}
						}
						// The raw offset leaf is removed only if at least one SubIFD was added.
						// Otherwise it is kept, and given BYTE as its native type when that type
						// was unspecified.
						if (anyAdded)
						{
							base.WL.Children.Remove(leaf);
						}
						else if ((ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == UnspecifiedNativeType)
						{
							leaf.NativeType = SubIfdNativeType;
						}
						break;
					}
					case XmpTag:
						if (leaf.Data is byte[])
						{
							byte[] buffer = (byte[])leaf.Data;
							Stream xmpStream = new MemoryStream(buffer, false);
							try
							{
								ImageGear.Core.ImGearMetadataTree xmpTree = HSB.O(xmpStream);
								if (xmpTree != null)
								{
									xmpTree.Format = TiffMetadataFormat;
									xmpTree.Tag = 700;
									base.WL.Children.Remove(leaf);
									// Unlike the Photoshop and IPTC trees, the XMP tree is
									// inserted with AddOrdered.
									base.WL.Children.AddOrdered(xmpTree);
								}
							}
							finally
							{
								if (xmpStream != null)
								{
									((IDisposable)xmpStream).Dispose();
								}
							}
						}
						break;
					}
					stream.SB(position, EZ.A);
					stream.FC = byteOrder;
				}
			}

			/// <summary>
			/// The compression tag must be read first because the JPEG check below tests VG. If the
			/// tag is absent, VG keeps its earlier value. The method returns true and stores the
			/// offset in UH only for a positive JPEGInterchangeFormat offset combined with JPEG or
			/// JPEG_2 compression.
			/// </summary>
			private bool IP()
			{
				bool result = false;
				ImageGear.Core.ImGearMetadataLeaf leaf = this.EP(CompressionTag);
				if (leaf != null)
				{
					this.VG = (ImGearTIFFCompression)((int)GTB.GAB(leaf.Data));
				}
				leaf = this.EP(JpegInterchangeFormatTag);
				if (leaf != null && GTB.GAB(leaf.Data) > 0u && (this.VG == ImGearTIFFCompression.JPEG || this.VG == ImGearTIFFCompression.JPEG_2))
				{
					this.UH = (int)GTB.GAB(leaf.Data);
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Loads one IFD into WL and expands its embedded blocks, then returns reader.I, the
			/// same link that ReadIfdOffsets follows to the next IFD. Photoshop must be expanded
			/// before the IPTC fallback below, because that fallback searches the Photoshop
			/// subtree.
			/// </summary>
			private uint JP(FH stream, GTB.ZSB options, ImageGear.Formats.ImGearLoadOptions loadOptions, GTB.YSB reader)
			{
				int ifdIndex = -1;
				reader.M(stream);
				if (options.GB != null && options.GB.Length > 0)
				{
					// A non-empty GB is parsed as a decimal index. Convert.ToInt32 throws
					// FormatException if it is not numeric.
					ifdIndex = Convert.ToInt32(options.GB, 10);
					reader.K(stream, ifdIndex);
				}
				base.WL = reader.S(stream);
				this.HP(stream, SubIfdsTag);
				this.GP(stream, (int)reader.H);
				this.HP(stream, PhotoshopTag);
				this.HP(stream, IptcTag);
				if (loadOptions.ParseXMP)
				{
					this.HP(stream, XmpTag);
				}
				// When no IPTC entry exists, the IPTC resource found inside the Photoshop block
				// (path PhotoshopTag, 1028, 1028) is cloned in as a tag-33723 tree. The clone
				// leaves the Photoshop tree unchanged.
				if (base.WL.Children.M((Enum)IptcTag) == null)
				{
					ImageGear.Core.ImGearMetadataTree photoshopIptc = base.WL.Children.M(new Enum[]
					{
						PhotoshopTag,
						IptcResourceTag,
						IptcResourceTag
					});
					if (photoshopIptc != null)
					{
						ImageGear.Core.ImGearMetadataTree iptcTree = photoshopIptc.Clone() as ImageGear.Core.ImGearMetadataTree;
						iptcTree.Format = TiffMetadataFormat;
						iptcTree.Tag = 33723;
						base.WL.Children.Add(iptcTree);
					}
				}
				this.CI = reader.C;
				return reader.I;
			}

			/// <summary>
			/// Orientation starts at top-left until something assigns it.
			/// </summary>
			public ImageGear.Core.ImGearOrientationModes XE = TopLeftOrientation;

			public int K;

			public int L;

			public int QH;

			public int[] JE;

			public ImGearPhotoInterpretations RH;

			public int SH;

			/// <summary>
			/// Start offsets of each strip or tile, filled by ICB. Planar data is stored plane
			/// after plane.
			/// </summary>
			public int[] GH;

			/// <summary>
			/// Encoded byte count of each strip or tile, at the same index as GH.
			/// </summary>
			public int[] TH;

			/// <summary>
			/// Set by IP to the JPEGInterchangeFormat offset.
			/// </summary>
			public int UH;

			/// <summary>
			/// TIFF compression that IP reads and UP uses to choose a codec.
			/// </summary>
			public ImGearTIFFCompression VG;

			/// <summary>
			/// Equal to LSB.A when planes are stored separately, which makes UP and ICB encode one
			/// plane at a time.
			/// </summary>
			public GTB.LSB VH;

			public GTB.OSB WH;

			public bool XH;

			/// <summary>
			/// When true, ICB writes tiles of AI × BI pixels instead of strips.
			/// </summary>
			public bool YH;

			public short[] ZH;

			public ImageGear.Core.ImGearResolution KB;

			public int AI;

			public int BI;

			/// <summary>
			/// Copied from reader.C at the end of JP.
			/// </summary>
			public int CI;

			public bool DI;

			public GTB.SSB EI;

			public GTB.RSB FI;

			public byte[] GI;

			public string[] HI;

			/// <summary>
			/// Save format whose C array length gives the plane count used by ICB and UP.
			/// </summary>
			public FX II;

			/// <summary>
			/// Options stored by WO after the first IFD is parsed.
			/// </summary>
			public GTB.ZSB BG;

			public bool MI;

			private static string JI = KBC.B(6003);

			private static string KI = KBC.B(6054);

			private static string LI = KBC.B(6105);
		}
	}
}
