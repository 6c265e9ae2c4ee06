/*
 * Applies saturation, contrast, scratches, noise and a colour shift to a DIB region, writing the
 * results back into the image. The constructor turns the double parameters into 8.8 fixed-point
 * integer factors, builds a table of noise offsets and marks the scratch columns. RJ then runs
 * Apply, which walks rows B through F and sends each row to the Process method for its element
 * type. Within a pixel, every Process method pulls each colour channel toward or away from the
 * channel mean, scales it by the contrast factor, and blends it toward the channel maximum on
 * marked columns. It then adds one noise offset and a per-channel shift and clamps the result. The
 * methods differ in element type, arithmetic width, clamping bounds and whether contrast has a
 * centering term.
 */
using System;

namespace A
{
    class NYE : A.NL
    {
        /// <summary>
        /// Fixed-point convention: each double factor is multiplied by 256 and truncated, so 1.0
        /// becomes 256 and a later "&gt;&gt; 8" removes the scale. For example, saturation 0.5
        /// gives 128, which halves each channel's distance from the mean.
        /// </summary>
        public NYE(ImageGear.Core.ImGearDIB image, double saturation, double noiseLevel, double contrast, double scratchLevel, int scratchCount, double[] shift, ImageGear.Core.IImGearRectangle rectangle) :
            base(image, rectangle)
        {
            // The cast is unconditional, so an image that is not an SK makes the constructor throw
            // InvalidCastException.
            dib = (SK)image;
            // A negative level is treated as zero, which later selects the one-entry all-zero
            // noise table.
            if (noiseLevel < 0)
                noiseLevel = 0;
            saturationFactor = (int)(saturation * 256);
            contrastFactor = (int)(contrast * 256);
            scratchFactor = (int)(scratchLevel * 256);
            // The channel range comes from the first channel's depth: 8 bits give 255 and 16 bits
            // give 65535.
            maxLongValue = (1L << dib.ChannelDepths[0]) - 1;
            // Signed data gets a symmetric range: 8 bits give 255 / 2 = 127 and a minimum of -127.
            if (dib.Signed)
            {
                maxLongValue /= 2;
                minLongValue = -maxLongValue;
            }
            else
                minLongValue = 0;
            int index;
            // The squared comparison treats a level whose magnitude is below 1e-6 as no noise.
            if (noiseLevel * noiseLevel > 0.000000000001)
            {
                // Rescales the level from 1/256 units of the channel range to channel units: level
                // 8 on 8-bit data gives 8 * 255 / 256, about 7.97, as the standard deviation.
                noiseLevel = noiseLevel * maxLongValue / 256;
                // 1025 entries: indices 0..511 hold positive offsets, 513..1024 hold their
                // negations and 512 holds zero. The table is therefore symmetric, and a uniform
                // index draw gives zero-mean noise.
                noiseTable = new int[1025];
                // norm is the reciprocal of the peak of a normal density with this standard
                // deviation. density steps through 512 evenly spaced levels, and norm * density =
                // k / 513 stays below 1, so the logarithm below is negative.
                double norm = Math.Sqrt(2 * Math.PI) * noiseLevel;
                double step = 1 / norm / (noiseTable.Length / 2 + 1);
                double density = step;
                for (index = 0; index < noiseTable.Length / 2; index++)
                {
                    // Inverts the normal density: solving exp(-x^2 / (2σ^2)) = norm * density
                    // gives x = sqrt(-2σ^2 ln(norm * density)), rounded. Low levels give large
                    // offsets, so entries fall as the index grows. With σ = 10 the first entry is
                    // sqrt(200 * 6.24), about 35.
                    noiseTable[index] = (int)(Math.Sqrt(-2 * noiseLevel * noiseLevel * Math.Log(norm * density)) + 0.5);
                    noiseTable[noiseTable.Length - 1 - index] = -noiseTable[index];
                    density += step;
                }
                // index is 512 here, the middle slot, which holds zero.
                noiseTable[index] = 0;
            }
            else
                noiseTable = new int[1];
            // Shared by noise draws and scratch placement; the default constructor seeds it from
            // the runtime.
            random = new Random();
            // Length E + 1 so that every column up to E inclusive, as visited by the Process
            // loops, has a flag.
            scratchColumns = new bool[E + 1];
            // Shifts are fractions of the channel maximum: 0.1 on 8-bit data gives 25. There are
            // three entries, indexed by colour channel.
            colorShift[0] = (int)(shift[0] * maxLongValue);
            colorShift[1] = (int)(shift[1] * maxLongValue);
            colorShift[2] = (int)(shift[2] * maxLongValue);
            // These int copies serve the 8- and 16-bit paths. The 32-bit paths use the long
            // values, because 2^32 - 1 and its products with the factors do not fit in int.
            maxValue = (int)maxLongValue;
            minValue = (int)minLongValue;
            // Gaps between marked columns are drawn up to Width / scratchCount. Column 0 is never
            // marked, because the first gap is at least 1.
            if (scratchCount > 0)
            {
                scratchCount = dib.Width / scratchCount;
                // A count larger than the width still gives spacing 1: both modulo draws then
                // return 0, so every column from 1 to E is marked.
                if (scratchCount < 1)
                    scratchCount = 1;
                int column = 0;
                while (true)
                {
                    // Two draws: a bound uniform in 1..spacing, then a gap uniform in 1..bound, so
                    // short gaps are more likely than long ones. With spacing 100, gaps average
                    // about 26 columns.
                    column += (random.Next() % (random.Next() % scratchCount + 1)) + 1;
                    // Stops at the first column past E, which keeps the index within the E + 1
                    // flags.
                    if (column > E)
                        break;
                    scratchColumns[column] = true;
                }
            }
        }	
        /// <summary>
        /// Each row's offset is dib.S(row) plus A pixels of ChannelCount elements. The Process
        /// methods then advance step elements per pixel for C or A..E pixels.
        /// </summary>
        void Apply()
        {
            int row;
            int bitsPerChannel = dib.BitsPerChannel;
            bool signed = dib.Signed;
            ImageGear.Core.ImGearColorSpace colorSpace = dib.ColorSpace;
            // Only the low byte of the colour space value is compared with YPcPr; higher bits are
            // masked off.
            ImageGear.Core.ImGearColorSpaceIDs colorSpaceId = colorSpace.Value & (ImageGear.Core.ImGearColorSpaceIDs)0xFF;
            byte[] buffer = null;
            ushort[] buffer16 = null;
            int colorChannels, offset;
            // YPcPr rows are not processed in place. A three-channel buffer of C pixels is handed
            // to PQ.A or QQ.A with the row, processed with step 3, then handed back with the row
            // to PQ.B or QQ.B. For 16-bit data buffer stays null, so the buffer16 branch is taken.
            if (colorSpaceId == ImageGear.Core.ImGearColorSpaceIDs.YPcPr)
            {
                if (dib.BitsPerChannel == 16)
                    buffer16 = new ushort[C * 3];
                else
                    buffer = new byte[C * 3];
                colorChannels = 3;
            }
            else
            {
                buffer = null;
                // In-place path: the mean covers ColorChannelCount channels while the step is
                // ChannelCount, so any channels beyond the colour ones are left unchanged.
                colorChannels = dib.ColorSpace.ColorChannelCount;
            }
            for (row = B; row <= F; row++)
            {
                offset = dib.S(row) + A * dib.ChannelCount;
                if (buffer != null)
                {
                    PQ.A((byte[])dib.A, offset, buffer, dib.ChannelCount, C);
                    ProcessByte(buffer, 0, colorChannels, colorChannels);
                    PQ.B(buffer, (byte[])dib.A, offset, dib.ChannelCount, C);
                }
                else if (buffer16 != null)
                {
                    QQ.A((ushort[])dib.A, offset, buffer16, dib.ChannelCount, C);
                    ProcessUInt16(buffer16, 0, colorChannels, colorChannels);
                    QQ.B(buffer16, (ushort[])dib.A, offset, dib.ChannelCount, C);
                }
                else
                {
                    // Dispatches on depth and signedness; any other depth falls into default and
                    // leaves the row untouched.
                    switch (bitsPerChannel)
                    {
                        case 8:
                            {
                                if (signed)
                                    ProcessSByte((sbyte[])dib.A, offset, colorChannels, dib.ChannelCount);
                                else
                                    ProcessByte((byte[])dib.A, offset, colorChannels, dib.ChannelCount);
                                break;
                            }
                        case 16:
                            {
                                if (signed)
                                    ProcessInt16((short[])dib.A, offset, colorChannels, dib.ChannelCount);
                                else
                                    ProcessUInt16((ushort[])dib.A, offset, colorChannels, dib.ChannelCount);
                                break;
                            }
                        case 32:
                            {
                                if (signed)
                                    ProcessInt32((int[])dib.A, offset, colorChannels, dib.ChannelCount);
                                else
                                    ProcessUInt32((uint[])dib.A, offset, colorChannels, dib.ChannelCount);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }	
        /// <summary>
        /// Signed variant: contrast scales around zero with no centering term, since zero is the
        /// middle of the symmetric signed range. Clamping uses minValue and maxValue.
        /// </summary>
        void ProcessSByte(sbyte[] data, int offset, int colorChannels, int step)
        {
            int channel, column;
            int noise = 0;
            int noiseCount = noiseTable.Length;
            int scratchBase = scratchFactor * maxValue;
            int scratchWeight = 256 - scratchFactor;
            for (column = A; column <= E; column++)
            {
                // One noise offset per pixel is added equally to every colour channel, so noise
                // shifts brightness rather than hue.
                noise = noiseTable[random.Next(noiseCount)];
                int average = 0;
                for (channel = 0; channel < colorChannels; channel++)
                    average += data[offset + channel];
                // Integer mean of the colour channels, used as the saturation pivot.
                average /= colorChannels;
                for (channel = 0; channel < colorChannels; channel++)
                {
                    // Saturation in 8.8 fixed point: mean 100, channel 140 and factor 128 give 100
                    // + (40 * 128 >> 8) = 120.
                    int value = average + ((data[offset + channel] - average) * saturationFactor >> 8);
                    value = (contrastFactor * value) >> 8;
                    if (scratchColumns[column])
                    {
                        // Blends toward the channel maximum by the scratch weight.
                        value = (scratchBase + (scratchWeight * value)) >> 8;
                    }
                    // Noise and shift are added after contrast and scratch, so neither of them
                    // scales these offsets.
                    value += noise + colorShift[channel];
                    if (value < minValue)
                        data[offset + channel] = (sbyte)minValue;
                    else if (value > maxValue)
                        data[offset + channel] = (sbyte)maxValue;
                    else
                        data[offset + channel] = (sbyte)value;
                }
                // Moves to the next pixel: step is 3 for the YPcPr buffer or ChannelCount for the
                // raster.
                offset += step;
            }
        }		
        void ProcessByte(byte[] data, int offset, int colorChannels, int step)
        {
            int channel, column;
            // center keeps mid-range fixed under contrast. For 8-bit data with contrast 512 it is
            // -256 * 255 / 2 = -32640, so 128 maps to (-32640 + 65536) >> 8 = 128, while 200 maps
            // to 272 and is clamped to 255.
            int center = (256 - contrastFactor) * maxValue / 2;
            int noise = 0;
            int noiseCount = noiseTable.Length;
            int scratchBase = scratchFactor * maxValue;
            int scratchWeight = 256 - scratchFactor;
            for (column = A; column <= E; column++)
            {
                noise = noiseTable[random.Next(noiseCount)];
                int average = 0;
                for (channel = 0; channel < colorChannels; channel++)
                    average += data[offset + channel];
                average /= colorChannels;
                for (channel = 0; channel < colorChannels; channel++)
                {
                    int value = average + ((data[offset + channel] - average) * saturationFactor >> 8);
                    value = (center + (contrastFactor * value)) >> 8;
                    if (scratchColumns[column])
                    {
                        // Example with scratch factor 128 on 8-bit data: 100 becomes (128 * 255 +
                        // 128 * 100) >> 8 = 177.
                        value = (scratchBase + (scratchWeight * value)) >> 8;
                    }
                    value += noise + colorShift[channel];
                    // Unsigned results are clamped to 0..maxValue.
                    if (value < 0)
                        data[offset + channel] = 0;
                    else if (value > maxValue)
                        data[offset + channel] = (byte)maxValue;
                    else
                        data[offset + channel] = (byte)value;
                }
                offset += step;
            }
        }		
        /// <summary>
        /// Same steps as the signed 8-bit path, applied to 16-bit elements.
        /// </summary>
        void ProcessInt16(short[] data, int offset, int colorChannels, int step)
        {
            int channel, column;
            int noise = 0;
            int noiseCount = noiseTable.Length;
            int scratchBase = scratchFactor * maxValue;
            int scratchWeight = 256 - scratchFactor;
            for (column = A; column <= E; column++)
            {
                noise = noiseTable[random.Next(noiseCount)];
                int average = 0;
                for (channel = 0; channel < colorChannels; channel++)
                    average += data[offset + channel];
                average /= colorChannels;
                for (channel = 0; channel < colorChannels; channel++)
                {
                    int value = average + ((data[offset + channel] - average) * saturationFactor >> 8);
                    value = (contrastFactor * value) >> 8;
                    if (scratchColumns[column])
                    {
                        value = (scratchBase + (scratchWeight * value)) >> 8;
                    }
                    value += noise + colorShift[channel];
                    if (value < minValue)
                        data[offset + channel] = (short)minValue;
                    else if (value > maxValue)
                        data[offset + channel] = (short)maxValue;
                    else
                        data[offset + channel] = (short)value;
                }
                offset += step;
            }
        }		
        /// <summary>
        /// Same steps as the byte path; also used for the 16-bit YPcPr buffer with step 3.
        /// </summary>
        void ProcessUInt16(ushort[] data, int offset, int colorChannels, int step)
        {
            int channel, column;
            int center = (256 - contrastFactor) * maxValue / 2;
            int noise = 0;
            int noiseCount = noiseTable.Length;
            int scratchBase = scratchFactor * maxValue;
            int scratchWeight = 256 - scratchFactor;
            for (column = A; column <= E; column++)
            {
                noise = noiseTable[random.Next(noiseCount)];
                int average = 0;
                for (channel = 0; channel < colorChannels; channel++)
                    average += data[offset + channel];
                average /= colorChannels;
                for (channel = 0; channel < colorChannels; channel++)
                {
                    int value = average + ((data[offset + channel] - average) * saturationFactor >> 8);
                    value = (center + (contrastFactor * value)) >> 8;
                    if (scratchColumns[column])
                    {
                        value = (scratchBase + (scratchWeight * value)) >> 8;
                    }
                    value += noise + colorShift[channel];
                    if (value < 0)
                        data[offset + channel] = 0;
                    else if (value > maxValue)
                        data[offset + channel] = (ushort)maxValue;
                    else
                        data[offset + channel] = (ushort)value;
                }
                offset += step;
            }
        }		
        /// <summary>
        /// Sums, products and results are long, because 32-bit samples multiplied by a factor near
        /// 256 overflow int.
        /// </summary>
        void ProcessInt32(int[] data, int offset, int colorChannels, int step)
        {
            int channel, column;
            int noise = 0;
            int noiseCount = noiseTable.Length;
            long scratchBase = scratchFactor * maxLongValue;
            long scratchWeight = 256 - scratchFactor;
            for (column = A; column <= E; column++)
            {
                noise = noiseTable[random.Next(noiseCount)];
                long average = 0;
                for (channel = 0; channel < colorChannels; channel++)
                    average += data[offset + channel];
                average /= colorChannels;
                for (channel = 0; channel < colorChannels; channel++)
                {
                    long value = average + ((data[offset + channel] - average) * saturationFactor >> 8);
                    value = (contrastFactor * value) >> 8;
                    if (scratchColumns[column])
                    {
                        value = (scratchBase + (scratchWeight * value)) >> 8;
                    }
                    value += noise + colorShift[channel];
                    // Clamped to the long range computed in the constructor.
                    if (value < minLongValue)
                        data[offset + channel] = (int)minLongValue;
                    else if (value > maxLongValue)
                        data[offset + channel] = (int)maxLongValue;
                    else
                        data[offset + channel] = (int)value;
                }
                offset += step;
            }
        }		
        void ProcessUInt32(uint[] data, int offset, int colorChannels, int step)
        {
            int channel, column;
            // For 32-bit unsigned data maxLongValue is 2^32 - 1, so center and scratchBase are
            // computed in long.
            long center = (256 - contrastFactor) * maxLongValue / 2;
            int noise = 0;
            int noiseCount = noiseTable.Length;
            long scratchBase = scratchFactor * maxLongValue;
            long scratchWeight = 256 - scratchFactor;
            for (column = A; column <= E; column++)
            {
                noise = noiseTable[random.Next(noiseCount)];
                long average = 0;
                for (channel = 0; channel < colorChannels; channel++)
                    average += data[offset + channel];
                average /= colorChannels;
                for (channel = 0; channel < colorChannels; channel++)
                {
                    long value = average + ((data[offset + channel] - average) * saturationFactor >> 8);
                    value = (center + (contrastFactor * value)) >> 8;
                    if (scratchColumns[column])
                    {
                        value = (scratchBase + (scratchWeight * value)) >> 8;
                    }
                    value += noise + colorShift[channel];
                    if (value < 0)
                        data[offset + channel] = 0;
                    else if (value > maxLongValue)
                        data[offset + channel] = (uint)maxLongValue;
                    else
                        data[offset + channel] = (uint)value;
                }
                offset += step;
            }
        }		
        /// <summary>
        /// Symmetric noise offsets, or a single zero when noise is off; each pixel draws one entry
        /// uniformly.
        /// </summary>
        int[] noiseTable;
        /// <summary>
        /// True at the columns that get the scratch blend.
        /// </summary>
        bool[] scratchColumns;
        int saturationFactor;
        int contrastFactor;
        int scratchFactor;
        SK dib;
        Random random;
        int maxValue;
        int minValue;
        long maxLongValue;
        long minLongValue;
        int[] colorShift = new int[3];
        /// <summary>
        /// Builds the effect and applies it at once; the image is modified in place and the same
        /// instance is returned.
        /// </summary>
        public static ImageGear.Core.ImGearDIB RJ(ImageGear.Core.ImGearDIB image, double saturation, double noiseLevel, double contrast, double scratchLevel, int scratchCount, double[] shift, ImageGear.Core.IImGearRectangle rectangle)
        {
            NYE effect = new NYE(image, saturation, noiseLevel, contrast, scratchLevel, scratchCount, shift, rectangle);
            effect.Apply();
            return image;
        }
    }
}
