/*
 * Rewrites the image elements of a PDF document to use the color space of the output-intent
 * profile in the preflight options, then records that profile in the document root. Fix walks a
 * page's content elements. For each image the profile check does not match, CreatePageFromImage
 * decodes the image's raw samples into a raster page through CreateRasterPage, and the raster is
 * converted. Its pixels are then packed, deflate-compressed, wrapped as zlib data and written back
 * with updated dictionary entries. Afterwards a root entry is replaced by the array
 * CreateOutputIntents builds, and the report is marked fixed; a negative page index applies this
 * to every page.
 */
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats.Vector;
using ImageGear.Processing;
using ImageGear.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.IO.Compression;

namespace ImageGear.Formats.PDF
{
	internal sealed class ImGearPDFPreflightFixerCMYK : ImGearPDFPreflightFixer
	{
		/// <summary>
		/// Transform of the last image decoded by CreatePageFromImage; it is set only when decoding
		/// succeeds.
		/// </summary>
		private ImGearPDFFixedMatrix imageMatrix;

		public ImGearPDFPreflightFixerCMYK()
		{
		}

		/// <summary>
		/// Returns one string for CMYK profiles, another for GRAY, and a default for every other
		/// color space. The branches match GetComponentCount, so the name written into each image
		/// agrees with the component count written for the profile.
		/// </summary>
		private string GetColorSpaceName(ImGearPDFPreflightConvertOptions options)
		{
			string result = ImGearStrings.Get(1452);
			if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.CMYK)
			{
				result = ImGearStrings.Get(18371);
			}
			else if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.GRAY)
			{
				result = ImGearStrings.Get(18350);
			}
			return result;
		}

		/// <summary>
		/// Components per pixel for the profile's color space: 4 for CMYK, 1 for GRAY, 3 otherwise.
		/// </summary>
		private int GetComponentCount(ImGearPDFPreflightConvertOptions options)
		{
			int result = 3;
			if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.CMYK)
			{
				result = 4;
			}
			else if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.GRAY)
			{
				result = 1;
			}
			return result;
		}

		public override void Fix(ImGearPDFPreflightReport report, ImGearPDFDocument pdfDocument, ImGearPDFPreflightConvertOptions options, int pageIndex)
		{
			// Without an output-intent profile nothing is done, not even the report update.
			if (options.OutputIntentColorProfile == null)
			{
				return;
			}
			if (pageIndex < 0)
			{
				for (int i = 0; i < pdfDocument.Pages.Count; i++)
				{
					// Each recursive call also runs the root and report steps at the end, so for a
					// 3-page document the root entry is replaced, and a sub-report added, four
					// times.
					this.Fix(report, pdfDocument, options, i);
				}
			}
			else
			{
				ImGearPDFPage imGearPDFPage = (ImGearPDFPage)pdfDocument.Pages[pageIndex];
				// The content is edited in place and must be written back with SetContent and then
				// released, which happens after the loop.
				ImGearPDEContent content = imGearPDFPage.GetContent();
				for (int j = 0; j < content.ElementCount; j++)
				{
					ImGearPDEElement element = content.GetElement(j);
					if (element.Type == ImGearPDEType.IMAGE)
					{
						ImGearPDEImage imGearPDEImage = (ImGearPDEImage)element;
						ImGearPDEColorSpace colorSpace = imGearPDEImage.GetColorSpace();
						bool isMatching = this.IsMatchingProfile(colorSpace, options.OutputIntentColorProfile);
						// The color space is disposed right after the check, before the image is
						// rewritten.
						colorSpace.Dispose();
						if (!isMatching)
						{
							ImGearPage imGearPage = this.CreatePageFromImage(imGearPDEImage);
							if (imGearPage == null)
							{
								// Images that CreatePageFromImage cannot decode are left
								// unchanged.
								continue;
							}
							// Gray images under 8 bits go through RGB before the conversion to the
							// profile's color space.
							if (imGearPage.DIB.ColorSpace.Value == ImGearColorSpaceIDs.GRAY && imGearPage.DIB.BitDepth < 8)
							{
								ImGearRasterProcessing.ConvertColorSpace(imGearPage as ImGearRasterPage, new ImGearColorSpace(ImGearColorSpaceIDs.RGB));
							}
							ImGearRasterProcessing.ConvertColorSpace(imGearPage as ImGearRasterPage, new ImGearColorSpace(options.OutputIntentColorProfile.ColorSpace));
							// Packs the converted raster row by row with no padding: only Width ×
							// bytesPerPixel bytes of each row are copied. For a 32-bit CMYK result
							// 100 pixels wide and 50 high, bytesPerPixel is 4 and the buffer holds
							// 20000 bytes.
							int bytesPerPixel = imGearPage.DIB.BitDepth / 8;
							byte[] pixels = new byte[imGearPage.DIB.Height * imGearPage.DIB.Width * bytesPerPixel];
							int pixelIndex = 0;
							for (int k = 0; k < imGearPage.DIB.Height; k++)
							{
								ImGearArrayRef raster = imGearPage.DIB.GetRaster(k);
								for (int l = 0; l < imGearPage.DIB.Width * bytesPerPixel; l++)
								{
									pixels[pixelIndex++] = ((byte[])raster.Content)[raster.Offset + l];
								}
							}
							imGearPDEImage.GetFilterArray();
							// The image dictionary gets the color-space name from
							// GetColorSpaceName and the converted bits per channel, so it matches
							// the new pixel data.
							imGearPDEImage.GetDictionary().PutName(new ImGearPDFAtom(ImGearStrings.Get(18686)), false, new ImGearPDFAtom(this.GetColorSpaceName(options)));
							imGearPDEImage.GetDictionary().PutInt(new ImGearPDFAtom(ImGearStrings.Get(18707)), false, imGearPage.DIB.BitsPerChannel);
							byte[] compressed = ImGearPDFPreflightFixerCMYK.Compress(pixels);
							// DeflateStream writes raw deflate data with no zlib header, so the
							// two-byte zlib header 0x78 0x9C is put in front, and the Adler-32
							// checksum of the uncompressed data is appended big-endian.
							byte[] zlibData = new byte[compressed.Length + 6];
							zlibData[0] = 120;
							zlibData[1] = 156;
							compressed.CopyTo(zlibData, 2);
							int adler = A.IVB.TB(1, pixels, 0, pixels.Length);
							zlibData[compressed.Length + 2] = (byte)(adler >> 24);
							zlibData[compressed.Length + 3] = (byte)(adler >> 16);
							zlibData[compressed.Length + 4] = (byte)(adler >> 8);
							zlibData[compressed.Length + 5] = (byte)adler;
							// The zlib-wrapped bytes are stored as already-encoded data, and one
							// more name entry is set on the dictionary.
							imGearPDEImage.SetData(ImGearPDEImageDataFlags.ENCODED, zlibData);
							imGearPDEImage.GetDictionary().PutName(new ImGearPDFAtom(ImGearStrings.Get(19878)), false, new ImGearPDFAtom(ImGearStrings.Get(1573)));
						}
					}
				}
				// Writes the edited content back to the page, then releases it.
				imGearPDFPage.SetContent();
				imGearPDFPage.ReleaseContent();
			}
			ImGearPDFBasDict root = pdfDocument.GetRoot();
			ImGearPDFAtom key = new ImGearPDFAtom(ImGearStrings.Get(19891));
			ImGearPDFBasArray imGearPDFBasArray = this.CreateOutputIntents(pdfDocument, options);
			// An existing entry is removed before the new array is put, leaving exactly one entry
			// under this key.
			if (root.Known(key))
			{
				root.Remove(key);
			}
			root.Put(key, imGearPDFBasArray);
			// The report is marked fixed, and a child report under the fixer's name is appended.
			report.Code = ImGearPDFPreflightReportCodes.SUCCESS;
			report.Status = ImGearPDFPreflightStatusCode.Fixed;
			ImGearPDFPreflightReport imGearPDFPreflightReport = new ImGearPDFPreflightReport(report.Code, report.Status, ImGearPDFPreflightFixer.Name, 0);
			report.Reports.Add(imGearPDFPreflightReport);
		}

		/// <summary>
		/// Produces raw deflate data. Disposing the DeflateStream before ToArray flushes the last
		/// block into memoryStream, so the returned bytes are complete.
		/// </summary>
		private static byte[] Compress(byte[] data)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Compress))
				{
					deflateStream.Write(data, 0, data.Length);
				}
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// The whole output is read until the stream ends, and the returned buffer is exactly
		/// as long as the decompressed data.
		/// </summary>
		public static byte[] Decompress(byte[] data)
		{
			using (MemoryStream memoryStream = new MemoryStream(data))
			{
				using (DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Decompress))
				{
					using (MemoryStream output = new MemoryStream())
					{
						deflateStream.CopyTo(output);
						return output.ToArray();
					}
				}
			}
		}

		/// <summary>
		/// Embeds the profile bytes as a stream in the document's native file and stores the
		/// component count in the stream's dictionary. It returns a one-element array holding a
		/// dictionary of fixed names and strings, the profile description, and a reference to that
		/// stream.
		/// </summary>
		private ImGearPDFBasArray CreateOutputIntents(ImGearPDFDocument document, ImGearPDFPreflightConvertOptions options)
		{
			ImGearPDFStream stream_data = new ImGearPDFStream(options.OutputIntentColorProfile.ProfileData);
			ImGearPDFBasStream imGearPDFBasStream = new ImGearPDFBasStream(document.NativeFile, stream_data);
			ImGearPDFBasDict dict = imGearPDFBasStream.Dict;
			dict.PutInt(new ImGearPDFAtom(ImGearStrings.Get(715)), false, this.GetComponentCount(options));
			ImGearPDFBasArray imGearPDFBasArray = new ImGearPDFBasArray(document, false, 1u);
			ImGearPDFBasDict imGearPDFBasDict = new ImGearPDFBasDict(document, false, 3u);
			imGearPDFBasDict.Put(new ImGearPDFAtom(ImGearStrings.Get(1622)), new ImGearPDFBasName(document.NativeFile, false, new ImGearPDFAtom(ImGearStrings.Get(19918))));
			imGearPDFBasDict.Put(new ImGearPDFAtom(ImGearStrings.Get(665)), new ImGearPDFBasName(document.NativeFile, false, new ImGearPDFAtom(ImGearStrings.Get(19937))));
			imGearPDFBasDict.Put(new ImGearPDFAtom(ImGearStrings.Get(19962)), new ImGearPDFBasString(document.NativeFile, false, ""));
			imGearPDFBasDict.Put(new ImGearPDFAtom(ImGearStrings.Get(19993)), new ImGearPDFBasString(document.NativeFile, false, ImGearStrings.Get(20044)));
			imGearPDFBasDict.Put(new ImGearPDFAtom(ImGearStrings.Get(20057)), new ImGearPDFBasString(document.NativeFile, false, options.OutputIntentColorProfile.Description));
			imGearPDFBasDict.Put(new ImGearPDFAtom(ImGearStrings.Get(20066)), new ImGearPDFBasString(document.NativeFile, false, ImGearStrings.Get(20091)));
			imGearPDFBasDict.Put(new ImGearPDFAtom(ImGearStrings.Get(20132)), imGearPDFBasStream);
			imGearPDFBasArray.Put(0, imGearPDFBasDict);
			return imGearPDFBasArray;
		}

		/// <summary>
		/// Decodes an image element's stored samples into a raster page, or returns null when the
		/// attributes or data cannot describe one.
		/// </summary>
		private ImGearPage CreatePageFromImage(ImGearPDEImage image)
		{
			ImGearPDEColorSpace colorSpace = image.GetColorSpace();
			ImGearPDEImageAttrs attributes = image.GetAttributes();
			int[] decode = null;
			if ((attributes.Flags & ImGearPDEImageAttrFlags.HAVE_DECODE) != 0)
			{
				decode = attributes.Decode;
			}
			ImGearPDEFilterArray filterArray = image.GetFilterArray();
			byte[] colorTable = null;
			// A color table is fetched only for one particular color-space name; CreateRasterPage
			// then builds a paletted page from it.
			if (colorSpace.Name.String == ImGearStrings.Get(18392))
			{
				colorTable = colorSpace.GetCTable();
			}
			byte[] data = image.GetData();
			// Bits per pixel is components times bits per component, e.g. 3 × 8 = 24 for RGB, 4 ×
			// 8 = 32 for CMYK and 1 × 1 = 1 for bilevel gray. Row bytes round up to whole bytes
			// and are computed in long to avoid overflow: width 10 at 1 bit gives (10 + 7) / 8 =
			// 2.
			int bitDepth = colorSpace.ColorComponents * attributes.BitsPerComponent;
			long rowBytes = ((long)attributes.Width * bitDepth + 7L) / 8L;
			// Rejects empty sizes, missing data, and data too short for Height rows of rowBytes.
			// Height is tested before the division, so a zero height cannot divide by zero. The
			// test compares against data.Length / Height, so 100 bytes over 3 rows allow at most
			// 33 bytes per row.
			if (attributes.Width <= 0 || attributes.Height <= 0 || bitDepth <= 0 || data == null || rowBytes > (long)(data.Length / attributes.Height))
			{
				colorSpace.Dispose();
				return null;
			}
			ImGearPage result = ImGearPDFPreflightFixerCMYK.CreateRasterPage(attributes.Width, attributes.Height, bitDepth, data, colorTable, decode);
			colorSpace.Dispose();
			this.imageMatrix = image.GetMatrix();
			return result;
		}

		private bool IsMatchingProfile(ImGearPDEColorSpace colorSpace, ImGearColorProfile profile)
		{
			return false;
		}

		/// <summary>
		/// The bit depth picks the layout: 1, 4 and 8 bits are gray or paletted, 9 to 16 are
		/// single-channel gray, 24 is RGB and 32 is CMYK. Other depths fall through with no channel
		/// array.
		/// </summary>
		private static ImGearPage CreateRasterPage(int width, int height, int bitDepth, byte[] data, byte[] colorTable, int[] decode)
		{
			ImGearPage imGearPage = null;
			ImGearRGBQuad[] palette = null;
			ImGearColorSpace imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.NA);
			int[] channelDepths = null;
			switch (bitDepth)
			{
			case 1:
			case 4:
			case 8:
				channelDepths = new int[]
				{
					bitDepth
				};
				// With a color table the page is RGB, with a palette of one entry per three table
				// bytes (e.g. 768 bytes give 256 entries); otherwise it is plain gray.
				if (colorTable != null)
				{
					imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
					palette = new ImGearRGBQuad[colorTable.Length / 3];
				}
				else
				{
					imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.GRAY);
				}
				break;
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
				channelDepths = new int[]
				{
					bitDepth
				};
				imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.GRAY);
				break;
			case 24:
				channelDepths = new int[]
				{
					8,
					8,
					8
				};
				imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
				break;
			case 32:
				channelDepths = new int[]
				{
					8,
					8,
					8,
					8
				};
				imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.CMYK);
				break;
			}
			imGearPage = new ImGearRasterPage(width, height, imageColorSpace, channelDepths, true);
			imGearPage.DIB.Palette = palette;
			if (imGearPage.DIB.Palette != null)
			{
				for (int i = 0; i < imGearPage.DIB.Palette.Length; i++)
				{
					if (colorTable != null)
					{
						// Each palette entry takes three consecutive table bytes as red, green and
						// blue.
						imGearPage.DIB.Palette[i].Red = colorTable[i * 3];
						imGearPage.DIB.Palette[i].Green = colorTable[i * 3 + 1];
						imGearPage.DIB.Palette[i].Blue = colorTable[i * 3 + 2];
					}
					else if (bitDepth == 1)
					{
						imGearPage.DIB.Palette[i].Red = (byte)(i * 255);
						imGearPage.DIB.Palette[i].Green = (byte)(i * 255);
						imGearPage.DIB.Palette[i].Blue = (byte)(i * 255);
					}
					else
					{
						imGearPage.DIB.Palette[i].Red = (byte)i;
						imGearPage.DIB.Palette[i].Green = (byte)i;
						imGearPage.DIB.Palette[i].Blue = (byte)i;
					}
				}
			}
			// Source rows are taken as tightly packed, using the same rounded-up rowBytes rule
			// CreatePageFromImage used to check the data size; rowOffset advances by it after
			// every row.
			int rowOffset = 0;
			int rowBytes = (imGearPage.DIB.Width * imGearPage.DIB.BitDepth + 7) / 8;
			for (int j = 0; j < imGearPage.DIB.Height; j++)
			{
				ImGearArrayRef raster = imGearPage.DIB.GetRaster(j);
				switch (imGearPage.DIB.BitDepth)
				{
				// Bits are read most significant first: pixel 0 uses mask 128 of byte 0, and pixel
				// 9 uses mask 64 of byte 1. With a decode array, a set bit takes the rounded
				// decode[1] and a clear bit decode[0]; without one they are 1 and 0.
				case 1:
				{
					ImGearPixel pixel = new ImGearPixel(imGearPage.DIB.ChannelCount, imGearPage.DIB.BitsPerChannel);
					for (int k = 0; k < imGearPage.DIB.Width; k++)
					{
						int byteIndex = k / 8;
						int bitMask = (int)Math.Pow(2.0, (double)(7 - k % 8));
						if (decode != null)
						{
							pixel[0] = (((data[rowOffset + byteIndex] & bitMask) > 0) ? ImGearPDF.FixedRoundToInt(decode[1]) : ImGearPDF.FixedRoundToInt(decode[0]));
						}
						else
						{
							pixel[0] = (((data[rowOffset + byteIndex] & bitMask) > 0) ? 1 : 0);
						}
						imGearPage.DIB.UpdatePixelFrom(k, j, pixel);
					}
					break;
				}
				// Each source byte holds two 4-bit samples; even pixels take the high nibble and
				// odd pixels the low nibble.
				case 4:
					for (int l = 0; l < imGearPage.DIB.Width; l++)
					{
						((byte[])raster.Content)[raster.Offset + l] = (byte)((l % 2 > 0) ? (data[rowOffset + l / 2] & 15) : ((data[rowOffset + l / 2] & 240) >> 4));
					}
					break;
				// Other depths copy rowBytes bytes per row unchanged, e.g. 30 bytes for a 24-bit
				// row 10 pixels wide.
				default:
					raster = imGearPage.DIB.GetRaster(j);
					Array.Copy(data, rowOffset, (byte[])raster.Content, raster.Offset, rowBytes);
					break;
				}
				rowOffset += rowBytes;
			}
			return imGearPage;
		}
	}
}
