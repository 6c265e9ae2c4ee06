/*
 * Turns TIFF metadata into empty ImGearRasterPage objects and moves pixel rows between decoder
 * buffers and DIB rasters in both directions. PAB fills a WSB from the file and metadata tree. RO
 * reads that WSB to choose the page's color space, size, resolution, orientation, ICC profile and
 * extra-channel descriptions. TAB and UAB allocate row buffers sized by SAB or RAB. The WAB and
 * BBB overloads undo inversion and horizontal differencing and write rows into the DIB, either
 * interleaved or one channel at a time, while YAB and ABB copy the other way. IBB decodes 14-byte
 * extra-channel records and uses GBB for HSB colors.
 */
using System;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;
using AYB = A.PZB.AYB;

namespace A
{
    /// <summary>
    /// A specialized <c>ImGearRasterCodec</c> that handles the TIFF format.
    /// </summary>
    internal partial class GTB : KY
    {
        /// <summary>
        /// Both constants are compared with RH cast to int, so they must equal that signed value;
        /// read as unsigned 16-bit numbers they are 32803 and 34892.
        /// </summary>
        private const int PhotometricCFA = -32733;
        private const int PhotometricLinearRaw = -30644;

        #region Public Methods
        /// <summary>
        /// Reads the image file into the specified <c>ImGearMetadataTree</c> object.
        /// </summary>
        /// 
        /// <param name="file">An open <c>ImGearFile</c> object to the source image file.</param>
        /// 
        /// <param name="metadataTree">The <c>ImGearMetadataTree</c> object to load metadata into.</param>
        /// 
        /// <param name="index">The image to inspect. Set to 0 for the first or only image, 1 for second, and so on.</param>
        /// 
        /// <returns>An <c>ImGearRasterCodecMetaData</c> object containing the metadata associated with the codec. 
        /// (It is passed to subsequent decoding steps.)</returns>
        public HY PAB(FH file, ImGearMetadataTree metadataTree, int index)
        {
			// A ZSB helper is created and passed as a CY to BM, which fills metadata from the file
			// for the given image index.
			WSB metadata = new WSB();
			CY helper = new ZSB();
			metadata.BM(file, helper, metadataTree, index);
			// The same helper object is kept on BG for later decoding steps; the cast cannot fail
			// because the helper was created as a ZSB two lines above.
			metadata.BG = (ZSB) helper;
			return metadata;
		}

        /// <summary>
        /// Reports whether the value HC reads at the given offset equals AYB.A, without moving the
        /// caller's read position.
        /// </summary>
        internal static bool QAB(FH file, int offset)
        {
            bool result = false;
            // The position is saved so the seek-and-read below leaves the stream where the caller
            // had it.
            long savedPosition = file.PB;
            file.SB((long) offset, EZ.A);
            AYB byteOrder = (AYB) file.HC();

            if ( byteOrder == AYB.A)
            {
                result = true;
            }

            // Restoring the saved position keeps later reads in the caller at their expected
            // place.
            file.SB(savedPosition, EZ.A);
            return result;
        }

        /// <summary>
        /// Returns an element count for a buffer of count items: EH.F is applied to count and the
        /// integer ratio bitsPerChannel / bitsPerSample, and the result is multiplied by
        /// samplesPerPixel only for interleaved (non-planar) data, so a planar buffer holds one
        /// plane.
        /// </summary>
        internal static int RAB(int bitsPerChannel, int count, int bitsPerSample, int samplesPerPixel, bool planar)
        {
			// 12-bit channels are rejected before any sizing is done.
			if (bitsPerChannel == 12){
				ImGearException.ThrowError(ImGearErrorCodes.DIB_UNSUPPORTED, KBC.B(3438));
			}

            // The ratio uses integer division, so 16-bit channels with 12-bit samples give 1 and
            // 8-bit channels with 4-bit samples give 2.
            int size = EH.F(count, bitsPerChannel / bitsPerSample);

            if (! planar)
            {
                size *= samplesPerPixel;
            }

            return size;
        }

        /// <summary>
        /// Returns the element count for one full row of width pixels, using the same rule as RAB
        /// except for 12-bit samples.
        /// </summary>
        internal static int SAB(int bitsPerChannel, int width, int bitsPerSample, int samplesPerPixel, bool planar)
        {
            int size;

			// 12-bit samples are counted as packed bytes rounded up, for example width 3 with one
			// sample gives 36 bits and (36+7)/8 = 5 bytes; this branch ignores planar and always
			// multiplies by samplesPerPixel.
			if (bitsPerSample == 12){
				size = ((width * bitsPerSample * samplesPerPixel + 7) / 8);
			}				
			else{
				size = EH.F(width, bitsPerChannel / bitsPerSample);
				if (! planar)
				{
					size *= samplesPerPixel;
				}
			}
            return size;
        }

        /// <summary>
        /// Allocates a row buffer whose bit depth comes from the format's channel depths through
        /// OP; a length of 0 means one full row of dib.Width pixels, and any other length is sized
        /// with RAB.
        /// </summary>
        internal static Array TAB(FX format, ImGearDIB dib, int length, int bitsPerSample, int samplesPerPixel, bool planar)
        {
			int bitsPerChannel = OP.G(OP.M(format.C));
            int size;
            if (length == 0)
            {
                size = SAB(bitsPerChannel, dib.Width, bitsPerSample, samplesPerPixel, planar);
            }
            else
            {
                size = RAB(bitsPerChannel, length, bitsPerSample, samplesPerPixel, planar);
            }

            Array buffer = null;
            // The element type follows the depth: byte for 8-bit channels or packed 12-bit
            // samples, int for 32-bit channels, and short for all other depths, so size counts
            // elements rather than bytes.
            if ((bitsPerChannel == 8) || (bitsPerSample == 12))
            {
				buffer = new byte[size];
			}
            else if (bitsPerChannel == 32)
            {
				buffer = new int[size];
            }
            else
            {
				buffer = new short[size];
			}

            return buffer;
        }

