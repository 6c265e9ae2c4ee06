using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace ImageGear.Web.Services
{
	/// <summary>
	/// Replaces colors of a raster page with the pixels of another raster page.
	/// </summary>
	internal static class ReplaceColorHelper
	{
		private const ImGearErrorCodes InvalidArgumentError = (ImGearErrorCodes)3;
		private const ImGearColorSpaceIDs ColorSpaceMask = (ImGearColorSpaceIDs)0x00FF;
		private const ImGearColorSpaceIDs MonochromeColorSpace = (ImGearColorSpaceIDs)2;
		private const ImGearColorSpaceIDs IndexColorSpace = (ImGearColorSpaceIDs)3;

		/// <summary>
		/// Copies the pixels of the source page into the destination page, skipping
		/// the pixels that have the replace color.
		/// </summary>
		/// <param name="destinationPage">The destination page</param>
		/// <param name="sourcePage">The source page</param>
		/// <param name="replacePixel">The value of the pixel that is not copied</param>
		/// <param name="point">The point in the destination page to start at</param>
		internal static void ImageReplaceColor( ImGearRasterPage destinationPage, ImGearRasterPage sourcePage, ImGearPixel replacePixel, ImGearPoint point )
		{
			if ( replacePixel == null )
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 26577 ));
			}
			
			if ( sourcePage == null )
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 26650 ));
			}

			if ( sourcePage.DIB.ChannelCount != replacePixel.ChannelCount )
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 26717 ));
			}

			// The replace pixel is cloned because it is converted in place to the destination
			// format below, and the caller's pixel must keep its original values.
			ImGearPixel currentBGColor = ((ImGearPixel)replacePixel).Clone();

		// Find out the conversion target color space.
		// Because the image may have an alpha channel, but the treated color
		// space is without alpha channel,
		// Therefore, for processing, the image must be converted to this color
		// space.
			ImGearColorSpace colorSpace = new ImGearColorSpace(destinationPage.DIB.ColorSpace.Value & ColorSpaceMask);
			
			ImGearChannelStatistics bounds;

			// Indexed and monochrome destinations are rejected here; they are handled only by the
			// foreground/background overload.
			if (((colorSpace.Value == IndexColorSpace) ||
						(colorSpace.Value == MonochromeColorSpace)))
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 26877 ));
				return;
			}				

			// The source page is converted in place to the destination colour space and channel
			// depths, so the caller's source page is changed by this call.
			ConvertToColorSpaceAndDepthForFilling(sourcePage, colorSpace, destinationPage.DIB.ChannelDepths,
				currentBGColor);
			// we don't need for min and max
			bounds = new ImGearChannelStatistics();
			// Min and max are only used by the indexed and monochrome fill paths, so zero bounds
			// are enough for a colour destination.
			bounds.Min64 = 0;
			bounds.Max64 = 0;
			FillRasterWithColor(destinationPage, sourcePage, point, currentBGColor, null, bounds);
			return;
		}
		
		/// <summary>
		/// Fills the destination page from the source page: source pixels that have the
		/// foreground color are skipped, pixels that have the background color get the
		/// maximum value and all others get the minimum value.
		/// </summary>
		/// <param name="destinationPage">The destination raster page</param>
		/// <param name="sourcePage">The source raster page</param>
		/// <param name="ForeGroundPixel">The foreground pixel color</param>
		/// <param name="BackgroundPixel">The background pixel color</param>
		/// <param name="point">The point in the destination page to start at</param>
		internal static void ImageReplaceColor( ImGearRasterPage destinationPage, ImGearRasterPage sourcePage,  ImGearPixel ForeGroundPixel,ImGearPixel BackgroundPixel, ImGearPoint point )
		{
			if (ForeGroundPixel == null)
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 26577 ));
			}
			
			if (BackgroundPixel == null)
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 27041 ));
			}
			
			if ( sourcePage == null )
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 26650 ));
			}

			// The source must have exactly three channels, and both pixels must match that count,
			// because the fill loops compare channels 0, 1 and 2 directly.
			if (( sourcePage.DIB.ChannelCount != 3 )
				|| (sourcePage.DIB.ChannelCount != ForeGroundPixel.ChannelCount)
				|| (sourcePage.DIB.ChannelCount != BackgroundPixel.ChannelCount))
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 27104 ));
			}

			ImGearColorSpaceIDs cspace = destinationPage.DIB.ColorSpace.Value & ColorSpaceMask;

			ImGearChannelStatistics bounds;

			// Only indexed or monochrome destinations are accepted here; each destination pixel
			// takes one of two values, min or max.
			if (!((cspace == IndexColorSpace) ||
						(cspace == MonochromeColorSpace)))
			{
				ImGearException.ThrowError(InvalidArgumentError, RDF.B( 27360 ));
				return;
			}		

			bounds = GetFillMinMax(destinationPage);

			// GP rasters are packed one bit per pixel and need bit-level writes, so they take a
			// separate path from the array-based fill.
			if (destinationPage.DIB is GP)
			{
				ManagedFillRasterWithColor(destinationPage, sourcePage, point, ForeGroundPixel, BackgroundPixel, bounds);
			}
			else
			{
				FillRasterWithColor(destinationPage, sourcePage, point, ForeGroundPixel, BackgroundPixel, bounds);
			}
			
			return;
		}
		
		private static ImGearChannelStatistics GetConversionMinMaxFromDepth(ImGearDIB raster)
		{
			ImGearChannelStatistics conversionMinMax = new ImGearChannelStatistics();
			// A GP raster holds one bit per pixel, so its value range is always 0 to 1.
			if (raster is GP)
			{
				conversionMinMax.Min64 = 0;
				conversionMinMax.Max64 = 1;
				return conversionMinMax;
			}
			

			int depth = raster.ChannelDepths[0];

			// A signed depth of 8 gives a range of -128 to 127; an unsigned depth of 8 gives 0 to
			// 255. Only the first channel depth is used.
			if (raster.Signed)
			{
				conversionMinMax.Min64 = -(int)System.Math.Pow(2, (depth-1));
				conversionMinMax.Max64 = (int)System.Math.Pow(2, (depth-1)) - 1;
			}
			else
			{
				conversionMinMax.Min64 = 0;
				conversionMinMax.Max64 = (int)System.Math.Pow(2, depth) - 1;
			}

			return conversionMinMax;
		}

		private static ImGearChannelStatistics GetFillMinMax(ImGearRasterPage page)
		{
			ImGearChannelStatistics statistics = new ImGearChannelStatistics();

			statistics.Min64 = statistics.Max64 = 0;
			ImGearColorSpaceIDs cs = page.DIB.ColorSpace.Value & ColorSpaceMask;
			// DICOM display settings are used only for depths above 7 bits; shallower pages fall
			// back to the palette or the depth range.
			if (page.DICOMDisplaySettings != null &&
				page.DIB.ChannelDepths[0] > 7)
			{
				IImGearDICOMDisplaySettings displaySettings = page.DICOMDisplaySettings;
				// When no summary LUT exists, it is built on a clone, so the page's own display
				// settings are never changed.
				if (page.DICOMDisplaySettings.DisplaySummaryLUT == null)
				{
					displaySettings = page.DICOMDisplaySettings.Clone();
					displaySettings.BuildSummaryLUT(page.DIB);
				}
				statistics = displaySettings.DisplaySummaryLUT.M();
			}
			else
			{
				if (page.DIB.Palette != null
					&& cs == IndexColorSpace)
				{
					// The palette scan is limited to the entries the channel depth can address.
					// For example, a 4-bit page with a 256-entry palette scans only 16 entries.
					statistics = GetPaletteMinMaxCoordForGrayscale(page.DIB.Palette,
                        (int)System.Math.Min(page.DIB.Palette.Length, System.Math.Pow(2,page.DIB.ChannelDepths[0])));
				}
				else
				{
					statistics = GetConversionMinMaxFromDepth(page.DIB);
				}
			}
			return statistics;
		}
		
		
		private static void ManagedFillRasterWithColor(ImGearRasterPage lp_dest_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel foreground_p, ImGearPixel background_p, ImGearChannelStatistics conversionRange)
		{
			GP gpImage = lp_dest_p.DIB as GP;

			int nDestDepth = lp_dest_p.DIB.ChannelDepths.Length;
			int nSourceChannel = lp_Source_p.DIB.ChannelCount;

			ImGearRectangle destRect = GetDestRectangle(lp_Source_p.DIB,
				point,
				lp_dest_p.DIB);

			// One packed row holds eight pixels per byte, rounded up. For example, a width of 10
			// gives 2 bytes.
			int nLineSize = (lp_dest_p.DIB.Width + 7) >> 3;
			byte[] rawLine = new byte[nLineSize];
			int[] decodedRawLine = BT.O(lp_dest_p.DIB.Width);

			for (int y = destRect.Top; y < destRect.Bottom; y++)
			{
				ImGearArrayRef destBuff = lp_dest_p.DIB.GetRaster(point.Y + y);
				// The destination row is unpacked into rawLine first, so pixels that are skipped
				// keep their current bits when the row is written back.
				BT.S((int[])destBuff.Content, rawLine, destBuff.Offset, rawLine.Length);

				ImGearArrayRef srcBuff = lp_Source_p.DIB.GetRaster(y);
				byte[] srcLine = srcBuff.Content as byte[];

				// x steps through source samples, one pixel of nSourceChannel values at a time. x2
				// steps through destination pixels.
				for (int x = destRect.Left, x2 = 0;
					x < destRect.Right;
					x += nSourceChannel, x2 += nDestDepth)
				{
					bool isNotForegroundColor = 
						(foreground_p[0] != srcLine[srcBuff.Offset + x])
						|| (foreground_p[1] != srcLine[srcBuff.Offset + x + 1])
						|| (foreground_p[2] != srcLine[srcBuff.Offset + x + 2]);

					if(isNotForegroundColor){
						bool isBackgroundColor = 
							(background_p[0] == srcLine[srcBuff.Offset + x])
							&& (background_p[1] == srcLine[srcBuff.Offset + x + 1])
							&& (background_p[2] == srcLine[srcBuff.Offset + x + 2]);
                        // bit packing raw.
                        int byteIndex = (point.X + x2) / 8;
                        // Bits are stored most significant first: pixel 0 of a byte is bit 7 and
                        // pixel 7 is bit 0.
                        int byteOffset = 7 - ((point.X + x2) % 8);
						if(isBackgroundColor){
							// In a one-bit raster, background pixels become 1 when the max bound
							// is positive and 0 otherwise. Other pixels follow the min bound in
							// the same way.
							if(conversionRange.Max64 > 0){
								rawLine[byteIndex] = (byte)(rawLine[byteIndex] | (1 << byteOffset));
							}else{
								rawLine[byteIndex] = (byte)(rawLine[byteIndex] & ~(1 << byteOffset));
							}
						}else{
							if(conversionRange.Min64 > 0){
								rawLine[byteIndex] = (byte)(rawLine[byteIndex] | (1 << byteOffset));
							}else{
								rawLine[byteIndex] = (byte)(rawLine[byteIndex] & ~(1 << byteOffset));
							}
						}
					}
				}

				BT.R(rawLine, 0, decodedRawLine, lp_dest_p.DIB.Width);

				// The updated row is packed again and stored back into the GP row.
				gpImage.F[point.Y + y] = BT.P(decodedRawLine);
			}
		}
		
		private static void FillRasterWithColor(ImGearRasterPage lp_dest_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel foreground_p, ImGearPixel background_p, ImGearChannelStatistics conversionRange)
		{
			// The whole raster buffer comes from row 0, and each fill computes its own offsets by
			// multiplying the row index by the row size.
			FillRasterWithColor((Array)lp_dest_p.DIB.GetRaster(0).Content, lp_dest_p.DIB, lp_Source_p, point, foreground_p, background_p, conversionRange);
		}


		private static int GetPixelValue(byte Red, byte Green, byte Blue)
		{
		// This is integer luminance with weights that add up to 256. For example, pure white gives
		// (255*256)>>8 = 255.
		return (Red*77 + Green*151 + Blue*28)>>8;
		}

		/// <summary>
		/// This returns the palette indices of the darkest and brightest entries, not their grey
		/// values. On ties the first entry found is kept.
		/// </summary>
		private static ImGearChannelStatistics GetPaletteMinMaxCoordForGrayscale(ImGearRGBQuad[] pal_p,int Sizing)
		{ 
			
		int MinCoord = 0, MaxCoord = 0;

		for (int nEntry = 0; nEntry < Sizing; ++nEntry) 
		{ 
			ImGearRGBQuad DIB_qd = pal_p[nEntry];
			// using mono conversion scale
			if (GetPixelValue(DIB_qd.Red, DIB_qd.Green, DIB_qd.Blue)
					> GetPixelValue(pal_p[MaxCoord].Red, pal_p[MaxCoord].Green, pal_p[MaxCoord].Blue))
				MaxCoord = nEntry; 
			if (GetPixelValue(DIB_qd.Red, DIB_qd.Green, DIB_qd.Blue)
					< GetPixelValue(pal_p[MinCoord].Red, pal_p[MinCoord].Green, pal_p[MinCoord].Blue))
				MinCoord = nEntry; 
		} 

			ImGearChannelStatistics ret = new ImGearChannelStatistics();
			ret.Min = MinCoord;
			ret.Max64 = MaxCoord;
			
			return ret;
		}

		private static void ConvertToColorSpaceAndDepthForFilling(ImGearRasterPage in_out_p, ImGearColorSpace colorSpace_p, int[] depth_p)
		{
			if (in_out_p.DIB.ColorSpace.Value != colorSpace_p.Value)
			{
				ImGearRasterProcessing.ConvertColorSpace(in_out_p, colorSpace_p);
			}

			// Only as many depths are copied as the page has channels, so depth_p must have at
			// least that many entries.
			int[] depthForCopy = new int[in_out_p.DIB.ChannelDepths.Length];
			Array.Copy(depth_p, depthForCopy, depthForCopy.Length);

			if (!CompareDepthArray(in_out_p.DIB.ChannelDepths, depthForCopy))
			{
				ImGearRasterProcessing.ChangeChannelDepths(in_out_p, depthForCopy);
			}
		}

		private static void ConvertToColorSpaceAndDepthForFilling(ImGearRasterPage in_out_p, ImGearColorSpace colorSpace_p, int[] depth_p,ImGearPixel current_pixel_p)
		{
			// The old format is captured before conversion so the pixel can be mapped from the
			// source's original format into the new one.
			ImGearColorSpace oldColorSpace = in_out_p.DIB.ColorSpace;
			int[] oldDepth = new int[in_out_p.DIB.ChannelDepths.Length];
			Array.Copy(in_out_p.DIB.ChannelDepths, oldDepth, oldDepth.Length);
			
			ConvertToColorSpaceAndDepthForFilling(in_out_p, colorSpace_p, depth_p);

			if(current_pixel_p != null)
			{
				// convert the image pixel to the current pixel
				ImGearRasterProcessing.ConvertPixelFormat(current_pixel_p, oldColorSpace, oldDepth, null, in_out_p);
			}

		}

		private static bool CompareDepthArray(int[] first,int[] second)
		{
			// Two null arrays, or arrays of different lengths, compare as not equal.
			bool equal = (first != null && second != null);

			if (equal)
			{
				equal = (first.Length == second.Length);
			}
				
			for(int ctDepth = 0; equal && ctDepth < first.Length; ctDepth ++)
			{
				if(first[ctDepth] != second[ctDepth])
				{
					equal = false;					
				}
			}
			return equal;
		}

		private static ImGearRectangle GetDestRectangle(ImGearDIB imNedDib, ImGearPoint point, ImGearDIB imDestDib)
		{
			ImGearRectangle RetRect = new ImGearRectangle();
			
			// A negative offset clips the start inside the source. For example, point.Y = -5
			// begins at source row 5.
			RetRect.Top = (point.Y < 0) ? - point.Y : 0;
			RetRect.Bottom = System.Math.Min(imDestDib.Height - point.Y, imNedDib.Height);
			RetRect.Left = (point.X < 0) ? - point.X : 0;
			int PixelCount = System.Math.Min(imDestDib.Width - point.X, imNedDib.Width);
			//we know there are 3 channels here, because background pixel and sourcePixel are 3 channel pixels
			RetRect.Right = PixelCount * imNedDib.ChannelCount; 
			return RetRect;
		}

		private static bool CompletelyOutOfRasterPage(ImGearPoint point_p, ImGearDIB dib_p)
		{
			// This returns true only when the point is beyond the page on both axes.
			return ((point_p.Y > dib_p.Height) && (point_p.X > dib_p.Width ));
		}


		private static void FillRawRasterWithColor(byte[] encoded_buffer, ImGearDIB dib_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel replacing_pixel_p)
		{	
			int nSourceDepth  = dib_p.ChannelDepths.Length;
			int nDestChannel  = lp_Source_p.DIB.ChannelCount;

			ImGearRectangle destRect = GetDestRectangle(lp_Source_p.DIB, point, dib_p);

			int rowIndex = KN.Q(dib_p.Width, dib_p.ChannelCount, dib_p.BitsPerChannel);
				
			for (int y = destRect.Top; y < destRect.Bottom; y++)
			{
				ImGearArrayRef buffer = lp_Source_p.DIB.GetRaster(y);
				byte[] srcLine = buffer.Content as byte[];
				// This is the start of the destination row plus the horizontal offset of the
				// point, scaled by the number of destination channels.
				int nScanOffset = ((point.Y + y) * rowIndex) + (point.X * nSourceDepth);
		   
				for (int x = destRect.Left, x2 = 0; 
					x < destRect.Right; 					
					x += nDestChannel, x2 += nSourceDepth)
				{
					//Check a pixel color with replacing pixel color, if they are equal, the pixel is not copied
					bool isTargetColor = (replacing_pixel_p != null);
					// Pixels that match the replace colour on every channel are skipped. A null
					// pixel means every pixel is copied.
					for (int bit = 0; isTargetColor && (bit < replacing_pixel_p.ChannelCount); ++bit)
					{
						isTargetColor = (replacing_pixel_p[bit] == srcLine[buffer.Offset + x + bit]);
					}

					if (!isTargetColor)
					{
                        // nDestChannel samples are copied per pixel, so the source and destination
                        // must have the same channel count after conversion.
                        Array.Copy((Array)buffer.Content, buffer.Offset + x, encoded_buffer, nScanOffset + x2, nDestChannel);
					}
				}       // for x < ndestRect.Right
			}       // for y < ndestRect
		}
		
		private static void FillRasterWithColor(Array encoded_buffer_p, ImGearDIB dib_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel foreground_pixel_p, ImGearPixel background_pixel_p, ImGearChannelStatistics bounds)
		{
			if(CompletelyOutOfRasterPage(point, dib_p))
				return;

			// Check for color space
			ImGearColorSpaceIDs colorSpace = dib_p.ColorSpace.Value & ColorSpaceMask;

					// The buffer's element type is found by checking its first value, so the
					// buffer must not be empty.
					if(encoded_buffer_p.GetValue(0) is byte)
					{			
				byte[] pixel8 = encoded_buffer_p as byte[];			
						switch (colorSpace)
			{
				case MonochromeColorSpace:
				case IndexColorSpace:
                    FillByteRaster(pixel8, dib_p, lp_Source_p, point, foreground_pixel_p, background_pixel_p,
                        (byte)bounds.Min64, (byte)bounds.Max64);
					break;

				default:
                    FillRawRasterWithColor(pixel8, dib_p, lp_Source_p, point, foreground_pixel_p);
					break;
			}
				}
					else if(encoded_buffer_p.GetValue(0) is short)
					{
				short [] pixel16 = encoded_buffer_p as short[];
						switch (colorSpace)
						{
							case MonochromeColorSpace:
                        FillShortRaster(pixel16, dib_p, lp_Source_p, point, foreground_pixel_p,
                            background_pixel_p, (short)bounds.Min64, (short)bounds.Max64);
								break;

							default:
                        FillRawRasterWithColor(pixel16, dib_p, lp_Source_p, point, foreground_pixel_p);
								break;
						}

		}
					else if (encoded_buffer_p.GetValue(0) is int)
					{
					int [] pixel32= encoded_buffer_p as int[];
						switch (colorSpace)
						{
							case MonochromeColorSpace:
                                FillIntRaster(pixel32, dib_p, lp_Source_p, point, foreground_pixel_p,
                                    background_pixel_p, (int)bounds.Min64, (int)bounds.Max64);
								break;

							default:
                                FillRawRasterWithColor(pixel32, dib_p, lp_Source_p, point, foreground_pixel_p);
								break;
						}

		}

		}
		
		private static void FillRawRasterWithColor(short[] encoded_buffer, ImGearDIB dib_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel replacing_pixel_p)
		{	
			int nSourceDepth  = dib_p.ChannelDepths.Length;
			int nDestChannel  = lp_Source_p.DIB.ChannelCount;

			ImGearRectangle destRect = GetDestRectangle(lp_Source_p.DIB, point, dib_p);

			int rowIndex = KN.Q(dib_p.Width, dib_p.ChannelCount, dib_p.BitsPerChannel);

			for (int y = destRect.Top; y < destRect.Bottom; y++)
			{
				ImGearArrayRef buffer = lp_Source_p.DIB.GetRaster(y);
				short[] srcLine = buffer.Content as short[];
				int nScanOffset = ((point.Y + y) * rowIndex) + (point.X * nSourceDepth);
		   
				for (int x = destRect.Left, x2 = 0; 
					x < destRect.Right; 					
					x += nDestChannel, x2 += nSourceDepth)
				{
					//Check a pixel color with replacing pixel color, if they are equal, the pixel is not copied
					bool isTargetColor = (!(replacing_pixel_p == null));
					for (int bit = 0; isTargetColor && (bit < replacing_pixel_p.ChannelCount); ++bit)
					{
						isTargetColor = (replacing_pixel_p[bit] == srcLine[buffer.Offset + x + bit]);
					}

					if (!isTargetColor)
					{
                        Array.Copy((Array)buffer.Content, buffer.Offset + x, encoded_buffer, nScanOffset + x2, nDestChannel);
					}
				}       // for x < rectDest.Right
			}       // for y < rectDest
		}
		
		private static void FillRawRasterWithColor(int[] encoded_buffer, ImGearDIB dib_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel replacing_pixel_p)
		{	
			int nSourceDepth  = dib_p.ChannelDepths.Length;
			int nDestChannel  = lp_Source_p.DIB.ChannelCount;

			ImGearRectangle destRect = GetDestRectangle(lp_Source_p.DIB, point, dib_p);

			int rowIndex = KN.Q(dib_p.Width, dib_p.ChannelCount, dib_p.BitsPerChannel);

			for (int y = destRect.Top; y < destRect.Bottom; y++)
			{
				ImGearArrayRef buffer = lp_Source_p.DIB.GetRaster(y);
				int[] srcLine = buffer.Content as int[];
				int nScanOffset = ((point.Y + y) * rowIndex) + (point.X * nSourceDepth);
		   
				for (int x = destRect.Left, x2 = 0; 
					x < destRect.Right; 					
					x += nDestChannel, x2 += nSourceDepth)
				{
					//Check a pixel color with replacing pixel color, if they are equal, the pixel is not copied
					bool isTargetColor = (!(replacing_pixel_p == null));
					for (int bit = 0; isTargetColor && (bit < replacing_pixel_p.ChannelCount); ++bit)
					{
						isTargetColor = (replacing_pixel_p[bit] == srcLine[buffer.Offset + x + bit]);
					}

					if (!isTargetColor)
					{
                        Array.Copy((Array)buffer.Content, buffer.Offset + x, encoded_buffer, nScanOffset + x2, nDestChannel);
					}
				}       // for x < rectDest.Right
			}       // for y < rectDest
		}

		private static void FillByteRaster(byte[] encoded_buffer, ImGearDIB dib_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel foreground_p, ImGearPixel bg_pixel_p, byte min, byte max)
		{
			int nSourceDepth = dib_p.ChannelDepths.Length;
			int nDestChannel = lp_Source_p.DIB.ChannelCount;

			ImGearRectangle destRect = GetDestRectangle(lp_Source_p.DIB, point, dib_p);
			
			// We recalculate row for normal dib height detecting.
			int nRow = KN.Q(dib_p.Width, dib_p.ChannelCount, dib_p.BitsPerChannel);
			
			for(int y = destRect.Top; y < destRect.Bottom; ++y)
			{		
				ImGearArrayRef buffer = lp_Source_p.DIB.GetRaster(y);
				byte[] srcLine = buffer.Content as byte[];
				int nScanOffset = ((point.Y + y) * nRow) + (point.X * nSourceDepth);
				for (int x = destRect.Left, x2 = 0; x < destRect.Right; x += nDestChannel, x2 += nSourceDepth)
				{
					//Check a pixel color with foreground pixel color, if they are equal, the pixel is left unchanged
					bool isForegroundColor = ((foreground_p[0] == srcLine[buffer.Offset + x]) && (foreground_p[1] == srcLine[buffer.Offset + x + 1]) && (foreground_p[2] == (srcLine[buffer.Offset + x + 2])));
										
					if(!isForegroundColor)
					{
						bool isBackgroundColor = ((bg_pixel_p[0] == srcLine[buffer.Offset + x]) && (bg_pixel_p[1] == srcLine[buffer.Offset + x + 1]) && (bg_pixel_p[2] == (srcLine[buffer.Offset + x + 2])));
						
						if(isBackgroundColor)
						{
							// Background pixels get the max value and all other pixels get the min
							// value, one sample per pixel.
							encoded_buffer[nScanOffset + x2] = max;
						}
						else
						{
							encoded_buffer[nScanOffset + x2] = min;
						}
					}
				}
			}
		}
		private static void FillShortRaster(short[] encoded_buffer, ImGearDIB dib_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel foreground_p, ImGearPixel bg_pixel_p,short min, short max)
		{
			int nSourceDepth = dib_p.ChannelDepths.Length;
			int nDestChannel = lp_Source_p.DIB.ChannelCount;

			ImGearRectangle destRect = GetDestRectangle(lp_Source_p.DIB, point, dib_p);
			
			// We recalculate row for normal dib height detecting.
			int nRow = KN.Q(dib_p.Width, dib_p.ChannelCount, dib_p.BitsPerChannel);
			
			for(int y = destRect.Top; y < destRect.Bottom; ++y)
			{		
				ImGearArrayRef buffer = lp_Source_p.DIB.GetRaster(y);
				byte[] srcLine = buffer.Content as byte[];
				int nScanOffset = ((point.Y + y) * nRow) + (point.X * nSourceDepth);
				for (int x = destRect.Left, x2 = 0; x < destRect.Right; x += nDestChannel, x2 += nSourceDepth)
				{
					//Check a pixel color with foreground pixel color, if they are equal, the pixel is left unchanged
					bool isForegroundColor = ((foreground_p[0] == srcLine[buffer.Offset + x]) && (foreground_p[1] == srcLine[buffer.Offset + x + 1]) && (foreground_p[2] == (srcLine[buffer.Offset + x + 2])));
										
					if(!isForegroundColor)
					{
						bool isBackgroundColor = ((bg_pixel_p[0] == srcLine[buffer.Offset + x]) && (bg_pixel_p[1] == srcLine[buffer.Offset + x + 1]) && (bg_pixel_p[2] == (srcLine[buffer.Offset + x + 2])));
						
						if(isBackgroundColor)
						{
							encoded_buffer[nScanOffset + x2] = max;
						}
						else
						{
							encoded_buffer[nScanOffset + x2] = min;
						}
					}
				}
			}
		}
		private static void FillIntRaster(int[] encoded_buffer, ImGearDIB dib_p, ImGearRasterPage lp_Source_p, ImGearPoint point, ImGearPixel foreground_p, ImGearPixel bg_pixel_p,int min, int max)
		{
			int nSourceDepth = dib_p.ChannelDepths.Length;
			int nDestChannel = lp_Source_p.DIB.ChannelCount;

			ImGearRectangle destRect = GetDestRectangle(lp_Source_p.DIB, point, dib_p);
			
			// We recalculate row for normal dib height detecting.
			int nRow = KN.Q(dib_p.Width, dib_p.ChannelCount, dib_p.BitsPerChannel);
			
			for(int y = destRect.Top; y < destRect.Bottom; ++y)
			{		
				ImGearArrayRef buffer = lp_Source_p.DIB.GetRaster(y);
				byte[] srcLine = buffer.Content as byte[];
				int nScanOffset = ((point.Y + y) * nRow) + (point.X * nSourceDepth);
				for (int x = destRect.Left, x2 = 0; x < destRect.Right; x += nDestChannel, x2 += nSourceDepth)
				{
					//Check a pixel color with foreground pixel color, if they are equal, the pixel is left unchanged
					bool isForegroundColor = ((foreground_p[0] == srcLine[buffer.Offset + x]) && (foreground_p[1] == srcLine[buffer.Offset + x + 1]) && (foreground_p[2] == (srcLine[buffer.Offset + x + 2])));
										
					if(!isForegroundColor)
					{
						bool isBackgroundColor = ((bg_pixel_p[0] == srcLine[buffer.Offset + x]) && (bg_pixel_p[1] == srcLine[buffer.Offset + x + 1]) && (bg_pixel_p[2] == (srcLine[buffer.Offset + x + 2])));
						
						if(isBackgroundColor)
						{
							encoded_buffer[nScanOffset + x2] = max;
						}
						else
						{
							encoded_buffer[nScanOffset + x2] = min;
						}
					}
				}
			}
		}
	}
}
