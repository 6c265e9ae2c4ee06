/*
 * Prepares the TIFF directory for one raster page being written. WP works out the page layout from
 * the DIB, the filter options and the file info: size, fill order, compression, photometric
 * interpretation, extra samples, planar configuration and strip or tile geometry. It stores these
 * in instance fields. EQ, FQ and GQ then turn those fields into TIFF tags in the metadata tree WL,
 * which BQ creates, so BQ and WP must run before them. Every tag goes through Set_Tag_and_Value,
 * which drops any leaf already holding that tag, so each tag appears once and the last write wins.
 */
using System;
using System.Reflection;
using System.Globalization;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

namespace A
{
	internal partial class GTB : KY
	{
		public partial class WSB : HY
		{
		/// <summary>
		/// Chooses the TIFF photometric interpretation from the file info's color space value; a
		/// color space not listed in the switch keeps the MIN_IS_WHITE default.
		/// isibmreversebitorder is only ever set to true here, never cleared, so otherwise the
		/// caller's value survives.
		/// </summary>
		public static ImGearPhotoInterpretations Get_Photo_Interp(FX file_info,
																  ZSB filter_opts,
																  ImGearCompressions compression,
																  ref bool isibmreversebitorder)
		{
			ImGearPhotoInterpretations result = ImGearPhotoInterpretations.MIN_IS_WHITE;
			ImGearRGBQuad[] rgb_palette = file_info.B.B;

			switch (file_info.A.Value)
			{
				case ImGearColorSpaceIDs.I:
					if (EL.E(rgb_palette) || EL.F(rgb_palette))
					{
						// When either palette test passes, a 1-bit first channel gives
						// MIN_IS_WHITE unless the options ask for MIN_IS_BLACK; deeper first
						// channels always get MIN_IS_BLACK.
						if (file_info.C[0] == 1 && filter_opts.P != ImGearPhotoInterpretations.MIN_IS_BLACK)
							result = ImGearPhotoInterpretations.MIN_IS_WHITE;
						else
							result = ImGearPhotoInterpretations.MIN_IS_BLACK;

						// The reverse bit-order flag is raised for two pairings only: the first
						// palette test with MIN_IS_WHITE, or the second with MIN_IS_BLACK.
						if ((EL.E(rgb_palette) && result == ImGearPhotoInterpretations.MIN_IS_WHITE)
							|| (EL.F(rgb_palette) && result == ImGearPhotoInterpretations.MIN_IS_BLACK))
							isibmreversebitorder = true;
					}
					else
						result = ImGearPhotoInterpretations.RGB_PALETTE;
					break;
				// Each listed gray variant maps to MIN_IS_BLACK; a gray value carrying any other
				// flag combination falls through to the MIN_IS_WHITE default.
				case ImGearColorSpaceIDs.Gy:
				case ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Gamma:
				case ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha:
				case ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Gamma | ImGearColorSpaceIDs.Alpha:
					result = ImGearPhotoInterpretations.MIN_IS_BLACK;
					break;
				case ImGearColorSpaceIDs.RGB:
				case ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.Gamma:
				case ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.Alpha:
				case ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.Gamma | ImGearColorSpaceIDs.Alpha:
					if (compression == ImGearCompressions.JPEG)
					{
						// JPEG-compressed RGB is stored as YCbCr unless the TIFF filter parameter
						// Break_YCbCr is set to 1 (GTB.PP registers no parameter of that name: then
						// YCbCr). The cast to int throws if that parameter does not hold an int.
						ImGearControlParameter v = ImGearFileFormats.Filters.Get(ImGearFormats.TIFF).Parameters.GetByName("Break_YCbCr");
						if (v == null || (int)v.Value != 1)
						{
							result = ImGearPhotoInterpretations.YCBCR;
							// Breaking here skips the RGB assignment below, which would otherwise
							// overwrite the YCbCr choice.
							break;
						}
					}
					result = ImGearPhotoInterpretations.RGB;
					break;
				case ImGearColorSpaceIDs.CMYK:
				case ImGearColorSpaceIDs.CMYK | ImGearColorSpaceIDs.Alpha:
					result = ImGearPhotoInterpretations.SEPARATED;
					break;
				case ImGearColorSpaceIDs.CIELab:
				case ImGearColorSpaceIDs.CIELab | ImGearColorSpaceIDs.Alpha:
					result = ImGearPhotoInterpretations.CIELAB;
					break;
			}
			return result;
		}