        /// <summary>
        /// Same sizing and element-type rules as TAB, but the depth is taken from
        /// dib.BitsPerChannel instead of a format, so the two methods must be kept in step.
        /// </summary>
        internal static Array UAB(ImGearDIB dib, int length, int bitsPerSample, int samplesPerPixel, bool planar)
        {
            int size;
            if (length == 0)
            {
                size = SAB(dib.BitsPerChannel, dib.Width, bitsPerSample, samplesPerPixel, planar);
            }
            else
            {
                size = RAB(dib.BitsPerChannel, length, bitsPerSample, samplesPerPixel, planar);
            }

            Array buffer = null;
            if ((dib.BitsPerChannel == 8) || (bitsPerSample == 12))
            {
				buffer = new byte[size];
			}
            else if (dib.BitsPerChannel == 32)
            {
                buffer = new int[size];
            }
            else
            {
                buffer = new short[size];
            }

            return buffer;
        }

        /// <summary>
        /// Walks the strip offsets in GH, seeks to each one and lets reader.W read it, using W's
        /// return value as the row to continue from.
        /// </summary>
        private static void VAB(ImGearDIB dib, FH file, WSB metadata, BTB reader)
        {
            int stripCount = metadata.GH.GetLength(0);
            // With planes stored separately, strips for plane 0 come first, then plane 1, and so
            // on; a row counter that reaches dib.Height marks the end of a plane.
            bool separatePlanes = (metadata.VH == LSB.A);

            int row = 0;
            int plane = 0;

            for (int strip = 0; strip < stripCount; strip++)
            {
                // Strips with an offset of zero or less are skipped, and the row counter is not
                // advanced for them.
                if (metadata.GH[strip] > 0)
                {
                    file.SB((long) metadata.GH[strip], EZ.A);
                    row = reader.W(file, row, plane);
                    if (separatePlanes)
                    {
                        // Example: height 100, two 50-row strips per plane and three planes give
                        // six strips; after the second strip the row is 100, so the plane becomes
                        // 1 and the row is reset to 0.
                        if (row == dib.Height)
                        {
                            plane++;
                            row = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prepares one decoded interleaved byte row in place and copies it into DIB row row; every
        /// step works on buffer from offset for count elements.
        /// </summary>
        internal static void WAB(WSB metadata, ImGearDIB dib, byte[] buffer, int offset, int count, int row, XY converter)
        {
            byte[] data = buffer;
            int i;
            // Inversion for MIN_IS_WHITE happens first, by XOR with 255 (for example 0 becomes
            // 255), before the differencing is undone.
            if (metadata.RH == ImGearPhotoInterpretations.MIN_IS_WHITE)
            {
                for (i = 0; i < count; i++)
                {
                    data[offset + i] = (byte) (data[offset + i] ^ 255);
                }
            }

            int samples = metadata.QH;
            int position;
            int sample;
            // When FI is RSB.B, each sample gets the sample one pixel earlier in the same channel
            // added to it; the first pixel stays as it is. Example with one sample per pixel: 10,
            // 5, 3 becomes 10, 15, 18.
            if (metadata.FI == RSB.B)
            {
                position = samples;
                while (position < count)
                {
                    for (sample = 0; sample < samples; sample++)
                    {
                        // The addition is done on signed bytes and cast back to byte, so the sum
                        // wraps modulo 256, for example 200 + 100 gives 44.
                        data[offset + position + sample] = (byte) ((sbyte) data[offset + position + sample] + (sbyte) data[offset + position + sample - samples]);
                    }
                    position += samples;
                }
            }

            ImGearArrayRef raster = dib.GetRaster(row);

            // CIELAB rows are passed to WN.NB on the buffer before the copy into the raster.
            if (metadata.RH == ImGearPhotoInterpretations.CIELAB)
            {
                WN.NB(samples, dib.ChannelDepths, metadata.K, buffer, offset);
            }

            // When the DIB depth matches JE[0], count elements are copied as they are; for JE[0]
            // of 2, 4 or 12 the WN helpers get width times channel count as the length. For any
            // other depth nothing is written to the raster.
            if (dib.BitsPerChannel == metadata.JE[0])
            {
                System.Array.Copy(buffer, offset, raster.Content, raster.Offset, count);
            }
            else if (metadata.JE[0] == 2)
            {
                WN.DB(buffer, offset, (byte[]) (object) raster.Content, raster.Offset, (dib.Width*dib.ChannelCount));
            }
            else if (metadata.JE[0] == 4)
            {
                WN.EB(buffer, offset, (byte[]) (object) raster.Content, raster.Offset, (dib.Width*dib.ChannelCount));
            }
            else if (metadata.JE[0] == 12)
            {
                WN.BB(buffer, offset, (short[]) (object) raster.Content, raster.Offset, (dib.Width*dib.ChannelCount));
            }
        }

        /// <summary>
        /// Same sequence as the byte overload for int rows, without the CIELAB step; the raster is
        /// written only when the DIB depth matches JE[0].
        /// </summary>
        internal static void WAB(WSB metadata, ImGearDIB dib, int[] buffer, int offset, int count, int row,
            XY converter)
        {
            int i;
            if (metadata.RH == ImGearPhotoInterpretations.MIN_IS_WHITE)
            {
                for (i = 0; i < count; i++)
                {
                    buffer[offset + i] = (short) (buffer[offset + i] ^ 255);
                }
            }
            int samples = metadata.QH;
            int position;
            int sample;
            if (metadata.FI == RSB.B)
            {
                position = samples;
                while (position < count)
                {
                    for (sample = 0; sample < samples; sample++)
                    {
                        buffer[offset + position + sample] = (short) (buffer[offset + position + sample] + buffer[offset + position + sample - samples]);
                    }
                    position += samples;
                }
            }

            ImGearArrayRef raster = dib.GetRaster(row);

            if (dib.BitsPerChannel == metadata.JE[0])
            {
                System.Array.Copy(buffer, offset, raster.Content, raster.Offset, count);
            }
        }

        /// <summary>
        /// Same sequence as the byte overload for 16-bit rows, including the CIELAB step; the
        /// raster is written only when the DIB depth matches JE[0].
        /// </summary>
        internal static void WAB(WSB metadata, ImGearDIB dib, short[] buffer, int offset, int count, int row,
            XY converter)
        {
            int i;
            if (metadata.RH == ImGearPhotoInterpretations.MIN_IS_WHITE)
            {
                for (i = 0; i < count; i++)
                {
                    buffer[offset + i] = (short) (buffer[offset + i] ^ 255);
                }
            }
            int samples = metadata.QH;
            int position;
            int sample;
            if (metadata.FI == RSB.B)
            {
                position = samples;
                while (position < count)
                {
                    for (sample = 0; sample < samples; sample++)
                    {
                        buffer[offset + position + sample] = (short) (buffer[offset + position + sample] + buffer[offset + position + sample - samples]);
                    }
                    position += samples;
                }
            }

            ImGearArrayRef raster = dib.GetRaster(row);

            if (metadata.RH == ImGearPhotoInterpretations.CIELAB)
            {
                WN.NB(samples, dib.ChannelDepths, metadata.K, buffer, offset);
            }

            if (dib.BitsPerChannel == metadata.JE[0])
            {
                System.Array.Copy(buffer, offset, raster.Content, raster.Offset, count);
            }
        }

        /// <summary>
        /// Copies one chosen channel of each of count pixels into every channel slot of the same
        /// pixel in the destination; both arrays use the same stride. Example: channelCount 3,
        /// channel 1 and source pixel 10, 20, 30 give 20, 20, 20.
        /// </summary>
        internal static void XAB(byte[] source, int sourceOffset, byte[] destination, int destinationOffset, int count, int channel,
            int channelCount)
        {
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < channelCount; j++)
                {
                    destination[destinationOffset + (i*channelCount) + j] = source[sourceOffset + (i*channelCount) + channel];
                }
            }
        }

        /// <summary>
        /// Extracts a single channel from a span of a DIB row into buffer, for writing one plane at
        /// a time.
        /// </summary>
        internal static void YAB(WSB metadata, ImGearDIB dib, System.Array buffer, int row, XY converter,
            int x, int width, int channel)
        {
            // The raster view comes from II.L for the span that starts at x and is width pixels
            // long.
            ImGearArrayRef raster = metadata.II.L(dib, row, x, width, metadata.II);

            // end is measured in elements of the interleaved span, so channel indices run channel,
            // channel + channelCount, and so on up to end.
            int channelCount = metadata.II.C.Length;
            int end = width*channelCount;
            int destIndex;
            int srcIndex;

            // For matching depths each selected element is copied on its own. Example: 3 channels,
            // channel 2, width 4 reads indices 2, 5, 8 and 11. The loop stops early once buffer is
            // full.
            if (dib.BitsPerChannel == metadata.JE[0])
            {
                destIndex = 0;
                srcIndex = channel;

                while (srcIndex < end)
                {
                    if (destIndex >= buffer.Length)
                    {
                        break;
                    }

                    System.Array.Copy(raster.Content, (raster.Offset + srcIndex), buffer, destIndex, 1);

                    srcIndex += channelCount;
                    destIndex++;
                }
            }
            else if (metadata.JE[0] == 12)
            {
                // 12-bit output packs two 16-bit raster values into three bytes, so buffer must be
                // a byte array here.
                bool firstOfPair = true;
                destIndex = 0;
                srcIndex = channel;
                while (srcIndex < end)
                {
                    if (destIndex >= buffer.Length)
                    {
                        break;
                    }

					short value = ((short[]) (object) raster.Content)[raster.Offset + srcIndex];

                    // Example: values 0xABC and 0x123 give bytes 0xAB and 0xC0 from the first
                    // value; the second value adds 0x1 to make 0xC1 and then writes 0x23.
                    if (firstOfPair)
                    {
                        ((byte[]) (object) buffer)[destIndex++] = (byte) (value >> 4);
                        ((byte[]) (object) buffer)[destIndex] = (byte) (value << 4);
                    }
                    else
                    {
                        ((byte[]) (object) buffer)[destIndex++] += (byte) ((value >> 8) & 0x00F);
                        ((byte[]) (object) buffer)[destIndex++] = (byte) value;
                    }

                    firstOfPair = (! firstOfPair);
                    srcIndex += channelCount;
                }
            }
        }

        /// <summary>
        /// Complements every element of a byte or short array in place, for example 0x0F becomes
        /// 0xF0. The element type is taken from the first element, so an empty array throws from
        /// GetValue(0), and arrays of other types are left unchanged.
        /// </summary>
        internal static void ZAB(Array buffer)
        {
			int i;

			if (buffer.GetValue(0) is byte)
			{
				byte[] byteArray = (byte[]) buffer;
				for (i=0; i<buffer.Length; i++)
					byteArray[i] = (byte) ~byteArray[i];
			}
			else if (buffer.GetValue(0) is short)
			{
				short[] shortArray = (short[]) buffer;
				for (i=0; i<buffer.Length; i++)
					shortArray[i] = (short) ~shortArray[i];
			}
		}

		/// <summary>
		/// Copies a span of a DIB row into buffer as interleaved samples in the file's bit depth,
		/// converting depth or LAB encoding where needed.
		/// </summary>
		internal static void ABB(WSB metadata, ImGearDIB dib, Array buffer, int row, XY converter, int x,
            int width)
        {
            ImGearArrayRef raster = metadata.II.L(dib, row, x, width, metadata.II);

            // The copy is limited to the smaller of the span's element count and the buffer
            // length.
            int count = System.Math.Min(width*metadata.II.C.Length, buffer.Length);

            if (OP.G(metadata.II.C) == metadata.JE[0])
            {
                System.Array.Copy(raster.Content, raster.Offset, buffer, 0, count);

                // LAB data is passed to WN.MB after the copy, as a byte array when the first
                // channel is 8 bits or fewer and as a short array otherwise.
                if (metadata.RH == ImGearPhotoInterpretations.CIELAB)
                {
                    if (metadata.II.C[0] < 9)
                    {
                        WN.MB(metadata.II.C.Length, metadata.II.C, width, (byte[]) (object) buffer, 0);
                    }
                    else
                    {
                        WN.MB(metadata.II.C.Length, metadata.II.C, width, (short[]) (object) buffer, 0);
                    }
                }
            }
            else if (metadata.JE[0] == 4)
            {
                // 4-bit and 12-bit outputs go through WN.FB and WN.CB instead of a plain copy, and
                // the buffer length is passed to both.
                WN.FB((byte[]) (object) raster.Content, raster.Offset, (byte[]) (object) buffer, buffer.Length, width);
            }
            else if (metadata.JE[0] == 12)
            {
                WN.CB((short[]) (object) raster.Content, raster.Offset, (byte[]) (object) buffer, buffer.Length,
                    width*metadata.II.C.Length);
            }

            // When MI is set, the inversion runs last so it applies to the final output, and it
            // covers the whole buffer, not just count.
            if (metadata.MI)
            {
                ZAB (buffer);
            }
        }

        /// <summary>
        /// Writes one channel of a 16-bit row into an interleaved DIB row, placing source samples
        /// at channel, channel + QH, channel + 2·QH and so on.
        /// </summary>
        internal static void BBB(WSB metadata, ImGearDIB dib, short[] buffer, int offset, int count, int row,
            XY converter, int channel)
        {
            int i;
            // Within a single channel the neighbouring sample is the previous element, so
            // differencing is undone with a step of 1 here.
            if (metadata.FI == RSB.B)
            {
                for (i = 1; i < count; i++)
                {
                    buffer[offset + i] = (short) (buffer[offset + i] + buffer[offset + i - 1]);
                }
            }

            ImGearArrayRef raster = dib.GetRaster(row);

            short[] target = (short[]) (object) raster.Content;
            int targetOffset = raster.Offset + channel;
            int step = metadata.QH;
            // The DIB must be an SK for this cast, and the value P() returns is the limit for
            // destination indices.
            int rasterLength = ((SK) dib).P();
            int end = System.Math.Min(buffer.Length, offset + count);

            // Only 16-bit data is accepted; other depths throw DATABLOCK_CONVERSION, after the
            // differencing has already changed the buffer.
            if (metadata.JE[0] == 16)
            {
                int destIndex = 0;
                int srcIndex = offset;
                while (destIndex < rasterLength)
                {
                    if (srcIndex >= end)
                    {
                        break;
                    }

                    // Example: QH 3 and channel 1 send source element 0 to raster index 1, element
                    // 1 to index 4, and so on.
                    target[targetOffset + destIndex] = buffer[srcIndex];

                    destIndex += step;
                    srcIndex++;
                }
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.DATABLOCK_CONVERSION, KBC.B(3559));
            }
        }

        /// <summary>
        /// The 32-bit version of the same scatter, with no depth check; the loop stops at whichever
        /// bound it reaches first.
        /// </summary>
        internal static void BBB(WSB metadata, ImGearDIB dib, int[] buffer, int offset, int count, int row,
            XY converter, int channel)
        {
            if (metadata.FI == RSB.B)
            {
                for (int i = 1; i < count; i++)
                {
                    buffer[offset + i] = buffer[offset + i] + buffer[offset + i - 1];
                }
            }

            ImGearArrayRef raster = dib.GetRaster(row);
            int[] target = (int[]) (object) raster.Content;
            int targetOffset = raster.Offset + channel;
            int step = metadata.QH;
            int rasterLength = ((SK) dib).P();
            int end = System.Math.Min(buffer.Length, offset + count);
            for (int destIndex = 0, srcIndex = offset; destIndex < rasterLength && srcIndex < end; destIndex += step, srcIndex++)
            {
                target[targetOffset + destIndex] = buffer[srcIndex];
            }
        }

        /// <summary>
        /// The byte version of the scatter, which also unpacks 4-bit and 1-bit samples into one
        /// raster element each.
        /// </summary>
        internal static void BBB(WSB metadata, ImGearDIB dib, byte[] buffer, int offset, int count, int row,
            XY converter, int channel)
        {
            int i;
            if (metadata.FI == RSB.B)
            {
                for (i = 1; i < count; i++)
                {
                    // The sum is done on signed bytes, so it wraps modulo 256, as in WAB.
                    buffer[offset + i] = (byte) (((sbyte) buffer[offset + i]) + ((sbyte) (buffer[offset + i - 1])));
                }
            }

            ImGearArrayRef raster = dib.GetRaster(row);
            byte[] target = (byte[]) (object) raster.Content;
            int targetOffset = raster.Offset + channel;
            int step = metadata.QH;
            int rasterLength = ((SK) dib).P();
            int end = System.Math.Min(buffer.Length, offset + count);

            // 8-bit samples are copied one for one at QH-element steps.
            if (metadata.JE[0] == 8)
            {
                int destIndex = 0;
                int srcIndex = offset;
                while (destIndex < rasterLength)
                {
                    if (srcIndex >= end)
                    {
                        break;
                    }

                    target[targetOffset + destIndex] = buffer[srcIndex];

                    destIndex += step;
                    srcIndex++;
                }
            }
            else if (metadata.JE[0] == 4)
            {
                // For 4-bit data, the two values ZY.O leaves in nibbles are written to two pixel
                // positions in a row within the channel, so each source byte advances the
                // destination by two steps.
                byte[] nibbles = new byte[2];
                int destIndex = 0;
                int srcIndex = offset;

                while (destIndex < rasterLength)
                {
                    if (srcIndex >= end)
                    {
                        break;
                    }

                    ZY.O ((short) (buffer[srcIndex]), nibbles, 0, converter);

                    target[targetOffset + destIndex] = nibbles[0];
                    // The second value is dropped when it would fall past the row or the target
                    // array, which happens on the last byte of a row with an odd width.
                    if (destIndex + step < rasterLength && targetOffset + destIndex + step < target.Length)
                    {
                        target[targetOffset + destIndex + step] = nibbles[1];
                    }

                    destIndex += (step*2);
                    srcIndex++;
                }
            }
            else if (metadata.JE[0] == 1)
            {
                // For 1-bit data each source byte gives eight pixels, most significant bit first;
                // for example 0xA0 gives 1, 0, 1, 0, 0, 0, 0, 0. Bits past the row end are
                // skipped.
                for (int destIndex = 0, srcIndex = offset; destIndex < rasterLength && srcIndex < end; srcIndex++)
                {
                    int bit;
                    byte packed = buffer[srcIndex];
                    byte value = 0;
                    for (bit = 7; bit >= 0; bit--)
                    {
                        value = (byte) ((packed >> bit) & 0x1);

                        if (destIndex < rasterLength && srcIndex < end && targetOffset + destIndex < target.Length)
                        {
                            target[targetOffset + destIndex] = value;
                        }

                        destIndex += step;
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload that scatters the whole buffer starting at element 0.
        /// </summary>
        internal static void BBB(WSB metadata, ImGearDIB dib, byte[] buffer, int row, XY converter, int channel)
        {
            BBB(metadata, dib, buffer, 0, buffer.Length, row, converter, channel);
        }

        /// <summary>
        /// Adjusts count bytes of a row in place: inversion for MIN_IS_WHITE first, then a mapping
        /// through the VJ.A table.
        /// </summary>
        internal static void CBB(WSB metadata, byte[] buffer, int offset, int count)
        {
            if (metadata.RH == ImGearPhotoInterpretations.MIN_IS_WHITE)
            {
                for (int i = 0; i < count; i++)
                {
                    buffer[offset + i] = (byte) (buffer[offset + i] ^ 255);
                }
            }

            // The table is used only when WH is OSB.B and XH is false; every byte value is used
            // directly as an index into VJ.A.
            if ((metadata.WH == OSB.B) && (! metadata.XH))
            {
                for (int i = 0; i < count; i++)
                {
                    buffer[offset + i] = VJ.A[buffer[offset + i]];
                }
            }
        }

        /// <summary>
        /// Like CBB but for a whole row: MI inverts the entire buffer, and the VJ.A mapping, with
        /// no XH check, covers only the first dib.Width bytes, so the buffer must be at least that
        /// long.
        /// </summary>
        internal static void DBB(WSB metadata, ImGearDIB dib, byte[] buffer, int row, XY converter)
        {
            int i;
            if (metadata.MI)
            {
                for (int length = buffer.GetLength(0), j = 0; j < length; j++)
                {
                    buffer[j] = (byte) (buffer[j] ^ 255);
                }
            }

            if (metadata.WH == OSB.B)
            {
                i = 0;
                while (i < dib.Width)
                {
                    buffer[i] = VJ.A[buffer[i]];
                    i++;         
                }
            }
        }

        /// <summary>
        /// Scales a resolution ratio down so that both values fit in a signed integer.
        /// </summary>
        private void EBB(ref int numerator, ref int denominator)
        {
            //
            //	If either value is < 0 as a signed integer, scale both values down
            //	while keeping their ratio
            //
            if (numerator < 0 || denominator < 0)
            {
                // Both values are read as unsigned, so a negative int stands for a value above
                // 2147483647.
                double numeratorValue = (uint) numerator;
                double denominatorValue = (uint) denominator;

                if (numeratorValue > denominatorValue)
                {
                    // numerator is replaced before the division below, so that expression uses
                    // 0x7FFFFFFF. Example: 4294967294 over 2 becomes 2147483647 over 1, because
                    // 0.5 × 2 + 0.5 = 1.5 is truncated to 1.
                    numerator = 0x7FFFFFFF;
                    denominator = (int) (((numerator/numeratorValue)*denominatorValue) + 0.5);
                }
                else
                {
                    // When the two values are equal this branch runs, and both become 0x7FFFFFFF.
                    denominator = 0x7FFFFFFF;
                    numerator = (int) (((numeratorValue/denominatorValue)*denominator) + 0.5);
                }
            }
        }

        /// <summary>
        /// Allocate a regular <c>ImGearDIB</c> for the data.
        /// </summary>
        /// 
        /// <param name="metadata">The codec metadata associated with the source image 
        /// file.</param>
        /// 
        /// <returns>
        /// An <c>ImGearRasterPage</c> object containing a <c>ImGearDIB</c> with no pixel
        /// data.
		/// </returns>
		public override ImGearRasterPage RO(HY metadata)
        {
            // The metadata must be the WSB that PAB produced, or this cast throws.
            WSB tiffMetadata = (WSB) metadata;

            ImGearRasterPage page = null;
            // The color space stays Unspecified only on the CFA path with a depth other than 16;
            // every other path either sets it or throws.
            ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Unspecified);

            // A null ZH counts as no extra samples.
            int extraCount = tiffMetadata.ZH == null ? 0 : tiffMetadata.ZH.Length;

            // One 1-bit sample always gives a palette space, whatever RH is.
            if ((tiffMetadata.QH == 1) && (tiffMetadata.JE[0] == 1))
            {
                colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Palette);
            }
            else if (((tiffMetadata.QH - extraCount) == 1))
            {
                // Grayscale above 8 bits, whether MIN_IS_WHITE or MIN_IS_BLACK, gets gray plus
                // flags for the extra samples from FBB.
                if (((tiffMetadata.RH == ImGearPhotoInterpretations.MIN_IS_WHITE) ||
                     (tiffMetadata.RH == ImGearPhotoInterpretations.MIN_IS_BLACK)) &&
                    (tiffMetadata.JE[0] > 8))
                {
                    colorSpace = FBB(ImGearColorSpaceIDs.Gy, tiffMetadata.ZH);
                }
                else if ((tiffMetadata.RH == ImGearPhotoInterpretations.MIN_IS_BLACK) ||
                         ((int) tiffMetadata.RH == PhotometricCFA))
                {
                    // MIN_IS_BLACK at 8 bits or fewer, and CFA with a single color sample, are
                    // also treated as gray.
                    colorSpace = FBB(ImGearColorSpaceIDs.Gy, tiffMetadata.ZH);
                }
                else
                {
                    // All other single-sample cases, such as 8-bit MIN_IS_WHITE, become palette,
                    // with Unspecified added when extra samples are present.
                    colorSpace = extraCount == 0
                        ? new ImGearColorSpace(ImGearColorSpaceIDs.Palette)
                        : new ImGearColorSpace(ImGearColorSpaceIDs.Palette | ImGearColorSpaceIDs.Unspecified);
                }
            }
            else if ((int) tiffMetadata.RH == PhotometricCFA)
            {
                // CFA data with several samples is accepted only at 16 bits; a two-entry JE is
                // replaced by BN.K(JE, 1), and more than two samples are rejected.
                if (tiffMetadata.JE[0] == 16)
                {
                    colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Gy);

                    if (tiffMetadata.JE.Length == 2)
                    {
                        tiffMetadata.JE = (int[]) (object) (BN.K(tiffMetadata.JE, 1));
                    }

                    if (tiffMetadata.QH > 2)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(3642), (int) tiffMetadata.RH);
                    }
                }
            }
            else if (((int) tiffMetadata.RH == PhotometricLinearRaw) ||
                     (tiffMetadata.RH == ImGearPhotoInterpretations.RGB) ||
                     (tiffMetadata.RH == ImGearPhotoInterpretations.YCBCR))
            {
                // LinearRaw, RGB and YCbCr all map to RGB plus flags for the extra samples.
                colorSpace = FBB(ImGearColorSpaceIDs.RGB, tiffMetadata.ZH);
            }
            else if (tiffMetadata.RH == ImGearPhotoInterpretations.SEPARATED)
            {
                colorSpace = extraCount == 0
                    ? new ImGearColorSpace(ImGearColorSpaceIDs.CMYK)
                    : new ImGearColorSpace(ImGearColorSpaceIDs.CMYK | ImGearColorSpaceIDs.Unspecified);
            }
            else if (tiffMetadata.RH == ImGearPhotoInterpretations.CIELAB)
            {
                colorSpace = extraCount == 0
                    ? new ImGearColorSpace(ImGearColorSpaceIDs.LAB)
                    : new ImGearColorSpace(ImGearColorSpaceIDs.LAB | ImGearColorSpaceIDs.Unspecified);
            }
            else
            {
                // Any photometric value not handled above throws UNSUPPORTED_FORMAT_FEATURE.
                ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(3642), (int) tiffMetadata.RH);
            }

            // YCbCr is accepted only with one of the two JPEG compressions, and this check runs
            // after the color space has been chosen.
            if ((tiffMetadata.RH == ImGearPhotoInterpretations.YCBCR) && (tiffMetadata.VG != ImGearTIFFCompression.JPEG) && (tiffMetadata.VG != ImGearTIFFCompression.JPEG_2))
            {
                ImGearException.ThrowError(ImGearErrorCodes.DIB_UNSUPPORTED, KBC.B(3743));
            }

            // For 16-bit CFA or LinearRaw data compressed with JPEG_2, YH is cleared so that the
            // page is built from K and L instead of AI and BI.
            bool rawJpeg16 = (((int)tiffMetadata.RH == PhotometricCFA) || ((int)tiffMetadata.RH == PhotometricLinearRaw)) &&
                     (tiffMetadata.JE[0] == 16) && (tiffMetadata.VG == ImGearTIFFCompression.JPEG_2);
            if ( rawJpeg16 )
            {
                tiffMetadata.YH = false;
            }
            if (tiffMetadata.YH)
            {
                page = new ImGearRasterPage(tiffMetadata.AI, tiffMetadata.BI, colorSpace, tiffMetadata.JE, false);
            }
            else
            {
                page = new ImGearRasterPage(tiffMetadata.K, tiffMetadata.L, colorSpace, tiffMetadata.JE, false);
            }
            if ( rawJpeg16 )
            {
                // The flag is restored so later decoding steps still see the value from the file.
                tiffMetadata.YH = true; //restore flag
            }

            // The TIFF metadata node is attached to the page so callers can reach the tags.
            page.Metadata.Child = tiffMetadata.WL; //attach TIFF metadata

            //resolution
            int xNumerator = tiffMetadata.KB.XNumerator;
            int xDenominator = tiffMetadata.KB.XDenominator;
            int yNumerator = tiffMetadata.KB.YNumerator;
            int yDenominator = tiffMetadata.KB.YDenominator;
            // Each rational is scaled by EBB so both parts fit in a signed int before the
            // resolution is built.
            EBB(ref xNumerator, ref xDenominator);
            EBB(ref yNumerator, ref yDenominator);

            page.DIB.ImageResolution = new ImGearResolution(xNumerator, xDenominator, yNumerator, yDenominator, tiffMetadata.KB.Units);

            //orientation
            if (((int) (tiffMetadata.XE) < 1) || ((int) (tiffMetadata.XE) > 8))
            {
                // Values outside 1..8 are replaced with TOP_LEFT, a warning is issued, and the
                // corrected value is also written back into the metadata.
                tiffMetadata.XE = ImGearOrientationModes.TOP_LEFT;
                ImGearWarning.D(ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(3842));
            }

            page.Orientation = new ImGearOrientation(tiffMetadata.XE);

            // color profile
            ImGearMetadataLeaf metaData = tiffMetadata.WL.Children.L((Enum)ImGearTIFTagIDs.ICC_PROFILE);
            // A profile that cannot be parsed only produces a warning, and the page is still
            // returned without a profile.
            if (metaData != null)
            {
                try
                {
                    page.ColorProfile = new ImGearColorProfile((byte[])metaData.Data);
                }
                catch (System.Exception ex)
                {
                    ImGearWarning.D(ImGearErrorCodes.FAILED_OPERATION, ex.Message);
                }
            }

            // extra channel info
            ImGearExtraChannelInfo[] eca = null;
            // When GI holds extra-channel records they are decoded by IBB; otherwise default
            // descriptions are created.
            if (tiffMetadata.GI != null)
            {
                USB extraType;
                // If the first extra sample is 1, USB.B is passed, and IBB then drops the first
                // record.
                if (tiffMetadata.ZH != null && tiffMetadata.ZH.Length > 0 && tiffMetadata.ZH[0] == 1)
                    extraType = USB.B; // first extra is associated alpha
                else
                    extraType = USB.A; // first extra is unspecified extra

                eca = IBB(tiffMetadata.GI, tiffMetadata.HI, extraType);
            }
            else
            {
                int extrachan = extraCount;
                // Without records, an alpha channel that the color space already contains is not
                // given its own extra-channel description.
                if (colorSpace.ContainsAlpha) // remove alpha from count
                    extrachan--;
                if (extrachan > 0)
                    eca = HBB(extrachan);
            }
            // Extra-channel info is set only when the DIB is an SK.
            if (page.DIB is SK)
                page.DIB.ExtraChannelInfo = eca;

            return page;
        }

