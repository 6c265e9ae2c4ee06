/*
 * Resizes, pads and crops images held as flat arrays of 8-, 16- or 32-bit channel samples, usually
 * building a new destination with the source's colour space and channel depths and filling it row
 * by row. Interpolate picks one of five resampling paths from the options: truncated
 * nearest-neighbour picking, a four-sample average, bilinear blending, smoothstep-weighted bicubic
 * blending, or a visitor-based nearest-neighbour copy that rounds halves down. When both scale
 * factors exceed 1.4, the bilinear and bicubic paths switch to FilterResample. FilterResample
 * builds a normalized kernel in 20-bit fixed point and a table of source indices, then hands both
 * to a depth-specific accumulator. Signed and unsigned samples share storage, so the arithmetic
 * paths reinterpret elements by the source's Signed flag before computing, then clamp or wrap
 * results back into the element type.
 */
using ImageGear.Core;
using ImageGear.Processing;
using System;

namespace A
{
    /// <summary>
    /// Holds only static methods, a private delegate and a nested visitor class; no fields are
    /// kept, so calls share nothing beyond their arguments.
    /// </summary>
    internal class WX
    {

        /// <summary>
        /// Pads a Device-Independent Bitmap (DIB).
        /// </summary>
        /// <param name="src">The source DIB.</param>
        /// <param name="dstWidth">The width of the destination DIB.</param>
        /// <param name="dstHeight">The height of the destination DIB.</param>
        /// <param name="dstX">The x of the start of source on destination.</param>
        /// <param name="dstY">The y of the start of source on destination.</param>
        /// <param name="background">The pixel for the background.</param>
        /// <returns>Returns a padded DIB.</returns>
        public static ImGearDIB Pad(ImGearDIB src, int dstWidth, int dstHeight,
            int dstX, int dstY, ImGearPixel background)
        {
            // Widths and heights below 1 become 1, so the destination always has at least one
            // pixel and linewidth below is positive.
            if (dstWidth < 1) dstWidth = 1;   // Prevent problems with zero-dimensioned DIBs
            if (dstHeight < 1) dstHeight = 1;
            // The placement is clamped so the source lies at most just past the right or bottom
            // edge (offset equal to the destination size) or just past the left or top edge
            // (offset equal to minus the source size); at either extreme the clip width or height
            // worked out below drops to zero. Example: dstX 50 on a 20-wide destination becomes
            // 20.
            if (dstX > dstWidth) dstX = dstWidth;
            else if (dstX < -src.Width) dstX = -src.Width;
            if (dstY > dstHeight) dstY = dstHeight;
            else if (dstY < -src.Height) dstY = -src.Height;

            SK img_src = (SK)src;
            // The destination shares the source's colour space and channel depths but takes the
            // requested size.
            SK obj = new SK(dstWidth, dstHeight, img_src.ColorSpace, img_src.ChannelDepths, true);
            ImGearDIB.N(obj, img_src);

            // Samples in one destination row; the background row holds one full row so it can be
            // copied whole or in part into any row. Example: width 8 with 3 channels gives 24.
            int linewidth = dstWidth * src.ChannelCount;
            // The background row uses the same element type as the source sample array and is
            // created zero-filled, so when background is null it stays all zeros and the padding
            // is zero.
            Array bgrow = Array.CreateInstance(img_src.A.GetType().GetElementType(), linewidth);
            int i;

            // Build the background row
            if (background != null)
            {
                // Seeds the row with one background pixel, then the loop doubles the filled prefix
                // by copying it onto itself. Example: 3 channels and linewidth 30 give copies of
                // 3, 6 and 12, filling 24; then i is 24 and i+i reaches 30, so only the last 6 are
                // copied.
                Array.Copy(background.A, 0, bgrow, 0, background.ChannelCount);
                for (i = background.ChannelCount; i < linewidth; i <<= 1)
                {
                    // copylen is capped at the space left, so the final copy never runs past
                    // linewidth.
                    int copylen = ((i + i) >= linewidth) ? (linewidth - i) : i;
                    Array.Copy(bgrow, 0, bgrow, i, copylen);
                }
            }

            // Compute the clip region for source image in destination
            int clip_src_x = (dstX < 0) ? (-dstX) : 0;
            // A negative offset hides that many leading source columns or rows, so copying starts
            // that far into the source; a non-negative offset starts at the source's first column
            // or row.
            int clip_src_y = (dstY < 0) ? (-dstY) : 0;
            // The clip extents start as the source size left after the hidden part and are then
            // cut to what fits in the destination.
            int clip_width = img_src.Width - clip_src_x;
            int clip_height = img_src.Height - clip_src_y;
            // Example with a 10-wide source on an 8-wide destination: dstX 3 leaves 10, which is
            // cut to 8 - 3 = 5; dstX -4 hides 4 columns, leaving 6, which fits and stays 6.
            if (dstX >= 0 && dstX + clip_width > dstWidth)
                clip_width = dstWidth - dstX;
            else if (dstX < 0 && clip_width > dstWidth)
                clip_width = dstWidth;
            // Vertical clipping mirrors the horizontal case, using heights and dstY.
            if (dstY >= 0 && dstY + clip_height > dstHeight)
                clip_height = dstHeight - dstY;
            else if (dstY < 0 && clip_height > dstHeight)
                clip_height = dstHeight;

            // Every destination row is filled completely. Rows outside the source's vertical span
            // get the whole background row. The other rows get a background margin, then source
            // samples, then background for any remainder.
            for (i = 0; i < dstHeight; i++)
            {
                // dst_offset is the index into obj.A that S returns for row i; each copy below
                // advances it along that row.
                int dst_offset = obj.S(i);
                // If line falls outside the source line extents, copy bgrow
                if (i < dstY || i >= dstY + img_src.Height)
                {
                    Array.Copy(bgrow, 0, obj.A, dst_offset, linewidth);
                }
                // Else, line falls within source line extents
                else
                {
                    // The source index comes from S for source row i - dstY, moved forward past
                    // the clip_src_x hidden columns. Example: dstY 2 and destination row 5 read
                    // source row 3.
                    int src_offset = img_src.S(i - dstY) + clip_src_x * img_src.ChannelCount;
                    // nextDstLinePos marks where this destination row ends, so the trailing
                    // background copy fills exactly the gap left after the source part.
                    int nextDstLinePos = dst_offset + dstWidth * obj.ChannelCount;

                    // Only a positive dstX leaves a left margin of background.
                    if (dstX > 0)
                    {
                        Array.Copy(bgrow, 0, obj.A, dst_offset, dstX * obj.ChannelCount);
                        dst_offset += dstX * obj.ChannelCount;
                    }

                    // Copies the visible part of the source row; clip_width is zero when the
                    // source sits entirely beyond one side, and a zero-length Array.Copy copies
                    // nothing.
                    Array.Copy(img_src.A, src_offset, obj.A, dst_offset, clip_width * obj.ChannelCount);
                    dst_offset += clip_width * obj.ChannelCount;

                    // Example on an 8-wide row: dstX 3 with clip_width 5 fills the row, so no tail
                    // copy runs; dstX -4 with clip_width 6 leaves 2 pixels that get background.
                    if (dst_offset < nextDstLinePos)
                        Array.Copy(bgrow, 0, obj.A, dst_offset, nextDstLinePos - dst_offset);
                }
            }
            // The caller always gets the newly built image, never the source.
            return obj;
        }