		/// <summary>
		/// Separate planes (LSB.A) are chosen only with more than one sample per pixel, a
		/// compression other than JPEG and the LB option set; otherwise LSB.B. EQ writes the tag
		/// only when there is more than one sample.
		/// </summary>
		public static LSB Get_Planar_Configuration(int _samplesPerPixel, ImGearTIFFCompression compression, ZSB filter_opts)
		{
			LSB result = LSB.B;
			if (_samplesPerPixel > 1 && compression != ImGearTIFFCompression.JPEG && filter_opts.LB)
				result = LSB.A;
			return result;
		}

		/// <summary>
		/// Fills the instance fields that EQ, FQ and GQ later turn into tags, so run it first for
		/// each page. It reports an error through ImGearException when width or height is zero, and
		/// in fax mode when CheckG3G4Dimensions rejects the page.
		/// </summary>
		public void WP(ImGearRasterPage page, ImGearCompressions compression, ZSB filter_opts, FX file_info)
		{
			ImGearDIB dib = page.DIB;
			K = dib.Width;
			L = dib.Height;
			// Fill order MSB maps to OSB.A, any other value to OSB.B; EQ writes it as FILL_ORDER.
			WH = filter_opts.O == ImGearFillOrder.MSB ? OSB.A : OSB.B;
			// False means strips; the tile branches below set it, and EQ then emits tile tags
			// instead of strip tags.
			YH = false;
			II = file_info;

			// VG holds the TIFF compression derived from the requested one; the switch below, the
			// strip layout and the tag choices in EQ all branch on it.
			VG = TP(compression, filter_opts);

			// QH and JE hold the channel count and per-channel depths; EQ writes them as
			// SAMPLES_PER_PIXEL and BITS_PER_SAMPLE.
			QH = file_info.C.Length;
			JE = file_info.C;
			ImGearColorSpace srcColorSpace = file_info.A;
			ImGearRGBQuad[] rgbPalette = file_info.B.B;

			switch (VG)
			{
				case ImGearTIFFCompression.LZW:
					// FI becomes the LZW PREDICTOR value: RSB.B when AB is set and the first
					// channel is either 8 bits with a grayscale palette or 16 bits or deeper;
					// RSB.A otherwise.
					if (filter_opts.AB && ((JE[0] == 8 && ImageGear.Internal.PaletteUtils.IsGrayscale(rgbPalette)) || JE[0] >= 16))
						FI = RSB.B;
					else
						FI = RSB.A;
					break;
				case ImGearTIFFCompression.CCITT_1D:
					EI = SSB.A;
					break;
				case ImGearTIFFCompression.GROUP_3:
					// The Fill variant follows the fax-compatible option, which DI takes further down.
					if (compression != ImGearCompressions.CCITT_G3_2D)
						EI = filter_opts.X ? SSB.C : SSB.B;
					else
						EI = filter_opts.X ? SSB.E : SSB.D;
					break;
				case ImGearTIFFCompression.GROUP_4:
					EI = SSB.F;
					break;
			}

			// Computed after VG so CheckG3G4Dimensions can test RH; MI receives the reverse
			// bit-order flag.
			RH = Get_Photo_Interp(file_info,
								  filter_opts,
								  compression,
								  ref MI);

				// Channels beyond the color channels are extra samples. For example, 4 depths with
				// 3 color channels give difference 1, so ZH = {1} if premultiplied, else {0}. EQ
				// writes EXTRA_SAMPLES only when ZH is not null.
				int difference = file_info.C.Length - srcColorSpace.ColorChannelCount;
			
				if(difference > 0)
				{
					ZH = new short[difference];

                    // Only the first extra sample is marked premultiplied with 1; the rest are
                    // written as 0.
                    if (srcColorSpace.IsPremultiplied)
                        ZH[0] = 1;

					for(int i = 1; i < difference; ++i){
						ZH[i] = 0;
					}
				}

			// GI holds the packed 14-byte channel records and HI the matching names; both put the
			// premultiplied entry first, so their indexes line up.
			GI = Get_Extra_Channel_Info(dib.ExtraChannelInfo, srcColorSpace.IsPremultiplied);
		    HI = Get_Extra_Channel_Info_Strings(dib.ExtraChannelInfo, srcColorSpace.IsPremultiplied);

			VH = Get_Planar_Configuration(QH, VG, filter_opts);

			// DI follows the fax-compatible option; when set, the page must pass the fax checks,
			// and EQ adds the fill-bit flag to T4_OPTIONS.
			DI = filter_opts.X;
			if (DI)
				CheckG3G4Dimensions(dib, this);

			if (K == 0 || L == 0)
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_IMAGE_PARAMETERS, KBC.B(5195), K, L);