        /// <summary>
        /// Adds alpha flags to a base color space ID based on the extra-sample codes: 1 adds
        /// Associated, 2 adds Unassociated, any other value adds Unspecified, and a second code
        /// also adds Unspecified. Example: {2, 0} gives ID | Unassociated | Unspecified. A null or
        /// empty array leaves the ID as it is.
        /// </summary>
        public static ImGearColorSpace FBB(ImGearColorSpaceIDs colorSpaceID, short[] extraSamples)
        {
            ImGearColorSpaceIDs result = colorSpaceID;

            if (extraSamples != null)
            {
                if (extraSamples.Length > 0)
                {
                    if (extraSamples[0] == 1)
                    {
                        result |= ImGearColorSpaceIDs.Associated;
                    }
                    else if (extraSamples[0] == 2)
                    {
                        result |= ImGearColorSpaceIDs.Unassociated;
                    }
                    else
                    {
                        result |= ImGearColorSpaceIDs.Unspecified;
                    }

                    if (extraSamples.Length > 1)
                    {
                        result |= ImGearColorSpaceIDs.Unspecified;
                    }
                }
            }

            return new ImGearColorSpace(result);
        }

        /// <summary>
        /// Converts an HSB color held in the first three channels of a pixel into RGB, in place.
        /// </summary>
        static internal void GBB(ImGearPixel pixel)
        {
            int[] tempArray = new int[3];
            int i;
            for(i=0;i<3;++i)
            {
                // Each channel is rescaled through the EH.C and EH.D tables and cast to byte
                // before the conversion.
                tempArray[i] = (byte)((((ushort)pixel[i])*EH.C[8]+EH.D[16])/EH.C[16]);
            }

	        double hue = tempArray[0];
	        double saturation = tempArray[1];
	        double brightness = tempArray[2];
	
	        double r = 0;
	        double g = 0;
	        double b = 0;

	        // Map hue to <0, 360>, saturation and brightness to <0, 1>
            hue = hue * 360 / 255;
	        // After this scaling, hue runs from 0 to 360 degrees and saturation and brightness run
	        // from 0 to 1.
	        saturation = saturation / 255;
	        brightness = brightness / 255;
    
	        // Zero brightness gives black and zero saturation gives gray, so no hue sector is
	        // needed in those cases.
	        if (brightness == 0)
	        {
		        r = g = b = 0;
	        }
	        else if (saturation == 0)
	        {
		        r = g = b = brightness;
	        }
	        else
	        {
		        // j is the 60-degree sector of the hue and f is the fraction within it; p, q and t
		        // are the three mixed levels that the sector assigns to r, g and b.
		        double f = hue / 60.0;
		        int j    = (int) f;
		        f       -= j;
		
		        double p = brightness * (1 - saturation);
                double q = brightness * (1 - saturation*f);
                double t = brightness * (1 - saturation*(1-f));
		
		        // Example: hue byte 85 gives 120 degrees, so j = 2 and f = 0; with full saturation
		        // and brightness this yields r = 0, g = 1, b = 0.
		        switch (j)
		        {
			        case 0:
				        r = brightness;
				        g = t;
				        b = p;
				        break;
			        case 1:
				        r = q;
				        g = brightness;
				        b = p;
				        break;
			        case 2:
				        r = p;
				        g = brightness;
				        b = t;
				        break;
			        case 3:
				        r = p;
				        g = q;
				        b = brightness;
				        break;
			        case 4:
				        r = t;
				        g = p;
				        b = brightness;
				        break;
			        case 5:
				        r = brightness;
				        g = p;
				        b = q;
				        break;
			        // A hue byte of 255 maps to exactly 360 degrees, which gives j = 6 and is
			        // handled like sector 0.
			        case 6:
				        r = brightness;
				        g = t;
				        b = p;
				        break;
			        case -1:
				        r = brightness;
				        g = p;
				        b = q;
				        break;
		        }
	        }
    	    
            // Components are scaled back to 0..255, and the int cast below truncates, so 127.5
            // becomes 127.
            r *= 255;
            g *= 255;
            b *= 255;

            // The results are rescaled through the same tables in reverse order and written back
            // into the pixel.
            tempArray[0] = (int)r;
            tempArray[1] = (int)g;
            tempArray[2] = (int)b;

            //Scale back to shorts
            for(i=0;i<3;++i)
                pixel[i] = (int) ((short) ((tempArray[i] * EH.C[16] + EH.D[8]) / EH.C[8]));
        }
        #endregion Public Methods

