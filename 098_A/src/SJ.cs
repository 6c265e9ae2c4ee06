/*
 * Applies point operations to an image that is cast to SK: a check that all color channels are
 * equal (C), invert (D), solarize (E), linear adjust (F), gamma (G), normalize (H), histogram
 * equalize (I) and a per-pixel callback supplied by the caller (J). Each entry point picks a
 * nested filter class by BitsPerChannel and changes the pixel array of the same object in place
 * before returning it. In palette mode the RGB palette entries are copied into a one-row,
 * three-channel SK, the same operation runs on that in PIXEL mode, and the results are copied
 * back. ChannelFilter.Apply walks D rows starting at row B and can route each row through the
 * ToRgb and FromRgb converters. Normalize and equalize filters need a measuring pass before Apply.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A
{
	/// <summary>
	/// The nested filter classes hold the per-depth arithmetic, and the static methods choose which
	/// one to build and in what order to call it.
	/// </summary>
	internal class SJ
	{
		
		public SJ()
		{			
		}
		/// <summary>
		/// Creates a single-row SK with one pixel per palette entry and three 8-bit channels.
		/// Returns null when the runtime type name of the palette does not match QDB.B(1822), and
		/// every caller treats null as "leave the palette alone".
		/// </summary>
		private static SK PaletteToDib(System.Array palette)
		{
			SK result = null;
			// The check is on the type name, so any other array type, including other palette
			// element types, gives null.
			if (palette.GetType().Name == QDB.B(1822))
			{				
				// Three 8-bit channels match the three byte color fields that are copied from each
				// ImGearRGBQuad.
				int[] depths = new int[3]{8, 8, 8};
				ImGearRGBQuad[] quads = (ImGearRGBQuad[])palette;
				ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
				result = new SK(quads.Length, 1, colorSpace, depths, true);
				// Entries are written packed as R, G, B starting at index 0. For example, 256
				// entries fill bytes 0 to 767, and entry 5 goes to bytes 15, 16 and 17. No other
				// field of the quad is copied.
				byte[] data = (byte[])result.A;
				int index = 0, offset = 0;
				for(; index < quads.Length; ++index)
				{
					data[offset++] = quads[index].Red;
					data[offset++] = quads[index].Green;
					data[offset++] = quads[index].Blue;
				}
			}
			return result;
		}
		/// <summary>
		/// Reverses PaletteToDib. It writes the processed R, G, B bytes back into the same
		/// ImGearRGBQuad array in place. Fields other than the three color bytes keep their old
		/// values.
		/// </summary>
		private static void DibToPalette(System.Array palette, SK paletteDib)
		{
			if (palette.GetType().Name == QDB.B(1822))
			{				
				// The write-back is skipped if the temporary SK is no longer one row of three
				// channels, so the byte layout assumed below still holds.
				if (paletteDib.Height == 1 && paletteDib.ChannelCount == 3)
				{
					ImGearRGBQuad[] quads = (ImGearRGBQuad[])palette;
					byte[] data = (byte[])paletteDib.A;
					int index = 0, offset = 0;
					// The loop count comes from the palette length, not from the SK width, so it
					// relies on the SK having been built from this same palette.
					for(; index < quads.Length; ++index)
					{
						quads[index].Red = data[offset++];
						quads[index].Green = data[offset++];
						quads[index].Blue = data[offset++];
					}
				}
			}
		}
		/// <summary>
		/// Returns true when every pixel has all of its color channels equal. If EL.E reports true
		/// for the palette, it returns true at once. Without a palette it scans the raw samples.
		/// Any other palette returns false without scanning.
		/// </summary>
		public static bool C(ImGearDIB dib)
		{
			SK source = (SK)dib;
			if (EL.E(source.Palette))
			{
				return true;
			}
			if (source.Palette == null)
			{
				int x, y, channel;
				// channelCount is the step from one pixel to the next. colorChannels limits how
				// many channels are compared, so trailing extra channels are ignored.
				int channelCount = source.ChannelCount;
				int colorChannels = source.ColorSpace.ColorChannelCount;
				// Each row starts at y times this value from P(), so padding at the end of a row
				// is never read.
				int stride = source.P();
				int width = source.Width;
				int height, pos;
				for(height = source.Height, y = 0; y < height; ++y)
				{					
					pos = y * stride;
					// Example: 8-bit data with channelCount 4 and colorChannels 3 compares
					// data[pos+1] and data[pos+2] against data[pos] and skips data[pos+3]. pos
					// then advances by 4.
					for(x = 0; x < width; ++x, pos += channelCount)
					{
						// The depth switch runs for every pixel. A depth other than 8, 16 or 32
						// matches no case, so nothing is compared and the method ends by returning
						// true.
						switch (source.BitsPerChannel)
						{
							case 8:
							{
								byte[] data = (byte[])source.A;
								byte first = data[pos];
								for(channel = 1; channel < colorChannels; ++channel)
								{
									if (first != data[pos + channel])
									{
										return false;
									}
								}
								// continue goes on to the next x. The 32-bit case uses break,
								// which leaves the switch and reaches the same end of the loop
								// body.
								continue;
							}
							case 16:
							{
								short[] data = (short[])source.A;
								short first = data[pos];
								for(channel = 1; channel < colorChannels; ++channel)
								{
									if (first != data[pos + channel])
									{
										return false;
									}
								}
								continue;
							}
							case 32:
							{
								int[] data = (int[])source.A;
								int first = data[pos];
								for(channel = 1; channel < colorChannels; ++channel)
								{
									if (first != data[pos + channel])
									{
										return false;
									}
								}								
								break;
							}
						}
					}
				}
				return true;
			}
			// Reached only for an image that has a palette for which EL.E returned false.
			return false;
		}
		/// <summary>
		/// Inverts the selected channels. AUTO becomes PALETTE only when a palette exists and the
		/// color model masked by ColorMask equals ImGearColorSpaceIDs.I. Otherwise AUTO falls
		/// through to the pixel path like PIXEL.
		/// </summary>
		public static ImGearDIB D(ImGearDIB dib, ImGearContrastModes mode, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor)
		{
			SK source = (SK)dib;
			if (mode == ImGearContrastModes.AUTO)
			{
				if (source.Palette != null)
				{
					if ((source.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I)
					{
						mode = ImGearContrastModes.PALETTE;
					}
				}
			}
			// In palette mode only the palette colors change and the pixel indices stay as they
			// are. The original dib is returned even when PaletteToDib gave null and nothing was
			// done.
			if (mode == ImGearContrastModes.PALETTE)
			{
				SK paletteDib = PaletteToDib(source.Palette);
				if (paletteDib != null)
				{
					// The recursive call works on the temporary palette SK: channels 0 to 2, a
					// null rectangle handed to RI's constructor, and no color conversion.
					D(paletteDib, ImGearContrastModes.PIXEL, 0, 3, null, false);	
					DibToPalette(source.Palette, paletteDib);
				}
				return dib;
			}
			// The filter class is chosen by sample depth. Each class casts the pixel array to
			// byte[], short[] or int[] to match.
			ChannelFilter filter = null;
			switch (source.BitsPerChannel)
			{
				case 8:
					filter = new Invert8(source, firstChannel, channelCount, rect, convertColor); break;
				case 16:
					filter = new Invert16(source, firstChannel, channelCount, rect, convertColor); break;
				case 32:
					filter = new Invert32(source, firstChannel, channelCount, rect, convertColor); break;
			}			
			// For any other depth no filter is built and the image is returned unchanged.
			if (filter != null)
			{
				filter.Apply();
			}
			return dib;
		}		
		/// <summary>
		/// Solarizes with a brightness threshold. It has no mode or palette handling and always
		/// builds a Solarize filter, whose ProcessRow switches on depth itself.
		/// </summary>
		public static ImGearDIB E(ImGearDIB dib, int threshold, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor)
		{
			SK source = (SK)dib;
			Solarize filter = new Solarize(source, threshold, firstChannel, channelCount, rect, convertColor);
			filter.Apply();			
			return dib;
		}
		/// <summary>
		/// Applies value * slope + intercept to each selected channel, clamped per channel. The
		/// AUTO and PALETTE handling is the same as in D.
		/// </summary>
		public static ImGearDIB F(ImGearDIB dib, ImGearContrastModes mode, double slope, double intercept, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor)
		{		
			SK source = (SK)dib;
			if (mode == ImGearContrastModes.AUTO)
			{
				if (source.Palette != null)
				{
					if ((source.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I)
					{
						mode = ImGearContrastModes.PALETTE;
					}
				}
			}
			if (mode == ImGearContrastModes.PALETTE)
			{
				SK paletteDib = PaletteToDib(source.Palette);
				if (paletteDib != null)
				{
					// The palette SK is RGB, so passing convertColor false changes nothing here.
					// The ChannelFilter constructor would skip conversion for RGB anyway.
					F(paletteDib, ImGearContrastModes.PIXEL, slope, intercept, 0, 3, null, false);
					DibToPalette(source.Palette, paletteDib);
				}
				return dib;
			}
			ChannelFilter filter = null;
			switch (source.BitsPerChannel)
			{
				case 8:
					filter = new LinearAdjust8(source, firstChannel, channelCount, rect, slope, intercept, convertColor); break;
				case 16:
					filter = new LinearAdjust16(source, firstChannel, channelCount, rect, slope, intercept, convertColor); break;
				case 32:
					filter = new LinearAdjust32(source, firstChannel, channelCount, rect, slope, intercept, convertColor); break;
			}			
			if (filter != null)
			{
				filter.Apply();
			}			
			return dib;
		}
		/// <summary>
		/// Applies a gamma curve. The palette recursion passes convertColor true, but the temporary
		/// SK is in RGB space, so no converters are built either way.
		/// </summary>
		public static ImGearDIB G(ImGearDIB dib, ImGearContrastModes mode, double gamma, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor)
		{			
			SK source = (SK)dib;
			if (mode == ImGearContrastModes.AUTO)
			{
				if (source.Palette != null)
				{
					if ((source.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I)
					{
						mode = ImGearContrastModes.PALETTE;
					}
				}
			}
			if (mode == ImGearContrastModes.PALETTE)
			{
				SK paletteDib = PaletteToDib(source.Palette);
				if (paletteDib != null)
				{
					G(paletteDib, ImGearContrastModes.PIXEL, gamma, 0, 3, null, true);
					DibToPalette(source.Palette, paletteDib);
				}
				// Returns source, which is the same object as dib after the cast.
				return source;
			}
			ChannelFilter filter = null;
			switch (source.BitsPerChannel)
			{
				case 8:
					// The 8-bit and 16-bit cases use the lookup-table classes Gamma8 and Gamma16.
					// The 32-bit case computes Math.Pow for each sample in Gamma32.
					filter = new Gamma8(source, firstChannel, channelCount, rect, gamma, convertColor); break;
				case 16:
					filter = new Gamma16(source, firstChannel, channelCount, rect, gamma, convertColor); break;
				case 32:
					filter = new Gamma32(source, firstChannel, channelCount, rect, gamma, convertColor); break;
			}			
			if (filter != null)
			{
				filter.Apply();
			}			
			return source;
		}
		/// <summary>
		/// Stretches the range found in each channel to the full range of that channel. The palette
		/// handling is the same as in the other adjusters.
		/// </summary>
		public static ImGearDIB H(ImGearDIB dib, ImGearContrastModes mode, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor)
		{
			SK source = (SK)dib;
			if (mode == ImGearContrastModes.AUTO)
			{
				if (source.Palette != null)
				{
					if ((source.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I)
					{
						mode = ImGearContrastModes.PALETTE;
					}
				}
			}
			if (mode == ImGearContrastModes.PALETTE)
			{
				SK paletteDib = PaletteToDib(source.Palette);
				if (paletteDib != null)
				{
					H(paletteDib, ImGearContrastModes.PIXEL, 0, 3, null, true);	
					DibToPalette(source.Palette, paletteDib);
				}
				return source;
			}
			NormalizeFilter filter = null;
			switch (source.BitsPerChannel)
			{
				case 8:
					filter = new Normalize8(source, firstChannel, channelCount, rect, convertColor); break;
				case 16:
					filter = new Normalize16(source, firstChannel, channelCount, rect, convertColor); break;
				case 32:
					filter = new Normalize32(source, firstChannel, channelCount, rect, convertColor); break;
			}			
			if (filter != null)
			{
				// Measure has to run before Apply, because ProcessRow reads the MinValues and
				// MaxValues that Measure fills. Without it they stay at their int and long
				// extremes.
				filter.Measure();
				filter.Apply();
			}
			return dib;
		}
		/// <summary>
		/// Equalizes the histogram. Asking for PALETTE on an image without a palette raises
		/// IP_FUNCTION_NOT_APPLICABLE_TO_DIB before any other step.
		/// </summary>
		public static ImGearDIB I(ImGearDIB dib, ImGearContrastModes mode, int firstChannel, int channelCount, IImGearRectangle rect)
		{
			SK source = (SK)dib;
			if (mode == ImGearContrastModes.PALETTE) {
				if (source.Palette == null) {
					ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB);
				}
			}
			if (mode == ImGearContrastModes.AUTO) {
				if (source.Palette != null) {
					if ((source.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I) {
						mode = ImGearContrastModes.PALETTE;
					}
				}
			}
			if (mode == ImGearContrastModes.PALETTE)
			{
				SK paletteDib = PaletteToDib(source.Palette);
				if (paletteDib != null)
				{
					I(paletteDib, ImGearContrastModes.PIXEL, 0, 3, null);
					DibToPalette(source.Palette, paletteDib);
				}
				return source;
			}
			// The equalize filters always get convertColor true. Equalize32's constructor throws,
			// so a 32-bit image raises the same error here.
			EqualizeFilter filter = null;
			switch (source.BitsPerChannel)
			{
				case 8:
					filter = new Equalize8(source, firstChannel, channelCount, rect, true); break;
				case 16:
					filter = new Equalize16(source, firstChannel, channelCount, rect, true); break;
				case 32:
					filter = new Equalize32(source, firstChannel, channelCount, rect, true); break;
			}			
			if (filter != null)
			{
				// Accumulate builds the histogram and turns it into the lookup that ProcessRow
				// indexes, so it must come first.
				filter.Accumulate();
				filter.Apply();
			}			
			return dib;
		}
		/// <summary>
		/// Calls the caller's processor once per pixel inside the region. It does not use
		/// ChannelFilter.Apply: it walks the raw pixel array itself and never calls ToRgb or
		/// FromRgb.
		/// </summary>
		public static ImGearDIB J(ImGearDIB dib, IImGearPixelProcessor processor, IImGearRectangle rect)
		{
			SK source = (SK)dib;
			PixelProcessorFilter filter = null;
			switch (source.BitsPerChannel)
			{
				case 8:
					filter = new PixelProcessor8(source, processor, rect, true);  break;
				case 16:
					filter = new PixelProcessor16(source, processor, rect, true);  break;
				case 32:
					filter = new PixelProcessor32(source, processor, rect, true);  break;
			}
			if (filter != null)
			{		
				int row;
				// step is filter.I. It multiplies both the starting column A and the distance
				// between successive pixels.
				int step = filter.I;
				for(row = 0; row < filter.D; ++row)
				{
					// Example: A = 2, C = 4 and step = 3 give pos = S(row + B) + 6 and last = pos
					// + 9, so ProcessPixelAt runs four times, at offsets +6, +9, +12 and +15 from
					// the row start.
					int pos = source.S(row + filter.B) + filter.A * step, last = pos + (filter.C - 1) * step;
					while (pos <= last)
					{
						filter.ProcessPixelAt(pos);
						pos += step;
					}
				}			
			}
			return dib;
		}
		
		/// <summary>
		/// Base of all per-depth filters. It keeps the target SK and, when color conversion is
		/// needed, a reusable RGB row buffer and converters in both directions. Derived classes
		/// override ProcessRow, except the pixel-processor classes, which override ProcessPixelAt.
		/// </summary>
		internal class ChannelFilter: RI
		{
			protected RM ToRgb;
			protected RM FromRgb;
			protected ImGearArrayRef RgbBuffer;
			protected SK Dib;
			/// <summary>
			/// Conversion is set up only when convertColor is true and the masked color model is
			/// not RGB, Gy or I. In every other case ToRgb stays null and rows are processed in
			/// their native layout.
			/// </summary>
			public ChannelFilter(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect)
			{
				Dib = dib;
				ImGearColorSpaceIDs colorModel = dib.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask;
				if (convertColor)
				{
					if (colorModel != ImGearColorSpaceIDs.RGB && colorModel != ImGearColorSpaceIDs.Gy && colorModel != ImGearColorSpaceIDs.I)
					{
                        System.Type elementType = dib.A.GetType().GetElementType();
                        // The buffer has the same element type as the pixel array and holds C
                        // pixels of three channels each. It is reused for every row.
                        RgbBuffer = new ImGearArrayRef(System.Array.CreateInstance(elementType, this.C * 3));
						NM.LM options = default(NM.LM);
						options.B = false;
						int[] rgbDepths = new int[3]{dib.BitsPerChannel, dib.BitsPerChannel, dib.BitsPerChannel};
						ImGearColorSpace rgbSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
						// Both converters keep the image's BitsPerChannel on the RGB side, so the
						// buffer values stay in the same numeric range as the source samples.
						ToRgb = NM.D(dib.ColorSpace, null, dib.ChannelDepths, rgbSpace, rgbDepths, options, default(RM.PM));
						FromRgb = NM.D(rgbSpace, null, rgbDepths, dib.ColorSpace, dib.ChannelDepths, options, default(RM.PM));
						if (J > 2)
						{
							J = 2;
						}
						if (K > 2)
						{
							K = 2;
						}
						I = 3;
					}
				}
			}
			/// <summary>
			/// Does nothing by default. Only the pixel-processor subclasses override it, and they
			/// are driven by SJ.J, not by Apply.
			/// </summary>
			public virtual void ProcessPixelAt(int offset)
			{			
			}
			public virtual void ProcessRow(ImGearArrayRef row)
			{
			}
			/// <summary>
			/// Processes D rows starting at image row B. The start column is A times
			/// Dib.ChannelCount, because the raw array is interleaved with the image's own channel
			/// count even when the buffer uses 3.
			/// </summary>
			public void Apply()
			{
				for(int rowIndex = 0; rowIndex < D; ++rowIndex)
				{
					int offset = Dib.S(rowIndex + B) + this.A * Dib.ChannelCount;
                    ImGearArrayRef data = new ImGearArrayRef(Dib.A, offset);
					if (ToRgb != null)
					{
						// The row is converted into RgbBuffer, changed there, and converted back
						// into the same place in the image, so the changes reach the pixel array
						// only through FromRgb.K.
						ToRgb.K(data, RgbBuffer, C);		
						ProcessRow(RgbBuffer);
						FromRgb.K(RgbBuffer, data, C);
					}
					else
					{
						ProcessRow(data);
					}
				}
			}
		}
		/// <summary>
		/// Replaces each selected sample v with max - v, where max is L for that channel.
		/// </summary>
		internal class Invert8 : ChannelFilter
		{
			public Invert8(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{				
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				byte[] data = (byte[])row.Content;				
				int start = row.Offset;
				int channel, pos, end;
				// Channels J through K inclusive are handled one at a time. Each pass visits every
				// C-th pixel sample of that channel, stepping by I.
				for(channel = J; channel <= K; ++channel)
				{
					pos = start + channel;
					// end is one past the last sample of this channel in the row. For example, C =
					// 10, I = 3 and channel 1 visit start+1, start+4, ... start+28, which is 10
					// samples.
					end = pos + this.C * I;
					int max = L[channel];
					// When P is set, both operands are sign-extended before subtracting. The
					// result is still truncated to its low 8 bits.
					if (P)
					{
						while (pos < end)
						{
							data[pos] = (byte)((sbyte)max - (sbyte)data[pos]);
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							// Unsigned example: max 255 and a sample of 100 give 155.
							data[pos] = (byte)(max - data[pos]);
							pos += I;
						}
					}
				}
			}			
		}
		internal class Invert16 : ChannelFilter
		{
			public Invert16(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{				
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				short[] data = (short[])row.Content;
				int start = row.Offset;				
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)
				{
					pos = start + channel;
					end = pos + this.C * I;
					int max = L[channel];
					if (P)
					{
						while (pos < end)
						{
							// With P set, the subtraction uses signed 16-bit values. Otherwise the
							// samples are read as ushort, so 65535 - 1000 gives 64535 and is
							// stored back in a short.
							data[pos] = (short)((short)max - data[pos]);
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							data[pos] = (short)((ushort)max - (ushort)data[pos]);
							pos += I;
						}
					}
				}
			}			
		}
		internal class Invert32 : ChannelFilter
		{
			public Invert32(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				int[] data = (int[])row.Content;
				int start = row.Offset;				
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)
				{
					pos = start + channel;
					end = pos + this.C * I;
					// The 32-bit maximum comes from N as a long, not from L. The subtraction
					// therefore happens in 64 bits before it is truncated to int.
					long max = N[channel];
					if (P)
					{
						while (pos < end)
						{
							data[pos] = (int)(max - data[pos]);
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							// Unsigned samples are reinterpreted as uint, subtracted in 64 bits,
							// and narrowed through uint, so the stored int has the unsigned
							// result's bit pattern.
							data[pos] = (int)(uint)(max - (uint)data[pos]);
							pos += I;
						}
					}
				}
			}			
		}
		internal class Solarize : ChannelFilter
		{
    		protected int Threshold;
			public Solarize(SK dib, int threshold, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Threshold = threshold * I;
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				int pos = row.Offset, end = pos + this.C * I, sum, channel;
				switch (Dib.BitsPerChannel)
				{
					case 8:
					{
						byte[] data = (byte[])row.Content;
						if (Dib.Signed)
						{
							while (pos < end)
							{
								sum = 0;
								// Example: with I = 3 and a threshold of 128, Threshold is 384.
								// The pixel (200, 150, 100) sums to 450 and becomes (55, 105, 155)
								// when L is 255 for each channel.
								for(channel = 0; channel < I; ++channel) sum += (sbyte)data[pos + channel];
								if (sum >= Threshold) {						
									for(channel = 0; channel < I; ++channel) data[pos + channel] = (byte)(sbyte)(L[channel] - (sbyte)data[pos + channel]);
								}
								pos += I;
							}
						}
						else
						{
							while (pos < end)
							{
								sum = 0;
								for(channel = 0; channel < I; ++channel) sum += data[pos + channel];
								if (sum >= Threshold) {						
									for(channel = 0; channel < I; ++channel) data[pos + channel] = (byte)(L[channel] - data[pos + channel]);
								}
								pos += I;
							}
						}
						// Each depth case ends the method after its own loop. A depth with no
						// matching case leaves the row unchanged.
						return;
					}
					case 16:
					{
						short[] data = (short[])row.Content;
						if (Dib.Signed)
						{
							while (pos < end)
							{
								sum = 0;
								for(channel = 0; channel < I; ++channel) sum += data[pos + channel];
								if (sum >= Threshold) {						
									for(channel = 0; channel < I; ++channel) data[pos + channel] = (short)(L[channel] - data[pos + channel]);
								}
								pos += I;
							}
						}
						else
						{
							while (pos < end)
							{
								sum = 0;
								for(channel = 0; channel < I; ++channel) sum += (ushort)data[pos + channel];
								if (sum >= Threshold) {						
									for(channel = 0; channel < I; ++channel) data[pos + channel] = (short)(ushort)(L[channel] - (ushort)data[pos + channel]);
								}
								pos += I;
							}
						}
						return;
					}
					case 32:
					{
						int[] data = (int[])row.Content;
						if (Dib.Signed)
						{
							while (pos < end)
							{
								// The sum is kept in a long, so adding several 32-bit samples
								// cannot overflow before the threshold comparison.
								long total = 0;
								for(channel = 0; channel < I; ++channel) total += data[pos + channel];
								if (total >= Threshold) {						
									for(channel = 0; channel < I; ++channel) data[pos + channel] = (int)(N[channel] - data[pos + channel]);
								}
								pos += I;
							}
						}
						else
						{
							while (pos < end)
							{
								long total = 0;
								for(channel = 0; channel < I; ++channel) total += (uint)data[pos + channel];
								if (total >= Threshold) {						
									// The unsigned 32-bit inversion uses N, subtracts the uint
									// sample in 64 bits, and narrows through uint.
									for(channel = 0; channel < I; ++channel) data[pos + channel] = (int)(uint)(N[channel] - (uint)data[pos + channel]);
								}
								pos += I;
							}
						}						
						break;
					}
				}
			}			
		}
		/// <summary>
		/// Maps each selected 8-bit sample through value * Slope + Intercept and clamps the result
		/// to [M, L] for that channel. The four branches cover signed or unsigned samples with a
		/// slope that is negative or not.
		/// </summary>
		internal class LinearAdjust8 : ChannelFilter
		{
			private double Slope, Intercept;			
			public LinearAdjust8(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double slope, double intercept, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Intercept = intercept;
				Slope = slope;
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				byte[] data = (byte[])row.Content;
				// end is shared by all channels. Each channel's loop starts at Offset + channel,
				// so it stops after C samples of that channel.
				int end = row.Offset + this.C * I;				
				int value;
				int channel, pos;
				if (Dib.Signed)
				{
					if (Slope >= 0)
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];
							while (pos < end)
							{
								// The (int) cast truncates toward zero, for example 12.9 becomes
								// 12 and -0.5 becomes 0, before the result is clamped.
								value = (int)((sbyte)data[pos] * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (byte)(sbyte)min;
								}
								else if (value > max)
								{
									data[pos] = (byte)(sbyte)max;
								}
								else
								{
									data[pos] = (byte)(sbyte)value;
								}
								pos += I;
							}
						}
					}
					else
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];
							while (pos < end)
							{
								// With a negative slope the input is measured downward from max:
								// -(max - v) * Slope equals (max - v) * |Slope|.
								value = (int)(-((sbyte)max - (sbyte)data[pos]) * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (byte)(sbyte)min;
								}
								else if (value > max)
								{
									data[pos] = (byte)(sbyte)max;
								}
								else
								{
									data[pos] = (byte)(sbyte)value;
								}
								pos += I;
							}
						}
					}
				}
				else
				{
					if (Slope >= 0)
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];
							while (pos < end)
							{
								// Example: Slope 2, Intercept 10 and a sample of 100 give 210. A
								// sample of 200 gives 410, which is clamped to 255 when L is 255.
								value = (int)(data[pos] * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (byte)min;
								}
								else if (value > max)
								{
									data[pos] = (byte)max;
								}
								else
								{
									data[pos] = (byte)value;
								}
								pos += I;
							}
						}
					}
					else
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];						
							while (pos < end)
							{
								// Example: max 255, Slope -1, Intercept 0 and a sample of 55 give
								// -(200) * -1 = 200.
								value = (int)(-((byte)max - data[pos]) * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (byte)min;
								}
								else if (value > max)
								{
									data[pos] = (byte)max;
								}
								else
								{
									data[pos] = (byte)value;
								}
								pos += I;
							}
						}
					}
				}
			}			
		}
		/// <summary>
		/// The same mapping as LinearAdjust8 for short samples. Unsigned data is read and written
		/// through ushort so values above 32767 keep their magnitude.
		/// </summary>
		internal class LinearAdjust16 : ChannelFilter
		{
			private double Slope, Intercept;			
			public LinearAdjust16(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double slope, double intercept, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Intercept = intercept;
				Slope = slope;
			}
			public override void ProcessRow(ImGearArrayRef row)
			{				
				short[] data = (short[])row.Content;
				int end = row.Offset + this.C * I;				
				int value;
				int channel, pos;
				if (Dib.Signed)
				{
					if (Slope >= 0)
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];
							while (pos < end)
							{
								value = (int)(data[pos] * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (short)min;
								}
								else if (value > max)
								{
									data[pos] = (short)max;
								}
								else
								{
									data[pos] = (short)value;
								}
								pos += I;
							}
						}
					}
					else
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];
							while (pos < end)
							{
								// In the signed negative-slope case, max and the sample are both
								// signed shorts, so the distance from max is exact in int
								// arithmetic.
								value = (int)(-((short)max - data[pos]) * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (short)min;
								}
								else if (value > max)
								{
									data[pos] = (short)max;
								}
								else
								{
									data[pos] = (short)value;
								}
								pos += I;
							}
						}
					}
				}
				else
				{
					if (Slope >= 0)
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];							
							while (pos < end)
							{
								value = (int)((ushort)data[pos]* Slope + Intercept);
								if (value < min)
								{
									data[pos] = (short)(ushort)min;
								}
								else if (value > max)
								{
									data[pos] = (short)(ushort)max;
								}
								else
								{
									data[pos] = (short)(ushort)value;
								}
								pos += I;
							}
						}
					}
					else
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							int max = L[channel], min = M[channel];
							while (pos < end)
							{
								value = (int)(-((ushort)max - (ushort)data[pos]) * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (short)(ushort)min;
								}
								else if (value > max)
								{
									data[pos] = (short)(ushort)max;
								}
								else
								{
									data[pos] = (short)(ushort)value;
								}
								pos += I;
							}
						}
					}
				}
			}			
		}
		/// <summary>
		/// The 32-bit version of the linear mapping. The bounds come from N and O as longs, and the
		/// result is computed in long before it is clamped.
		/// </summary>
		internal class LinearAdjust32 : ChannelFilter
		{
			private double Slope, Intercept;			
			public LinearAdjust32(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double slope, double intercept, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Intercept = intercept;
				Slope = slope;
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				int[] data = (int[])row.Content;
				int end = row.Offset + this.C * I;				
				long value;
				int channel, pos;
				if (Dib.Signed)
				{
					if (Slope >= 0)
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;							
							long max = N[channel], min = O[channel];
							while (pos < end)
							{
								// data[pos] * Slope is computed in double, so extreme 32-bit
								// values lose precision only through rounding in double and do not
								// overflow.
								value = (long)(data[pos] * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (int)min;
								}
								else if (value > max)
								{
									data[pos] = (int)max;
								}
								else
								{
									data[pos] = (int)value;
								}
								pos += I;
							}
						}
					}
					else
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							long max = N[channel], min = O[channel];
							while (pos < end)
							{
								value = (long)(-((int)max - data[pos]) * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (int)min;
								}
								else if (value > max)
								{
									data[pos] = (int)max;
								}
								else
								{
									data[pos] = (int)value;
								}
								pos += I;
							}
						}
					}
				}
				else
				{
					if (Slope >= 0)
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							long max = N[channel], min = O[channel];							
							while (pos < end)
							{
								value = (long)((uint)data[pos] * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (int)(uint)min;
								}
								else if (value > max)
								{
									data[pos] = (int)(uint)max;
								}
								else
								{
									data[pos] = (int)(uint)value;
								}
								pos += I;
							}
						}
					}
					else
					{
						for(channel = J; channel <= K; ++channel)
						{
							pos = row.Offset + channel;
							long max = N[channel], min = O[channel];						
							while (pos < end)
							{
								// Computes max minus the sample modulo 2^32, read as unsigned,
								// before negating. Example: max 0xFFFFFFFF and sample 0 give a
								// distance of 4294967295, while a sample equal to max gives 0.
								value = (long)(-(long)(uint)((int)(uint)max - data[pos]) * Slope + Intercept);
								if (value < min)
								{
									data[pos] = (int)(uint)min;
								}
								else if (value > max)
								{
									data[pos] = (int)(uint)max;
								}
								else
								{
									data[pos] = (int)(uint)value;
								}
								pos += I;
							}
						}
					}
				}
			}			
		}
		/// <summary>
		/// Applies gamma by calling Math.Pow on each 8-bit sample, with no lookup table.
		/// </summary>
		internal class GammaDirect8 : ChannelFilter
		{
			private double Gamma;			
			public GammaDirect8(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double gamma, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Gamma = gamma;
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				byte[] data = (byte[])row.Content;
				int channel, pos, end, value;
				for(channel = J; channel <= K; ++channel)
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					int max = L[channel];
					if (Dib.Signed)
					{
						int min = M[channel];
						int range = max - min;
						while (pos < end)
						{
							// Signed samples are first shifted into [0, 1] using min and range,
							// raised to Gamma, and then scaled back to [min, max].
							value = (int)(Math.Pow(((sbyte)data[pos] - (double)min) / range, Gamma) * range + min);
							if (value > max)
							{
								data[pos] = (byte)(sbyte)max;
							}
							else if (value < min)
							{
								data[pos] = (byte)(sbyte)min;
							}
							else
							{										
								data[pos] = (byte)(sbyte)value;
							}
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							// Example: max 255, Gamma 2 and a sample of 128 give (128/255)^2 * 255
							// = 64.25, which is stored as 64. A non-negative base gives a
							// non-negative result, so only the upper bound is checked.
							value = (int)(Math.Pow(data[pos] / (double)max, Gamma) * max);
							if (value > max)
							{
								data[pos] = (byte)max;
							}
							else
							{										
								data[pos] = (byte)value;
							}
							pos += I;
						}
					}
				}
			}			
		}
		/// <summary>
		/// Applies gamma through a 256-entry table built once per filter. The table always spans 0
		/// to 255, whatever L and M are for a channel.
		/// </summary>
		internal class Gamma8 : ChannelFilter
		{
			private double Gamma;
			private byte[] Lookup = new byte[256];
			public Gamma8(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double gamma, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Gamma = gamma;
				for(int index = 0; index < 256; ++index)
				{
					// Example: with gamma 0.5, entry 64 is sqrt(64/255) * 255 ≈ 127.75, so 127 is
					// stored. Results above 255 are clamped to 255.
					double mapped = Math.Pow(index / (double)255, gamma) * 255;
					if (mapped > 255)
					{
						Lookup[index] = 255;
					}
					else
					{
						Lookup[index] = (byte)mapped;
					}
				}
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				byte[] data = (byte[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					if (Dib.Signed)
					{
						int min = M[channel];
						while (pos < end)
						{
							// Signed samples are shifted by -min to index the table and shifted
							// back by +min afterwards. For example, with min -128 a sample of 0
							// uses entry 128.
							data[pos] = (byte)(sbyte)(Lookup[(sbyte)data[pos] - min] + min);
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							data[pos] = Lookup[data[pos]];
							pos += I;
						}
					}
				}
			}			
		}
		/// <summary>
		/// The 16-bit version of GammaDirect8: Math.Pow on each sample, with unsigned samples read
		/// through ushort.
		/// </summary>
		internal class GammaDirect16 : ChannelFilter
		{
			private double Gamma;			
			public GammaDirect16(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double gamma, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Gamma = gamma;
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				short[] data = (short[])row.Content;
				int channel, pos, end, value;
				for(channel = J; channel <= K; ++channel)
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					int max = L[channel];
					if (Dib.Signed)
					{
						int min = M[channel];
						int range = max - min;
						while (pos < end)
						{
							value = (int)(Math.Pow((data[pos] - (double)min) / range, Gamma) * range + min);
							if (value > max)
							{
								data[pos] = (short)max;
							}
							else if (value < min)
							{
								data[pos] = (short)min;
							}
							else
							{										
								data[pos] = (short)value;
							}
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							value = (int)(Math.Pow((ushort)data[pos] / (double)max, Gamma) * max);
							if (value > max)
							{
								data[pos] = (short)(ushort)max;
							}
							else
							{										
								data[pos] = (short)(ushort)value;
							}
							pos += I;
						}
					}
				}
			}			
		}
		/// <summary>
		/// Builds a 65536-entry table in every constructor, spanning 0 to 65535. ProcessRow then
		/// only indexes into it.
		/// </summary>
		internal class Gamma16 : ChannelFilter
		{
			private double Gamma;
			private ushort[] Lookup = new ushort[65536];
			public Gamma16(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double gamma, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Gamma = gamma;
				for(int index = 0; index < 65536; ++index)
				{
					double mapped = Math.Pow(index / (double)65535, gamma) * 65535;
					if (mapped > 65535)
					{
						Lookup[index] = 65535;
					}
					else
					{
						Lookup[index] = (ushort)mapped;
					}
				}
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				short[] data = (short[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					if (Dib.Signed)
					{
						int min = M[channel];
						while (pos < end)
						{
							// Signed samples index the table at data - min and add min back, in
							// the same way as Gamma8.
							data[pos] = (short)(Lookup[data[pos] - min] + min);
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							data[pos] = (short)Lookup[(ushort)data[pos]];
							pos += I;
						}
					}
				}
			}			
		}
		/// <summary>
		/// The 32-bit gamma has no table. Each sample goes through Math.Pow in double, with limits
		/// taken from N and O.
		/// </summary>
		internal class Gamma32 : ChannelFilter
		{
			private double Gamma;			
			public Gamma32(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, double gamma, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				Gamma = gamma;
			}
			public override void ProcessRow(ImGearArrayRef row)
			{
				int[] data = (int[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					long max = N[channel];
					if (Dib.Signed)
					{						
						long min = O[channel];
						long range = max - min;
						while (pos < end)
						{
							double value = Math.Pow(((double)data[pos] - min) / range, Gamma) * range + min;
							if (value > max)
							{
								data[pos] = (int)max;
							}
							else if (value < min)
							{
								data[pos] = (int)min;
							}
							else
							{										
								data[pos] = (int)value;
							}
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{
							// Unsigned 32-bit samples are read as uint, scaled by max, and
							// narrowed through uint after clamping at max.
							double value = Math.Pow((uint)data[pos] / (double)max, Gamma) * max;
							if (value > max)
							{
								data[pos] = (int)(uint)max;
							}
							else
							{										
								data[pos] = (int)(uint)value;
							}
							pos += I;
						}
					}
				}
			}			
		}
		/// <summary>
		/// Normalize filters find the minimum and maximum of each channel in a first pass and then
		/// stretch each channel linearly onto [M, L], or onto [O, N] for 32-bit data.
		/// </summary>
		internal abstract class NormalizeFilter : ChannelFilter
		{
			protected int[] MinValues;
			protected int[] MaxValues;
			protected long[] MinValues32;
			protected long[] MaxValues32;
			/// <summary>
			/// Each array has one slot per channel up to I. Minimums start at the largest value and
			/// maximums at the smallest, so the first sample measured replaces both. The int arrays
			/// serve 8-bit and 16-bit data and the long arrays serve 32-bit data.
			/// </summary>
			public NormalizeFilter(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{								
				MinValues = new int[I];
				MaxValues = new int[I];
				MinValues32 = new long[I];
				MaxValues32 = new long[I];
				for(int channel = 0; channel < I; ++channel)
				{
					MinValues[channel] = int.MaxValue;
					MaxValues[channel] = int.MinValue;
					MinValues32[channel] = long.MaxValue;
					MaxValues32[channel] = long.MinValue;
				}
			}
			/// <summary>
			/// Walks rows in the same way as Apply. With conversion, it measures the converted RGB
			/// values and does not write the buffer back.
			/// </summary>
			public void Measure()
			{
				for(int rowIndex = 0; rowIndex < D; ++rowIndex)
				{
					int offset = Dib.S(rowIndex + this.B) + this.A * Dib.ChannelCount;
                    ImGearArrayRef data = new ImGearArrayRef(Dib.A, offset);					
					if (ToRgb != null)
					{
						ToRgb.K(data, RgbBuffer, C);
						MeasureRow(RgbBuffer);
					}
					else
					{
						MeasureRow(data);
					}
				}
			}
			public virtual void MeasureRow(ImGearArrayRef row)
			{			
			}
		}
		internal class Normalize8 : NormalizeFilter
		{
			public Normalize8(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				
			}
			/// <summary>
			/// Extends the running minimum and maximum of each channel across all rows of the
			/// region. Signed samples are compared as sbyte.
			/// </summary>
			public override void MeasureRow(ImGearArrayRef row)
			{			
				byte[] data = (byte[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							if (MinValues[channel] > (sbyte)data[pos])
							{
								MinValues[channel] = (sbyte)data[pos];
							}
							if (MaxValues[channel] < (sbyte)data[pos])
							{
								MaxValues[channel] = (sbyte)data[pos];
							}
							pos += I;					
						}
					}
					else
					{
						while (pos < end)
						{
							if (MinValues[channel] > data[pos])
							{
								MinValues[channel] = data[pos];
							}
							if (MaxValues[channel] < data[pos])
							{
								MaxValues[channel] = data[pos];
							}
							pos += I;					
						}
					}
				}
			}
			/// <summary>
			/// Maps [low, high] onto [M, L]. Example for unsigned data: a measured range of 50 to
			/// 150 with M = 0 and L = 255 gives a scale of 2.55, so 100 becomes 127.5 and is stored
			/// as 127.
			/// </summary>
			public override void ProcessRow(ImGearArrayRef row)
			{
				byte[] data = (byte[])row.Content;								
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					int min = M[channel];
					int low = MinValues[channel];
					double scale = (L[channel] - M[channel]) / (double)(MaxValues[channel] - MinValues[channel]);
					// A channel whose measured minimum equals its maximum is left unchanged, and
					// the scale computed for it is not used.
					if (MaxValues[channel] == MinValues[channel]) continue;
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							data[pos] = (byte)(sbyte)((((sbyte)data[pos] - low) * scale) + min);
							pos += I;
						}
					}									
					else
					{
						while (pos < end)
						{
							data[pos] = (byte)(((data[pos] - low) * scale) + min);
							pos += I;
						}
					}
				}
			}			
		}
		internal class Normalize16 : NormalizeFilter
		{
			public Normalize16(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{				
			}
			/// <summary>
			/// The same measuring as Normalize8, with signed samples read as short and unsigned
			/// ones as ushort.
			/// </summary>
			public override void MeasureRow(ImGearArrayRef row)
			{			
				short[] data = (short[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							if (MinValues[channel] > data[pos])
							{
								MinValues[channel] = data[pos];
							}
							if (MaxValues[channel] < data[pos])
							{
								MaxValues[channel] = data[pos];
							}
							pos += I;					
						}
					}
					else
					{
						while (pos < end)
						{
							if (MinValues[channel] > (ushort)data[pos])
							{
								MinValues[channel] = (ushort)data[pos];
							}
							if (MaxValues[channel] < (ushort)data[pos])
							{
								MaxValues[channel] = (ushort)data[pos];
							}
							pos += I;					
						}
					}
				}
			}
			public override void ProcessRow(ImGearArrayRef row)
			{			
				short[] data = (short[])row.Content;									
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					int min = M[channel];
					int low = MinValues[channel];
					double scale = (L[channel] - M[channel]) / (double)(MaxValues[channel] - MinValues[channel]);
					if (MaxValues[channel] == MinValues[channel]) continue;
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							data[pos] = (short)(((data[pos] - low) * scale) + min);
							pos += I;
						}
					}									
					else
					{
						while (pos < end)
						{
							// Unsigned 16-bit samples are shifted and scaled in double, then
							// narrowed through ushort before they are stored as short.
							data[pos] = (short)(ushort)(((ushort)data[pos] - low) * scale + min);
							pos += I;
						}
					}
				}
			}			
		}
		internal class Normalize32 : NormalizeFilter
		{
			public Normalize32(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{				
			}
			/// <summary>
			/// 32-bit samples are measured into the long arrays. Unsigned samples are widened
			/// through uint so values above int.MaxValue keep their order.
			/// </summary>
			public override void MeasureRow(ImGearArrayRef row)
			{			
				int[] data = (int[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							if (MinValues32[channel] > data[pos])
							{
								MinValues32[channel] = data[pos];
							}
							if (MaxValues32[channel] < data[pos])
							{
								MaxValues32[channel] = data[pos];
							}
							pos += I;					
						}
					}
					else
					{						
						while (pos < end)
						{
							if (MinValues32[channel] > (uint)data[pos])
							{
								MinValues32[channel] = (uint)data[pos];
							}
							if (MaxValues32[channel] < (uint)data[pos])
							{
								MaxValues32[channel] = (uint)data[pos];
							}
							pos += I;					
						}
					}
				}
			}
			public override void ProcessRow(ImGearArrayRef row)
			{			
				int[] data = (int[])row.Content;										
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					long min = O[channel];
					long low = MinValues32[channel];
					// The target range comes from N and O, the 32-bit counterparts of L and M.
					double scale = (N[channel] - O[channel]) / (double)(MaxValues32[channel] - MinValues32[channel]);
					if (MaxValues32[channel] == MinValues32[channel]) continue;
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							data[pos] = (int)((data[pos] - low) * scale + min);
							pos += I;
						}
					}
					else
					{
						while (pos < end)
						{						
							data[pos] = (int)(uint)(((uint)data[pos] - low) * scale + min);
							pos += I;
						}
					}
				}
			}			
		}
		/// <summary>
		/// Equalize filters count all selected channels into one shared histogram and then turn it
		/// into a lookup table that ProcessRow uses to remap each sample.
		/// </summary>
		internal abstract class EqualizeFilter : ChannelFilter
		{
			protected int[] Histogram;
			protected int RowStride;
			public EqualizeFilter(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				// RowStride keeps the value that P() returns at construction.
				RowStride = dib.P();
			}
			/// <summary>
			/// Turns the counts into a cumulative histogram and rescales it so the first bin maps
			/// to 0 and the last to the largest L over channels 0 to I-1.
			/// </summary>
			private void BuildMapping()
			{				
				int index;
				int last = Histogram.Length - 1, maxValue = 0;												
				for(index = 0; index < I; ++index)
				{
					if (maxValue < L[index])
					{
						maxValue = L[index];
					}
				}
				for(index = 0; index < last; ++index)
				{
					// After this loop, Histogram[i] holds the number of samples at or below bin i.
					Histogram[index+1] += Histogram[index];
				}
				double first = Histogram[0];
				// Example: 8-bit samples 0, 0, 128 and 255 with maxValue 255 give cumulative
				// counts 2 at bin 0, 3 from bin 128 and 4 at bin 255. The scale is 255 / (4 - 2) =
				// 127.5, so bin 128 maps to 127 and bin 255 maps to 255.
				double scale = maxValue / (Histogram[last] - first);
				for(index = 0; index <= last; ++index)	
				{
					Histogram[index] = (int)((Histogram[index] - first) * scale);					
				}				
			}
			public virtual void CountRow(ImGearArrayRef row)
			{			
			}
			/// <summary>
			/// Counts every row of the region, using the converted RGB buffer when ToRgb exists,
			/// and then builds the mapping. Apply must run afterward.
			/// </summary>
			public void Accumulate()
			{
				for(int rowIndex = 0; rowIndex < D; ++rowIndex)
				{
					int offset = Dib.S(rowIndex + this.B) + this.A * Dib.ChannelCount;
                    ImGearArrayRef data = new ImGearArrayRef(Dib.A, offset);					
					if (ToRgb != null)
					{
						ToRgb.K(data, RgbBuffer, C);
						CountRow(RgbBuffer);
					}
					else
					{
						CountRow(data);
					}
				}
				this.BuildMapping();				
			}
		}
		internal class Equalize8 : EqualizeFilter
		{
			public Equalize8(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				// One bin per possible 8-bit value.
				Histogram = new int[256];
			}
			public override void CountRow(ImGearArrayRef row)
			{			
				byte[] data = (byte[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							// Signed samples are offset by 128 so that -128 lands in bin 0.
							++Histogram[((sbyte)data[pos]) + 128];
							pos += I;					
						}
					}
					else
					{
						while (pos < end)
						{
							++Histogram[data[pos]];
							pos += I;					
						}
					}
				}
			}
			public override void ProcessRow(ImGearArrayRef row)
			{			
				byte[] data = (byte[])row.Content;								
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;					
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							// ProcessRow uses the same index as CountRow, so each sample takes the
							// mapped value of its own bin.
							data[pos] = (byte)Histogram[((sbyte)data[pos]) + 128];
							pos += I;
						}
					}									
					else
					{
						while (pos < end)
						{
							data[pos] = (byte)Histogram[data[pos]];
							pos += I;
						}
					}
				}
			}			
		}
		internal class Equalize16 : EqualizeFilter
		{
			public Equalize16(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				// One bin per possible 16-bit value. Signed samples are offset by 32768.
				Histogram = new int[65536];
			}
			public override void CountRow(ImGearArrayRef row)
			{			
				short[] data = (short[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;					
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							++Histogram[data[pos] + 32768];
							pos += I;					
						}
					}
					else
					{
						while (pos < end)
						{
							++Histogram[(ushort)data[pos]];
							pos += I;					
						}
					}
				}
			}
			public override void ProcessRow(ImGearArrayRef row)
			{			
				short[] data = (short[])row.Content;
				int channel, pos, end;
				for(channel = J; channel <= K; ++channel)					
				{
					pos = row.Offset + channel;
					end = pos + this.C * I;					
					if (Dib.Signed)
					{						
						while (pos < end)
						{
							data[pos] = (short)Histogram[data[pos] + 32768];
							pos += I;
						}
					}									
					else
					{
						while (pos < end)
						{
							data[pos] = (short)Histogram[(ushort)data[pos]];
							pos += I;
						}
					}
				}
			}			
		}
		internal class Equalize32 : EqualizeFilter
		{
			/// <summary>
			/// The constructor always raises IP_FUNCTION_NOT_APPLICABLE_TO_DIB, so 32-bit
			/// equalization always ends in that error.
			/// </summary>
			public Equalize32(SK dib, int firstChannel, int channelCount, IImGearRectangle rect, bool convertColor) : base(dib, firstChannel, channelCount, rect, convertColor)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB);
			}
		}
		/// <summary>
		/// Base for callback filters. It passes first channel 0 and the image's full channel count
		/// to the base constructor, and holds one ImGearPixel that is reused for every call.
		/// </summary>
		internal abstract class PixelProcessorFilter : ChannelFilter
		{
			protected IImGearPixelProcessor Processor;
			protected ImGearPixel Pixel;
			public PixelProcessorFilter(SK dib, IImGearPixelProcessor processor, IImGearRectangle rect, bool convertColor) : base(dib, 0, dib.ChannelCount, rect, convertColor)			
			{
				Processor = processor;
				// The pixel has the image's channel count and depth. It is allocated once and
				// never cleared, so channels outside J to K keep whatever the previous call left
				// in them.
				Pixel = new ImGearPixel(dib.ChannelCount, dib.BitsPerChannel);
			}
		}
		internal class PixelProcessor8 : PixelProcessorFilter
		{
			/// <summary>
			/// The pixel arrays of the image and of the reusable pixel are cached once, and each
			/// ProcessPixelAt call copies between them directly.
			/// </summary>
			private byte[] DibData, PixelData;
			public PixelProcessor8(SK dib, IImGearPixelProcessor processor, IImGearRectangle rect, bool convertColor) : base(dib, processor, rect, convertColor)
			{
				DibData = (byte[])dib.A;
				PixelData = (byte[])Pixel.A;
			}
			/// <summary>
			/// Copies channels J through K at offset into the pixel, lets Processor change the
			/// pixel, and copies the same channels back to the same offset.
			/// </summary>
			public override void ProcessPixelAt(int offset)
			{
				for(int channel = J; channel <= K; ++channel)
				{
					PixelData[channel] = DibData[offset + channel];
				}
				Processor.ProcessPixel(Pixel);
				for(int channel = J; channel <= K; ++channel)
				{					
					DibData[offset + channel] = PixelData[channel];
				}
				
			}
		}
		internal class PixelProcessor16 : PixelProcessorFilter
		{
			private short[] DibData, PixelData;
			public PixelProcessor16(SK dib, IImGearPixelProcessor processor, IImGearRectangle rect, bool convertColor) : base(dib, processor, rect, convertColor)
			{
				DibData = (short[])dib.A;
				PixelData = (short[])Pixel.A;
			}
			/// <summary>
			/// The same copy, callback and copy-back sequence as PixelProcessor8, for short
			/// samples.
			/// </summary>
			public override void ProcessPixelAt(int offset)
			{
				for(int channel = J; channel <= K; ++channel)
				{
					PixelData[channel] = DibData[offset + channel];
				}
				Processor.ProcessPixel(Pixel);
				for(int channel = J; channel <= K; ++channel)
				{					
					DibData[offset + channel] = PixelData[channel];
				}
				
			}
		}
		internal class PixelProcessor32 : PixelProcessorFilter
		{
			private int[] DibData, PixelData;
			public PixelProcessor32(SK dib, IImGearPixelProcessor processor, IImGearRectangle rect, bool convertColor) : base(dib, processor, rect, convertColor)
			{
				DibData = (int[])dib.A;
				PixelData = (int[])Pixel.A;
			}
			/// <summary>
			/// The same copy, callback and copy-back sequence for int samples.
			/// </summary>
			public override void ProcessPixelAt(int offset)
			{
				for(int channel = J; channel <= K; ++channel)
				{
					PixelData[channel] = DibData[offset + channel];
				}
				Processor.ProcessPixel(Pixel);
				for(int channel = J; channel <= K; ++channel)
				{					
					DibData[offset + channel] = PixelData[channel];
				}
				
			}
		}
	}
}