			// decide whether the image will be encoded using strips or tiles
			int strips = 1;

			// we don't tile if JPEG Compression was chosen (this will be ignored).
			if (VG == ImGearTIFFCompression.JPEG)
			{
				// With JPEG the whole image is one strip of L rows, whatever the strip mode.
				SH = L;
				strips = 1;
			}
			else
			{
				if (filter_opts.R == ImGearStripModes.SingleImage)
				{
					// Both tile modes size tiles through AAB, which sets AI and BI; the tile count
					// is BB times CB, and SH mirrors the tile height.
					AAB(filter_opts, K, L, out AI, out BI);
					YH = true;
					strips = filter_opts.BB * filter_opts.CB;
					SH = BI;
				}
				else if (filter_opts.R == ImGearStripModes.SingleStrip)
				{
					AAB(filter_opts, K, L, out AI, out BI);
					YH = true;
					strips = filter_opts.BB * filter_opts.CB;
					SH = BI;
				}
				else if (filter_opts.R == ImGearStripModes.THREE_COLOR_STRIP)
				{
					// The requested count T is capped at L so there are never more strips than
					// rows; T = 10 on a 6-row image gives 6.
					strips = Math.Min(filter_opts.T, L);  // Strips actually used

					// Here we set rowsPerStrip so that we get exactly the requested number of strips.
					SH = EH.F(L, strips);

					// In certain cases (such as JPEG-TTN2), the encoder will write only a portion of
					// each requested strip, so we must ask for more strips to make sure we cover the
					// whole image.
					if (VG == ImGearTIFFCompression.JPEG_2)
					{
						// Recounts as rows divided by rows per strip, rounded up: L = 100 with SH
						// = 33 gives 3 whole strips plus a remainder of 1, so 4.
						strips = L / SH;
						if (L % SH != 0)
							strips++;
					}
				}
				else
				{
					int rowSize;
					// Row size in bytes comes from SK's own method for an SK DIB, otherwise from
					// EH.F of the width and 8.
					if (dib is SK)
					{
						rowSize = ((SK)dib).P();
					}
					else
					{
						rowSize = EH.F(dib.Width, 8);
					}
					// Rows per strip is the target size S divided by the row size, kept between 1
					// and L; S = 8192 with 1000-byte rows gives 8 rows, and a row larger than S
					// still gets 1 row.
					SH = Math.Max(filter_opts.S / rowSize, 1);
					SH = Math.Min(SH, L);
					strips = EH.F(L, SH);
				}

				// if planar configuration is SEPARATE, we will write one strip for each channel for
				// every block of image rows.
				if (VH == LSB.A)
					strips *= QH;
			}

			// One slot per strip or tile, after the per-channel multiplication for separate
			// planes; EQ writes these arrays as offset and byte-count tags, so their length fixes
			// the entry count.
			GH = new int[strips];
			TH = new int[strips];

			KB = dib.ImageResolution;
			// KB, passed by reference to JCB, supplies the resolution tags in EQ.
			JCB(ref KB);

			// XE feeds the ORIENTATION tag.
			XE = page.Orientation.Value;
		}

		/// <summary>
		/// Returns one name per channel record, with "Premultiplied Alpha" first when that flag is
		/// set, so index i matches record i of Get_Extra_Channel_Info. A null array gives an empty
		/// result, or a single entry if premultiplied.
		/// </summary>
		public static string[] Get_Extra_Channel_Info_Strings(ImGearExtraChannelInfo[] info_array, bool hasPremultipliedAlpha)
		{
			int len = (info_array == null) ? 0 : info_array.Length;

			string[] strings = new string[len + (hasPremultipliedAlpha ? 1 : 0)];

			if (hasPremultipliedAlpha)
				strings[0] = "Premultiplied Alpha";

			for (int i = 0 ; i < len ; i++)
			{
				strings[i + (hasPremultipliedAlpha ? 1 : 0)] = info_array[i].Name;
			}

			return strings;
		}

