/*
 * Reads, writes and copies BMP-style raster images. GO recognises a stream by its leading
 * signature or info-header size, TN counts the pages in a chain of array headers, and OO parses
 * the file header, info header and palette of one page into a TWB. RO then builds an empty page
 * from that TWB and stores a row reader in it, which QO runs, so OO must run before RO and RO
 * before QO. Saving goes through BP: DP picks the layout and row writer, WriteHeaders and UP write
 * the headers and rows, and BP then patches the size fields. FO copies a bitmap with its metadata
 * without decoding pixels.
 */
using System;
using System.Collections;
using System.IO;
using ImageGear.Formats;
using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Format handler whose overrides cover recognition, page counting, header parsing, pixel
	/// reading, saving and metadata-preserving copying for this format.
	/// </summary>
	internal class ZWB : KY
	{
		/// <summary>
		/// Registers the format identity and the four control parameters that MO later fetches by
		/// name, so MO depends on this constructor having run.
		/// </summary>
		public ZWB()
		{
			this.InitializeFormatInfo();
			this.InitializeControlParameters();
		}

		/// <summary>
		/// Returns false when the RB(4) check fails. Otherwise it accepts either known signature,
		/// or it treats the data as headerless and accepts it when the first int equals the 40-byte
		/// header size in either byte order.
		/// </summary>
		public override bool GO(FH A)
		{
			bool result;
			if (!A.RB(4L))
			{
				result = false;
			}
			else
			{
				A.FC = 0;
				short signature = A.HC();
				// A stream may start with the plain file signature or the array signature. Any
				// other value means the first field is taken to be the info-header size.
				if (signature != BitmapSignature && signature != ArraySignature)
				{
					A.SB(-2L, (EZ)1);
					int headerSize = A.JC();
					// InfoHeaderSizeSwapped is 40 with its four bytes reversed (0x28 becomes
					// 0x28000000), so headerless data stored in the other byte order is also
					// recognised. Headerless data with a 108- or 124-byte header is not accepted
					// here.
					if (headerSize != InfoHeaderSize && headerSize != InfoHeaderSizeSwapped)
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts pages by following the chain of array headers. Each NextOffset is added to the
		/// position captured on entry, and a zero offset ends the chain. A repeated offset, or the
		/// stream ending early, stops the walk with a warning and keeps the count reached so far.
		/// Files that do not start with the array signature report 1 page.
		/// </summary>
		public override int TN(FH A, CY B)
		{
			int pageCount = 1;
			long startPosition = A.PB;
			A.FC = 0;
			ArrayFileHeader arrayHeader = default(ArrayFileHeader);
			arrayHeader.Signature = A.HC();
			if (arrayHeader.Signature == ArraySignature)
			{
				A.SB(-2L, (EZ)1);
				// Holds every offset already followed, so a chain that points back to an earlier
				// header ends instead of looping forever.
				Hashtable visitedOffsets = new Hashtable();
				try
				{
					// Reset from the default of 1 because the loop counts every header it parses,
					// including the first.
					pageCount = 0;
					for (;;)
					{
						arrayHeader.Signature = A.HC();
						arrayHeader.Size = A.JC();
						arrayHeader.NextOffset = A.JC();
						arrayHeader.Width = A.HC();
						arrayHeader.Height = A.HC();
						pageCount++;
						if (arrayHeader.NextOffset == 0)
						{
							break;
						}
						if (visitedOffsets.Contains(arrayHeader.NextOffset))
						{
							ImGearWarning.D((ImGearErrorCodes)16, "BMP/SFX header seems to be corrupted");
							break;
						}
						visitedOffsets.Add(arrayHeader.NextOffset, null);
						// Offsets are relative to startPosition, not to the current header. For
						// example, startPosition 500 and NextOffset 26 give target 526 for the
						// next header.
						A.SB(startPosition + (long)arrayHeader.NextOffset, 0);
					}
				}
				catch (EndOfStreamException)
				{
					// A truncated chain still returns the number of pages counted before the
					// failure.
					ImGearWarning.D((ImGearErrorCodes)16, "BMP/SFX header seems to be corrupted");
				}
				finally
				{
					// Runs on every exit from the walk, including after either warning.
					A.SB(0L, 0);
				}
			}
			return pageCount;
		}

		/// <summary>
		/// Bytes per row, padded to a multiple of 4. The bit count width*bits is rounded up to a
		/// multiple of 32 and then divided by 8. Width 5 at 24 bits gives 120 bits, rounded to 128,
		/// so 16 bytes; width 5 at 1 bit rounds 5 up to 32, so 4 bytes. At 32 bits the stride
		/// always equals width*4.
		/// </summary>
		private static int GetRowStride(int width, int bitsPerPixel)
		{
			return (width * bitsPerPixel + 31 & -32) >> 3;
		}

		private void InitializeFormatInfo()
		{
			this.A = (ImGearFormats)1;
			this.B = "image/xbmp";
			this.C = "image/sgi";
			this.D = "image/bmp";
			this.F = "image/x-windows-bmp";
		}

		private void InitializeControlParameters()
		{
			this.G.B(new ImGearControlParameter("SaveReducedBPP", false));
			// The default 1 is the header type that WriteHeaders and DP treat as the 40-byte info
			// header.
			this.G.B(new ImGearControlParameter("ReverseScanOrder", 1));
			this.G.B(new ImGearControlParameter("SaveInSGIOS160", false));
			this.G.B(new ImGearControlParameter("PreferredRowAlignment", 0));
		}

		/// <summary>
		/// Copies the registered parameters into a UWB. Elsewhere, YB (from SaveReducedBPP) makes
		/// saving write a negated height and rows top first. ZB (from ReverseScanOrder) selects
		/// header type 0, 1 or 2. AC together with BC equal to 1 selects the 12-bit path when
		/// reading uncompressed 16-bit data.
		/// </summary>
		public override CY MO()
		{
			return new UWB
			{
				YB = (bool)this.G.GetByName("SaveReducedBPP").Value,
				ZB = (int)this.G.GetByName("ReverseScanOrder").Value,
				AC = (bool)this.G.GetByName("SaveInSGIOS160").Value,
				BC = (int)this.G.GetByName("PreferredRowAlignment").Value
			};
		}

		/// <summary>
		/// Builds an empty raster page of matching size, color space and channel depths from the
		/// header OO produced. It stores in header.UC the row reader that QO will run. XC, set
		/// during OO, says which of GJ (type 0), AJ (type 1) or HJ (type 2) holds the geometry.
		/// </summary>
		public override ImGearRasterPage RO(HY A)
		{
			int height = 0;
			int width = 0;
			short bitCount = 0;
			short compression = 0;
			int[] channelDepths = null;
			ImGearResolution resolution = new ImGearResolution();
			TWB header = (TWB)A;
			resolution.Units = (ImGearResolutionUnits)1;
			ImGearRasterPage page = null;
			switch (header.XC)
			{
			case 0:
				// The 12-byte header carries no resolution, so 0/1 is stored for both axes.
				resolution.XNumerator = (resolution.YNumerator = 0);
				resolution.XDenominator = (resolution.YDenominator = 1);
				width = header.GJ.B;
				height = header.GJ.C;
				bitCount = header.GJ.E;
				break;
			case 1:
				resolution.XNumerator = header.AJ.H;
				resolution.YNumerator = header.AJ.I;
				resolution.XDenominator = (resolution.YDenominator = 1);
				width = header.AJ.B;
				height = header.AJ.C;
				bitCount = header.AJ.E;
				// An info-header compression value is kept only when it matches the depth: 2 with
				// 4 bits or 1 with 8 bits. Any other value, including 3, leaves compression at 0
				// here. The 32-bit case below checks AJ.F itself for that reason.
				if ((header.AJ.F == 2 && bitCount == 4) || (header.AJ.F == 1 && bitCount == 8))
				{
					compression = (short)header.AJ.F;
				}
				break;
			case 2:
				resolution.XNumerator = header.HJ.H;
				resolution.YNumerator = header.HJ.I;
				resolution.XDenominator = (resolution.YDenominator = 1);
				width = header.HJ.B;
				height = header.HJ.C;
				bitCount = header.HJ.E;
				compression = (short)header.HJ.F;
				break;
			}
			// A negative height marks rows stored top first. Its magnitude becomes the page
			// height, and MJ makes the readers fill rows in file order. For example, height -100
			// gives a 100-row page with MJ set, and file row 0 lands in page row 0.
			if (height < 0)
			{
				height = -height;
				header.MJ = true;
			}
			switch (bitCount)
			{
			case 1:
				channelDepths = new int[1];
				channelDepths[0] = 1;
				page = new ImGearRasterPage(width, height, new ImGearColorSpace((ImGearColorSpaceIDs)3), channelDepths, false);
				header.UC = this.ReadMonochromeRows;
				break;
			case 4:
				channelDepths = new int[1];
				channelDepths[0] = 4;
				page = new ImGearRasterPage(width, height, new ImGearColorSpace((ImGearColorSpaceIDs)3), channelDepths, false);
				if (compression == 0)
				{
					header.UC = this.Read4BitRows;
				}
				else
				{
					header.UC = this.ReadRle4Rows;
					// MJ is cleared so the RLE reader fills rows bottom first, and a warning is
					// raised instead of an error.
					if (header.MJ)
					{
						header.MJ = false;
						ImGearWarning.D((ImGearErrorCodes)3, "Warning: upside-down representation of this run-length compressed image is not supported");
					}
				}
				break;
			case 8:
				channelDepths = new int[1];
				channelDepths[0] = 8;
				page = new ImGearRasterPage(width, height, new ImGearColorSpace((ImGearColorSpaceIDs)3), channelDepths, false);
				if (compression == 0)
				{
					header.UC = this.Read8BitRows;
				}
				else
				{
					header.UC = this.ReadRle8Rows;
					if (header.MJ)
					{
						ImGearWarning.D((ImGearErrorCodes)3, "Warning: upside-down representation of this run-length compressed image is not supported");
						header.MJ = false;
					}
				}
				break;
			case 16:
				// NJ is set only by ZKB, for uncompressed 16-bit data when AC is true and BC is 1.
				// Otherwise the widths of the masks BJ, CJ and DJ become the channel depths; the
				// 555 defaults give 5, 5 and 5.
				if (header.NJ)
				{
					channelDepths = new int[1];
					channelDepths[0] = 12;
					page = new ImGearRasterPage(width, height, new ImGearColorSpace((ImGearColorSpaceIDs)2), channelDepths, false);
					header.UC = this.Read12BitRows;
				}
				else
				{
					channelDepths = new int[3];
					channelDepths[0] = this.CountMaskBits(header.BJ);
					channelDepths[1] = this.CountMaskBits(header.CJ);
					channelDepths[2] = this.CountMaskBits(header.DJ);
					page = new ImGearRasterPage(width, height, new ImGearColorSpace((ImGearColorSpaceIDs)1), channelDepths, false);
					header.UC = this.Read16BitBitfieldRows;
				}
				break;
			case 24:
				channelDepths = new int[3];
				channelDepths[0] = (channelDepths[1] = (channelDepths[2] = 8));
				page = new ImGearRasterPage(width, height, new ImGearColorSpace((ImGearColorSpaceIDs)1), channelDepths, false);
				header.UC = this.Read24BitRows;
				break;
			case 32:
				// Compression 0 or 3 uses the 8-8-8 reader, except when the info header (XC 1)
				// declared compression 3. That case, and any other 64-byte-header value, goes to
				// the mask-driven reader.
				if ((compression == 0 || compression == 3) && !(header.XC == 1 && header.AJ.F == 3))
				{
					channelDepths = new int[3];
					channelDepths[0] = (channelDepths[1] = (channelDepths[2] = 8));
					page = new ImGearRasterPage(width, height, new ImGearColorSpace((ImGearColorSpaceIDs)1), channelDepths, false);
					header.UC = this.Read32BitRows;
				}
				else
				{
					// A non-zero JJ mask adds a fourth channel and switches to color space 257.
					if (header.JJ != 0)
					{
						channelDepths = new int[4];
					}
					else
					{
						channelDepths = new int[3];
					}
					channelDepths[0] = this.CountMaskBits(header.BJ);
					channelDepths[1] = this.CountMaskBits(header.CJ);
					channelDepths[2] = this.CountMaskBits(header.DJ);
					ImGearColorSpaceIDs colorSpaceId;
					if (header.JJ != 0)
					{
						channelDepths[3] = this.CountMaskBits(header.JJ);
						// When the four mask widths together exceed the pixel size, the fourth
						// depth is set to 0. For example, widths 8, 8, 8 and 16 sum to 40, which
						// is more than 32.
						if (channelDepths[0] + channelDepths[1] + channelDepths[2] + channelDepths[3] > (int)bitCount)
						{
							channelDepths[3] = 0;
						}
						colorSpaceId = (ImGearColorSpaceIDs)257;
					}
					else
					{
						colorSpaceId = (ImGearColorSpaceIDs)1;
					}
					page = new ImGearRasterPage(width, height, new ImGearColorSpace(colorSpaceId), channelDepths, false);
					header.UC = this.Read32BitBitfieldRows;
				}
				break;
			}
			// Maps the stored code to the value TWB.VL reports: 0 and 3 count as uncompressed, 1
			// and 2 as RLE, and anything else as 0.
			switch (compression)
			{
			case 0:
			case 3:
				header.VG = ImGearCompressions.NONE;
				break;
			case 1:
			case 2:
				header.VG = ImGearCompressions.RLE;
				break;
			default:
				header.VG = 0;
				break;
			}
			((ImGearPage)page).DIB.ImageResolution = resolution;
			((ImGearPage)page).Metadata.Child = header.WL;
			return page;
		}

		/// <summary>
		/// Builds a palette of entryCount entries. entryCount is the count EL.C gives for bitCount,
		/// or usedColors when that count is 0; if both are zero, null is returned. When usedColors
		/// is positive but smaller than the default count, only usedColors entries are read and the
		/// remainder is set to black.
		/// </summary>
		private ImGearRGBQuad[] ReadPalette(FH stream, int bitCount, int usedColors, bool hasReserved)
		{
			int entryCount = EL.C(bitCount);
			int missingCount = 0;
			if (entryCount == 0)
			{
				if (usedColors <= 0)
				{
					return null;
				}
				entryCount = usedColors;
			}
			else if (usedColors > 0 && usedColors < entryCount)
			{
				missingCount = entryCount - usedColors;
			}
			int storedCount = entryCount - missingCount;
			// The array starts capped at 256 entries and grows by doubling, limited by entryCount,
			// so it grows only as entries are actually read. With entryCount 1000 the sizes go
			// 256, 512, then 1000.
			ImGearRGBQuad[] palette = new ImGearRGBQuad[Math.Min(entryCount, 256)];
			int i;
			// With hasReserved, each entry takes four values in blue, green, red, reserved order.
			// Without it, entries take three values and reserved is set to 0, as for the 12-byte
			// header.
			if (hasReserved)
			{
				for (i = 0; i < storedCount; i++)
				{
					if (i == palette.Length)
					{
						Array.Resize(ref palette, (int)Math.Min((long)entryCount, (long)palette.Length * 2L));
					}
					palette[i].Blue = stream.UB();
					palette[i].Green = stream.UB();
					palette[i].Red = stream.UB();
					palette[i].Reserved = stream.UB();
				}
			}
			else
			{
				for (i = 0; i < storedCount; i++)
				{
					if (i == palette.Length)
					{
						Array.Resize(ref palette, (int)Math.Min((long)entryCount, (long)palette.Length * 2L));
					}
					palette[i].Blue = stream.UB();
					palette[i].Green = stream.UB();
					palette[i].Red = stream.UB();
					palette[i].Reserved = 0;
				}
			}
			// Makes room for the black tail when fewer entries were stored than entryCount.
			if (palette.Length < entryCount)
			{
				Array.Resize(ref palette, entryCount);
			}
			// i continues from the last stored index, so only the missing entries are zeroed. For
			// example, entryCount 256 with usedColors 16 stores 16 entries and zeroes the other
			// 240.
			for (; i < entryCount; i++)
			{
				palette[i].Reserved = 0;
				palette[i].Blue = (palette[i].Green = (palette[i].Red = 0));
			}
			// A 1-bit palette whose two entries match would show a single colour, so it is
			// replaced with black at index 0 and white at index 1.
			if (bitCount == 1 && palette[0].Red == palette[1].Red && palette[0].Green == palette[1].Green && palette[0].Blue == palette[1].Blue)
			{
				palette[0].Blue = 0;
				palette[0].Red = (palette[0].Green = 0);
				palette[1].Blue = 255;
				palette[1].Red = (palette[1].Green = 255);
			}
			return palette;
		}

		/// <summary>
		/// Parses a 40-, 108- or 124-byte info header into B.AJ; C is the size the caller already
		/// consumed. It validates depth and compression and sets the channel masks. It skips any
		/// unparsed remainder of a longer header, then reads a 4-value palette using AJ.J as the
		/// used-colour count.
		/// </summary>
		public void ZKB(FH A, TWB B, int C, out ImGearRGBQuad[] D, UWB E, bool F)
		{
			long startPosition = A.PB;
			D = null;
			B.XC = 1;
			B.AJ.A = C;
			B.AJ.B = A.JC();
			B.AJ.C = A.JC();
			B.AJ.D = A.HC();
			B.AJ.E = A.HC();
			B.AJ.F = A.JC();
			B.AJ.G = A.JC();
			B.AJ.H = A.JC();
			B.AJ.I = A.JC();
			B.AJ.J = A.JC();
			B.AJ.K = A.JC();
			// Depth 0, and any depth other than 1, 4, 8, 16, 24 or 32, is reported as an error
			// before any other field is used.
			switch (B.AJ.E)
			{
			case 0:
				ImGearException.ThrowError((ImGearErrorCodes)2, "Invalid colour depth: 0");
				break;
			case 1:
			case 4:
			case 8:
			case 16:
			case 24:
			case 32:
				break;
			default:
				ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid colour depth for OS/2 2.x BMP: {0}", (int)B.AJ.E);
				break;
			}
			// When F is true, the header fields become metadata leaves with tags 100 to 109. JW
			// reads tags 108 and 109 back from the same tree on save.
			if (F)
			{
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 100, B.AJ.A, (ImGearNativeDataTypes)6, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 101, B.AJ.B, (ImGearNativeDataTypes)6, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 102, B.AJ.C, (ImGearNativeDataTypes)6, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 103, B.AJ.D, (ImGearNativeDataTypes)4, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 104, B.AJ.E, (ImGearNativeDataTypes)4, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 105, B.AJ.F, (ImGearNativeDataTypes)6, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 106, B.AJ.H, (ImGearNativeDataTypes)6, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 107, B.AJ.I, (ImGearNativeDataTypes)6, true));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, V4HeaderSize, B.AJ.J, (ImGearNativeDataTypes)6, false));
				B.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 109, B.AJ.K, (ImGearNativeDataTypes)6, false));
			}
			switch (B.AJ.E)
			{
			case 1:
			case 4:
			case 8:
				// Paletted depths accept compression 0, 1 or 2 here. RO later keeps the value only
				// when it matches the depth.
				if (B.AJ.F != 0 && B.AJ.F != 1 && B.AJ.F != 2)
				{
					ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid compression: {0}", B.AJ.F);
				}
				break;
			case 16:
				switch (B.AJ.F)
				{
				case 0:
					// For uncompressed 16-bit data, AC with BC equal to 1 selects the 12-bit path.
					// AJ.J is cleared so the palette read below gets no used-colour count, and two
					// further ints go into KJ and LJ. Otherwise the 555 masks are assumed.
					if (E.AC && (short)E.BC == 1)
					{
						B.NJ = true;
						B.AJ.J = 0;
						B.KJ = A.JC();
						B.LJ = A.JC();
					}
					else
					{
						B.BJ = Rgb555RedMask;
						B.CJ = Rgb555GreenMask;
						B.DJ = Rgb555BlueMask;
					}
					break;
				case 3:
					B.BJ = A.JC();
					B.CJ = A.JC();
					B.DJ = A.JC();
					// All three masks must be non-zero. Masks that share any bit are replaced by
					// the 565 defaults rather than rejected; for example, 0xF800 and 0x0FE0 share
					// bit 0x0800, so 565 is used.
					if (B.BJ == 0 || B.DJ == 0 || B.CJ == 0)
					{
						ImGearException.ThrowError((ImGearErrorCodes)10, "Unable to recognize bitfield values. All colour masks must be non-zero.");
					}
					if ((B.BJ & B.CJ) != 0 || (B.BJ & B.DJ) != 0 || (B.CJ & B.DJ) != 0)
					{
						B.BJ = Rgb565RedMask;
						B.CJ = Rgb565GreenMask;
						B.DJ = Rgb565BlueMask;
					}
					break;
				default:
					ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid compression: {0}", B.AJ.F);
					break;
				}
				break;
			case 24:
				if (B.AJ.F != 0)
				{
					ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid compression: {0}", B.AJ.F);
				}
				break;
			case 32:
				if (B.AJ.F != 0)
				{
					if (B.AJ.F == 3)
					{
						B.BJ = A.JC();
						B.CJ = A.JC();
						B.DJ = A.JC();
						if (B.BJ == 0 || B.DJ == 0 || B.CJ == 0)
						{
							ImGearException.ThrowError((ImGearErrorCodes)10, "Unable to recognize bitfield values. All colour masks must be non-zero.");
						}
						// Same rule as for 16-bit, except that overlapping masks fall back to 888.
						if ((B.BJ & B.CJ) != 0 || (B.BJ & B.DJ) != 0 || (B.CJ & B.DJ) != 0)
						{
							B.BJ = Rgb888RedMask;
							B.CJ = Rgb888GreenMask;
							B.DJ = Rgb888BlueMask;
						}
					}
					else
					{
						ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid compression: {0}", B.AJ.F);
					}
				}
				break;
			}
			// Skips the unparsed part of the header so the palette read starts right after it. C -
			// 4 excludes the size field read before startPosition. With C = 124 and 36 bytes
			// parsed, 84 bytes are skipped; after 12 mask bytes, 72. With C = 40 and masks read,
			// bytesRead is 48, so nothing is skipped.
			long bytesRead = A.PB - startPosition;
			if (bytesRead < (long)(C - 4))
			{
				A.SB((long)C - bytesRead - 4L, (EZ)1);
			}
			D = this.ReadPalette(A, B.AJ.E, B.AJ.J, true);
		}

		/// <summary>
		/// Parses the headers of page B. For an array file it first walks the chain to page B. It
		/// then reads the file header, or treats the data as headerless, dispatches on the header
		/// size, and returns a TWB holding the palette and metadata tree. IJ records the entry
		/// position so that offsets can be made absolute.
		/// </summary>
		public override HY OO(FH A, int B, bool C, CY D)
		{
			TWB header = new TWB();
			UWB options = (UWB)D;
			ImGearRGBQuad[] palette = null;
			header.IJ = A.PB;
			A.FC = 0;
			header.WL = new ImGearMetadataTree((ImGearMetadataFormats)1, 1);
			header.FJ.A = A.HC();
			if (header.FJ.A == ArraySignature)
			{
				A.SB(-2L, (EZ)1);
				// The loop runs B + 1 times, so page B's own array header is consumed before the
				// inner signature is read. A chain that ends before page B is an error. With B =
				// 0, one header is read and no seek is made.
				for (int i = 0; i <= B; i++)
				{
					ArrayFileHeader arrayHeader;
					arrayHeader.Signature = A.HC();
					arrayHeader.Size = A.JC();
					arrayHeader.NextOffset = A.JC();
					arrayHeader.Width = A.HC();
					arrayHeader.Height = A.HC();
					if (i < B)
					{
						if (arrayHeader.NextOffset == 0)
						{
							ImGearException.ThrowError((ImGearErrorCodes)16, "Requested page number {0} doesn't exist in {1}-page image", i, B);
						}
						else
						{
							A.SB(header.IJ + (long)arrayHeader.NextOffset, 0);
						}
					}
				}
				header.FJ.A = A.HC();
			}
			int headerSize;
			// Without a file header, the data offset FJ.E stays 0, so QO makes no seek before
			// reading rows.
			if (header.FJ.A != BitmapSignature)
			{
				A.SB(-2L, (EZ)1);
				headerSize = A.JC();
				header.FJ.E = 0;
				if (headerSize != InfoHeaderSize && headerSize != V5HeaderSize && headerSize != V4HeaderSize)
				{
					ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid header found: {0}", headerSize);
				}
			}
			else
			{
				header.FJ.B = A.JC();
				header.FJ.C = A.HC();
				header.FJ.D = A.HC();
				header.FJ.E = A.JC();
				// The stored data offset is relative to where the page started, so IJ is added for
				// QO's seek. For example, offset 54 with IJ 1000 gives 1054.
				header.FJ.E += (int)header.IJ;
				headerSize = A.JC();
			}
			// Size 12 is the core header with short dimensions, 40, 108 and 124 go to ZKB, and 64
			// is the extended header read into HJ. Any other size is an error.
			switch (headerSize)
			{
			case 12:
				header.XC = 0;
				header.GJ.A = headerSize;
				header.GJ.B = A.HC();
				header.GJ.C = A.HC();
				header.GJ.D = A.HC();
				header.GJ.E = A.HC();
				switch (header.GJ.E)
				{
				case 1:
				case 4:
				case 8:
				case 24:
					if (C)
					{
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 100, header.GJ.A, (ImGearNativeDataTypes)6, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 101, header.GJ.B, (ImGearNativeDataTypes)4, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 102, header.GJ.C, (ImGearNativeDataTypes)4, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 103, header.GJ.D, (ImGearNativeDataTypes)4, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 104, header.GJ.E, (ImGearNativeDataTypes)4, true));
					}
					// The core header carries no used-colour count and stores 3-value palette
					// entries.
					palette = this.ReadPalette(A, header.GJ.E, 0, false);
					break;
				default:
					ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid colour depth for OS/2 2.x BMP: {0}", (int)header.GJ.E);
					break;
				}
				break;
			case 40:
			case 108:
			case 124:
				this.ZKB(A, header, headerSize, out palette, options, C);
				break;
			case 64:
				header.XC = 2;
				header.HJ.A = headerSize;
				header.HJ.B = A.JC();
				header.HJ.C = A.JC();
				header.HJ.D = A.HC();
				header.HJ.E = A.HC();
				header.HJ.F = A.JC();
				header.HJ.G = A.JC();
				header.HJ.H = A.JC();
				header.HJ.I = A.JC();
				header.HJ.J = A.JC();
				header.HJ.K = A.JC();
				header.HJ.L = A.HC();
				header.HJ.M = A.HC();
				header.HJ.N = A.HC();
				header.HJ.O = A.HC();
				header.HJ.P = A.JC();
				header.HJ.Q = A.JC();
				header.HJ.R = A.JC();
				header.HJ.S = A.JC();
				switch (header.HJ.E)
				{
				case 1:
				case 4:
				case 8:
				case 24:
					if (C)
					{
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 100, header.HJ.A, (ImGearNativeDataTypes)6, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 101, header.HJ.B, (ImGearNativeDataTypes)6, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 102, header.HJ.C, (ImGearNativeDataTypes)6, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 103, header.HJ.D, (ImGearNativeDataTypes)4, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 104, header.HJ.E, (ImGearNativeDataTypes)4, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 105, header.HJ.F, (ImGearNativeDataTypes)6, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 106, header.HJ.H, (ImGearNativeDataTypes)6, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 107, header.HJ.I, (ImGearNativeDataTypes)6, true));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, V4HeaderSize, header.HJ.J, (ImGearNativeDataTypes)6, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 109, header.HJ.K, (ImGearNativeDataTypes)6, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 110, header.HJ.L, (ImGearNativeDataTypes)4, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 111, header.HJ.N, (ImGearNativeDataTypes)4, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 112, header.HJ.O, (ImGearNativeDataTypes)4, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 113, header.HJ.P, (ImGearNativeDataTypes)6, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 114, header.HJ.Q, (ImGearNativeDataTypes)6, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 115, header.HJ.R, (ImGearNativeDataTypes)6, false));
						header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 116, header.HJ.S, (ImGearNativeDataTypes)6, false));
					}
					// Only depths up to 8 read a palette; 24-bit data leaves palette null.
					if (header.HJ.E <= 8)
					{
						palette = this.ReadPalette(A, header.HJ.E, header.HJ.J, true);
					}
					if (header.HJ.E == 1 && palette[0].Red == palette[1].Red && palette[0].Green == palette[1].Green && palette[0].Blue == palette[1].Blue)
					{
						palette[0].Blue = 0;
						palette[0].Red = (palette[0].Green = 0);
						palette[1].Blue = 255;
						palette[1].Red = (palette[1].Green = 255);
					}
					break;
				default:
					ImGearException.ThrowError((ImGearErrorCodes)9, "Invalid colour depth for OS/2 2.x BMP: {0}", (int)header.HJ.E);
					break;
				}
				break;
			default:
				ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid header found: {0}", headerSize);
				break;
			}
			if (C)
			{
				// Tag 117 records which header type (0, 1 or 2) was found.
				header.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)1, 117, header.XC, (ImGearNativeDataTypes)6, false));
			}
			header.YL = palette;
			return header;
		}

		/// <summary>
		/// Seeks to the absolute data offset when one was recorded, then runs the row reader RO
		/// stored. QO depends on RO having set UC for this header.
		/// </summary>
		public override void QO(ImGearRasterPage A, FH B, HY C)
		{
			TWB hdr = (TWB)C;
			if (hdr.FJ.E != 0)
			{
				B.SB((long)hdr.FJ.E, 0);
			}
			hdr.UC(A, B, hdr);
		}

		/// <summary>
		/// Reads each padded 1-bit row into a buffer and passes it through WN.R and WN.P. The
		/// result is stored into dib.F at the row chosen by MJ; bottom-first files fill from the
		/// last row upward. If the stream ends early, the rows already read are kept and a warning
		/// is raised. Width 10 gives a 4-byte stride.
		/// </summary>
		private void ReadMonochromeRows(ImGearRasterPage page, FH stream, TWB header)
		{
			WY dib = (WY)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 1);
			byte[] buffer = new byte[rowStride];
			int[] data = WN.O(dib.Width);
			try
			{
				for (int i = 0; i < dib.Height; i++)
				{
					stream.VB(buffer, 0, rowStride);
					WN.R(buffer, 0, data, dib.Width);
					if (header.MJ)
					{
						dib.F[i] = WN.P(data);
					}
					else
					{
						dib.F[dib.Height - i - 1] = WN.P(data);
					}
				}
			}
			catch (EndOfStreamException)
			{
				ImGearWarning.D((ImGearErrorCodes)18, "Not all raster lines are present in image");
			}
			finally
			{
				stream.SB(0L, 0);
			}
		}

		/// <summary>
		/// Uses the same row-order rule as the other readers. Width 9 at 4 bits is 36 bits, rounded
		/// to 64, so each row occupies 8 bytes in the stream.
		/// </summary>
		private void Read4BitRows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 4);
			byte[] buffer = new byte[rowStride];
			for (int i = 0; i < dib.Height; i++)
			{
				ImGearArrayRef raster;
				if (header.MJ)
				{
					raster = dib.GetRaster(i);
				}
				else
				{
					raster = dib.GetRaster(dib.Height - i - 1);
				}
				stream.VB(buffer, 0, rowStride);
				WN.EB(buffer, 0, (byte[])raster.Content, raster.Offset, dib.Width);
			}
		}

		/// <summary>
		/// Reads each stride-length row straight into the page raster with no intermediate buffer.
		/// The loop is duplicated only so the row order is chosen once.
		/// </summary>
		private void Read8BitRows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 8);
			if (header.MJ)
			{
				for (int i = 0; i < dib.Height; i++)
				{
					ImGearArrayRef raster = dib.GetRaster(i);
					stream.VB((byte[])raster.Content, raster.Offset, rowStride);
				}
			}
			else
			{
				for (int j = 0; j < dib.Height; j++)
				{
					ImGearArrayRef raster2 = dib.GetRaster(dib.Height - j - 1);
					stream.VB((byte[])raster2.Content, raster2.Offset, rowStride);
				}
			}
		}

		/// <summary>
		/// Reads the padded row in place, then applies WN.X over dib.Width pixels. Width 3 gives 9
		/// data bytes and a stride of 12.
		/// </summary>
		private void Read24BitRows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 24);
			try
			{
				for (int i = 0; i < dib.Height; i++)
				{
					ImGearArrayRef raster;
					if (header.MJ)
					{
						raster = dib.GetRaster(i);
					}
					else
					{
						raster = dib.GetRaster(dib.Height - i - 1);
					}
					stream.VB((byte[])raster.Content, raster.Offset, rowStride);
					WN.X((byte[])raster.Content, raster.Offset, dib.Width);
				}
			}
			catch (EndOfStreamException)
			{
				ImGearWarning.D((ImGearErrorCodes)18, "Not all raster lines are present in image");
			}
			finally
			{
				stream.SB(0L, 0);
			}
		}

		/// <summary>
		/// At 32 bits the stride is exactly width*4, so the buffer holds only pixels. WN.Y then
		/// moves them into the raster.
		/// </summary>
		private void Read32BitRows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 32);
			byte[] buffer = new byte[rowStride];
			for (int i = 0; i < dib.Height; i++)
			{
				ImGearArrayRef raster;
				if (header.MJ)
				{
					raster = dib.GetRaster(i);
				}
				else
				{
					raster = dib.GetRaster(dib.Height - i - 1);
				}
				stream.VB(buffer, 0, rowStride);
				WN.Y(buffer, (byte[])raster.Content, raster.Offset, dib.Width);
			}
		}

		private void Read12BitRows(ImGearRasterPage page, FH stream, TWB header)
		{
			ImGearException.ThrowError((ImGearErrorCodes)2, "TODO");
		}

		/// <summary>
		/// Padding is the stride minus 2 bytes per pixel and is skipped after each row's pixels.
		/// Width 3 gives stride 8 and padding 2; even widths give padding 0.
		/// </summary>
		private void Read16BitBitfieldRows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 16);
			int padding = rowStride - dib.Width * 2;
			short[] pixels = new short[dib.Width];
			for (int i = 0; i < dib.Height; i++)
			{
				ImGearArrayRef raster;
				if (header.MJ)
				{
					raster = dib.GetRaster(i);
				}
				else
				{
					raster = dib.GetRaster(dib.Height - i - 1);
				}
				for (int j = 0; j < dib.Width; j++)
				{
					pixels[j] = stream.HC();
				}
				if (padding > 0)
				{
					stream.SB((long)padding, (EZ)1);
				}
				WN.GB(pixels, raster.Content, raster.Offset, dib.Width, header.BJ, header.CJ, header.DJ);
			}
		}

		/// <summary>
		/// Padding here is always 0 because 32-bit rows are never padded. The three masks and JJ,
		/// possibly 0, go to WN.HB.
		/// </summary>
		private void Read32BitBitfieldRows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 32);
			int padding = rowStride - dib.Width * 4;
			int[] pixels = new int[dib.Width];
			for (int i = 0; i < dib.Height; i++)
			{
				ImGearArrayRef raster;
				if (header.MJ)
				{
					raster = dib.GetRaster(i);
				}
				else
				{
					raster = dib.GetRaster(dib.Height - i - 1);
				}
				for (int j = 0; j < dib.Width; j++)
				{
					pixels[j] = stream.JC();
				}
				if (padding > 0)
				{
					stream.SB((long)padding, (EZ)1);
				}
				WN.HB(pixels, raster.Content, raster.Offset, dib.Width, header.BJ, header.CJ, header.DJ, header.JJ);
			}
		}

		/// <summary>
		/// The decoder output is sized at 8 bits per pixel, so width 5 gives an 8-byte buffer.
		/// WN.EB then moves it into the 4-bit raster.
		/// </summary>
		private void ReadRle4Rows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			Rle4Decoder decoder = new Rle4Decoder();
			int rowStride = ZWB.GetRowStride(dib.Width, 8);
			byte[] buffer = new byte[rowStride];
			try
			{
				for (int i = 0; i < dib.Height; i++)
				{
					ImGearArrayRef raster;
					if (header.MJ)
					{
						raster = dib.GetRaster(i);
					}
					else
					{
						raster = dib.GetRaster(dib.Height - i - 1);
					}
					decoder.DB(stream, buffer, 0, rowStride);
					WN.EB(buffer, 0, (byte[])raster.Content, raster.Offset, rowStride);
				}
			}
			catch (EndOfStreamException)
			{
				ImGearWarning.D((ImGearErrorCodes)18, "Not all raster lines are present in image");
			}
			finally
			{
				stream.SB(0L, 0);
			}
		}

		/// <summary>
		/// Decodes each row straight into the raster with the 8-bit stride. A short stream keeps
		/// the decoded rows and raises a warning.
		/// </summary>
		private void ReadRle8Rows(ImGearRasterPage page, FH stream, TWB header)
		{
			SK dib = (SK)((ImGearPage)page).DIB;
			int rowStride = ZWB.GetRowStride(dib.Width, 8);
			Rle8Decoder decoder = new Rle8Decoder();
			try
			{
				for (int i = 0; i < dib.Height; i++)
				{
					ImGearArrayRef raster;
					if (header.MJ)
					{
						raster = dib.GetRaster(i);
					}
					else
					{
						raster = dib.GetRaster(dib.Height - i - 1);
					}
					decoder.DB(stream, (byte[])raster.Content, raster.Offset, rowStride);
				}
			}
			catch (EndOfStreamException)
			{
				ImGearWarning.D((ImGearErrorCodes)18, "Not all raster lines are present in image");
			}
			finally
			{
				stream.SB(0L, 0);
			}
		}

		/// <summary>
		/// Measures a mask from its lowest set bit up to its highest. The &amp; 2147483647 clears
		/// the sign bit after each shift, so negative masks still reach 0. For 992 (0x3E0), five
		/// shifts give 0x1F and the width is 5. Gaps count too: 0b101 gives 3.
		/// </summary>
		private int CountMaskBits(int mask)
		{
			if (mask != 0)
			{
				while ((mask & 1) == 0)
				{
					mask = (mask >> 1 & 2147483647);
				}
				int count = 0;
				while (mask != 0)
				{
					count++;
					mask = (mask >> 1 & 2147483647);
				}
				return count;
			}
			return 0;
		}

		private void CopyBitmapArray(FH source, FH target, ImGearMetadataHead metadata, int pageNumber)
		{
			throw new NotImplementedException("SGI is not supported");
		}

		/// <summary>
		/// The signature was already consumed by FO, so A is set from the constant and the
		/// remaining four fields are read in order.
		/// </summary>
		private OWB ReadFileHeader(FH stream)
		{
			return new OWB
			{
				A = BitmapSignature,
				B = stream.JC(),
				C = stream.HC(),
				D = stream.HC(),
				E = stream.JC()
			};
		}

		/// <summary>
		/// Field types (short, int, short, short, int) decide which XB overload runs, so the
		/// written widths follow OWB's declarations.
		/// </summary>
		private void WriteFileHeader(FH stream, OWB header)
		{
			stream.XB(header.A);
			stream.XB(header.B);
			stream.XB(header.C);
			stream.XB(header.D);
			stream.XB(header.E);
		}

		/// <summary>
		/// Reads the eleven info-header fields in order and rejects sizes other than 40, 108 and
		/// 124. Bytes past the first 40 of a longer header are left for TLB to copy.
		/// </summary>
		public static QWB OLB(FH A)
		{
			QWB result = default(QWB);
			result.A = A.JC();
			result.B = A.JC();
			result.C = A.JC();
			result.D = A.HC();
			result.E = A.HC();
			result.F = A.JC();
			result.G = A.JC();
			result.H = A.JC();
			result.I = A.JC();
			result.J = A.JC();
			result.K = A.JC();
			if (result.A != InfoHeaderSize && result.A != V4HeaderSize && result.A != V5HeaderSize)
			{
				ImGearException.ThrowError((ImGearErrorCodes)10, "Invalid header size");
			}
			return result;
		}

		/// <summary>
		/// Writes the same eleven fields in the same order as OLB reads them, using each field's
		/// declared width.
		/// </summary>
		public static void PLB(FH A, QWB B)
		{
			A.XB(B.A);
			A.XB(B.B);
			A.XB(B.C);
			A.XB(B.D);
			A.XB(B.E);
			A.XB(B.F);
			A.XB(B.G);
			A.XB(B.H);
			A.XB(B.I);
			A.XB(B.J);
			A.XB(B.K);
		}

		/// <summary>
		/// Works out how many 4-byte entries follow the header. Paletted depths use their full
		/// palette; 16 or 32 bits with compression 3 use 3 mask entries; anything else uses none. A
		/// positive J caps paletted counts. For example, 8 bits with J = 20 returns 80 bytes.
		/// </summary>
		private static byte[] ReadPaletteBytes(FH stream, QWB header)
		{
			int entryCount;
			switch (header.E)
			{
			case 0:
				entryCount = 0;
				break;
			case 1:
				entryCount = 2;
				break;
			case 4:
				entryCount = 16;
				break;
			case 8:
				entryCount = 256;
				break;
			case 16:
			case 32:
				if (header.F == 3)
				{
					entryCount = 3;
				}
				else
				{
					entryCount = 0;
				}
				break;
			case 24:
				entryCount = 0;
				break;
			default:
				entryCount = 0;
				ImGearException.ThrowError((ImGearErrorCodes)10, "Colour depth value is incorrect");
				break;
			}
			if (entryCount > 0 && header.J > 0 && header.E != 16 && header.E != 32)
			{
				entryCount = Math.Min(entryCount, header.J);
			}
			return stream.PC(entryCount * 4);
		}

		/// <summary>
		/// Uses the stored size G when it is positive. Otherwise, for compression 0 or 3, it
		/// computes stride times height: width 10 at 24 bits gives stride 32, and 4 rows give 128.
		/// Compressed data with no stored size is an error.
		/// </summary>
		private static uint GetImageDataSize(QWB header)
		{
			uint result;
			if (header.G > 0)
			{
				result = (uint)header.G;
			}
			else if (header.F == 0 || header.F == 3)
			{
				result = (uint)(ZWB.GetRowStride(header.B, (int)header.E) * header.C);
			}
			else
			{
				ImGearException.ThrowError((ImGearErrorCodes)10, "Unsupported compression method");
				result = 0u;
			}
			return result;
		}

		/// <summary>
		/// Replaces K with the value of metadata tag 109 when that leaf holds an int or uint and
		/// the value fits the palette for depths below 9 (at most 1 &lt;&lt; E). An oversize value
		/// keeps K and only warns; at 8 bits, 300 warns and 200 sets K to 200.
		/// </summary>
		public static QWB SLB(QWB A, ImGearMetadataTree B)
		{
			if (B != null)
			{
				ImGearMetadataLeaf imGearMetadataLeaf = B.Children.L((ImGearBMPTagIDs)109);
				if (imGearMetadataLeaf != null && imGearMetadataLeaf.Data != null && (imGearMetadataLeaf.Data is uint || imGearMetadataLeaf.Data is int))
				{
					uint colorsImportant = (imGearMetadataLeaf.Data is uint) ? ((uint)imGearMetadataLeaf.Data) : ((uint)((int)imGearMetadataLeaf.Data));
					if ((int)A.E < 9)
					{
						int maxColors = 1 << (int)A.E;
						if ((long)colorsImportant <= (long)maxColors)
						{
							A.K = (int)colorsImportant;
						}
						else
						{
							ImGearWarning.D((ImGearErrorCodes)38, "Too high colour palette size, it is limited by used colour depth value");
						}
					}
				}
			}
			return A;
		}

		/// <summary>
		/// Copies one info header from A to B, with K possibly taken from metadata. It then copies
		/// the rest of a longer header, the palette bytes and the image data unchanged. For a
		/// 124-byte header, 40 bytes are parsed and 84 are copied as they are.
		/// </summary>
		public static void TLB(FH A, FH B, ImGearMetadataHead C)
		{
			long startPosition = A.PB;
			QWB qwb = ZWB.OLB(A);
			qwb = ZWB.SLB(qwb, C.Child as ImGearMetadataTree);
			ZWB.PLB(B, qwb);
			int remaining = qwb.A - (int)(A.PB - startPosition);
			if (remaining > 0)
			{
				B.XB(A.PC(remaining));
			}
			byte[] array = ZWB.ReadPaletteBytes(A, qwb);
			if (array.Length > 0)
			{
				B.XB(array);
			}
			array = A.PC((int)ZWB.GetImageDataSize(qwb));
			B.XB(array);
		}

		/// <summary>
		/// The file header is copied first, so TLB starts right at the info header.
		/// </summary>
		private void CopyBitmap(FH source, FH target, ImGearMetadataHead metadata, int pageNumber)
		{
			OWB fileHeader = this.ReadFileHeader(source);
			this.WriteFileHeader(target, fileHeader);
			ZWB.TLB(source, target, metadata);
		}

		/// <summary>
		/// Requires a metadata tree of format 1 before reading either stream. A bitmap signature is
		/// copied, an array signature goes to CopyBitmapArray, and any other signature raises error
		/// 12.
		/// </summary>
		public override void FO(FH A, FH B, ImGearMetadataHead C, int D)
		{
			if (C.Child == null)
			{
				ImGearException.ThrowError((ImGearErrorCodes)38, "SaveStart(): Metadata write node is empty");
			}
			if (C.Child.Format != (ImGearMetadataFormats)1 || !(C.Child is ImGearMetadataTree))
			{
				ImGearException.ThrowError((ImGearErrorCodes)38);
			}
			A.FC = 0;
			B.FC = 0;
			short signature = A.HC();
			if (signature != ArraySignature)
			{
				if (signature == BitmapSignature)
				{
					this.CopyBitmap(A, B, C, D);
					return;
				}
			}
			else
			{
				this.CopyBitmapArray(A, B, C, D);
				return;
			}
			ImGearException.ThrowError((ImGearErrorCodes)12);
		}

		/// <summary>
		/// Writes a complete page. DP chooses the layout and row writer, headers go out with size
		/// fields to be patched and their positions recorded, and rows follow. The file size, and
		/// for the 40-byte header the image size, are then written back, and the position returns
		/// to the end.
		/// </summary>
		public override void BP(ImGearRasterPage A, FH B, int C, ImGearCompressions D, ImGearSavingModes E, ImGearSaveOptions F, CY G)
		{
			UWB uwb = (UWB)G;
			if (D == 0)
			{
				// A compression value of 0 is treated as NONE before DP sees it.
				D = ImGearCompressions.NONE;
			}
			using (FX fx = base.DP(A, G, D, F))
			{
				if (fx == null)
				{
					ImGearException.ThrowError((ImGearErrorCodes)21, "Color depth {1} is not supported with compression {0}", 1, (int)D);
				}
				long fileSizePosition;
				long imageSizePosition;
				this.WriteHeaders(A, B, uwb, fx, out fileSizePosition, out imageSizePosition);
				this.UP(A, B, uwb, fx);
				int fileEnd = (int)B.PB;
				// fileSizePosition is just past the signature, so subtracting the size of type 3
				// backs up to the file start. If that size were 2 and the file started at 0,
				// fileSize would equal fileEnd.
				int fileSize = (int)((long)fileEnd - (fileSizePosition - ImGearNativeDataTypeHelper.GetValueSize((ImGearNativeDataTypes)3)));
				B.SB(fileSizePosition, 0);
				B.XB(fileSize);
				// Only WLB sets imageSizePosition. The size removes the 14-byte file header, the
				// 40-byte header and 4 bytes per palette entry: end 1102 with 256 entries gives
				// 1102 - 14 - 40 - 1024 = 24.
				if (imageSizePosition != 0L)
				{
					ImGearRGBQuad[] palette = fx.B.B;
					int imageSize = fileEnd - FileHeaderSize - InfoHeaderSize - ((palette != null) ? palette.Length * 4 : 0);
					B.SB(imageSizePosition, 0);
					B.XB(imageSize);
				}
				B.SB((long)fileEnd, 0);
			}
		}

		/// <summary>
		/// A null palette writes nothing. withReserved false writes 3-value entries, as the 12-byte
		/// header expects.
		/// </summary>
		private void WritePalette(ImGearRGBQuad[] palette, FH stream, bool withReserved)
		{
			if (palette != null)
			{
				if (withReserved)
				{
					for (int i = 0; i < palette.Length; i++)
					{
						stream.XB(palette[i].Blue);
						stream.XB(palette[i].Green);
						stream.XB(palette[i].Red);
						stream.XB(palette[i].Reserved);
					}
				}
				else
				{
					for (int j = 0; j < palette.Length; j++)
					{
						stream.XB(palette[j].Blue);
						stream.XB(palette[j].Green);
						stream.XB(palette[j].Red);
					}
				}
			}
		}

		public VWB JW(ImGearRasterPage A, ImGearMetadataFormats B, int C)
		{
			return this.JW(((ImGearPage)A).Metadata, B, C);
		}

		/// <summary>
		/// Collects saved header values when the page's metadata tree has the requested format and
		/// tag. Only format-1 leaves holding an int count. Tags 108 to 116 each fill one VWB field,
		/// with 110 going to I. Fields without a leaf stay null, which the header writers turn into
		/// 0.
		/// </summary>
		private VWB JW(ImGearMetadataHead head, ImGearMetadataFormats format, int tag)
		{
			VWB result = new VWB();
			ImGearMetadataNode child = head.Child;
			if (child != null && child is ImGearMetadataTree)
			{
				ImGearMetadataTree imGearMetadataTree = (ImGearMetadataTree)child;
				if (imGearMetadataTree.Format == format && imGearMetadataTree.Tag == tag)
				{
					foreach (object item in imGearMetadataTree.Children)
					{
						ImGearMetadataNode imGearMetadataNode = (ImGearMetadataNode)item;
						if (imGearMetadataNode is ImGearMetadataLeaf)
						{
							ImGearMetadataLeaf imGearMetadataLeaf = (ImGearMetadataLeaf)imGearMetadataNode;
							if (imGearMetadataLeaf.Format != (ImGearMetadataFormats)1 || !(imGearMetadataLeaf.Data is int))
							{
								continue;
							}
							switch (imGearMetadataLeaf.Tag)
							{
							case 108:
								result.A = imGearMetadataLeaf.Data;
								break;
							case 109:
								result.B = imGearMetadataLeaf.Data;
								break;
							case 110:
								result.I = imGearMetadataLeaf.Data;
								break;
							case 111:
								result.C = imGearMetadataLeaf.Data;
								break;
							case 112:
								result.D = imGearMetadataLeaf.Data;
								break;
							case 113:
								result.E = imGearMetadataLeaf.Data;
								break;
							case 114:
								result.F = imGearMetadataLeaf.Data;
								break;
							case 115:
								result.G = imGearMetadataLeaf.Data;
								break;
							case 116:
								result.H = imGearMetadataLeaf.Data;
								break;
							}
						}
					}
				}
			}
			return result;
		}

		public void WLB(FH A, UWB B, VWB C, TWB D, YWB E, ImGearRasterPage F, FX G, ImGearRGBQuad[] H, out long I)
		{
			ImGearResolution imageResolution = (ImGearResolution)((ImGearPage)F).DIB.ImageResolution;
			imageResolution.ConvertUnits((ImGearResolutionUnits)1);
			D.AJ.A = InfoHeaderSize;
			D.AJ.B = ((ImGearPage)F).DIB.Width;
			D.AJ.C = ((ImGearPage)F).DIB.Height;
			D.AJ.D = 1;
			D.AJ.E = (short)this.SumChannelDepths(G.C);
			// Depths from 9 to 15 are raised to 16; for example, channels 5 + 5 + 5 = 15 are
			// written as 16.
			if ((int)D.AJ.E < 16 && (int)D.AJ.E >= 9)
			{
				D.AJ.E = 16;
			}
			D.AJ.F = E.C;
			D.AJ.G = 0;
			// Resolution is rounded to the nearest integer after conversion, and is 0 when the
			// units are 0; for example, 2834.6 becomes 2835.
			D.AJ.H = ((imageResolution.Units == 0) ? 0 : ((int)((double)imageResolution.XNumerator / (double)imageResolution.XDenominator + 0.5)));
			D.AJ.I = ((imageResolution.Units == 0) ? 0 : ((int)((double)imageResolution.YNumerator / (double)imageResolution.YDenominator + 0.5)));
			D.AJ.J = ((C.A == null) ? 0 : ((int)C.A));
			D.AJ.K = ((C.B == null) ? 0 : ((int)C.B));
			// YB negates the height to mark rows as top first, matching UP, which writes top first
			// under the same flag.
			if (B.YB)
			{
				D.AJ.C = -D.AJ.C;
			}
			A.XB(D.AJ.A);
			A.XB(D.AJ.B);
			A.XB(D.AJ.C);
			A.XB(D.AJ.D);
			A.XB(D.AJ.E);
			A.XB(D.AJ.F);
			I = A.PB;
			A.XB(D.AJ.G);
			A.XB(D.AJ.H);
			A.XB(D.AJ.I);
			A.XB(D.AJ.J);
			A.XB(D.AJ.K);
			this.WritePalette(H, A, true);
		}

		/// <summary>
		/// Writes the 14-byte file header with zeroed size fields. The data offset is precomputed
		/// as 14 + header size + palette bytes. Then the header chosen by ZB follows: 0 for 12
		/// bytes, 1 for 40 via WLB, 2 for 64. For example, ZB 1 with 256 entries gives offset 14 +
		/// 1024 + 40 = 1078.
		/// </summary>
		private void WriteHeaders(ImGearRasterPage page, FH stream, UWB options, FX conversion, out long fileSizePosition, out long imageSizePosition)
		{
			fileSizePosition = (imageSizePosition = 0L);
			VWB vwb = this.JW(page, (ImGearMetadataFormats)1, 1);
			ImGearRGBQuad[] palette = conversion.B.B;
			YWB ywb = (YWB)conversion.G;
			stream.FC = 0;
			TWB twb = new TWB();
			twb.FJ.A = BitmapSignature;
			twb.FJ.B = 0;
			twb.FJ.C = 0;
			twb.FJ.D = 0;
			// Palette entries take 3 bytes with the 12-byte header and 4 otherwise, matching the
			// withReserved argument each branch passes to WritePalette.
			int paletteSize = (palette == null) ? 0 : (palette.Length * ((options.ZB == 0) ? 3 : 4));
			twb.FJ.E = 14 + paletteSize;
			switch (options.ZB)
			{
			case 0:
				twb.FJ.E += 12;
				break;
			case 1:
				twb.FJ.E += InfoHeaderSize;
				break;
			case 2:
				twb.FJ.E += 64;
				break;
			default:
				ImGearException.ThrowError((ImGearErrorCodes)10, "Incorrect header type: {0}", options.ZB);
				break;
			}
			stream.XB(twb.FJ.A);
			fileSizePosition = stream.PB;
			stream.XB(twb.FJ.B);
			stream.XB(twb.FJ.C);
			stream.XB(twb.FJ.D);
			stream.XB(twb.FJ.E);
			ImGearResolution imageResolution = (ImGearResolution)((ImGearPage)page).DIB.ImageResolution;
			imageResolution.ConvertUnits((ImGearResolutionUnits)1);
			if (options.ZB == 0)
			{
				twb.GJ.A = 12;
				// The 12-byte header stores width and height as shorts, so page dimensions must
				// fit in a short.
				twb.GJ.B = (short)((ImGearPage)page).DIB.Width;
				twb.GJ.C = (short)((ImGearPage)page).DIB.Height;
				twb.GJ.D = 1;
				twb.GJ.E = (short)this.SumChannelDepths(conversion.C);
				if ((int)twb.GJ.E < 16 && (int)twb.GJ.E >= 9)
				{
					twb.GJ.E = 16;
				}
				stream.XB(twb.GJ.A);
				stream.XB(twb.GJ.B);
				stream.XB(twb.GJ.C);
				stream.XB(twb.GJ.D);
				stream.XB(twb.GJ.E);
				this.WritePalette(palette, stream, false);
			}
			else if (options.ZB == 1)
			{
				this.WLB(stream, options, vwb, twb, ywb, page, conversion, palette, out imageSizePosition);
			}
			else
			{
				if (options.ZB != 2)
				{
					ImGearException.ThrowError((ImGearErrorCodes)10, "Incorrect header type: {0}", options.ZB);
					return;
				}
				twb.HJ.A = 64;
				twb.HJ.B = ((ImGearPage)page).DIB.Width;
				twb.HJ.C = ((ImGearPage)page).DIB.Height;
				twb.HJ.D = 1;
				twb.HJ.E = (short)this.SumChannelDepths(conversion.C);
				if ((int)twb.HJ.E < 16 && (int)twb.HJ.E >= 9)
				{
					twb.HJ.E = 16;
				}
				twb.HJ.F = ywb.C;
				twb.HJ.G = 0;
				twb.HJ.H = (int)((double)imageResolution.XNumerator / (double)imageResolution.XDenominator + 0.5);
				twb.HJ.I = (int)((double)imageResolution.YNumerator / (double)imageResolution.YDenominator + 0.5);
				twb.HJ.J = ((vwb.A == null) ? 0 : ((int)vwb.A));
				twb.HJ.K = ((vwb.B == null) ? 0 : ((int)vwb.B));
				twb.HJ.L = ((vwb.I == null) ? (short)0 : ((short)(int)vwb.I));
				twb.HJ.M = 0;
				twb.HJ.N = ((vwb.C == null) ? (short)0 : ((short)(int)vwb.C));
				twb.HJ.O = ((vwb.D == null) ? (short)0 : ((short)(int)vwb.D));
				twb.HJ.P = ((vwb.E == null) ? 0 : ((int)vwb.E));
				twb.HJ.Q = ((vwb.F == null) ? 0 : ((int)vwb.F));
				twb.HJ.R = ((vwb.G == null) ? 0 : ((int)vwb.G));
				twb.HJ.S = ((vwb.H == null) ? 0 : ((int)vwb.H));
				// Uncompressed output writes its image size up front as height times stride; 100
				// rows of width 10 at 24 bits give 3200. imageSizePosition stays 0 on this path,
				// so BP does not patch it.
				if (ywb.C == 0)
				{
					twb.HJ.G = ((ImGearPage)page).DIB.Height * ZWB.GetRowStride(((ImGearPage)page).DIB.Width, (int)twb.HJ.E);
				}
				if (options.YB)
				{
					twb.HJ.C = -twb.HJ.C;
				}
				stream.XB(twb.HJ.A);
				stream.XB(twb.HJ.B);
				stream.XB(twb.HJ.C);
				stream.XB(twb.HJ.D);
				stream.XB(twb.HJ.E);
				stream.XB(twb.HJ.F);
				stream.XB(twb.HJ.G);
				stream.XB(twb.HJ.H);
				stream.XB(twb.HJ.I);
				stream.XB(twb.HJ.J);
				stream.XB(twb.HJ.K);
				stream.XB(twb.HJ.L);
				stream.XB(twb.HJ.M);
				stream.XB(twb.HJ.N);
				stream.XB(twb.HJ.O);
				stream.XB(twb.HJ.P);
				stream.XB(twb.HJ.Q);
				stream.XB(twb.HJ.R);
				stream.XB(twb.HJ.S);
				this.WritePalette(palette, stream, true);
			}
		}

		/// <summary>
		/// Writes every row through the writer DP stored in YWB.B, sharing one EXB built from the
		/// flag, height and stride. Rows go top first when YB is set and bottom first otherwise,
		/// matching the sign of the height in the header.
		/// </summary>
		public void UP(ImGearRasterPage A, FH B, UWB C, FX D)
		{
			YWB writeInfo = (YWB)D.G;
			int rowStride = ZWB.GetRowStride(((ImGearPage)A).DIB.Width, this.SumChannelDepths(D.C));
			EXB encoder = new EXB(C.YB, ((ImGearPage)A).DIB.Height, rowStride);
			if (C.YB)
			{
				for (int row = 0; row < ((ImGearPage)A).DIB.Height; row++)
				{
					writeInfo.B(A, B, D, row, encoder);
				}
			}
			else
			{
				for (int row = ((ImGearPage)A).DIB.Height - 1; row >= 0; row--)
				{
					writeInfo.B(A, B, D, row, encoder);
				}
			}
		}

		private void WriteMonochromeRow(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
			// Row data from conversion.K goes through WN.S into encoder.N, and encoder.N is then
			// written in full.
			ImGearArrayRef imGearArrayRef = conversion.K(((ImGearPage)page).DIB, rowIndex, conversion);
			WN.S((int[])imGearArrayRef.Content, encoder.N, imGearArrayRef.Offset, encoder.M);
			stream.XB(encoder.N);
		}

		private void Write4BitRow(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
			ImGearArrayRef imGearArrayRef = conversion.K(((ImGearPage)page).DIB, rowIndex, conversion);
			WN.FB((byte[])imGearArrayRef.Content, imGearArrayRef.Offset, encoder.N, encoder.M, ((ImGearPage)page).DIB.Width);
			stream.XB(encoder.N);
		}

		private void Write8BitRow(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
			ImGearArrayRef imGearArrayRef = conversion.K(((ImGearPage)page).DIB, rowIndex, conversion);
			// Writes encoder.M bytes directly from the converted row, with no copy.
			stream.XB((byte[])imGearArrayRef.Content, imGearArrayRef.Offset, encoder.M);
		}

		/// <summary>
		/// Totals the per-channel depths: {8, 8, 8} gives 24 and {4} gives 4.
		/// </summary>
		private int SumChannelDepths(int[] channelDepths)
		{
			int total = 0;
			for (int i = 0; i < channelDepths.Length; i++)
			{
				total += channelDepths[i];
			}
			return total;
		}

		private void Write24BitRow(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
			ImGearArrayRef imGearArrayRef = conversion.K(((ImGearPage)page).DIB, rowIndex, conversion);
			// Copies the row into encoder.N so WN.X works on that copy, leaving the row returned
			// by conversion.K as it was.
			Array.Copy((byte[])imGearArrayRef.Content, imGearArrayRef.Offset, encoder.N, 0, encoder.M);
			WN.X(encoder.N, 0, ((ImGearPage)page).DIB.Width);
			stream.XB(encoder.N, 0, encoder.M);
		}

		private void Write16BitRow(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
		}

		private void Write32BitRow(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
		}

		private void WriteRle4Row(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
			ImGearArrayRef imGearArrayRef = conversion.K(((ImGearPage)page).DIB, rowIndex, conversion);
			// A new encoder is built for each row around encoder.W. RLE4 passes the pixel width,
			// while RLE8 below passes the 8-bit stride.
			Rle4Encoder fXB = new Rle4Encoder(encoder.W);
			fXB.EncodeRow(stream, (byte[])imGearArrayRef.Content, imGearArrayRef.Offset, ((ImGearPage)page).DIB.Width, rowIndex);
		}

		private void WriteRle8Row(ImGearRasterPage page, FH stream, FX conversion, int rowIndex, EXB encoder)
		{
			ImGearArrayRef imGearArrayRef = conversion.K(((ImGearPage)page).DIB, rowIndex, conversion);
			Rle8Encoder gXB = new Rle8Encoder(encoder.W);
			gXB.EncodeRow(stream, (byte[])imGearArrayRef.Content, imGearArrayRef.Offset, ZWB.GetRowStride(((ImGearPage)page).DIB.Width, 8), rowIndex);
		}

		private int[] GetChannelMasks(int[] channelDepths, int bitCount)
		{
			return new int[]
			{
				0,
				0,
				0,
				0
			};
		}

		/// <summary>
		/// Decides whether the requested compression and header type can be saved. It offers
		/// candidate layouts to ACB.U and, on success, sets the row writer and compression code for
		/// the chosen layout. It returns null for compression other than NONE or RLE, for RLE with
		/// ZB 0 or 2, and for YB with ZB 0 or with RLE.
		/// </summary>
		public override FX DP(ImGearRasterPage A, CY B, ImGearCompressions C, ImGearSaveOptions D, bool E)
		{
			UWB uwb = (UWB)B;
			bool flag = false;
			if (C != ImGearCompressions.NONE)
			{
				if (C == ImGearCompressions.RLE)
				{
					if (uwb.ZB != 1)
					{
						flag = true;
					}
				}
				else
				{
					return null;
				}
			}
			// Bit value 1 adds the 1-bit and 24-bit candidates; the 4-bit and 8-bit paletted
			// candidates are always offered. ZB 1 with RLE leaves formatSet at 0, so only paletted
			// layouts can be chosen.
			int formatSet = 0;
			switch (uwb.ZB)
			{
			case 0:
			case 2:
				if (uwb.YB && uwb.ZB == 0)
				{
					flag = true;
				}
				formatSet = 1;
				break;
			case 1:
			default:
				// Any ZB other than 0 or 2 is rewritten to 1 in the caller's options object, which
				// WriteHeaders then reads.
				uwb.ZB = 1;
				if (C == ImGearCompressions.RLE)
				{
					if (uwb.YB)
					{
						flag = true;
					}
				}
				else
				{
					formatSet = 3;
				}
				break;
			}
			if (flag)
			{
				return null;
			}
			ArrayList arrayList = new ArrayList();
			if ((formatSet & 1) != 0)
			{
				arrayList.Add(new MX((ImGearColorSpaceIDs)3, 1, 0, new YWB(XWB.A)));
				arrayList.Add(new MX((ImGearColorSpaceIDs)1, 8, 0, new YWB(XWB.D)));
			}
			arrayList.Add(new MX((ImGearColorSpaceIDs)3, 4, 0, new YWB(XWB.B)));
			arrayList.Add(new MX((ImGearColorSpaceIDs)3, 8, 0, new YWB(XWB.C)));
			FX fx = ACB.U((ImGearPage)A, arrayList, D, E);
			if (fx == null)
			{
				return null;
			}
			YWB ywb = (YWB)fx.G;
			// C is the compression code written to the header: 0 none, 1 RLE8, 2 RLE4, 3
			// bitfields. 16-bit output counts as uncompressed only when its masks equal the 555
			// set.
			switch (ywb.A)
			{
			case XWB.A:
				ywb.C = 0;
				ywb.B = new WWB(this.WriteMonochromeRow);
				break;
			case XWB.B:
				if (C == ImGearCompressions.RLE)
				{
					ywb.C = 2;
					ywb.B = new WWB(this.WriteRle4Row);
				}
				else
				{
					ywb.C = 0;
					ywb.B = new WWB(this.Write4BitRow);
				}
				break;
			case XWB.C:
				if (C == ImGearCompressions.RLE)
				{
					ywb.C = 1;
					ywb.B = new WWB(this.WriteRle8Row);
				}
				else
				{
					ywb.C = 0;
					ywb.B = new WWB(this.Write8BitRow);
				}
				break;
			case XWB.D:
				ywb.C = 0;
				ywb.B = new WWB(this.Write24BitRow);
				break;
			case XWB.E:
			{
				int[] array = this.GetChannelMasks(fx.C, 16);
				ywb.D = array[0];
				ywb.E = array[1];
				ywb.F = array[2];
				ywb.B = new WWB(this.Write16BitRow);
				if (ywb.D == Rgb555RedMask && ywb.E == Rgb555GreenMask && ywb.F == Rgb555BlueMask)
				{
					ywb.C = 0;
				}
				else
				{
					ywb.C = 3;
				}
				break;
			}
			case XWB.F:
				{
					int[] array = this.GetChannelMasks(fx.C, 32);
					ywb.D = array[0];
					ywb.E = array[1];
					ywb.F = array[2];
					if (array.Length == 4)
					{
						ywb.G = array[3];
					}
					ywb.B = new WWB(this.Write32BitRow);
					ywb.C = 3;
					break;
				}
			default:
				ImGearException.ThrowError((ImGearErrorCodes)21, "Unsupported colour space given");
				break;
			}
			return fx;
		}

		private const short BitmapSignature = 19778;

		private const short ArraySignature = 16706;

		private const short FileHeaderSize = 14;

		private const short CoreHeaderSize = 12;

		public const short JL = 40;

		private const int InfoHeaderSize = 40;

		/// <summary>
		/// 40 with its bytes reversed: 0x28 becomes 0x28000000.
		/// </summary>
		private const int InfoHeaderSizeSwapped = 671088640;

		private const short Os2V2HeaderSize = 64;

		private const short V4HeaderSizeShort = 108;

		private const int V4HeaderSize = 108;

		/// <summary>
		/// 108 (0x6C) with its bytes reversed, 0x6C000000.
		/// </summary>
		private const int V4HeaderSizeSwapped = 1811939328;

		private const short V5HeaderSizeShort = 124;

		private const int V5HeaderSize = 124;

		/// <summary>
		/// 124 (0x7C) with its bytes reversed, 0x7C000000.
		/// </summary>
		private const int V5HeaderSizeSwapped = 2080374784;

		/// <summary>
		/// 0x7C00, 0x03E0 and 0x001F: five bits per channel.
		/// </summary>
		private const int Rgb555RedMask = 31744;

		private const int Rgb555GreenMask = 992;

		private const int Rgb555BlueMask = 31;

		/// <summary>
		/// 0xF800, 0x07E0 and 0x001F: five, six and five bits.
		/// </summary>
		private const int Rgb565RedMask = 63488;

		private const int Rgb565GreenMask = 2016;

		private const int Rgb565BlueMask = 31;

		/// <summary>
		/// 0xFF0000, 0x00FF00 and 0x0000FF: eight bits per channel.
		/// </summary>
		private const int Rgb888RedMask = 16711680;

		private const int Rgb888GreenMask = 65280;

		private const int Rgb888BlueMask = 255;

		/// <summary>
		/// Values stored in TWB.XC and in metadata tag 117.
		/// </summary>
		private const short CoreHeaderType = 0;

		private const short InfoHeaderType = 1;

		private const short Os2V2HeaderType = 2;

		private const short CompressionNone = 0;

		private const short CompressionRle8 = 1;

		private const short CompressionRle4 = 2;

		private const short CompressionBitfields = 3;

		/// <summary>
		/// Per-page state filled by OO and RO and used by QO. FJ is the file header, XC selects
		/// which of GJ, AJ or HJ is valid, and IJ is the start position. BJ to DJ and JJ are
		/// channel masks, UC is the row reader, MJ marks top-first rows, and NJ selects the 12-bit
		/// path.
		/// </summary>
		public class TWB : HY
		{
			public override ImGearCompressions VL
			{
				get
				{
					return this.VG;
				}
			}

			public OWB FJ;

			public int XC;

			public PWB GJ;

			public QWB AJ;

			public RWB HJ;

			public long IJ;

			public int BJ;

			public int CJ;

			public int DJ;

			public int JJ;

			public int KJ;

			public int LJ;

			public SWB UC;

			public bool MJ;

			public bool NJ;

			public ImGearCompressions VG;
		}

		/// <summary>
		/// Save and load options from MO: YB top-first output, ZB header type, AC and BC the 16-bit
		/// switch.
		/// </summary>
		public class UWB : CY
		{
			public bool YB;

			public int ZB;

			public bool AC;

			public int BC;
		}

		/// <summary>
		/// Raw metadata values by tag, null when absent: A is 108, B 109, I 110, and C to H are 111
		/// to 116.
		/// </summary>
		public class VWB
		{
			public object A;

			public object B;

			public object C;

			public object D;

			public object E;

			public object F;

			public object G;

			public object H;

			public object I;
		}

		/// <summary>
		/// One header of the page chain. NextOffset is relative to the chain's starting position,
		/// and zero ends the chain.
		/// </summary>
		private struct ArrayFileHeader
		{
			public short Signature;

			public int Size;

			public int NextOffset;

			public short Width;

			public short Height;
		}

		/// <summary>
		/// File header: A signature, B file size (patched on save), C and D written as 0, and E the
		/// data offset.
		/// </summary>
		public struct OWB
		{
			public short A;

			public int B;

			public short C;

			public short D;

			public int E;
		}

		/// <summary>
		/// 12-byte header: A size, B and C short width and height, D written as 1, and E bit count.
		/// </summary>
		public struct PWB
		{
			public int A;

			public short B;

			public short C;

			public short D;

			public short E;
		}

		public struct QWB
		{
			public int A;

			public int B;

			public int C;

			public short D;

			public short E;

			public int F;

			public int G;

			public int H;

			public int I;

			public int J;

			public int K;
		}

		/// <summary>
		/// 64-byte header: the first eleven fields as in QWB, then four shorts and four ints. All
		/// but M are stored as tags 110 to 116.
		/// </summary>
		public struct RWB
		{
			public int A;

			public int B;

			public int C;

			public short D;

			public short E;

			public int F;

			public int G;

			public int H;

			public int I;

			public int J;

			public int K;

			public short L;

			public short M;

			public short N;

			public short O;

			public int P;

			public int Q;

			public int R;

			public int S;
		}

		/// <summary>
		/// Row reader chosen by RO and run once per page by QO.
		/// </summary>
		public delegate void SWB(ImGearRasterPage page, FH stream, TWB hdr);

		/// <summary>
		/// Row writer chosen by DP and called by UP once for each row.
		/// </summary>
		public delegate void WWB(ImGearRasterPage page, FH stream, FX convInfo, int rastNum, EXB BMPEncoder);

		/// <summary>
		/// Layout chosen for saving: A is the candidate ACB.U picked, B the row writer, C the
		/// compression code, and D to G the channel masks.
		/// </summary>
		public class YWB
		{
			public YWB(XWB A)
			{
				this.A = A;
			}

			public XWB A;

			public WWB B;

			public int C;

			public int D;

			public int E;

			public int F;

			public int G;
		}

		/// <summary>
		/// A, B, C and D pair with DP's 1-bit, 4-bit and 8-bit paletted and 8-bit-per-channel
		/// candidates; E and F select the 16-bit and 32-bit writers.
		/// </summary>
		public enum XWB
		{
			A = 1,
			B,
			C,
			D,
			E,
			F
		}
	}
}