        /// <summary>
        /// Interpolates a Device-Independent Bitmap (DIB)
        /// </summary>
        /// <param name="inImage">The source DIB.</param>
        /// <param name="width">The width of the destination DIB.</param>
        /// <param name="height">The height of the destination DIB.</param>
        /// <param name="options">The interpolation options.</param>
        /// <returns>Returns an interpolated DIB.</returns>
        public static ImGearDIB Interpolate(ImGearDIB inImage, int width, int height,
                          ImGearInterpolationOptions options)
        {
            // The cast throws InvalidCastException if the image is not an SK; the destination is
            // created at the requested size with the source's colour space and channel depths
            // before any resampler writes into it.
            SK inSrcImage = (SK)inImage;
            SK outDestImage = new SK(width, height, inSrcImage.ColorSpace,
                                  inSrcImage.ChannelDepths, true);
            ImGearDIB.N(outDestImage, inSrcImage);
            // A mode value that matches no case leaves the destination as created, and it is still
            // returned.
            switch (options.C)
            {
                // NONE picks source columns and rows by truncating scaled coordinates, and it runs
                // without any palette check.
                case ImGearInterpolations.NONE:
                    NearestNeighborResample(outDestImage, inSrcImage);
                    break;
                // Averaging, bilinear and bicubic blend sample values, so they run only when the
                // palette is null or EL.E or EL.F returns true for it; otherwise
                // ImGearException.ThrowError is called with IP_FUNCTION_NOT_APPLICABLE_TO_DIB.
                case ImGearInterpolations.AVERAGE:
                    if ((inSrcImage.Palette == null) || EL.E(inSrcImage.Palette) || EL.F(inSrcImage.Palette))
                        AverageResample(outDestImage, inSrcImage);
                    else
                        ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB);
                    break;
                case ImGearInterpolations.BILINEAR:
                    if ((inSrcImage.Palette == null) || EL.E(inSrcImage.Palette) || EL.F(inSrcImage.Palette))
                    {
                        // In this mode the options object must be the bilinear subclass; any other
                        // type makes this cast throw InvalidCastException.
                        ImGearBilinearInterpolationOptions bioptions = (ImGearBilinearInterpolationOptions)options;
                        BilinearResample(outDestImage, inSrcImage, bioptions.Sharpness);
                    }
                    else
                        ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB);
                    break;
                case ImGearInterpolations.BICUBIC:
                    if ((inSrcImage.Palette == null) || EL.E(inSrcImage.Palette) || EL.F(inSrcImage.Palette))
                    {
                        ImGearBicubicInterpolationOptions biopts = (ImGearBicubicInterpolationOptions)options;
                        WX.BicubicResample(outDestImage, inSrcImage, biopts.Sharpness, biopts.H, biopts.I);
                    }
                    else
                        ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB);
                    break;
                // NEAREST_NEIGHBOR goes through the visitor, which rounds source coordinates with
                // halves going down instead of truncating as NONE does.
                case ImGearInterpolations.NEAREST_NEIGHBOR:
                    NearestNeighborRectResample(outDestImage, inSrcImage);
                    break;
            }
            return outDestImage;
        }

        /// <summary>
        /// Crops a Device-Independent Bitmap (DIB).
        /// </summary>
        /// <param name="src">The source DIB.</param>
        /// <param name="left">The left coordinate of the crop region.</param>
        /// <param name="top">The top coordinate of the crop region.</param>
        /// <param name="width">The width of the crop region.</param>
        /// <param name="height">The height of the crop region.</param>
        /// <returns>Returns a cropped DIB.</returns>
        public static ImGearDIB Crop(ImGearDIB src, int left, int top, int width, int height)
        {
            // The cast throws for images that are not SK, and it runs before the size check.
            SK img_src = (SK)src;

            // A zero or negative crop size returns the source object itself, not a copy, so a
            // change to the result is a change to the source.
            if (width <= 0 || height <= 0)
                return img_src;

            int src_width = img_src.Width, src_height = img_src.Height;

            // Only the low end of the origin and the high end of the size are clamped: left and
            // top are raised to 0, and width and height are each lowered to the source size on
            // their own.
            if (left < 0) left = 0;
            if (top < 0) top = 0;
            if (width > src_width) width = src_width;
            if (height > src_height) height = src_height;

            // The cropped image keeps the source's colour space and channel depths at the clamped
            // size.
            SK img_dst = new SK(width, height, img_src.ColorSpace, img_src.ChannelDepths, true);
            ImGearDIB.N(img_dst, img_src);

            int i, j, k, s, d;
            int channelCount = img_src.ChannelCount;
            int tempCount;

            // tempCount equals channelCount and is used only to turn left into a sample offset.
            tempCount = channelCount;
            for (i = 0; i < height; i++)
            {
                // s starts at S for source row top + i, moved right by left whole pixels; d starts
                // at S for destination row i. Example: left 5 with 3 channels skips 15 samples.
                s = img_src.S(top + i) + left * tempCount;
                d = img_dst.S(i);
                // The element type is chosen by BitsPerChannel; a depth other than 8, 16 or 32
                // copies nothing and leaves the destination as created.
                switch (img_src.BitsPerChannel)
                {
                    case 8: {
                        // Each depth copies width pixels of channelCount samples one element at a
                        // time, advancing s and d together.
                        byte[] pSrc = (byte[])img_src.A;
                        byte[] pDst = (byte[])img_dst.A;
                        for (j = 0; j < width; j++)
                        {
                            for (k = 0; k < channelCount; k++)
                            {
                                pDst[d++] = pSrc[s++];
                            }
                        }
                        break;
                    }

                    case 16: {
                        short[] pSrc = (short[])img_src.A;
                        short[] pDst = (short[])img_dst.A;
                        for (j = 0; j < width; j++)
                        {
                            for (k = 0; k < channelCount; k++)
                            {
                                pDst[d++] = pSrc[s++];
                            }
                        }
                        break;
                    }

                    case 32: {
                        int[] pSrc = (int[])img_src.A;
                        int[] pDst = (int[])img_dst.A;
                        for (j = 0; j < width; j++)
                        {
                            for (k = 0; k < channelCount; k++)
                            {
                                pDst[d++] = pSrc[s++];
                            }
                        }
                        break;
                    }
                }
            }

            return img_dst;
        }

        /// <summary>
        /// Interpolates an array of 8-bit samples.
        /// </summary>
        /// <param name="dstImg">The destination DIB.</param>
        /// <param name="srcImg">The source DIB.</param>
        /// <param name="vscale">The vertical scale.</param>
        /// <param name="filtWidth">The filter width.</param>
        /// <param name="filtHeight">The filter height.</param>
        /// <param name="pitch">The pitch of the array.</param>
        /// <param name="vpad">Vertical pad value, for avoiding edge artifacts.</param>
        /// <param name="index_array">The index array.</param>
        /// <param name="weight_array">The weight array.</param>
        private static void InterpolateSamples8(SK dstImg, SK srcImg, double vscale, int filtWidth, int filtHeight,
                              int pitch, int vpad,
                              int[] index_array, int[,] weight_array)
        {
            // Fixed-point filtering for byte samples. For each destination row, it sums filtHeight
            // source rows, each through filtWidth horizontal taps, into one accumulator per
            // destination sample. It then shifts out 20 fractional bits and clamps the result into
            // the byte range.
            byte[] src = (byte[])srcImg.A;
            byte[] dest = (byte[])dstImg.A;
            int dstOffset = 0;
            int rowIncrement = srcImg.P();
            // One accumulator per destination sample, where pitch is destination width times
            // channels. An int is wide enough: a 255 sample times the full weight 1048576 is
            // 267,386,880.
            int[] sample_accum = new int[pitch];

            double row_offset = 0.0;
            for (int line = 0; line < dstImg.Height; line++)
            {
                // The centre source row is row_offset rounded half up, and row_offset grows by
                // vscale per destination row. Example: vscale 2.5 gives centres 0, 3, 5, 8.
                int line_start = (int)(row_offset + 0.5);
                // dstOffset starts one before the row's first index because each write below
                // pre-increments it.
                dstOffset = dstImg.S(line) - 1;
                // Accumulators are cleared for each destination row because every row sums from
                // scratch.
                System.Array.Clear(sample_accum, 0, sample_accum.Length);

                for (int yf = 0; yf < filtHeight; yf++)
                {
                    int offset;
                    // Filter rows run from vpad rows above the centre row downward; rows past the
                    // top or bottom edge repeat the edge row.
                    int srcRow = line_start + yf - vpad;
                    if (srcRow < 0)
                        srcRow = 0;
                    else if (srcRow >= srcImg.Height)
                        srcRow = srcImg.Height - 1;
                    offset = srcRow * rowIncrement;

                    int i, end;
                    // w runs through index_array without resetting between taps: tap i uses
                    // entries i*pitch through i*pitch + pitch - 1, one per destination sample,
                    // matching the tap-major table FilterResample builds.
                    int w = -1;

                    for (i = 0, end = filtWidth; i < end; i++)
                    {
                        // Weights are 20-bit fixed point, so 1048576 stands for 1.0, and negative
                        // weights subtract.
                        int weight = weight_array[yf, i];
                        if (srcImg.Signed)
                        {
                            for (int x = 0; x < sample_accum.Length; x++)
                            {
                                // Signed bytes are read through sbyte, so each value contributes
                                // with its sign rather than as 0 to 255.
                                sample_accum[x] += ((sbyte)src[offset + index_array[++w]]) * weight;
                            }
                        }
                        else
                        {
                            for (int x = 0; x < sample_accum.Length; x++)
                            {
                                sample_accum[x] += src[offset + index_array[++w]] * weight;
                            }
                        }
                    }
                }

                if (srcImg.Signed)
                {
                    for (int x = 0; x < sample_accum.Length; x++)
                    {
                        // The arithmetic shift by 20 undoes the weight scaling, rounding toward
                        // negative infinity. Results are clamped to -127..127. 129 is the byte
                        // whose sbyte reading is -127, and in-range negatives cast to byte keep
                        // their sbyte meaning.
                        int sval = (sample_accum[x] >> 20);
                        dest[++dstOffset] = (byte)(sval > 127 ? 127 : (sval < -127 ? 129 : sval));
                    }
                }
                else
                {
                    for (int x = 0; x < sample_accum.Length; x++)
                    {
                        // Unsigned results are clamped to 0..255. Example: weights summing to
                        // 1048576 over samples that are all 200 accumulate 209,715,200, which
                        // shifts back to 200.
                        int sval = (sample_accum[x] >> 20);
                        dest[++dstOffset] = (byte)(sval > 255 ? 255 : (sval < 0 ? 0 : sval));
                    }
                }

                row_offset += vscale;
            }
        }

        /// <summary>
        /// Interpolates an array of 16-bit samples.
        /// </summary>
        /// <param name="dstImg">The destination DIB.</param>
        /// <param name="srcImg">The source DIB.</param>
        /// <param name="vscale">The vertical scale.</param>
        /// <param name="filtWidth">The filter width.</param>
        /// <param name="filtHeight">The filter height.</param>
        /// <param name="pitch">The pitch of the array.</param>
        /// <param name="vpad">Vertical pad value, for avoiding edge artifacts.</param>
        /// <param name="index_array">The index array.</param>
        /// <param name="weight_array">The weight array.</param>
        private static void InterpolateSamples16(SK dstImg, SK srcImg, double vscale, int filtWidth, int filtHeight,
                              int pitch, int vpad,
                              int[] index_array, int[,] weight_array)
        {
            // Same algorithm as InterpolateSamples8 for short samples.
            short[] src = (short[])srcImg.A;
            short[] dest = (short[])dstImg.A;
            int dstOffset = 0;
            int rowIncrement = srcImg.P();
            // Accumulators are long because a 65535 sample times 1048576 is about 6.9e10, beyond
            // the int range.
            long[] sample_accum = new long[pitch];

            double row_offset = 0.0;
            for (int line = 0; line < dstImg.Height; line++)
            {
                int line_start = (int)(row_offset + 0.5);
                dstOffset = dstImg.S(line) - 1;
                System.Array.Clear(sample_accum, 0, sample_accum.Length);

                for (int yf = 0; yf < filtHeight; yf++)
                {
                    int offset;
                    int srcRow = line_start + yf - vpad;
                    if (srcRow < 0)
                        srcRow = 0;
                    else if (srcRow >= srcImg.Height)
                        srcRow = srcImg.Height - 1;
                    offset = srcRow * rowIncrement;

                    int i, end;
                    int w = -1;

                    for (i = 0, end = filtWidth; i < end; i++)
                    {
                        // The weight is widened to long, so each product is computed in 64 bits
                        // before it is accumulated.
                        long weight = weight_array[yf, i];
                        if (srcImg.Signed)
                        {
                            for (int x = 0; x < sample_accum.Length; x++)
                            {
                                // short is already signed, so this branch needs no
                                // reinterpretation; the unsigned branch reads through ushort so
                                // high values count as large positives.
                                sample_accum[x] += src[offset + index_array[++w]] * weight;
                            }
                        }
                        else
                        {
                            for (int x = 0; x < sample_accum.Length; x++)
                            {
                                sample_accum[x] += ((ushort)src[offset + index_array[++w]]) * weight;
                            }
                        }

                    }
                }

                if (srcImg.Signed)
                {
                    for (int x = 0; x < sample_accum.Length; x++)
                    {
                        int sval = (int)(sample_accum[x] >> 20);
                        // Signed results are clamped to -32767..32767.
                        dest[++dstOffset] = (short)(sval > 32767 ? 32767 : (sval < -32767 ? -32767 : sval));
                    }
                }
                else
                {
                    for (int x = 0; x < sample_accum.Length; x++)
                    {
                        int sval = (int)(sample_accum[x] >> 20);
                        // Unsigned results are clamped to 0..65535. 65535 does not fit a short, so
                        // the upper clamp stores -1, whose ushort reading is 65535. In-range
                        // values above 32767 wrap to the negative short with the same bits; for
                        // example 40000 is stored as -25536.
                        dest[++dstOffset] = (short)(sval < 0 ? 0 : (sval > 65535 ? -1 : sval));
                    }
                }

                row_offset += vscale;
            }
        }

        /// <summary>
        /// Interpolates an array of 32-bit samples.
        /// </summary>
        /// <param name="dstImg">The destination DIB.</param>
        /// <param name="srcImg">The source DIB.</param>
        /// <param name="vscale">The vertical scale.</param>
        /// <param name="filtWidth">The filter width.</param>
        /// <param name="filtHeight">The filter height.</param>
        /// <param name="pitch">The pitch of the array.</param>
        /// <param name="vpad">Vertical pad value, for avoiding edge artifacts.</param>
        /// <param name="index_array">The index array.</param>
        /// <param name="weight_array">The weight array.</param>
        private static void InterpolateSamples32(SK dstImg, SK srcImg, double vscale, int filtWidth, int filtHeight,
                              int pitch, int vpad,
                              int[] index_array, int[,] weight_array)
        {
            // Same algorithm for int samples, with long weights and long accumulators.
            int[] src = (int[])srcImg.A;
            int[] dest = (int[])dstImg.A;
            int dstOffset = 0;
            int rowIncrement = srcImg.P();
            long[] sample_accum = new long[pitch];

            double row_offset = 0.0;
            for (int line = 0; line < dstImg.Height; line++)
            {
                int line_start = (int)(row_offset + 0.5);
                dstOffset = dstImg.S(line) - 1;
                System.Array.Clear(sample_accum, 0, sample_accum.Length);

                for (int yf = 0; yf < filtHeight; yf++)
                {
                    int offset;
                    int srcRow = line_start + yf - vpad;
                    if (srcRow < 0)
                        srcRow = 0;
                    else if (srcRow >= srcImg.Height)
                        srcRow = srcImg.Height - 1;
                    offset = srcRow * rowIncrement;

                    int i, end;
                    int w = -1;

                    for (i = 0, end = filtWidth; i < end; i++)
                    {
                        long weight = weight_array[yf, i];
                        if (srcImg.Signed)
                        {
                            for (int x = 0; x < sample_accum.Length; x++)
                            {
                                sample_accum[x] += src[offset + index_array[++w]] * weight;
                            }
                        }
                        else
                        {
                            for (int x = 0; x < sample_accum.Length; x++)
                            {
                                // Unsigned samples are read through uint, so values with the top
                                // bit set count as large positives; even 4294967295 times 1048576
                                // fits in a long.
                                sample_accum[x] += ((uint)src[offset + index_array[++w]]) * weight;
                            }
                        }
                    }
                }

                if (srcImg.Signed)
                {
                    for (int x = 0; x < sample_accum.Length; x++)
                    {
                        // Signed results are clamped to -2147483647..2147483647.
                        long sval = (sample_accum[x] >> 20);
                        dest[++dstOffset] = (sval < -2147483647 ? -2147483647
                                            : (sval > 2147483647 ? (int)Int32.MaxValue :
                                            (int)sval));
                    }
                }
                else
                {
                    for (int x = 0; x < sample_accum.Length; x++)
                    {
                        long sval = (sample_accum[x] >> 20);
                        // Unsigned results are clamped to 0..4294967295. The upper bound stores
                        // -1, the int whose uint reading is 4294967295. Values above int.MaxValue
                        // wrap into the negative ints with the same bits.
                        dest[++dstOffset] = (sval < 0 ? 0 : (sval > 4294967295L ? -1 :
                                            (int)sval));
                    }
                }

                row_offset += vscale;
            }

        }

        /// <summary>
        /// Kernel shape: takes a tap's signed distance from the kernel centre, the kernel radius
        /// and the caller's sharpness, and returns that tap's raw weight before normalization.
        /// </summary>
        private delegate double FilterFunction(double diff, double scalefactor, double sharpness);

        /// <summary>
        /// Resamples a DIB with a weighted filter kernel.
        /// </summary>
        /// <param name="dstImg">The destination DIB.</param>
        /// <param name="srcImg">The source DIB.</param>
        /// <param name="filter">The filter to be used.</param>
        /// <param name="sharpness">The sharpness value to be passed to the filter.</param>
        /// <param name="symmetric">When true, use a symmetric filter.</param>
        private static void FilterResample(SK dstImg, SK srcImg, WX.FilterFunction filter, double sharpness, bool symmetric)
        {
            // Width and height of destination DIB.
            int dest_width = dstImg.Width, dest_height = dstImg.Height;
            // Width and height of source DIB.
            int src_width = srcImg.Width, src_height = srcImg.Height;
            // Channels per pixel.
            int channelCount = srcImg.ChannelCount;
            // bit_depth picks the accumulator at the end; channelCount comes from the source and
            // also sets the destination pitch.
            int bit_depth = srcImg.BitsPerChannel;

            // Compute filter width and scaling factors
            double vscale = (src_height - 1) / (double)(dest_height - 1);
            // The scales map the first and last destination pixel onto the first and last source
            // pixel, hence the minus ones. Example: 101 source rows onto 11 give vscale 10, so
            // destination row 10 lands on source row 100.
            double hscale = (src_width - 1) / (double)(dest_width - 1);
            // Half-widths are the scale plus one, truncated, and a symmetric kernel halves them.
            // Example: vscale 10 gives a half-height of 11, or 5 when symmetric, so the filter
            // height is 23 or 11.
            int filt_halfwidth = (int)(hscale + 1);
            int filt_halfheight = (int)(vscale + 1);
            if (symmetric)
            {
                filt_halfwidth /= 2;
                filt_halfheight /= 2;
            }

            int i, j, n, s, t_row_start;
            double row_offset = 0.0;
            int filt_width = filt_halfwidth * 2 + 1;
            int filt_height = filt_halfheight * 2 + 1;
            // The index table has one entry per destination sample per horizontal tap, stored
            // tap-major with pitch entries per tap.
            int pitch = dest_width * channelCount;
            int[] index_array = new int[filt_width * pitch];
            double[,] weight_array = new double[filt_height, filt_width];
            // weight_array holds the real-valued kernel, and weights holds the same values in
            // fixed point for the accumulators.
            int[,] weights = new int[filt_height, filt_width];

            // Step 1: Build weight array -- Create the kernel
            // The kernel is a 2-d array weighted by the interpolation
            // function supplied by the caller.
            double weight;
            double total = 0.0;
            // The step between taps is the scale divided by its integer part, so a whole-number
            // scale steps by exactly 1. The callers use this path only when both scales exceed
            // 1.4, so the integer part is at least 1.
            double htemp = hscale / (int)hscale;
            double vtemp = vscale / (int)vscale;

            srcImg.P();

            // Distances start at -(half-width * step), which is -(scale + step) for a full kernel,
            // and rise by one step per tap, so the taps are centred. The radius handed to the
            // filter is scale + step. For example, vscale 10.09 with step 1.009 starts at -11.099
            // with radius 11.099.
            double vdiff = -filt_halfheight * vtemp;
            for (s = 0; s < filt_height; s++)
            {
                // The vertical weight is computed once per kernel row and multiplied into each
                // column's horizontal weight.
                double vinterp = filter(vdiff, vscale + vtemp, sharpness);
                double col_diff = -filt_halfwidth * htemp;

                for (j = 0; j < filt_width; j++)
                {
                    double interp = filter(col_diff, hscale + htemp, sharpness);
                    weight = interp * vinterp;
                    // A plain product of two negative weights would be positive; this keeps it
                    // negative, so a tap that is negative along both axes still subtracts.
                    // Example: -0.1 and -0.2 give -0.02, not 0.02.
                    if (interp < 0d && vinterp < 0d)
                        weight = -weight;
                    // total sums every tap so the kernel can be scaled to a sum of 1 below.
                    total += weight;
                    weight_array[s, j] = weight;
                    col_diff += htemp;
                }
                vdiff += vtemp;
            }

            // Multiplying by the reciprocal makes the weights sum to 1, so a flat area keeps its
            // level after filtering.
            total = 1.0 / total;
            for (s = 0; s < filt_height; s++)
            {
                for (j = 0; j < filt_width; j++)
                {
                    weight = weight_array[s, j] * total;
                    // Converts to 20-bit fixed point (1048576 is 2^20), rounding halves away from
                    // zero, which matches the shift by 20 in the accumulators. Example: 0.25
                    // becomes 262144, and -0.1 becomes -104858.
                    if (weight < 0d)
                        weights[s, j] = (int)(weight * 1048576.0 - 0.5);
                    else
                        weights[s, j] = (int)(weight * 1048576.0 + 0.5);
                }
            }

            // Step 2: Build index arrays -- Map kernel taps to source columns
            n = 0;
            // For each tap offset j, the inner loop walks every destination column, so the table
            // comes out tap-major as the accumulators expect.
            for (j = -filt_halfwidth; j <= filt_halfwidth; j++)
            {
                int w, x;
                row_offset = 0.0;
                for (i = 0; i < dest_width; i++)
                {
                    // The centre source column is row_offset rounded half up, and row_offset steps
                    // by hscale per destination column.
                    t_row_start = (int)(row_offset + 0.5);

                    // Taps off either edge repeat the first or last source pixel. Example: hscale
                    // 2 puts destination column 3 at centre 6, so taps -1..1 read columns 5, 6 and
                    // 7, stored as 15..17, 18..20 and 21..23 with 3 channels.
                    if (t_row_start + j < 0)
                        w = 0;
                    else if (t_row_start + j >= src_width)
                        w = (src_width - 1) * channelCount;
                    else
                        w = (t_row_start + j) * channelCount;

                    // Each channel gets its own index: the pixel's base plus the channel number.
                    for (x = 0; x < channelCount; x++)
                        index_array[n++] = w + x;

                    row_offset += hscale;
                }
            }

            // filt_halfheight is passed as the vertical pad, which centres the filter rows on each
            // destination row's source row. Any other depth writes nothing.
            switch (bit_depth)
            {
                case 8: WX.InterpolateSamples8(dstImg, srcImg, vscale, filt_width, filt_height, pitch, filt_halfheight, index_array, weights); break;
                case 16: WX.InterpolateSamples16(dstImg, srcImg, vscale, filt_width, filt_height, pitch, filt_halfheight, index_array, weights); break;
                case 32: WX.InterpolateSamples32(dstImg, srcImg, vscale, filt_width, filt_height, pitch, filt_halfheight, index_array, weights); break;
            }

        }

        /// <summary>
        /// Linear filter used by bilinear mode.
        /// </summary>
        /// <param name="diff">The distance from the kernel center.</param>
        /// <param name="scalefactor">The kernel radius.</param>
        /// <param name="sharpness">Corresponds to <c>Sharpness</c> property of bilinear mode.</param>
        /// <returns>Returns the filter weight.</returns>
        private static double BilinearFilter(double diff, double scalefactor, double sharpness)
        {
            // compensate for negative values
            if (diff < 0) diff = -diff;
            // Linear ramp blended toward 0.5 by sharpness: the triangle 1 - d/r is shifted to
            // centre on 0.5, scaled by sharpness and shifted back. With sharpness 1, d 2 and r 4
            // give 0.5; with sharpness 0, every tap weighs 0.5, which becomes a flat box once
            // normalized.
            double result = ((1.0 - diff / scalefactor - 0.5) * sharpness) + 0.5;
            return result;
        }

        /// <summary>
        /// Linearly interpolates and array of samples.
        /// </summary>
        /// <param name="array">Outbound array.</param>
        /// <param name="img">DIB that that array is an offset into.</param>
        /// <param name="offset">Offset of current line of array into DIB.</param>
        /// <param name="fractpart">Fractional part of source coordinate.</param>
        /// <param name="pixl_array">Inbound index array for the lower samples.</param>
        /// <param name="pixh_array">Inbound index array for the upper samples.</param>
        private static void LinearInterpolateRow(Array array, SK img, int offset, double[] fractpart, int[] pixl_array, int[] pixh_array)
        {
            byte[] img_8bit;
            byte[] temp_8bit;
            short[] img_16bit;
            short[] temp_16bit;
            int[] img_30bit;
            int[] temp_30bit;

            int i;
            // Horizontal pass for bilinear: each output element is the low sample plus fractpart
            // times (high - low), read from the row starting at offset, then truncated toward zero
            // by the cast.
            switch (img.BitsPerChannel)
            {
                case 8:
                    img_8bit = (byte[])img.A;
                    temp_8bit = (byte[])array;
                    if (img.Signed)
                    {
                        for (i = 0; i < array.Length; i++)
                        {
                            // Example: low 100, high 200 and fraction 0.25 give 125. Signed bytes
                            // are read through sbyte so the blend uses their signed values, and
                            // the cast stores the result's bit pattern.
                            temp_8bit[i] = (byte)((sbyte)img_8bit[offset + pixl_array[i]] + fractpart[i] * ((sbyte)img_8bit[offset + pixh_array[i]] - (sbyte)img_8bit[offset + pixl_array[i]]));
                        }
                    }
                    else
                    {
                        for (i = 0; i < array.Length; i++)
                        {
                            temp_8bit[i] = (byte)(img_8bit[offset + pixl_array[i]] + fractpart[i] * (img_8bit[offset + pixh_array[i]] - img_8bit[offset + pixl_array[i]]));
                        }
                    }
                    break;

                case 16:
                    img_16bit = (short[])img.A;
                    temp_16bit = (short[])array;
                    if (img.Signed)
                    {
                        for (i = 0; i < array.Length; i++)
                        {
                            temp_16bit[i] = (short)(img_16bit[offset + pixl_array[i]] + fractpart[i] * (img_16bit[offset + pixh_array[i]] - img_16bit[offset + pixl_array[i]]));
                        }
                    }
                    else
                    {
                        for (i = 0; i < array.Length; i++)
                        {
                            // Unsigned shorts are read through ushort so values above 32767 blend
                            // as large positives; the result is stored as the short with the same
                            // low bits.
                            temp_16bit[i] = (short)((ushort)img_16bit[offset + pixl_array[i]] + fractpart[i] * ((ushort)img_16bit[offset + pixh_array[i]] - (ushort)img_16bit[offset + pixl_array[i]]));
                        }
                    }
                    break;

                case 32:
                    img_30bit = (int[])img.A;
                    temp_30bit = (int[])array;
                    for (i = 0; i < array.Length; i++)
                    {
                        if (img.Signed)
                            temp_30bit[i] = (int)(img_30bit[offset + pixl_array[i]] + fractpart[i] * ((long)img_30bit[offset + pixh_array[i]] - img_30bit[offset + pixl_array[i]]));
                        else
                            temp_30bit[i] = (int)(uint)((uint)img_30bit[offset + pixl_array[i]] + fractpart[i] * ((long)(uint)img_30bit[offset + pixh_array[i]] - (uint)img_30bit[offset + pixl_array[i]]));
                    }
                    break;
            }
        }

        /// <summary>
        /// Bilinearly interpolates a DIB.
        /// </summary>
        /// <param name="dstImage">The destination DIB.</param>
        /// <param name="srcImage">The source DIB.</param>
        /// <param name="sharpness">The sharpness to be passed to the filter.</param>
        private static void BilinearResample(SK dstImage, SK srcImage, double sharpness)
        {
            // Both scales above 1.4 means shrinking strongly in both directions. Two-tap blending
            // would then pass over source samples between taps, so the symmetric filter kernel is
            // used instead.
            double vscale = (srcImage.Height - 1) / (double)(dstImage.Height - 1);
            double hscale = (srcImage.Width - 1) / (double)(dstImage.Width - 1);

            // Handle large zoom factors using generic filter
            if (vscale > 1.4 && hscale > 1.4)
            {
                FilterResample(dstImage, srcImage, WX.BilinearFilter, sharpness, true);
                return;
            }

            int i, j, n, f;
            double row_offset = 0.0;
            int pitch = dstImage.Width * dstImage.ChannelCount;

            double[] fractparts = new double[dstImage.Width * dstImage.ChannelCount];
            int[] indices_low = new int[dstImage.Width * dstImage.ChannelCount];
            int[] indices_high = new int[dstImage.Width * dstImage.ChannelCount];
            int src_offsetLimit = (srcImage.Width - 1) * srcImage.ChannelCount;

            // Each destination sample gets a lower and an upper source index and the fraction
            // between them; all rows share this table. Example: hscale 0.5 puts column 3 at 1.5,
            // so it blends pixels 1 and 2 with fraction 0.5.
            n = 0;
            for (i = 0; i < dstImage.Width; i++)
            {
                int offset_low = (int)row_offset;
                double fractpart = row_offset - offset_low;
                offset_low = offset_low * dstImage.ChannelCount;
                int offset_high = offset_low + dstImage.ChannelCount;

                // Indices past the last source pixel are pulled back to it, so the final columns
                // blend the last pixel with itself.
                if (offset_low > src_offsetLimit)
                    offset_low = src_offsetLimit;

                if (offset_high > src_offsetLimit)
                    offset_high = src_offsetLimit;

                for (j = 0; j < dstImage.ChannelCount; j++)
                {
                    fractparts[n] = fractpart;
                    indices_low[n] = offset_low + j;
                    indices_high[n] = offset_high + j;
                    n++;
                }

                row_offset += hscale;
            }
            // temp1 and temp2 hold the horizontally interpolated upper and lower source rows. The
            // last offsets start at -1 so the first destination row computes both.
            Array temp1 = Array.CreateInstance(srcImage.A.GetType().GetElementType(), dstImage.Width * dstImage.ChannelCount);
            Array temp2 = Array.CreateInstance(srcImage.A.GetType().GetElementType(), dstImage.Width * dstImage.ChannelCount);
            int offset1 = 0;
            int offset2 = 0;
            int last_offset1 = -1, last_offset2 = -1;

            // Both row offsets are capped at this value, so the bottom destination rows use the
            // last source row for both lines.
            int src_offsetMax = srcImage.P() * (srcImage.Height - 1);
            row_offset = 0.0;
            int dst_offset;

            for (i = 0; i < dstImage.Height; i++)
            {
                // The upper source row is row_offset truncated; the lower row's offset is the
                // upper one plus P().
                offset1 = srcImage.S((int)row_offset);
                offset2 = offset1 + srcImage.P();

                if (offset1 > src_offsetMax)
                    offset1 = src_offsetMax;

                if (offset2 > src_offsetMax)
                    offset2 = src_offsetMax;

                dst_offset = dstImage.S(i);

                // Only do this part if the source line changes
                if (offset1 != last_offset1)
                {
                    // If the upper of the two source lines is the same
                    // as the one we did last iteration, just copy the lower
                    // destination line to the upper destination line
                    //
                    if (offset1 == last_offset2)
                        temp2.CopyTo(temp1, 0);

                    else
                        LinearInterpolateRow(temp1, srcImage, offset1, fractparts, indices_low, indices_high);
                }

                // The lower row is recomputed only when it changed. This must come after the copy
                // above, which reads temp2 before it is overwritten. Example: vscale 0.5 visits
                // source rows 0, 0, 1, 1, 2; the second destination row reuses both buffers, and
                // the third copies temp2 into temp1.
                if (offset2 != last_offset2)
                    LinearInterpolateRow(temp2, srcImage, offset2, fractparts, indices_low, indices_high);

                double fractpart;
                // The vertical fraction is the part of row_offset below the upper row, and it
                // blends the two buffered rows into the destination row.
                fractpart = row_offset - (int)row_offset;
                switch (srcImage.BitsPerChannel)
                {
                    case 8:
                        byte[] buffer;
                        byte[] towards;
                        byte[] temp_8Bit;
                        buffer = (byte[])temp1;
                        towards = (byte[])temp2;
                        temp_8Bit = (byte[])dstImage.A;
                        if (srcImage.Signed)
                        {
                            for (f = 0; f < pitch; f++)
                            {
                                // Same signed reading and truncating cast as the horizontal pass.
                                temp_8Bit[dst_offset] = (byte)((sbyte)buffer[f] + fractpart * ((sbyte)towards[f] - (sbyte)buffer[f]));
                                dst_offset++;
                            }
                        }
                        else
                        {
                            for (f = 0; f < pitch; f++)
                            {
                                temp_8Bit[dst_offset] = (byte)(buffer[f] + fractpart * (towards[f] - buffer[f]));
                                dst_offset++;
                            }
                        }
                        break;
                    case 16:
                        short[] sBuffer;
                        short[] sTowards;
                        short[] sTemp_16Bit;
                        sBuffer = (short[])temp1;
                        sTowards = (short[])temp2;
                        sTemp_16Bit = (short[])dstImage.A;
                        if (srcImage.Signed)
                        {
                            for (f = 0; f < pitch; f++)
                            {
                                sTemp_16Bit[dst_offset] = (short)(sBuffer[f] + fractpart * (sTowards[f] - sBuffer[f]));
                                dst_offset++;
                            }
                        }
                        else
                        {
                            for (f = 0; f < pitch; f++)
                            {
                                sTemp_16Bit[dst_offset] = (short)((ushort)sBuffer[f] + fractpart * ((ushort)sTowards[f] - (ushort)sBuffer[f]));
                                dst_offset++;
                            }
                        }
                        break;

                    case 32:
                        int[] iBuffer = (int[])temp1;
                        int[] iTowards = (int[])temp2;
                        int[] i30bit = (int[])dstImage.A;
                        for (f = 0; f < pitch; f++)
                        {
                            // 32-bit samples use long differences and, when unsigned, uint reads,
                            // as in LinearInterpolateRow.
                            if (srcImage.Signed)
                                i30bit[dst_offset] = (int)(iBuffer[f] + fractpart * ((long)iTowards[f] - iBuffer[f]));
                            else
                                i30bit[dst_offset] = (int)(uint)((uint)iBuffer[f] + fractpart * ((long)(uint)iTowards[f] - (uint)iBuffer[f]));
                            dst_offset++;
                        }
                        break;
                }

                // Remembering both offsets lets the next destination row detect which buffers it
                // can reuse.
                last_offset1 = offset1;
                last_offset2 = offset2;

                // Row positions accumulate vscale in floating point, so destination row k sits at
                // about k times vscale in the source.
                row_offset += vscale;
            }
        }

        /// <summary>
        /// Cubic filter used by bicubic mode.
        /// </summary>
        /// <param name="diff">The distance from the kernel center.</param>
        /// <param name="scalefactor">The kernel radius.</param>
        /// <param name="sharpness">Corresponds to <c>Sharpness</c> property of bicubic mode.</param>
        /// <returns>Returns the filter weight.</returns>
        private static double BicubicFilter(double diff, double scalefactor, double sharpness)
        {
            if (diff < 0) diff = -diff;

            double result;
            double squaredDiff = diff * diff;
            double cubedDiff = squaredDiff * diff;
            double squaredScaleFactor = scalefactor * scalefactor;
            double cubedScaleFactor = squaredScaleFactor * scalefactor;
            // Smoothstep shape 1 - 3(d/r)^2 + 2(d/r)^3, blended toward 0.5 by sharpness like the
            // bilinear filter. With sharpness 1, the weight is 1 at the centre, 0.5 at half the
            // radius and 0 at the radius.
            result = ((1.0 - (3.0 * squaredDiff / squaredScaleFactor) + (2.0 * cubedDiff / cubedScaleFactor) - 0.5) * sharpness) + 0.5;

            return result;
        }

        /// <summary>
        /// Cubic interpolates an array of samples.
        /// </summary>
        /// <param name="img">DIB that that array is an offset into.</param>
        /// <param name="array">Outbound array.</param>
        /// <param name="offset">Offset of current line of array into DIB.</param>
        /// <param name="scale">Scaling factor.</param>
        private static void CubicInterpolateRow(Array array, SK img, int offset, double scale)
        {
            int i, j;
            int channelCount = img.ChannelCount;
            int temp = 0;
            int length = array.Length / channelCount;
            double increment = 0.0;
            // maxRow is the index of the row's last pixel, so positions past the right edge repeat
            // it.
            int maxRow = (img.Width - 1) * channelCount + offset;

            bool signed = img.Signed;
            byte[] img_8bit;
            byte[] temp_8bit;
            short[] img_16bit;
            short[] temp_16bit;
            int[] img_30bit;
            int[] temp_30bit;

            // Horizontal pass for bicubic: each output pixel blends the source pixel at
            // floor(increment) with the next one. With coeff = -2 times their difference and
            // coeff2 = 3 times it, low + coeff*f^3 + coeff2*f^2 equals low plus the difference
            // times 3f^2 - 2f^3.
            for (i = 0; i < length; i++)
            {
                int pos_high;
                int pos_low = (int)increment;
                double frac = increment - pos_low;

                // Example: scale 0.5 puts output pixel 3 at 1.5, giving pixels 1 and 2 with frac
                // 0.5; with 3 channels and offset 0 they start at indices 3 and 6.
                pos_low = pos_low * channelCount + offset;

                pos_high = pos_low + channelCount;

                if (pos_low > maxRow)
                {
                    pos_low = maxRow;
                }
                if (pos_high > maxRow)
                {
                    pos_high = maxRow;
                }

                double frac2 = frac * frac;
                double frac3 = frac2 * frac;
                double coeff;
                double coeff2;
                switch (img.BitsPerChannel)
                {
                    case 8:
                        img_8bit = (byte[])img.A;
                        temp_8bit = (byte[])array;
                        if (signed)
                        {
                            for (j = 0; j < channelCount; j++)
                            {
                                coeff = -2 * ((sbyte)img_8bit[pos_high + j] - (sbyte)img_8bit[pos_low + j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                // Example: low 100, high 200 and frac 0.25 give coeff -200 and
                                // coeff2 300, so 100 - 3.125 + 18.75 = 115.625, stored as 115.
                                temp_8bit[temp++] = (byte)((sbyte)img_8bit[pos_low + j] + coeff * frac3 + coeff2 * frac2);
                            }
                        }
                        else
                        {

                            for (j = 0; j < channelCount; j++)
                            {
                                coeff = -2 * (img_8bit[pos_high + j] - img_8bit[pos_low + j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                temp_8bit[temp++] = (byte)(img_8bit[pos_low + j] + coeff * frac3 + coeff2 * frac2);
                            }
                        }
                        break;

                    case 16:
                        img_16bit = (short[])img.A;
                        temp_16bit = (short[])array;
                        if (signed)
                        {
                            for (j = 0; j < channelCount; j++)
                            {
                                coeff = -2 * (img_16bit[pos_high + j] - img_16bit[pos_low + j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                temp_16bit[temp++] = (short)(img_16bit[pos_low + j] + coeff * frac3 + coeff2 * frac2);
                            }
                        }
                        else
                        {
                            for (j = 0; j < channelCount; j++)
                            {
                                coeff = -2 * ((ushort)img_16bit[pos_high + j] - (ushort)img_16bit[pos_low + j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                temp_16bit[temp++] = (short)((ushort)img_16bit[pos_low + j] + coeff * frac3 + coeff2 * frac2);
                            }
                        }
                        break;

                    case 32:
                        img_30bit = (int[])img.A;
                        temp_30bit = (int[])array;
                        for (j = 0; j < channelCount; j++)
                        {
                            if (signed)
                                coeff = -2 * ((long)img_30bit[pos_high + j] - img_30bit[pos_low + j]);
                            else
                                coeff = -2 * ((long)(uint)img_30bit[pos_high + j] - (uint)img_30bit[pos_low + j]);
                            coeff2 = coeff * -3.0 / 2.0;
                            if (signed)
                                temp_30bit[temp++] = (int)(img_30bit[pos_low + j] + coeff * frac3 + coeff2 * frac2);
                            else
                                temp_30bit[temp++] = (int)(uint)((uint)img_30bit[pos_low + j] + coeff * frac3 + coeff2 * frac2);
                        }
                        break;
                }
                // increment advances by the scale for each output pixel; positions are recomputed
                // for every row rather than precomputed as in the bilinear path.
                increment += scale;
            }
        }

        /// <summary>
        /// Cubic interpolates a DIB.
        /// </summary>
        /// <param name="dstImg">The destination DIB.</param>
        /// <param name="srcImg">The source DIB.</param>
        /// <param name="sharpness">The sharpness to be passed to the filter.</param>
        /// <param name="maxHorizScaleFactor">When nonzero, the horizontal scale factor is raised to at least this value.</param>
        /// <param name="maxVertScaleFactor">When nonzero, the vertical scale factor is raised to at least this value.</param>
        private static void BicubicResample(SK dstImg, SK srcImg, double sharpness,
                          double maxHorizScaleFactor, double maxVertScaleFactor)
        {
            double vScale = (srcImg.Height - 1) / (double)(dstImg.Height - 1);
            double hScale = (srcImg.Width - 1) / (double)(dstImg.Width - 1);

            // A nonzero factor only ever raises a scale. Example: hScale 0.5 with a factor of 2
            // becomes 2, and if the vertical scale is also raised past 1.4, even an enlargement
            // goes through the filter path below.
            if ((maxHorizScaleFactor != 0) && (maxHorizScaleFactor > hScale))
                hScale = maxHorizScaleFactor;
            if ((maxVertScaleFactor != 0) && (maxVertScaleFactor > vScale))
                vScale = maxVertScaleFactor;

            // Strong reduction in both directions uses the full, non-symmetric kernel, twice the
            // half-width the bilinear path uses.
            if (vScale > 1.4 && hScale > 1.4)
            {
                FilterResample(dstImg, srcImg, WX.BicubicFilter, sharpness, false);
                return;
            }

            int i, j;
            double increment = 0.0;
            int pitch = dstImg.ChannelCount * dstImg.Width;
            // top and bottom buffer the horizontally interpolated upper and lower source rows,
            // reused under the same rules as in BilinearResample.
            Array top = Array.CreateInstance(srcImg.A.GetType().GetElementType(), pitch);
            Array bottom = Array.CreateInstance(srcImg.A.GetType().GetElementType(), pitch);
            int topOffset = 0;
            int bottomOffset = 0;
            int last_topOffset = -1;
            int last_bottomOffset = -1;
            int dstOffset;
            int maxOffset = srcImg.P() * (srcImg.Height - 1);

            for (i = 0; i < dstImg.Height; i++)
            {
                topOffset = srcImg.S((int)increment);
                bottomOffset = topOffset + srcImg.P();

                if (topOffset > maxOffset)
                {
                    topOffset = maxOffset;
                }
                if (bottomOffset > maxOffset)
                {
                    bottomOffset = maxOffset;
                }

                dstOffset = dstImg.S(i);

                // Only do this part if the source line changes
                if (topOffset != last_topOffset)
                {
                    // If the upper of the two source lines is the same 
                    // as the one we did last iteration, just copy the lower
                    // destination line to the upper destination line
                    // 
                    if (topOffset == last_bottomOffset)
                        bottom.CopyTo(top, 0);
                    else
                        CubicInterpolateRow(top, srcImg, topOffset, hScale);
                }
                // The lower row is refreshed after the copy above, so the copy reads the previous
                // lower row before it changes.
                if (bottomOffset != last_bottomOffset)
                    CubicInterpolateRow(bottom, srcImg, bottomOffset, hScale);

                // The vertical blend applies the same smoothstep weighting to the part of
                // increment below the upper row.
                double fractpart = increment - (int)increment;
                double frac2 = fractpart * fractpart;
                double frac3 = frac2 * fractpart;
                double coeff;
                double coeff2;
                switch (srcImg.BitsPerChannel)
                {
                    case 8:
                        byte[] bArr = (byte[])top;
                        byte[] bArr1 = (byte[])bottom;
                        byte[] bArr2 = (byte[])dstImg.A;
                        if (srcImg.Signed)
                        {
                            for (j = 0; j < pitch; j++)
                            {
                                coeff = -2 * ((sbyte)bArr1[j] - (sbyte)bArr[j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                bArr2[dstOffset] = (byte)((sbyte)bArr[j] + coeff * frac3 + coeff2 * frac2);
                                dstOffset++;
                            }
                        }
                        else
                        {
                            for (j = 0; j < pitch; j++)
                            {
                                coeff = -2 * (bArr1[j] - bArr[j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                bArr2[dstOffset] = (byte)(bArr[j] + coeff * frac3 + coeff2 * frac2);
                                dstOffset++;
                            }
                        }
                        break;
                    case 16:
                        short[] sArr = (short[])top;
                        short[] sArr1 = (short[])bottom;
                        short[] sArr2 = (short[])dstImg.A;
                        if (srcImg.Signed)
                        {
                            for (j = 0; j < pitch; j++)
                            {
                                coeff = -2 * (sArr1[j] - sArr[j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                sArr2[dstOffset] = (short)(sArr[j] + coeff * frac3 + coeff2 * frac2);
                                dstOffset++;
                            }
                        }
                        else
                        {
                            for (j = 0; j < pitch; j++)
                            {
                                coeff = -2 * ((ushort)sArr1[j] - (ushort)sArr[j]);
                                coeff2 = coeff * -3.0 / 2.0;
                                sArr2[dstOffset] = (short)((ushort)sArr[j] + coeff * frac3 + coeff2 * frac2);
                                dstOffset++;
                            }
                        }
                        break;
                    case 32:
                        int[] iArr = (int[])top;
                        int[] iArr1 = (int[])bottom;
                        int[] iArr2 = (int[])dstImg.A;
                        for (j = 0; j < pitch; j++)
                        {
                            if (srcImg.Signed)
                                coeff = -2 * ((long)iArr1[j] - iArr[j]);
                            else
                                coeff = -2 * ((long)(uint)iArr1[j] - (uint)iArr[j]);
                            coeff2 = coeff * -3.0 / 2.0;
                            if (srcImg.Signed)
                                iArr2[dstOffset] = (int)(iArr[j] + coeff * frac3 + coeff2 * frac2);
                            else
                                iArr2[dstOffset] = (int)(uint)((uint)iArr[j] + coeff * frac3 + coeff2 * frac2);
                            dstOffset++;
                        }
                        break;
                }

                last_topOffset = topOffset;
                last_bottomOffset = bottomOffset;

                // increment is the running source row position: its integer part picks the upper
                // row and its fraction sets the weight.
                increment += vScale;
            }
        }

        /// <summary>
        /// Does average-pixel-value interpolation of a DIB.
        /// </summary>
        /// <param name="outDest">The destination DIB.</param>
        /// <param name="inSrc">The source DIB.</param>
        private static void AverageResample(SK outDest, SK inSrc)
        {
            int src_width = inSrc.Width;
            int src_height = inSrc.Height;
            int dest_width = outDest.Width;
            int dest_height = outDest.Height;
            // Scales here are plain size ratios in float, with no minus one. Example: 100 source
            // columns onto 50 give wscale 2.
            float wscale = (float)src_width / (float)dest_width;
            float hscale = (float)src_height / (float)dest_height;

            int col, row, offset1, offset2, delta1, delta2, off1, off2;
            int line_start;
            int channelCount = inSrc.ChannelCount;

            // line_start trails one destination row behind: it starts at S(0) and after each row
            // becomes that row's off1. For row 0, off1 is also S(0), so both rows coincide.
            line_start = inSrc.S(0);
            bool signed = inSrc.Signed;
            for (row = 0; row < dest_height; row++)
            {
                // off1 comes from S for source row floor(row * hscale); off2 is where this
                // destination row is written.
                off1 = inSrc.S((int)(row * hscale));
                off2 = outDest.S(row);
                // Each destination sample averages four source samples: previous row at the
                // previous column (offset1), previous row at this column (delta2), this row at the
                // previous column (delta1) and this row at this column (offset2). For column 0,
                // the previous column is column 0 itself.
                offset1 = line_start;
                delta1 = off1;

                switch (inSrc.BitsPerChannel)
                {
                    case 8:
                        byte[] imgSrc_8Bit = (byte[])inSrc.A;
                        byte[] imgDest_8Bit = (byte[])outDest.A;
                        for (col = 0; col < dest_width; col++)
                        {
                            // Example: with scale 2, destination row 1 column 1 averages source
                            // rows 0 and 2 at columns 0 and 2.
                            int offset = (int)(col * wscale) * channelCount;
                            delta2 = line_start + offset;
                            offset2 = off1 + offset;
                            int i;
                            if (signed)
                            {
                                for (i = 0; i < channelCount; i++)
                                {
                                    // The sum of four signed bytes fits easily in an int, and the
                                    // division by 4 truncates toward zero.
                                    imgDest_8Bit[off2++] = (byte)(
                                        ((sbyte)imgSrc_8Bit[offset1 + i] +
                                        (sbyte)imgSrc_8Bit[delta2 + i] +
                                        (sbyte)imgSrc_8Bit[delta1 + i] +
                                        (sbyte)imgSrc_8Bit[offset2 + i]) / 4);
                                }
                            }
                            else
                            {
                                for (i = 0; i < channelCount; i++)
                                {
                                    imgDest_8Bit[off2++] = (byte)(
                                    (imgSrc_8Bit[offset1 + i] +
                                    imgSrc_8Bit[delta2 + i] +
                                    imgSrc_8Bit[delta1 + i] +
                                    imgSrc_8Bit[offset2 + i]) / 4);
                                }
                            }
                            // This column's positions become the previous column for the next one.
                            offset1 = delta2; 
                            delta1 = offset2;
                        }
                        break;

                    case 16:
                        {
                            short[] imgSrc_16Bit = (short[])inSrc.A;
                            short[] imgDest_16Bit = (short[])outDest.A;
                            for (col = 0; col < dest_width; col++)
                            {
                                int offset = (int)(col * wscale) * channelCount;
                                delta2 = line_start + offset;
                                offset2 = off1 + offset;
                                int i;
                                if (signed)
                                {
                                    for (i = 0; i < channelCount; i++)
                                    {
                                        imgDest_16Bit[off2++] = (short)((imgSrc_16Bit[offset1 + i] + 
                                            imgSrc_16Bit[delta2 + i] + 
                                            imgSrc_16Bit[delta1 + i] + 
                                            imgSrc_16Bit[offset2 + i]) / 4);
                                    }
                                }
                                else
                                {
                                    for (i = 0; i < channelCount; i++)
                                    {
                                        // Unsigned shorts are summed as ushort values in int, at
                                        // most 262,140, before dividing.
                                        imgDest_16Bit[off2++] = (short)(((ushort)imgSrc_16Bit[offset1 + i] +
                                    (ushort)imgSrc_16Bit[delta2 + i] +
                                    (ushort)imgSrc_16Bit[delta1 + i] +
                                    (ushort)imgSrc_16Bit[offset2 + i]) / 4);
                                    }
                                }
                                offset1 = delta2;
                                delta1 = offset2;
                            }
                            break;
                        }

                    case 32:
                        {
                            int[] img30Src = (int[])inSrc.A;
                            int[] img30Dest = (int[])outDest.A;
                            for (col = 0; col < dest_width; col++)
                            {
                                int offset = (int)(col * wscale) * channelCount;
                                delta2 = line_start + offset;
                                offset2 = off1 + offset;
                                int i;
                                if (signed)
                                {
                                    for (i = 0; i < channelCount; i++)
                                    {
                                        // Signed ints are summed in long so four large values
                                        // cannot overflow before the division.
                                        img30Dest[off2++] = (int)(((long)img30Src[offset1 + i] +
                                        img30Src[delta2 + i] +
                                        img30Src[delta1 + i] +
                                        img30Src[offset2 + i]) / 4);
                                    }
                                }
                                else
                                {
                                    for (i = 0; i < channelCount; i++)
                                    {
                                        // Each sample is read as uint and summed in long before
                                        // dividing, so the division is unsigned.
                                        img30Dest[off2++] = (int)(((long)(uint)img30Src[offset1 + i] +
                                        (uint)img30Src[delta2 + i] +
                                        (uint)img30Src[delta1 + i] +
                                        (uint)img30Src[offset2 + i]) / 4);
                                    }
                                }
                                offset1 = delta2;
                                delta1 = offset2;
                            }
                            break;
                        }
                }
                // This destination row's source row becomes the previous row for the next
                // destination row.
                line_start = off1;
            }
        }

        /// <summary>
        /// Does nearest neighbor interpolation of a DIB.
        /// </summary>
        /// <param name="outDest">The destination DIB.</param>
        /// <param name="inSrc">The source DIB.</param>
        private static void NearestNeighborResample(SK outDest, SK inSrc)
        {
            int src_width = inSrc.Width;
            int src_height = inSrc.Height;
            int dest_width = outDest.Width;
            int dest_height = outDest.Height;
            // Plain size ratios: source column and row are the destination ones times the scale,
            // truncated. Example: 10 columns onto 4 give 2.5, picking columns 0, 2, 5 and 7.
            float wscale = (float)src_width / (float)dest_width;
            float hscale = (float)src_height / (float)dest_height;

            int col, row;
            int inOffset, outOffset;

            int i;
            int channelCount = inSrc.ChannelCount;

            for (row = 0; row < dest_height; row++)
            {
                inOffset = inSrc.S((int)(row * hscale));
                outOffset = outDest.S(row);
                // evenKludge makes the depth negative for signed images, so one switch separates
                // signed and unsigned cases of each depth; signed 8-bit becomes -8.
                int evenKludge = 1;

                if (inSrc.Signed)
                {
                    evenKludge = -1;
                }
                // Depths other than 8, 16 or 32 match no case and leave the row unwritten.
                switch (inSrc.BitsPerChannel * evenKludge)
                {
                    // Every case copies channelCount samples per destination pixel from the chosen
                    // source pixel; the cases differ only in the array element type.
                    case -8:
                    {
                        sbyte[] outDest_8Bit;
                        sbyte[] inSrc_8Bit;
                        inSrc_8Bit = (sbyte[])inSrc.A;
                        outDest_8Bit = (sbyte[])outDest.A;
                        for (col = 0; col < dest_width; col++)
                        {
                            int source = inOffset + (int)(col * wscale) * channelCount;
                            for (i = 0; i < channelCount; i++)
                            {
                                outDest_8Bit[outOffset++] = inSrc_8Bit[source++];
                            }
                        }
                        break;
                    }

                    case -16:
                    {
                        short[] outDest_16Bit;
                        short[] inSrc_16Bit;
                        inSrc_16Bit = (short[])inSrc.A;
                        outDest_16Bit = (short[])outDest.A;
                        for (col = 0; col < dest_width; col++)
                        {
                            int source = inOffset + (int)(col * wscale) * channelCount;
                            for (i = 0; i < channelCount; i++)
                            {
                                outDest_16Bit[outOffset++] = inSrc_16Bit[source++];
                            }
                        }
                        break;
                    }

                    case -32:
                    {
                        int[] outDest_30Bit;
                        int[] inSrc_30Bit;
                        inSrc_30Bit = (int[])inSrc.A;
                        outDest_30Bit = (int[])outDest.A;
                        for (col = 0; col < dest_width; col++)
                        {
                            int source = inOffset + (int)(col * wscale) * channelCount;
                            for (i = 0; i < channelCount; i++)
                            {
                                outDest_30Bit[outOffset++] = inSrc_30Bit[source++];
                            }
                        }
                        break;
                    }

                    case 8:
                    {
                        byte[] outDest_8Bit;
                        byte[] inSrc_8Bit;
                        inSrc_8Bit = (byte[])inSrc.A;
                        outDest_8Bit = (byte[])outDest.A;
                        for (col = 0; col < dest_width; col++)
                        {
                            int source = inOffset + (int)(col * wscale) * channelCount;
                            for (i = 0; i < channelCount; i++)
                            {
                                outDest_8Bit[outOffset++] = inSrc_8Bit[source++];
                            }
                        }
                        break;
                    }

                    case 16:
                    {
                        short[] outDest_16Bit;
                        short[] inSrc_16Bit;
                        inSrc_16Bit = (short[])inSrc.A;
                        outDest_16Bit = (short[])outDest.A;
                        for (col = 0; col < dest_width; col++)
                        {
                            int source = inOffset + (int)(col * wscale) * channelCount;
                            for (i = 0; i < channelCount; i++)
                            {
                                outDest_16Bit[outOffset++] = inSrc_16Bit[source++];
                            }
                        }
                        break;
                    }

                    case 32:
                    {
                        uint[] outDest_30Bit;
                        uint[] inSrc_30Bit;
                        inSrc_30Bit = (uint[])inSrc.A;
                        outDest_30Bit = (uint[])outDest.A;
                        for (col = 0; col < dest_width; col++)
                        {
                            int source = inOffset + (int)(col * wscale) * channelCount;
                            for (i = 0; i < channelCount; i++)
                            {
                                outDest_30Bit[outOffset++] = inSrc_30Bit[source++];
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nearest-neighbor interpolation of a DIB.
        /// </summary>
        /// <param name="outDest">The destination DIB.</param>
        /// <param name="inSrc">The source DIB.</param>
        private static void NearestNeighborRectResample(SK outDest, SK inSrc)
        {
            NearestNeighborVisitor visitrect = new NearestNeighborVisitor(inSrc, outDest);
            visitrect.P();
        }

        /// <summary>
        /// Nearest-neighbour copier built on TX. O fills the column and row lookup tables L and M.
        /// N copies row y of B from row M[y] of A, taking each pixel from the column L gives.
        /// </summary>
        private class NearestNeighborVisitor
          : TX
        {
            public NearestNeighborVisitor(SK image, SK outimage)
              : base(image, outimage)
            {
            }

            /// <summary>
            /// Each table gets one extra trailing entry, set to C - 1 or D - 1 after its loop.
            /// </summary>
            protected override void O()
            {
                L = new int[E + 1];
                M = new int[F + 1];

                int col, row;
                for (col = 0; col < E; col++)
                {
                    // Each entry is its index times G, rounded with halves going down and capped
                    // at C - 1. Example: G 1.5 gives 0, 1, 3 and 4 for indices 0 to 3.
                    int newOffs = (int)RoundHalfDown(col * G);
                    if (newOffs >= C)
                        newOffs = C - 1;
                    L[col] = newOffs;
                }

                L[col] = C - 1;
                for (row = 0; row < F; row++)
                {
                    // Rows use H and D the same way columns use G and C.
                    int newOffs = (int)RoundHalfDown(row * H);
                    if (newOffs >= D)
                        newOffs = D - 1;
                    M[row] = newOffs;
                }

                M[row] = D - 1;
            }

            /// <summary>
            /// Rounds to the nearest whole number with exact halves going down. Examples: 2.5 gives
            /// 2, 2.51 gives 3, and -1.5 gives -2.
            /// </summary>
            public static double RoundHalfDown(double x)
            {
                double floor = System.Math.Floor(x);
                if ((x - floor) <= 0.5)
                    return floor;
                else
                    return System.Math.Ceiling(x);
            }

            private void CopyRowBytes(byte[] src, int src_offset, byte[] dst, int dst_offset)
            {
                for (int x = 0; x < E; x++)
                {
                    int pixel_offset = src_offset + L[x] * I;
                    int c;
                    for (c = 0; c < I; c++)
                        dst[dst_offset++] = src[pixel_offset++];
                }
            }

            /// <summary>
            /// Same as CopyRowBytes for short elements.
            /// </summary>
            private void CopyRowShorts(short[] src, int src_offset, short[] dst, int dst_offset)
            {
                for (int x = 0; x < E; x++)
                {
                    int pixel_offset = src_offset + L[x] * I;
                    int c;
                    for (c = 0; c < I; c++)
                        dst[dst_offset++] = src[pixel_offset++];
                }
            }

            /// <summary>
            /// Same as CopyRowBytes for int elements.
            /// </summary>
            private void CopyRowInts(int[] src, int src_offset, int[] dst, int dst_offset)
            {
                for (int x = 0; x < E; x++)
                {
                    int pixel_offset = src_offset + L[x] * I;
                    int c;
                    for (c = 0; c < I; c++)
                        dst[dst_offset++] = src[pixel_offset++];
                }
            }

            protected override void N(int y)
            {
                // M[y] and y are already whole numbers, so RoundHalfDown returns them unchanged;
                // GetRaster supplies each row as an array plus a starting offset.
                ImGearArrayRef src = this.A.GetRaster((int)RoundHalfDown(M[y]));
                ImGearArrayRef dst = this.B.GetRaster((int)RoundHalfDown(y));
                // K of 1, 2 or 4 picks byte, short or int elements; any other value leaves the row
                // unwritten.
                switch (K)
                {
                    case 1:
                        {
                            CopyRowBytes((byte[])src.Content, src.Offset, (byte[])dst.Content, dst.Offset);
                            break;
                        }
                    case 2:
                        {
                            CopyRowShorts((short[])src.Content, src.Offset, (short[])dst.Content, dst.Offset);
                            break;
                        }
                    case 4:
                        {
                            CopyRowInts((int[])src.Content, src.Offset, (int[])dst.Content, dst.Offset);
                            break;
                        }
                    default:
                        break;
                }
            }
        }
    }
}