		/// <summary>
		/// Packs each string as a length byte followed by one byte per char; a null entry becomes a
		/// single 0 byte. For {"ab", null} the size is (1+2)+1 = 4 and the bytes are 2, 'a', 'b',
		/// 0. The byte casts keep only the low 8 bits of the length and of each char. Returns null
		/// for a null array.
		/// </summary>
		public static byte[] Pack_Extra_Channel_Info_Strings(string[] strings)
		{
			if (strings == null)
				return null;

			int length = 0;
			int loc = 0;

			// The first pass sizes the buffer exactly, so the second pass fills it with no
			// resizing.
			foreach (string s in strings)
			{
				length++;
				if(s != null)
					length += s.Length;
			}

			byte[] output = new byte[length];
			foreach (string s in strings)
			{
				if (s != null)
				{
					output[loc++] = (byte)s.Length;
					foreach (char c in s)
						output[loc++] = (byte) c;
				}
				else
					output[loc++] = 0;
			}
			
			return output;
		}
		
		/// <summary>
		/// Builds 14 bytes per channel, multi-byte values big-endian: bytes 0-1 the id, 2-9 the
		/// color value at two bytes per channel or 2-7 a 6-byte spot color id, 10-11 opacity, 12
		/// the mode, 13 left zero. A premultiplied record, when present, takes slot 0 and moves
		/// every other record up by one.
		/// </summary>
		public static byte[] Get_Extra_Channel_Info( ImGearExtraChannelInfo[] info_array, bool hasPremultipliedAlpha )
		{
			int len = (info_array == null) ? 0 : info_array.Length;
			byte[] output = new byte[(len + (hasPremultipliedAlpha ? 1 : 0)) * 14];
			if (hasPremultipliedAlpha)
			{
				for (int i = 0; i < 14; i++)
					output[i] = 0;
				// The premultiplied record is id 0, opacity 100 (bytes 10-11 are 0 and 100) and
				// mode 1.
				output[11] = 100;
				output[12] = 1;
			}
			for (int j = 0; j < len; j++)
			{
				int i = hasPremultipliedAlpha ? j + 1 : j;
				short uid = 0;
				short opacity = 0;
				// These defaults stay for an entry that is neither a color nor a spot channel: id
				// 0, opacity 0, mode 255.
				byte mode = 255;
				if (info_array[j] is ImGearColorChannelInfo)
				{
					ImGearColorSpace cs = ((ImGearColorChannelInfo)info_array[j]).ColorSpace;
					// Only RGB, CMYK and CIELab get distinct ids (0, 2, 7); any other color space
					// keeps id 0, the same as RGB.
					switch (cs.Value)
					{
						case ImGearColorSpaceIDs.RGB:
							uid = 0;
							break;
						case ImGearColorSpaceIDs.CMYK:
							uid = 2;
							break;
						case ImGearColorSpaceIDs.CIELab:
							uid = 7;
							break;
					}

					// Mode is 0 for an alpha-mode mask, 1 for any other mask mode, and 2 when the
					// channel is not a mask.
					if (info_array[j] is ImGearMaskColorChannelInfo)
						mode = (byte)((((ImGearMaskColorChannelInfo)info_array[j]).Mode == ImGearMaskChannelModes.AlphaChannel) ? 0 : 1);
					else
						mode = 2;

					ImGearPixel color = ((ImGearColorChannelInfo)info_array[j]).GetColorValueCopy();

					if (uid == 7)
					{
						// For id 7, L is rescaled from 0-65535 to 0-10000 (32768 gives 5000). The
						// a and b channels are shifted down by 32767, set to 0 when not positive,
						// and scaled by 100/255; a = 33022 gives 255, then 100.
						color[0] = (int)(short)((ushort)color[0] * 10000 / 65535);
						for (int k = 1; k <= 2; k++)
						{
							color[k] = (int)(short)((ushort)color[k] - 32767);
							if (color[k] <= 0)
								color[k] = 0;
							else
								color[k] = (int)(short)((ushort)color[k] * 100 / 255);
						}
					}

					// Each channel value is written in two bytes starting at offset 2; four
					// channels fill bytes 2-9.
					for (int k = 0; k < color.ChannelCount; k++)
					{
						output[i * 14 + (k * 2) + 2] = (byte)(color[k] >> 8);
						output[i * 14 + (k * 2) + 3] = (byte)(color[k]);
					}

					opacity = (short)((ImGearColorChannelInfo)info_array[j]).Opacity;
				}
				else if (info_array[j] is ImGearSpotChannelInfo)
				{
					// Spot channels use their vendor id as the record id.
					uid = (short)(int)((ImGearSpotChannelInfo)info_array[j]).VendorID;

					if (info_array[j] is ImGearMaskSpotChannelInfo)
						mode = (byte)((((ImGearMaskSpotChannelInfo)info_array[j]).Mode == ImGearMaskChannelModes.AlphaChannel) ? 0 : 1);
					else
						mode = 2;

					long colorID = ((ImGearSpotChannelInfo)info_array[j]).ColorID;

					// The low 48 bits of ColorID go to bytes 2-7, most significant first: k = 0
					// takes bits 40-47 and k = 5 takes bits 0-7.
					for (byte k = 0; k < 6; k++)
					{
						output[i * 14 + k + 2] = (byte)(colorID >> (8 * (5 - k)));
					}

					opacity = (short)((ImGearSpotChannelInfo)info_array[j]).Opacity;
				}
				else
				{
					// Other channel types get bytes 2-8 set to 0.
					for (int k = 0; k < 7; k++)
						output[i * 14 + k + 2] = 0;
				}
				// Id, opacity and mode are written last, for all three kinds of entry.
				output[i * 14] = (byte)(uid >> 8);
				output[i * 14 + 1] = (byte)(uid);
				output[i * 14 + 10] = (byte)(opacity >> 8);
				output[i * 14 + 11] = (byte)(opacity);
				output[i * 14 + 12] = mode;
			}

			return output;
		}

