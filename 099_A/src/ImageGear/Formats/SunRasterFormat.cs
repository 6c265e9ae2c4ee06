/*
 * Reads and writes Sun raster images, which hold eight 32-bit header values, an optional color
 * map, then rows of pixels that are stored either raw or run-length encoded. On load, CO checks
 * the first int against RAS_SIGNATURE and KO parses a RasterHeader, adding a metadata tree for
 * multi-image loads. NO then builds an empty page and stores a row reader on the header, picked by
 * bit count, and MO runs that reader. On save, XO gets a converted page from base.ZO, writes the
 * header and palette, and WritePixels then writes rows through GFB or unencoded. The same
 * RasterHeader object carries state from KO to NO to MO, so the calls must come in that order.
 */
using System;
using System.Collections;
using ImageGear.Core;
using ImageGear.Formats;


namespace ImageGear.Formats
{
	internal class SunRasterFormat : LI
	{
		///////////////////////////////////////////////////////////////////////////////
		// Constants

		// signature of file
		public const int RAS_SIGNATURE = 0x59A66A95;

		// types of raster data
		public const int RAS_TYPE_OLD = 0;
		public const int RAS_TYPE_STANDARD = 1;
		public const int RAS_TYPE_BYTE_ENCODED = 2; // run-length encoded
		public const int RAS_TYPE_RGB = 3;
		/// <summary>
		/// ReadHeader rejects the TIFF, IFF and experimental types. Old, standard, byte-encoded and
		/// RGB types are all read, and only the byte-encoded type routes rows through
		/// SunRleDecoder.
		/// </summary>
		public const int RAS_TYPE_TIFF = 4;
		public const int RAS_TYPE_IFF = 5;
		public const int RAS_TYPE_EXPERIMENTAL = 0xFFFF;

		// types of color map
		public const int RAS_MAPTYPE_RAW = 2;
		/// <summary>
		/// An RGB map is stored as three planes (all reds, then all greens, then all blues), while
		/// a raw map is read as interleaved triplets. With no map, ReadHeader builds a default
		/// palette.
		/// </summary>
		public const int RAS_MAPTYPE_RGB = 1;
		public const int RAS_MAPTYPE_NONE = 0;

		public SunRasterFormat() :
			base()
		{
			// Sets the format id and its JMB strings before InitDefaults, which does nothing here.
			SetFormatInfo();
			InitDefaults();
		}

		/// <summary>
		/// Offers XX.U three target layouts, 1-bit indexed, 8-bit indexed and 8-bit RGB, and it
		/// picks or converts to one of them. For multi-image saves, an indexed result whose palette
		/// array (outPage.B.B) is null is rejected, since WriteHeader reads palette entries from
		/// that array for every indexed output.
		/// </summary>
		public override OX ZO(
			ImGearRasterPage opage, 
			DI saveRasterContextInfo,
			ImGearCompressions compression,
			ImGearSaveOptions saveOptions,
			bool isMultiImageSave
			)
		{
			// define alternatives
			ArrayList alts = new  ArrayList();
			alts.Add(new  VX(
				ImGearColorSpaceIDs.I, 1, 0, null)); 
			alts.Add(new  VX(
				ImGearColorSpaceIDs.I, 8, 0, null)); 
			alts.Add(new  VX(
				ImGearColorSpaceIDs.RGB, 8, 0, null)); 

			OX outPage = XX.U(opage, alts, saveOptions, isMultiImageSave);

			if (isMultiImageSave && outPage != null)
			{
				if (outPage.A.Value == ImGearColorSpaceIDs.I &&
					outPage.B.B == null)
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_G2A_COLORSPACE_NOT_SUPPORTED, JMB.B(166));
				}//if
			}//if