        #region Utility Methods
        /// <summary>
        /// Returns the specified metadata leaf.
        /// </summary>
        /// 
        /// <param name="metadataTree">An <c>ImGearMetadataTree</c> object to look within.</param>
        /// 
        /// <param name="tagID">An instance of the <see cref="ImGearTIFTagIDs"/> enumeration specifying the 
        /// metadata to find.</param>
        /// 
        /// <returns>The <c>ImGearMetadataLeaf</c> object requested, or null if the node is not in the 
        /// metadata tree.</returns>
        public static ImGearMetadataLeaf GX(ImGearMetadataTree metadataTree, ImGearTIFTagIDs tagID)
        {
            // The tag ID is cast to Int32 for the lookup; a missing node gives null.
            return (ImGearMetadataLeaf) metadataTree.Children.LookUp ((Int32)tagID);
        }

        // Generate standard array of ImGearExtraChannelInfo objects
        public static ImGearExtraChannelInfo[] HBB( int count )
        {
            // Builds count default extra-channel descriptions: transparent masks in pure red
            // (65535, 0, 0 at 16 bits) with opacity 50. A count of 0 gives an empty array.
            ImGearExtraChannelInfo[] eca = new ImGearExtraChannelInfo[count];

            for( int i = 0; i < count; i ++ )
            {
                // create color for extra channel
                ImGearPixel color = new ImGearPixel (3, 16);
                color[0] = 65535;
                color[1] = 0;
                color[2] = 0;

                eca[i] = new ImGearMaskColorChannelInfo(ImGearMaskChannelModes.TransparentMask,
                    new ImGearColorSpace(ImGearColorSpaceIDs.RGB),
                    color);
                (eca[i] as ImGearMaskColorChannelInfo).Opacity = 50;
                // Each name is a fixed prefix string followed by the channel's 1-based index, so
                // the first is suffixed with 1.
                eca[i].Name = KBC.B(4046) + (i+1).ToString();
            }

            return eca;
        }