		// CCITT extensions

		// Some G3/G4 code is written to depend on particular image dimensions.  The only
		// things we check are width, photometric interpretation, compression, bit depth
		// & one s.p.p.
		private void CheckG3G4Dimensions(ImGearDIB dib, WSB file_info)
		{ 
			// The checks run in order and report the first failure, with 0 to 4 as the first
			// numeric argument. The width must be one of three values, RH must be MIN_IS_BLACK or
			// MIN_IS_WHITE, VG must be GROUP_3, the first channel must be 1 bit deep, and QH must
			// be exactly 1.
			if (dib.Width != 1728 && dib.Width != 2048 && dib.Width != 2432) 
			{
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_IMAGE_PARAMETERS, "Unusual image dimension while encoding fax data.", 0, 0);
				return;
			}
			
			if (file_info.RH != ImGearPhotoInterpretations.MIN_IS_BLACK &&
				file_info.RH != ImGearPhotoInterpretations.MIN_IS_WHITE)
			{
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_IMAGE_PARAMETERS, "Bad photointerpretation encoding fax data.", 1, 0);
				return;
			}
                        
			if (file_info.VG != ImGearTIFFCompression.GROUP_3) 
			{
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_COMPRESSION, "Bad compression value encoding fax data.", 2, 0);
				return;
			}

			if (dib.ChannelDepths[0] != 1) 
			{
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_IMAGE_PARAMETERS, "Bad bit-depth encoding fax data.", 3, 0);
				return;
			}

			if (file_info.QH != 1) 
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_CHANNEL_COUNT, "Bad samples per pixel encoding fax data.", 4, 0);
		}

		/// <summary>
		/// Starts an empty TIFF metadata tree; call this before any tag is set, since every tag
		/// method works on WL.
		/// </summary>
		public void BQ()
		{
			WL = new ImGearMetadataTree(ImGearMetadataFormats.TIFF, 20);
		}

		/// <summary>
		/// Does nothing when no leaf is found for the tag.
		/// </summary>
		public void Remove_Tag_by_TagID(ImGearTIFTagIDs tag)
		{
			ImGearMetadataLeaf leaf = EP(tag);
			if (leaf != null)
				WL.Children.Remove(leaf);
		}

		/// <summary>
		/// Removing before adding keeps at most one leaf per tag, so a later call replaces both the
		/// value and the native type of an earlier one.
		/// </summary>
		private void Set_Tag_and_Value(ImGearTIFTagIDs tag, object value, ImGearNativeDataTypes nativeType)
		{
			ImGearMetadataLeaf leaf = EP(tag);
			if (leaf != null)
				WL.Children.Remove(leaf);

			WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, (int)tag, value, nativeType, true));
		}

		private void Set_Tag_and_Value(ImGearMetadataLeaf leaf)
		{
			// Rejects a leaf whose native type object is not an ImGearNativeDataTypes value,
			// before the cast below.
			if (!(leaf.NativeType is ImGearNativeDataTypes))
				ImGearException.ThrowError(ImGearErrorCodes.WRONG_DATA_TYPE, KBC.B(5718) + leaf.NativeType.GetType().ToString() + KBC.B(2370));

			Set_Tag_and_Value((ImGearTIFTagIDs)leaf.Tag, leaf.Data, (ImGearNativeDataTypes)leaf.NativeType);
		}

		/// <summary>
		/// Writes the core image tags from fields set by WP, so WP must run first; file_info itself
		/// is not read here.
		/// </summary>
		public void EQ(FX file_info)
		{
				Set_Tag_and_Value(ImGearTIFTagIDs.IMAGE_WIDTH, K, ImGearNativeDataTypes.LONG);

				Set_Tag_and_Value(ImGearTIFTagIDs.IMAGE_LENGTH, L, ImGearNativeDataTypes.LONG);

				Set_Tag_and_Value(ImGearTIFTagIDs.SAMPLES_PER_PIXEL, (short)QH, ImGearNativeDataTypes.Int16);
				short[] bits_per_samp_val = new short[JE.Length];

				for (int i = 0; i < JE.Length; i++)
					bits_per_samp_val[i] = (short) JE[i];

				Set_Tag_and_Value(ImGearTIFTagIDs.BITS_PER_SAMPLE, bits_per_samp_val, ImGearNativeDataTypes.Int16);

                if (ZH != null)
                {
                    Set_Tag_and_Value(ImGearTIFTagIDs.EXTRA_SAMPLES, ZH, ImGearNativeDataTypes.Int16);
                }
				Set_Tag_and_Value(ImGearTIFTagIDs.PHOTOMETRIC_INTERPRETATION, (short)RH, ImGearNativeDataTypes.Int16);
				Set_Tag_and_Value(ImGearTIFTagIDs.FILL_ORDER, (short)WH, ImGearNativeDataTypes.Int16);
				if (QH > 1)
				{
					Set_Tag_and_Value(ImGearTIFTagIDs.PLANAR_CONFIGURATION, (short)VH, ImGearNativeDataTypes.Int16);
			    }
				Set_Tag_and_Value(ImGearTIFTagIDs.COMPRESSION, (short)VG, ImGearNativeDataTypes.Int16);
				
				// strips
				if (!YH)
				{
					// In strip mode, offsets and byte counts come from GH and TH, one entry per
					// strip.
					Set_Tag_and_Value(ImGearTIFTagIDs.STRIP_OFFSETS, GH, ImGearNativeDataTypes.LONG);
					Set_Tag_and_Value(ImGearTIFTagIDs.STRIP_BYTE_COUNTS, TH, ImGearNativeDataTypes.LONG);
                    // Rows per strip is written as a 16-bit value up to 65535 and switches to LONG
                    // above that; tile width and length below follow the same rule.
                    if (SH <= 0xffff)
    					Set_Tag_and_Value(ImGearTIFTagIDs.ROWS_PER_STRIP, (short)SH, ImGearNativeDataTypes.Int16);
                    else
                        Set_Tag_and_Value(ImGearTIFTagIDs.ROWS_PER_STRIP, SH, ImGearNativeDataTypes.LONG);
			    }
				else
				{
					Set_Tag_and_Value(ImGearTIFTagIDs.TILE_OFFSETS, GH, ImGearNativeDataTypes.LONG);
					Set_Tag_and_Value(ImGearTIFTagIDs.TILE_BYTE_COUNTS, TH, ImGearNativeDataTypes.LONG);
                    if (AI <= 0xffff)
						Set_Tag_and_Value(ImGearTIFTagIDs.TILE_WIDTH, (short) AI, ImGearNativeDataTypes.Int16);
                    else
                        Set_Tag_and_Value(ImGearTIFTagIDs.TILE_WIDTH, AI, ImGearNativeDataTypes.LONG);
                    
                    if (BI <= 0xffff)
						Set_Tag_and_Value(ImGearTIFTagIDs.TILE_LENGTH, (short) BI, ImGearNativeDataTypes.Int16);
                    else
                        Set_Tag_and_Value(ImGearTIFTagIDs.TILE_LENGTH, BI, ImGearNativeDataTypes.LONG);
				}

				Set_Tag_and_Value(ImGearTIFTagIDs.ORIENTATION, (short)XE, ImGearNativeDataTypes.Int16);

				// TIFF resolution
                ImGearTIFFResolutionUnit units = KCB(KB.Units);            
				// Both resolutions are rationals built from KB's numerators and denominators; KCB
				// converts KB's unit for RESOLUTION_UNIT.
				ImGearRationalInt xres = new ImGearRationalInt(KB.XNumerator, KB.XDenominator);
				ImGearRationalInt yres =  new ImGearRationalInt(KB.YNumerator, KB.YDenominator);

				Set_Tag_and_Value(ImGearTIFTagIDs.RESOLUTION_UNIT, (short)units, ImGearNativeDataTypes.Int16);
				Set_Tag_and_Value(ImGearTIFTagIDs.X_RESOLUTION, xres, ImGearNativeDataTypes.RATIONAL);
				Set_Tag_and_Value(ImGearTIFTagIDs.Y_RESOLUTION, yres, ImGearNativeDataTypes.RATIONAL);
				// Compression specific tags

				if (VG != ImGearTIFFCompression.LZW)
				{
					// A leftover PREDICTOR leaf is dropped unless VG is LZW, in which case it is
					// set further down from FI.
					ImGearMetadataLeaf pred = EP(ImGearTIFTagIDs.PREDICTOR);
					if (pred != null)
						WL.Children.Remove(pred);
				}

				if (VG == ImGearTIFFCompression.GROUP_3)
				{
					// Value 1 marks 2-D coding (SSB.D or SSB.E), and 4 is added in fax mode; G3
					// 2-D in fax mode gives 5.
					int t4option = 0;
					if (EI == SSB.D
						|| EI == SSB.E)
						t4option = 1;
					if (DI)
						t4option += 4;

					Set_Tag_and_Value(ImGearTIFTagIDs.T4_OPTIONS,  t4option, ImGearNativeDataTypes.LONG);
				}
				else if (VG == ImGearTIFFCompression.JPEG)
				{
					// Old-style JPEG gets compatibility tags: zero-filled tables with one entry
					// per sample, and an interchange offset and length of 0.
					int[] jpgQTables = new int[QH];
					Array.Clear(jpgQTables, 0, jpgQTables.Length);
					short[] subsampling = new short[]{ 2, 1 };
					Array.Clear(subsampling, 0, subsampling.Length);
					// jpg tags for compatibility
					Set_Tag_and_Value(ImGearTIFTagIDs.JPEGPROC, 1, ImGearNativeDataTypes.Int32);
					Set_Tag_and_Value(ImGearTIFTagIDs.JPEGQTABLES, jpgQTables, ImGearNativeDataTypes.LONG);
					Set_Tag_and_Value(ImGearTIFTagIDs.JPEGDCTABLES, jpgQTables, ImGearNativeDataTypes.LONG);
					Set_Tag_and_Value(ImGearTIFTagIDs.JPEGACTABLES, jpgQTables, ImGearNativeDataTypes.LONG);
					Set_Tag_and_Value(ImGearTIFTagIDs.YCBCR_SUBSAMPLING, subsampling, ImGearNativeDataTypes.Int32);
					Set_Tag_and_Value(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT, 0, ImGearNativeDataTypes.LONG);
					Set_Tag_and_Value(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT_LENGTH, 0, ImGearNativeDataTypes.LONG);
				}
				else if (VG == ImGearTIFFCompression.JPEG_2)
				{
					// JPEG_2 removes every old-style JPEG tag, so none stays in the tree from an
					// earlier write.
					Remove_Tag_by_TagID(ImGearTIFTagIDs.JPEGPROC);
					Remove_Tag_by_TagID(ImGearTIFTagIDs.JPEGQTABLES);
					Remove_Tag_by_TagID(ImGearTIFTagIDs.JPEGDCTABLES);
					Remove_Tag_by_TagID(ImGearTIFTagIDs.JPEGACTABLES);
					Remove_Tag_by_TagID(ImGearTIFTagIDs.YCBCR_SUBSAMPLING);
					Remove_Tag_by_TagID(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT);
					Remove_Tag_by_TagID(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT_LENGTH);
				}
				else if (VG == ImGearTIFFCompression.LZW)
				{
					Set_Tag_and_Value(ImGearTIFTagIDs.PREDICTOR, (ushort)FI, ImGearNativeDataTypes.Int16);
				}

				// WHITE_POINT and PRIMARY_CHROMATICITIES are removed whatever the compression.
				Remove_Tag_by_TagID(ImGearTIFTagIDs.WHITE_POINT);
				Remove_Tag_by_TagID(ImGearTIFTagIDs.PRIMARY_CHROMATICITIES);
		}

		/// <summary>
		/// Writes the color map for palette images and replaces the ICC profile tag; it relies on
		/// RH set by WP.
		/// </summary>
		public void FQ(ImGearRasterPage page, FX file_info)
		{
				if (RH == ImGearPhotoInterpretations.RGB_PALETTE)
				{
					// If it is a palette, colormap is required
					ImGearRGBQuad[] rgb_palette = file_info.B.B;
					// The TIFF ColorMap stores all reds, then all greens, then all blues. Each
					// 8-bit value moves into the high byte, so red 255 becomes 0xFF00, and a
					// 256-entry palette yields 768 values.
					int len = rgb_palette.Length;
					short[] cmap = new short[3 * len];
					for (int i = 0; i < len; ++i)
					{
						cmap[i] = (short)(rgb_palette[i].Red << 8);
						cmap[i + len] = (short)(rgb_palette[i].Green << 8);
						cmap[i + len * 2] = (short)(rgb_palette[i].Blue << 8);
					}
					Set_Tag_and_Value(ImGearTIFTagIDs.COLORMAP, cmap, ImGearNativeDataTypes.Int16);
				}

				// if tag exists - remove it first to make sure that NativeType retained     				 
				Remove_Tag_by_TagID(ImGearTIFTagIDs.ICC_PROFILE);

				// The profile is added only when file_info.B.A is set; after the removal above, a
				// page without one has no ICC tag.
				if (file_info.B.A != null)
				{
					Set_Tag_and_Value(ImGearTIFTagIDs.ICC_PROFILE, file_info.B.A.ProfileData, ImGearNativeDataTypes.UNDEFINED);
				}
		}

		/// <summary>
		/// Writes the page-level tags: subfile type, an optional page number, software, date and
		/// time, and, outside fax mode, an artist string.
		/// </summary>
		public void GQ(ImGearRasterPage page, int page_number, int page_count, ZSB filter_opts)
		{
			uint subfile_type = 0;
			// In TIFF, value 2 flags a page of a multi-page image; a single page keeps 0.
			if (page_count > 1)
				subfile_type |= 2;
			Set_Tag_and_Value(ImGearTIFTagIDs.NEW_SUBFILE_TYPE, (int)subfile_type, ImGearNativeDataTypes.LONG);

			if (filter_opts.Q)
			{
				// PAGE_NUMBER holds the page index and the total, both cast to short.
				short[] page_numbers = new short[2];
				page_numbers[0] = (short)page_number;
				page_numbers[1] = (short)page_count;
				Set_Tag_and_Value(ImGearTIFTagIDs.PAGE_NUMBER, page_numbers, ImGearNativeDataTypes.SHORT);
			}

			string software = KBC.B(5765);
			Set_Tag_and_Value(ImGearTIFTagIDs.SOFTWARE, software, ImGearNativeDataTypes.ASCII);

            string dt_string;
            DateTime now_dt = DateTime.Now;
			// Local time in the TIFF DateTime layout; the invariant culture keeps the digits and
			// separators independent of the current culture.
			dt_string = now_dt.ToString("yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture);
			Set_Tag_and_Value(ImGearTIFTagIDs.DATE_TIME, dt_string, ImGearNativeDataTypes.ASCII);

			if (!filter_opts.X)
			{
				object[] copyright_attribs = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				string artistString;
				if (copyright_attribs.Length > 0)
					artistString = ((AssemblyCopyrightAttribute)copyright_attribs[0]).Copyright;
				else
					artistString = LI;

				Set_Tag_and_Value(ImGearTIFTagIDs.ARTIST, artistString, ImGearNativeDataTypes.ASCII);
			}
		}
	}
}
}