			return outPage;

		}//PrepareToSave


		/// <summary>
		/// The loadRasterContextInfo must be the RasterHeader returned by KO. The cast fails for
		/// any other II.
		/// </summary>
		public override ImGearRasterPage NO(II loadRasterContextInfo)
		{
			ImGearRasterPage page = null;
			RasterHeader hdr = (RasterHeader)loadRasterContextInfo;
			int[] bits = null;
			ImGearColorSpace colorSpace = new  ImGearColorSpace(ImGearColorSpaceIDs.User); 
			uint nBpp = hdr.bitCount;

			switch (nBpp)
			{
				case 1:
				case 4:
				case 8:
				{
					// Depths 1, 4 and 8 become a single indexed channel of that depth, each with
					// its own row reader.
					if (hdr.bitCount == 1)
					{
						hdr.readPixels = new  ReadPixelsHandler(ReadMonochrome);
					}//if
					else if (hdr.bitCount == 4)
					{
						hdr.readPixels = new  ReadPixelsHandler(Read4Bit);
					}//if
					else if (hdr.bitCount == 8)
					{
						hdr.readPixels = new  ReadPixelsHandler(Read8Bit);
					}//if
					bits = new int[]{(int)hdr.bitCount};
					colorSpace = new  ImGearColorSpace(ImGearColorSpaceIDs.I);

					break;
				}
				// Both 24 and 32 bits map to three 8-bit RGB channels, and ReadXrgb drops one byte
				// of each 4-byte pixel.
				case 24:
				case 32:
				{
					if (hdr.bitCount == 24)
					{
						hdr.readPixels = new  ReadPixelsHandler(ReadRgb);
					}//if
					else if (hdr.bitCount == 32)
					{
						hdr.readPixels = new  ReadPixelsHandler(ReadXrgb);
					}//if
				
					bits = new int[]{8, 8, 8};
					colorSpace = new  ImGearColorSpace(ImGearColorSpaceIDs.RGB);

					break;
				}
				default:
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_G2A_BAD_BITSPERPIXEL, JMB.B(551), 38, (int)hdr.bitCount);
					break;
				}
			}//switch

			// The resolution comes from the RasterHeader constructor and is not read from the
			// file, so it stays dimension-only with zero numerators. hdr.WL is null unless KO ran
			// with isMultiImageLoad.
			page = new  ImGearRasterPage((int)hdr.width, (int)hdr.height, colorSpace, bits, false);				
			page.DIB.ImageResolution = hdr.imgRes;
			page.Metadata.Child = hdr.WL;

			return page;
		}//CreatePageAfterLoad




		public override bool CO(
			RL stream
			)
		{
			// Starts false, so a stream shorter than four bytes, or one whose first int differs
			// from the signature, reports not loadable.
			bool retVal = false;

			// is there still enough file to check? 
			if (!stream.RB(4))
				return retVal;

			// returning to start of the file
			stream.FC = FM.Begin;

			int sign = stream.JC();
			if (sign == SunRasterFormat.RAS_SIGNATURE)
				retVal = true;

			return retVal;
		}//CanLoad

		/// <summary>
		/// Parses the header without regard to pageNum, because the format holds one image (PN
		/// returns 1). For multi-image loads, the eight header fields become UINT32 leaves with ids
		/// 0 to 7 in file order, and NO later attaches them to the page.
		/// </summary>
		public override II KO(
			RL stream, 
			int pageNum,
			bool isMultiImageLoad,
			DI loadOptions)
		{
			RasterHeader hdr = new  RasterHeader();
			hdr.ReadHeader(stream);

			if (isMultiImageLoad)
			{
				bool helpAp = true;
				hdr.WL = new  ImGearMetadataTree(ImGearMetadataFormats.RAS, (int)ImGearMetadataFormats.RAS);
				
				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 0, hdr.sign, ImGearNativeDataTypes.UINT32, helpAp));
				
				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 1, hdr.width, ImGearNativeDataTypes.UINT32, helpAp));

				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 2, hdr.height, ImGearNativeDataTypes.UINT32, helpAp));

				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 3, hdr.bitCount, ImGearNativeDataTypes.UINT32, helpAp));

				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 4, hdr.size, ImGearNativeDataTypes.UINT32, helpAp));

				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 5, hdr.compression, ImGearNativeDataTypes.UINT32, helpAp));

				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 6, hdr.typeInfo, ImGearNativeDataTypes.UINT32, helpAp));

				hdr.WL.Children.Add(
					new  ImGearMetadataLeaf(ImGearMetadataFormats.RAS, 7, hdr.amountPalette, ImGearNativeDataTypes.UINT32, helpAp));
			}//?isMultiImage

			return hdr;
		}//LoadImgHeaderFromFile


		/// <summary>
		/// There are no format-specific load options.
		/// </summary>
		public override DI IO()
		{
			return null;
		}



		/// <summary>
		/// Reports one page without touching the stream.
		/// </summary>
		public override  int PN(
			RL stream,
			DI loadOptions)
		{	
			return 1;
		}//GetNumImages




		/// <summary>
		/// Dispatches on the bitCount that WriteHeader derived from outPage. The cases 1, 8 and 24
		/// match the three layouts offered by ZO.
		/// </summary>
		private void WritePixels
			(ImGearRasterPage page, RL stream, RasterHeader hdr, OX outPage, ImGearCompressions compression) 
		{
			switch (hdr.bitCount)
			{
				case 1:
				{
					SaveMonochrome(page, stream, outPage, compression);
					break;
				}
				case 8:
				{
					Save8Bit(page, stream, outPage, compression);
					break;
				}
				case 24:
				{	
					SaveRgb(page, stream, outPage, compression);
					break;
				}
				default:
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_G2A_COMPRESSNOTSUPPORTED, JMB.B(610), 38, (int)hdr.bitCount);
					break;
				}
			}//switch
		}

		public override void XO(
			ImGearRasterPage page, 
			RL stream, 
			int pageNum, 
			ImGearCompressions compression, 
			ImGearSavingModes savingMode, 
			ImGearSaveOptions saveOptions, 
			DI saveRasterContextInfo
			)
		{
			// The converted page is disposed in the finally block, even when the header or pixel
			// writing throws.
			OX outPage = base.ZO(page, saveRasterContextInfo, compression, saveOptions);

			try
			{
				if (outPage == null)
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_G2A_COMPRESS_NOT_SUPPORTED_COLORSPACE, JMB.B(247), 10, (int)compression);
				}//if

				// The header is written from offset zero, matching ReadHeader and CO, which both
				// seek to Begin before reading.
				stream.FC = FM.Begin; 

				RasterHeader hdr = new  RasterHeader();
				hdr.WriteHeader(page, stream, outPage, compression);

				// Pixel rows follow straight after the header and palette, with no gap, which is
				// where the row readers expect them on load.
				WritePixels(
					page, 
					stream, 
					hdr, 
					outPage,
					compression);
			}
			finally
			{
				if (outPage != null)
				{
					((IDisposable)outPage).Dispose();
				}//if
			}//finally
		}
		private void InitDefaults()
		{
		}
		private void SetFormatInfo()
		{
			this.A = ImGearFormats.RAS;
			this.B = JMB.B(697);
			this.C = JMB.B(704);
			this.D = JMB.B(749);
		}
		/// <summary>
		/// Rounds the row's bit count up to a multiple of 32 and returns bytes. For example, 10
		/// pixels at 1 bit give 10+31=41, masked to 32, giving 4 bytes.
		/// </summary>
		private static int GetScanLineSize(int xbits, int nbits)
		{
			return (((xbits) * (nbits) + 31) & ~31) / 8;
		}




		/* -------------------------------------------------
		 * here and further are functions to save in a file
		 * ------------------------------------------------- */

		private void SaveMonochrome(
			ImGearRasterPage page, 
			RL stream, 
			OX outPage, 
			ImGearCompressions compression
			)
		{
			// Bytes per row rounded up to an even count, matching the 16-bit row padding of Sun
			// raster. Width 10 gives 2 bytes, which stays 2, and width 20 gives 3 bytes, which
			// becomes 4.
			int iPaddedW = (page.DIB.Width + 7) / 8;
			iPaddedW = iPaddedW + iPaddedW % 2;
			// The 32-bit aligned size is never smaller than iPaddedW. Width 40 gives iPaddedW 6
			// and scanLineSize 8, so the buffer holds the full copied row but only iPaddedW bytes
			// are written.
			int scanLineSize = GetScanLineSize(page.DIB.Width, 1);
			byte[] tmpClrLine = new byte[scanLineSize];

			GFB encoder = new  GFB();
			for (int row = 0; row < page.DIB.Height; row++)
			{
				ImGearArrayRef arrayRef = outPage.K(page.DIB, row, outPage);
				// copy prepared data to line buffer
				JY.S((int[])(Array)arrayRef.Content, tmpClrLine, arrayRef.Offset, scanLineSize);

				// encoding
				if (compression == ImGearCompressions.RLE)
				{
					// One encoder serves every row, and each row is passed separately with its
					// 16-bit padded length.
					encoder.P(stream, tmpClrLine, 0, iPaddedW);
				}//if
				else
				{
					stream.XB(tmpClrLine, 0, iPaddedW);
				}//else
			}//for
		}//SaveMonochrome

		private void Save8Bit(
			ImGearRasterPage page, 
			RL stream, 
			OX outPage, 
			ImGearCompressions compression
			) 
		{
			// Pads odd widths by one byte, so width 5 writes 6 bytes per row, taken straight from
			// the row buffer starting at arrayRef.Offset.
			int iPaddedW = page.DIB.Width + page.DIB.Width % 2;
			GFB encoder = new  GFB();
			for (int row = 0; row < page.DIB.Height; row++)
			{
				ImGearArrayRef arrayRef = outPage.K(page.DIB, row, outPage);

				if (compression == ImGearCompressions.RLE)
				{
					encoder.P(stream, (byte[])(Array)arrayRef.Content, arrayRef.Offset, iPaddedW);
				}//if
				else
				{
					stream.XB((byte[])(Array)arrayRef.Content, arrayRef.Offset, iPaddedW);
				}//else
			}//for
		}//Save8Bit

		private void SaveRgb(
			ImGearRasterPage page, 
			RL stream, 
			OX outPage, 
			ImGearCompressions compression
			) 
		{
			// Since * and % share precedence, this is Width*3 + (Width*3)%2. Width 5 gives 15+1=16
			// bytes.
			int iPaddedW = page.DIB.Width * 3 + page.DIB.Width * 3 % 2;
			byte[] tmpClrLine = new byte[iPaddedW];
			GFB encoder = new  GFB();
			for (int row = 0; row < page.DIB.Height; row++)
			{
				ImGearArrayRef arrayRef = outPage.K(page.DIB, row, outPage);
				byte[] src = (byte[])(Array)arrayRef.Content;
				// copy prepared data to line buffer
				for (int col = 0; col < page.DIB.Width; col++)			
				{
					// Reverses the order of each pixel's three bytes between page and file. The
					// padding byte at the end of tmpClrLine is never assigned, so it stays zero
					// for every row.
					tmpClrLine[3 * col] = src[arrayRef.Offset + 3*col+2];
					tmpClrLine[3 * col + 1] = src[arrayRef.Offset + 3*col+1];
					tmpClrLine[3 * col + 2] = src[arrayRef.Offset + 3*col];
				}//for

				// encoding
				if (compression == ImGearCompressions.RLE)
				{
					encoder.P(stream, tmpClrLine, 0, iPaddedW);
				}//if
				else
				{
					stream.XB(tmpClrLine, 0, iPaddedW);
				}//else
			}//for
		}//SaveRgb

		/* -------------------------------------------------
		 * here and further are functions to load from a file
		 * ------------------------------------------------- */
		private void ReadMonochrome(
			RL stream, 
			ImGearRasterPage page, 
			RasterHeader hdr
			)
		{
			OV myPage = (OV)page.DIB;
			// Same even-byte row length as SaveMonochrome, so width 10 gives 2 bytes and width 20
			// gives 4.
			int paddingRasterSize = (int)(((hdr.width) + 7) / 8 + (((hdr.width) + 7) / 8) % 2);
			int[] tmpClrLine = JY.O(myPage.Width);
			byte[] rasterData = new byte[paddingRasterSize];

			// A single decoder is used for all rows, so a run that overflows one row is finished
			// at the start of the next through its pending state.
			SunRleDecoder decoder = new  SunRleDecoder();
			for (int row = 0; row < myPage.Height; row++)
			{
				if (hdr.compression == RAS_TYPE_BYTE_ENCODED)
				{
					decoder.AB(stream, rasterData, 0, paddingRasterSize);
				}//if
				else
				{
					// The unencoded path replaces rasterData with a freshly read array of
					// paddingRasterSize bytes on each row.
					rasterData = stream.PC(paddingRasterSize);
				}//else

				// Only myPage.Width pixels are taken from the padded row, so the padding bits are
				// ignored.
				JY.R(rasterData, 0, tmpClrLine, myPage.Width);

				myPage.F[row] = JY.P(tmpClrLine);
			}//for
		}//ReadMonochrome

		private void Read4Bit(
			RL stream, 
			ImGearRasterPage page, 
			RasterHeader hdr)
		{
			EP myPage = (EP)page.DIB;

			// Two pixels per byte, rounded up, then padded to even. Width 5 gives 3 bytes, padded
			// to 4.
			int iPaddedW = (int)(((hdr.width) + 1) / 2 + ((((hdr.width) + 1) / 2) % 2));
			ImGearArrayRef arrayRef;
			byte[] tmpClrLine = new  byte[iPaddedW];
			SunRleDecoder decoder = new  SunRleDecoder();
			for (int row = 0; row < myPage.Height; row++)
			{
				if (hdr.compression == RAS_TYPE_BYTE_ENCODED)
				{
					decoder.AB(stream, tmpClrLine, 0, iPaddedW);
				}//if
				else
				{
					stream.VB(tmpClrLine, 0, iPaddedW);
				}//else

				// The padded row is read into tmpClrLine first, and only myPage.Width pixels are
				// copied into the page row.
				arrayRef = myPage.GetRaster(row);
				// copy read data to page
				JY.EB(tmpClrLine, 0, (byte[])(Array)arrayRef.Content, arrayRef.Offset, myPage.Width);
			}//for
		}//Read4Bit

		private void Read8Bit (
			RL stream, 
			ImGearRasterPage page, 
			RasterHeader hdr)
		{
			EP myPage = (EP)page.DIB;

			// Width 7 gives 8 bytes. Rows are decoded or read directly into the page row, padding
			// byte included.
			int iPaddedW = (int)(hdr.width + (hdr.width) % 2);
			ImGearArrayRef arrayRef;
			SunRleDecoder decoder = new  SunRleDecoder();
			for (int row = 0; row < myPage.Height; row++)
			{
				arrayRef = myPage.GetRaster(row);
				
				if (hdr.compression == RAS_TYPE_BYTE_ENCODED)
				{
					decoder.AB(stream, (byte[])(Array)arrayRef.Content, arrayRef.Offset, iPaddedW);
				}//if
				else
				{
					stream.VB((byte[])(Array)arrayRef.Content, arrayRef.Offset, iPaddedW);
				}//else
			}//for
		}//Read8Bit

		private void ReadRgb( 
			RL stream, 
			ImGearRasterPage page, 
			RasterHeader hdr)
		{
			EP myPage = (EP)page.DIB;

			// Width 5 gives 15 bytes, padded to 16, decoded straight into the page row.
			int iPaddedW = (int)(hdr.width * 3 + (hdr.width * 3) % 2);
			ImGearArrayRef arrayRef;
			SunRleDecoder decoder = new  SunRleDecoder();
			byte tmp;
			for (int row = 0; row < myPage.Height; row++)
			{
				arrayRef = myPage.GetRaster(row);
				
				if (hdr.compression == RAS_TYPE_BYTE_ENCODED)
				{
					decoder.AB(stream, (byte[])(Array)arrayRef.Content, arrayRef.Offset, iPaddedW);
				}//if
				else
				{
					stream.VB((byte[])(Array)arrayRef.Content, arrayRef.Offset, iPaddedW);
				}//else

				byte[] content = (byte[])(Array)arrayRef.Content;
				// The type check sits in the loop condition, so files of RAS_TYPE_RGB keep their
				// byte order. Every other type gets the first and third byte of each pixel swapped
				// in place.
				for (int i = 0; hdr.compression != RAS_TYPE_RGB && i < (int)hdr.width; i++)
				{
					tmp = content[arrayRef.Offset + 3 * i];
					content[arrayRef.Offset + 3 * i] = content[arrayRef.Offset + 3 * i + 2];
					content[arrayRef.Offset + 3 * i + 2] = tmp;
				}//for
			}//for
		}//ReadRgb
	

		private void ReadXrgb ( 
			RL stream, 
			ImGearRasterPage page, 
			RasterHeader hdr
			)
		{
			EP myPage = (EP)page.DIB;

			// Four bytes per pixel is always even, so no padding byte is added.
			int iPaddedW = (int)hdr.width * 4;

			ImGearArrayRef arrayRef;
			SunRleDecoder decoder = new  SunRleDecoder();
			byte[] tmpClrLine2 = new  byte[iPaddedW];
			byte[] content;

			for (int row = 0; row < myPage.Height; row++)
			{
				arrayRef = myPage.GetRaster(row);
				
				if (hdr.compression == RAS_TYPE_BYTE_ENCODED)
				{
					decoder.AB(stream, tmpClrLine2, 0, iPaddedW);
				}//if
				else
				{
					stream.VB(tmpClrLine2, 0, iPaddedW);
				}//else

				content = (byte[])(Array)arrayRef.Content;
				// i steps through 4-byte file pixels and j through 3-byte page pixels. For
				// RAS_TYPE_RGB the page gets bytes i+1, i+2, i+3, and otherwise it gets i+3, i+2,
				// i+1, so byte i is dropped in both cases.
				for (int i = 0, j = 0; i < iPaddedW; i += 4, j += 3)
				{
					content[arrayRef.Offset + j] = tmpClrLine2[hdr.compression == RAS_TYPE_RGB ? i + 1 : i + 3];
					content[arrayRef.Offset + j + 1] = tmpClrLine2[i + 2];
					content[arrayRef.Offset + j + 2] = tmpClrLine2[hdr.compression == RAS_TYPE_RGB ? i + 3 : i + 1];
				}//for
			}//for
		}//ReadXrgb


		/// <summary>
		/// Runs the reader that NO stored on the header, so NO must run first or readPixels is
		/// null.
		/// </summary>
		public override void MO(ImGearRasterPage page, RL stream, II loadRasterContextInfo)
		{
			RasterHeader nHdr = (RasterHeader)loadRasterContextInfo;
			nHdr.readPixels(stream, page, nHdr);
		}

		// contains header information
		private class RasterHeader : II
		{
			/// <summary>
			/// The first eight fields are kept in file order, because ReadHeader and WriteHeader
			/// read and write them in exactly this sequence.
			/// </summary>
			public uint sign;
			public uint width;
			public uint height;
			public uint bitCount;
			public uint size;
			public uint compression;
			public uint typeInfo;
			public uint amountPalette;
			public ImGearResolution imgRes;
			/// <summary>
			/// Set by NO according to bitCount and called by MO.
			/// </summary>
			public ReadPixelsHandler readPixels;

			public RasterHeader()
			{
				// Default resolution is dimension-only, with ratios 0/1, because the format
				// carries no resolution.
				imgRes = new ImGearResolution();
				imgRes.Units = ImGearResolutionUnits.RESUNITS_DIMENSION_ONLY;
				imgRes.XNumerator = imgRes.YNumerator = 0;
				imgRes.XDenominator = imgRes.YDenominator = 1;
			}
			public void WriteHeader(
				ImGearRasterPage page, 
				RL stream,
				OX outPage,
				ImGearCompressions compression)
			{
				//fill header info
				//e.g.signature, compression, etc
				sign = (uint)SunRasterFormat.RAS_SIGNATURE;
				width = (uint)page.DIB.Width;
				height = (uint)page.DIB.Height;

				// type bpp of image
				if (outPage.C.Length == 3)
				{
					// Three channels mean 24 bits. Otherwise the first channel's depth is used,
					// which is 1 or 8 given the layouts ZO offers.
					bitCount = 24;
				}//if
				else 
				{
					bitCount = (uint)(outPage.C[0]);
				}//else

				// the number of bytes required to store the entire raster
				size = (uint)(height * (((width * bitCount + 31) / 32) * 4));

				// RLE requests are stored as the byte-encoded type, and anything else is stored as
				// standard.
				if (ImGearCompressions.RLE == compression)
				{
					this.compression = (uint)(SunRasterFormat.RAS_TYPE_BYTE_ENCODED);
				}//if
				else
				{
					this.compression = (uint)(SunRasterFormat.RAS_TYPE_STANDARD);
				}//else
				
				if (bitCount < 24)
				{
					typeInfo = (uint)RAS_MAPTYPE_RGB;
					// The color map length is in bytes, three per entry. Eight bits give
					// 3*256=768, and one bit gives 6.
					amountPalette = (uint)(3 * (1 << (int)bitCount));
				}//if
				else
				{
					typeInfo = (uint)RAS_MAPTYPE_NONE;
					amountPalette = 0;
				}//else

				// write signature of file
				stream.XB(sign);
				// write width of page
				stream.XB(width);
				// write height of page
				stream.XB(height);
				// write number of bits per pixel
				stream.XB(bitCount);
				// write the number of bytes required to store the entire raster
				stream.XB(size);
				// write type of raster data
				stream.XB(this.compression);
				// write type of color map
				stream.XB(typeInfo);
				// write length of color map
				stream.XB(amountPalette);

				// write palette information
				if (typeInfo == RAS_MAPTYPE_RGB)
				{
					// write colors of palette
					ImGearRGBQuad[] quad = outPage.B.B;
					// Writes 2^bitCount entries plane by plane, so quad must hold at least that
					// many entries.
					int entryCount = 1 << ((int)bitCount);
					int i;
					// write red entries of palette
					for (i = 0; i < entryCount; i++)
					{
						stream.XB(quad[i].Red);
					}//for
		
					// write green entries of palette
					for (i = 0; i < entryCount; i++)
					{
						stream.XB(quad[i].Green);
					}//for
		
					// write blue entries of palette
					for (i = 0; i < entryCount; i++)
					{
						stream.XB(quad[i].Blue);
					}//for
				}//if
			}//WriteHeader

			// reads width and height and depth of file from disk
			public void ReadHeader(
				RL stream
				)
			{
				// Seeks to the start, then reads the eight header ints in file order, which leaves
				// the stream at the color map.
				stream.FC = FM.Begin;
				sign = (uint)stream.JC();
				width = (uint)stream.JC();
				height = (uint)stream.JC();
				bitCount = (uint)stream.JC();
				size = (uint)stream.JC();
				compression = (uint)stream.JC();
				typeInfo = (uint)stream.JC();
				amountPalette = (uint)stream.JC();

				// check depth of raster data
				if (bitCount != 1 && bitCount != 4 && bitCount != 8 && bitCount != 24 && bitCount != 32)
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_G2A_BAD_BITSPERPIXEL, JMB.B(551), 38, (int)bitCount);
				}//if

				// check type of raster data
				if (compression == RAS_TYPE_TIFF || compression == RAS_TYPE_IFF || compression == RAS_TYPE_EXPERIMENTAL)
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_TYPENOTSUPPORTED, JMB.B(760), 38, (int)compression);
				}//if

				int i;
				switch (typeInfo)
				{
					case RAS_MAPTYPE_RGB:
					{
						// amountPalette counts bytes, so dividing by 3 gives entries. With 768
						// bytes and 8 bits, all 256 entries are filled. Entries beyond the table
						// are still read and discarded, which keeps the stream at the pixel data,
						// and missing entries stay zero.
						int readEntries = (int)amountPalette / 3;
						YL = new ImGearRGBQuad[1 << (int)bitCount];

						for (i = 0; i < readEntries; i++)
						{
							if (i < YL.Length) YL[i].Red = stream.UB(); else stream.UB();
						}//for
		
						for (i = 0; i < readEntries; i++)
						{
							if (i < YL.Length) YL[i].Green = stream.UB(); else stream.UB();
						}//for

						for (i = 0; i < readEntries; i++)
						{
							if (i < YL.Length) YL[i].Blue = stream.UB(); else stream.UB();
						}//for

						break;
					}

					case RAS_MAPTYPE_RAW:
					{
						int readEntries = (int)amountPalette / 3;
						YL = new ImGearRGBQuad[1 << (int)bitCount];

						// Reads interleaved triplets, stopping at the smaller of the table size
						// and readEntries.
						for (i = 0; i < YL.Length && i < readEntries; i++)
						{
							YL[i].Red = stream.UB();
							YL[i].Green = stream.UB();
							YL[i].Blue = stream.UB();
						}//for

						break;
					}

					case RAS_MAPTYPE_NONE:
					{
						// Builds default palettes: for 1 bit, index 0 is white and index 1 is
						// black, and for 8 bits a grey ramp where index i is (i,i,i). Other depths
						// stay all zero.
						YL = new ImGearRGBQuad[1 << (int)bitCount];
						if (bitCount == 1)
						{
							YL[0].Red = YL[0].Green = YL[0].Blue = 255;
							YL[1].Red = YL[1].Green = YL[1].Blue = 0;
						}//if
						else if (bitCount == 8)
						{
							for (i = 0; i < 256; i++)
							{
								YL[i].Red = YL[i].Green = YL[i].Blue = (byte)i;
							}//for
						}//else if

						break;
					}
				}//switch
			}//ReadHeader

			/// <summary>
			/// Maps only the byte-encoded type to RLE, and every other type reports no compression.
			/// </summary>
			public override ImGearCompressions VL
			{
				get
				{
					if (compression == RAS_TYPE_BYTE_ENCODED)
						return ImGearCompressions.RLE;
					return ImGearCompressions.None;
				}//get
			}//Compression
		}//class RasterHeader : II

		private class EmptyOptions : DI
		{
			public EmptyOptions()
			{
			}
		}

		//Function type for reading pixels
		private delegate void ReadPixelsHandler(
			RL stream, 
			ImGearRasterPage page,
			RasterHeader hdr
			);
	}//class SunRasterFormat : LI
}// namespace ImageGear.Formats