        // Generate ImGearExtraChannelInfo objects from bytes
        public static ImGearExtraChannelInfo[] IBB( byte[] data, string[] names, USB extraType )
        {
			// The records are fixed 14-byte blocks and any trailing partial block is ignored.
			// Within a record, bytes 0-1 hold the big-endian space code, bytes 2-9 hold the color,
			// bytes 10-11 the opacity and byte 12 the kind.
			int cnt = data.GetLength(0)/14; // each ExtraChan structure is 14 bytes

			// With USB.B the first record is skipped and the result is one entry shorter; if data
			// holds fewer than 14 bytes the size is -1 and the allocation throws.
			bool missingmaster = (extraType==USB.B); // associate alpha, ignore first one
			ImGearExtraChannelInfo[] infos = new ImGearExtraChannelInfo[
				missingmaster ?(cnt-1):cnt];

			for (int k = missingmaster ? 1 : 0; k<cnt; k++ )
			{
				// dk is the output slot and k the record index; names are looked up by k, so a
				// name stays with its record when the first record is skipped.
				int dk = missingmaster ? k-1 : k;

				// Special case (first one does not contain information, just an alpha master)
                if (extraType == USB.C && k == 0)
                {
                    // With USB.C, record 0 becomes a plain description that keeps only its name.
                    infos[dk] = new ImGearExtraChannelInfo();
                    if (names != null && names.Length > k)
                        infos[dk].Name = names[k];

                    continue;
                }

				byte info = data[k*14+12]; // channel kind
				// Space codes 0, 1, 2, 7 and 8 mean a process color; any other value is taken as a
				// spot-color vendor ID.
				short space = (short) ((data[k*14] << 8) | data[k*14+1]);
				short opacity = (short) ((data[(k*14)+10] << 8) | data[(k*14)+11]);

				if (space == 0 || space == 1 || space == 2 || space == 7 || space == 8)
				{
					// color channel
					int numChannel = 3;
					ImGearColorSpaceIDs csType = ImGearColorSpaceIDs.Unspecified;

					// Codes 0 and 1 give RGB (1 is converted from HSB below), 2 gives CMYK with
					// four components, 7 gives LAB and 8 gives gray with one component.
					switch (space)
					{
						case 0:
							csType = ImGearColorSpaceIDs.RGB;
							break;
						case 1:
							csType = ImGearColorSpaceIDs.RGB;
							break;
						case 2:
							csType = ImGearColorSpaceIDs.CMYK;
							numChannel = 4;
							break;
						case 7:
							csType = ImGearColorSpaceIDs.LAB;
							break;
						case 8:
							csType = ImGearColorSpaceIDs.Gy;
							numChannel = 1;
							break;
					}

					// init color from array
					ImGearPixel color = new ImGearPixel (numChannel, 16);
					// Each component is a big-endian 16-bit value starting at byte 2 of the
					// record, two bytes apart.
					for(int j=0;j<numChannel;j++)
						color[j] = (ushort)((data[(k*14)+2+j*2] << 8) | data[(k*14)+3+j*2]);

					// Adjust scaling for lab color space
					if (csType == ImGearColorSpaceIDs.LAB)
					{
						// L is rescaled from 0..10000 to 0..65535 with integer arithmetic, so 5000
						// becomes 32767; a and b are scaled by 255/100 and shifted by 32767.
						color[0] = color[0] * 65535 / 10000;
						color[1] = (color[1] * 255 / 100) + 32767;
						color[2] = (color[2] * 255 / 100) + 32767;
					}

					// HSB color is converted to RGB
					if (space == 1)
					{
						// The color is converted in place by GBB.
						GBB(color);
					}

					// create color space
					ImGearColorSpace cs = new ImGearColorSpace (csType);

					// create extra channel info based on channel kind
					if (info == 0 || info == 1)
					{
                        // Kind 0 gives a transparent mask and kind 1 an alpha channel, both with
                        // the record's opacity.
                        ImGearMaskChannelModes chanMode = ImGearMaskChannelModes.TransparentMask;
                        if (info == 1)
                            chanMode = ImGearMaskChannelModes.AlphaChannel;

                        infos[dk] = new ImGearMaskColorChannelInfo (chanMode, cs, color);
						(infos[dk] as ImGearMaskColorChannelInfo).Opacity = opacity;
					}
					else if (info == 2)
					{
                        // Kind 2 is a visible color channel with opacity; any other kind gets a
                        // plain description with no color.
                        infos[dk] = new ImGearColorChannelInfo(cs, color);
                        (infos[dk] as ImGearColorChannelInfo).Opacity = opacity;
					}
					else
					{
                        infos[dk] = new ImGearExtraChannelInfo();
					}
				}
				else
				{
					// spot channel: read color ID
                    long spotID = 0;
                    uint spotLeft = 0;
                    uint spotRight = 0;
					// The spot ID joins bytes 2-3 as the high 16 bits above bytes 4-7. Example: 00
					// 01 00 00 00 02 gives 0x100000002.
					for(int j=0;j<2;++j)
                        spotLeft |= ((uint)data[(k*14)+2+j] << 8*(1 - j));
                    for(int j=0;j<4;++j)
                        spotRight |= ((uint)data[(k*14)+4+j] << 8*(3 - j));
                    spotID = ((long)spotLeft << 32) | spotRight;

                    // find color
                    ImGearSpotColorVendorID vendorID = (ImGearSpotColorVendorID)space;
                    // If no book is registered for the vendor, the synonym vendors are tried in
                    // order and the first book found is used.
                    ImGearColorBook colorBook = ImGearColorBooks.Get( vendorID );
                    ImGearColorBookColor color = null;
                    if( colorBook == null )
                    {
                        // check synonymic dictionaries
                        ImGearSpotColorVendorID[] synonyms = ImGearColorBooks.GetSynonyms(vendorID);
                        foreach( ImGearSpotColorVendorID syn in synonyms )
                        {
                            colorBook = ImGearColorBooks.Get(syn);
                            if( colorBook != null )
                            {
                                color = colorBook.Get(spotID);
                                break;
                            }
                        }
                    }
                    else
                        color = colorBook.Get(spotID);

                    // check color
                    if( color == null )
                        ImGearWarning.D(ImGearErrorCodes.RASTER_INVALID_DATA, KBC.B(4059));

					// A color that cannot be found only produces a warning; the channel is still
					// created from the vendor and spot ID.
					if (info == 0 || info == 1)
					{
						ImGearMaskChannelModes chanMode = ImGearMaskChannelModes.TransparentMask;
                        if (info == 1)
                            chanMode = ImGearMaskChannelModes.TransparentMask;

                        infos[dk] = new ImGearMaskSpotChannelInfo(chanMode, (ImGearSpotColorVendorID)(int)space, spotID);
						(infos[dk] as ImGearMaskSpotChannelInfo).Opacity = opacity;
					}
					else if ( info == 2 )
					{
						infos[dk] = new ImGearSpotChannelInfo ((ImGearSpotColorVendorID)(int)space, spotID);
						(infos[dk] as ImGearSpotChannelInfo).Opacity = opacity;
					}
					else
					{
						infos[dk] = new ImGearExtraChannelInfo();
					}
				}

                // Names are applied after each description is built, for every branch except the
                // USB.C case, which assigns its name itself.
                if (names != null && names.Length > k)
                    infos[dk].Name = names[k];
			}

			return infos;
		}

        /// <summary>
        /// Returns the image resolution, using inches as the default resolution unit.
        /// </summary>
        /// <param name="metadataTree">Metadata tree object to read resolution values from</param>
        /// <returns>Resolution value object</returns>
        public static ImGearResolution JBB(ImGearMetadataTree metadataTree)
        {
            // Uses inches as the unit for resolution.
            return JBB(metadataTree, ImGearResolutionUnits.INCHES);
        }
		#endregion Utility Methods
	}
}
