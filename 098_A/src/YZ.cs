/*
 * Finds edges in an 8-bit single-channel grayscale area and writes back a map where kept edge
 * pixels are 255 and all others 0. Each public pipeline copies the area and builds an
 * edge-strength map from first-order recursive filters run forward and backward along rows and
 * columns. It then hands that map to SelectRegions, which groups pixels above the low threshold
 * into 8-connected regions. A region is kept only if it is larger than the minimum area and holds
 * a pixel above the high threshold. A suppresses non-maxima, B keeps pixels where a per-pixel
 * class flips between neighbours, and C scores the boundaries of a difference-of-smoothings mask
 * by local contrast. Scratch buffers, including the copied source pixels, are overwritten freely,
 * so the order of steps inside each pipeline matters.
 */
using ImageGear.Core;
using System;

namespace A
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state beyond the arrays passed
    /// between them.
    /// </summary>
    internal class YZ
    {
        /// <summary>
        /// Builds the horizontal and vertical difference magnitudes and suppresses non-maxima into
        /// the pixel copy. Hysteresis selection then goes into a fresh buffer, which becomes the
        /// new pixel data of the area. The image is modified in place and the same instance is
        /// returned.
        /// </summary>
        public static ImGearDIB A(ImGearDIB image, float smoothing, int lowThreshold, int highThreshold, int minimumArea, IImGearRectangle rectangle)
        {
            if (!D(image))
            {
                // Formats other than one 8-bit gray channel are reported with the grayscale
                // requirement code before any pixel is read.
                ImGearException.ThrowError(ImGearErrorCodes.REQUIRE_8BIT_GRAYSCALE_1CHANNEL);
            }
            // NCB.C yields the rectangle actually processed; width, height and every buffer length
            // below come from it, not from the whole image.
            ImGearRectangle area = NCB.C(image, rectangle);
            // All code below indexes this copy as row-major with width bytes per row, as row *
            // width + column.
            ImGearPixelArray pixels = image.GetAreaCopy(area.Left, area.Top, area.Right, area.Bottom);
            int width = area.Width;
            int height = area.Height;
            int size = width * height;
            // Turns the caller's value into the filter weight: each recursive step moves the
            // fraction 1 - smoothing of the way from the previous output to the current input.
            // Smoothing 0.75 gives weight 0.25 and a strong blur, while smoothing 0 gives weight 1
            // and reproduces the input.
            smoothing = (float)(1.0 - (double)smoothing);
            // first receives the magnitude of change along rows and second the magnitude along
            // columns; first is later reused as the output of SelectRegions.
            byte[] first = new byte[size];
            byte[] second = new byte[size];
            // ComputeGradients leaves the pixel copy overwritten with intermediate filter values,
            // so the original intensities are gone after this call.
            ComputeGradients((byte[])pixels.A, first, second, width, height, size, smoothing);
            // Only interior pixels are written here. The border rows and columns keep leftovers,
            // which SelectRegions never reads: it zeroes the first and last column of every
            // scanned row and skips the first and last rows.
            SuppressNonMaxima(first, second, (byte[])pixels.A, width, height);
            // lowThreshold bounds the connected regions, and highThreshold is the value some pixel
            // of a region must exceed for it to be kept. The result goes into first, whose
            // magnitudes are no longer needed.
            SelectRegions((byte[])pixels.A, first, width, height, size, lowThreshold, highThreshold, minimumArea);
            // Swapping the buffer makes UpdateAreaFrom write the 0/255 map back into the same
            // rectangle it was read from.
            pixels.A = first;
            image.UpdateAreaFrom(area.Left, area.Top, area.Right, area.Bottom, pixels);
            return image;
        }

        /// <summary>
        /// Same frame as A, but it skips non-maximum suppression. Each pixel gets a class per
        /// direction, single-pixel islands of a class group are absorbed, and pixels are kept where
        /// the group changes from the left or upper neighbour.
        /// </summary>
        public static ImGearDIB B(ImGearDIB image, float smoothing, int lowThreshold, int highThreshold, int minimumArea, IImGearRectangle rectangle)
        {
            if (!D(image))
            {
                ImGearException.ThrowError(ImGearErrorCodes.REQUIRE_8BIT_GRAYSCALE_1CHANNEL);
            }
            ImGearRectangle area = NCB.C(image, rectangle);
            int width = area.Width;
            int height = area.Height;
            int size = height * width;
            // Passed to SelectContourPixels, where it is cast to byte before scaling the competing
            // magnitude.
            float ratio = 1.3f;
            ImGearPixelArray pixels = image.GetAreaCopy(area.Left, area.Top, area.Right, area.Bottom);
            smoothing = (float)(1.0 - (double)smoothing);
            byte[] first = new byte[size];
            // The kind arrays first serve as scratch for the forward filter results and then hold
            // a class from 0 to 3 per pixel and direction.
            byte[] firstKinds = new byte[size];
            byte[] second = new byte[size];
            byte[] secondKinds = new byte[size];
            ComputeClassifiedGradients((byte[])pixels.A, first, second, firstKinds, secondKinds, width, height, size, smoothing);
            for (int rowStart = width; rowStart < size - width; rowStart += width)
            {
                for (int i = rowStart; i < rowStart + width; i++)
                {
                    // Horizontal cleanup, in place and left to right, so an updated pixel is the
                    // left neighbour of the next. A pixel between two neighbours of class 2 or 3
                    // takes the left neighbour's whole class, low bit included: classes 3, 1, 2
                    // become 3, 3, 2.
                    if (firstKinds[i - 1] > 1 & firstKinds[i + 1] > 1) firstKinds[i] = firstKinds[i - 1];
                }
            }
            for (int rowStart = width; rowStart < size - width; rowStart += width)
            {
                for (int i = rowStart; i < rowStart + width; i++)
                {
                    // The same cleanup for the group 0 and 1: a pixel between two neighbours below
                    // 2 copies the left one, so 0, 3, 1 become 0, 0, 1.
                    if (firstKinds[i - 1] < 2 & firstKinds[i + 1] < 2) firstKinds[i] = firstKinds[i - 1];
                }
            }
            for (int rowStart = width; rowStart < size - width; rowStart += width)
            {
                for (int i = rowStart; i < rowStart + width; i++)
                {
                    // Vertical counterpart of the first cleanup, using the pixels above and below
                    // and copying the one above.
                    if (secondKinds[i - width] > 1 & secondKinds[i + width] > 1) secondKinds[i] = secondKinds[i - width];
                }
            }
            for (int rowStart = width; rowStart < size - width; rowStart += width)
            {
                for (int i = rowStart; i < rowStart + width; i++)
                {
                    // Vertical counterpart of the second cleanup, for the group 0 and 1.
                    if (secondKinds[i - width] < 2 & secondKinds[i + width] < 2) secondKinds[i] = secondKinds[i - width];
                }
            }
            // Writes the selected magnitudes into the pixel copy, whose content was already
            // replaced by scratch values during classification.
            SelectContourPixels(first, second, firstKinds, secondKinds, (byte[])pixels.A, width, height, ratio);
            // Hysteresis over the contour magnitudes, reusing first as the 0/255 output.
            SelectRegions((byte[])pixels.A, first, width, height, size, lowThreshold, highThreshold, minimumArea);
            pixels.A = first;
            image.UpdateAreaFrom(area.Left, area.Top, area.Right, area.Bottom, pixels);
            return image;
        }

        /// <summary>
        /// Smooths the copy once, then smooths that result again. A 0/1 mask comes from the sign of
        /// their difference, and mask pixels with a neighbour outside the mask become candidates.
        /// Each candidate is scored by the difference between the mean original intensity inside
        /// and outside the mask within a windowSize square. Both smoothing values are turned into
        /// filter weights the same way as in A.
        /// </summary>
        public static ImGearDIB C(ImGearDIB image, float smoothing, float secondSmoothing, int lowThreshold, int highThreshold, int minimumArea, int windowSize, IImGearRectangle rectangle)
        {
            if (!YZ.D(image))
            {
                ImGearException.ThrowError(ImGearErrorCodes.REQUIRE_8BIT_GRAYSCALE_1CHANNEL);
            }
            ImGearRectangle area = NCB.C(image, rectangle);
            int width = area.Width;
            int height = area.Height;
            int size = height * width;
            ImGearPixelArray pixels = image.GetAreaCopy(area.Left, area.Top, area.Right, area.Bottom);
            smoothing = (float)(1.0 - (double)smoothing);
            secondSmoothing = (float)(1.0 - (double)secondSmoothing);
            byte[] smoothed = new byte[size];
            byte[] twiceSmoothed = new byte[size];
            // Smooth only writes its target, so the pixel copy still holds the original
            // intensities needed by the contrast step.
            Smooth(smoothing, width, height, size, (byte[])pixels.A, smoothed);
            // The second pass starts from the first result, so its blur adds to the first one.
            Smooth(secondSmoothing, width, height, size, smoothed, twiceSmoothed);
            for (int i = 0; i < size; i++)
            {
                // Builds the mask in place of twiceSmoothed: 1 where the extra smoothing did not
                // lower the value, 0 where it did. Smoothed 120 with twice-smoothed 118 gives 0;
                // smoothed 118 with 120 gives 1.
                if ((int)twiceSmoothed[i] - (int)smoothed[i] >= 0)
                    twiceSmoothed[i] = (byte)1;
                else
                    twiceSmoothed[i] = (byte)0;
            }
            // The contrast scores go into smoothed, whose values are no longer needed, while the
            // untouched copy supplies the averaged intensities.
            ComputeBoundaryContrast(width, height, windowSize, (byte[])pixels.A, twiceSmoothed, smoothed);
            // twiceSmoothed is cleared and reused as the output, so the mask it held is consumed
            // by this call.
            SelectRegions(smoothed, twiceSmoothed, width, height, size, lowThreshold, highThreshold, minimumArea);
            pixels.A = twiceSmoothed;
            image.UpdateAreaFrom(area.Left, area.Top, area.Right, area.Bottom, pixels);
            return image;
        }

        /// <summary>
        /// Returns true only for the Gy color space with exactly one channel of 8 bits. Every
        /// public pipeline requires this because it reads the pixel data as one byte per pixel.
        /// </summary>
        public static bool D(ImGearDIB image)
        {
            ImGearColorSpace colorSpace = image.ColorSpace;
            int channelCount = image.ChannelCount;
            int bitDepth = image.BitDepth;
            return (colorSpace.Value == ImGearColorSpaceIDs.Gy && channelCount == 1 && bitDepth == 8);
        }

        /// <summary>
        /// Applies the recursive step four times: forward along rows from source into target, then
        /// backward along rows, down columns and up columns, each in place on target. The backward
        /// row pass starts at column width-2, so the last column seeds it with its forward value.
        /// The upward pass seeds from the last row. height is used only to find that row.
        /// </summary>
        private static void Smooth(float factor, int width, int height, int size, byte[] source, byte[] target)
        {
            int rowStart;
            int lastRow = height - 1;
            int beforeLastColumn = width - 2;
            SmoothLeftToRight(source, target, size, width, factor);
            SmoothRightToLeftInPlace(target, size, width, beforeLastColumn, factor);
            SmoothTopToBottomInPlace(target, width, size, factor);
            rowStart = lastRow * width;
            SmoothBottomToTopInPlace(target, rowStart, width, factor);
        }

        /// <summary>
        /// Builds two magnitude maps. For first, the image is smoothed down and up its columns,
        /// then filtered forward and backward along rows. The absolute difference of those two row
        /// results grows where intensity changes along the row, because each one-sided filter lags
        /// behind a step coming from its own side. For second, rows and columns swap roles. Example
        /// with weight 0.5 and a row stepping from 0 to 200: just before the step the forward
        /// result is 0 and the backward one is 100, giving magnitude 100.
        /// </summary>
        private static void ComputeGradients(byte[] source, byte[] first, byte[] second, int width, int height, int size, float factor)
        {
            byte[] temp = null;
            int i, rowStart;
            int lastColumn = width - 1;
            int lastRow = height - 1;
            int beforeLastColumn = lastColumn - 1;
            int beforeLastRow = lastRow - 1;
            temp = new byte[size];
            // Column smoothing into first. The upward pass starts one row above the last, so the
            // last row keeps its downward value and seeds the pass.
            FilterTopToBottom(source, first, width, size, factor);
            rowStart = beforeLastRow * width;
            FilterBottomToTopInPlace(first, rowStart, width, factor);
            // Both row filters read the column-smoothed first: the forward one writes temp and the
            // backward one writes second, and first is then replaced by their difference.
            FilterLeftToRight(first, temp, size, width, factor);
            FilterRightToLeft(first, second, size, width, lastColumn, beforeLastColumn, factor);
            for (i = 0; i < size - 1; i++)
                first[i] = (byte)System.Math.Abs((int)second[i] - (int)temp[i]);
            // Row smoothing into second. The forward column filter then writes temp, and the
            // backward column filter writes into source, overwriting the caller's pixels.
            SmoothLeftToRight(source, second, size, width, factor);
            SmoothRightToLeftInPlace(second, size, width, beforeLastColumn, factor);
            SmoothTopToBottom(second, temp, width, size, factor);
            rowStart = lastRow * width;
            SmoothBottomToTop(second, source, width, rowStart, factor);
            for (i = 0; i < size - 1; i++)
                second[i] = (byte)System.Math.Abs((int)source[i] - (int)temp[i]);
        }

        /// <summary>
        /// For each interior pixel, the larger magnitude picks the direction, and ties go to the
        /// vertical test. A horizontal winner is compared with its left and right neighbours;
        /// otherwise the vertical magnitude is compared with the pixels above and below. The pixel
        /// keeps its value only if it beats the first neighbour strictly and the second at least
        /// equally. On a plateau such as 5, 9, 9, 4, only the left 9 survives.
        /// </summary>
        private static void SuppressNonMaxima(byte[] first, byte[] second, byte[] output, int width, int height)
        {
            for (int row = 1; row < height - 1; row++)
            {
                int rowStart = row * width;
                for (int column = 1; column < width - 1; column++)
                {
                    int index = rowStart + column;
                    int left = index - 1;
                    int right = index + 1;
                    int up = index - width;
                    int down = index + width;
                    if (first[index] > second[index])
                    {
                        if (first[index] > first[left] & first[index] >= first[right])
                            output[index] = first[index];
                        else
                            output[index] = (byte)0;
                    }
                    else
                    {
                        if (second[index] > second[up] & second[index] >= second[down])
                            output[index] = second[index];
                        else
                            output[index] = (byte)0;
                    }
                }
            }
        }

        /// <summary>
        /// Works in two passes over output. The first pass writes 1 for interior pixels set in the
        /// mask with at least one of their eight neighbours outside it, and 0 for other interior
        /// pixels. The second pass gives each marked pixel far enough from the border the absolute
        /// difference between the mean source value of mask and non-mask pixels in its window.
        /// Marked pixels outside that band keep the value 1.
        /// </summary>
        private static void ComputeBoundaryContrast(int width, int height, int windowSize, byte[] source, byte[] mask, byte[] output)
        {
            int row, column, rowStart, index, up, upLeft, upRight, left, right, down, downLeft, downRight;
            int start, windowStart, windowIndex, insideCount, outsideCount;
            int half = windowSize / 2;
            for (row = 1; row < height - 1; row++)
            {
                rowStart = row * width;
                for (column = 1; column < width - 1; column++)
                {
                    index = rowStart + column;
                    if (mask[index] > 0)
                    {
                        up = index - width;
                        upLeft = up - 1;
                        upRight = up + 1;
                        left = index - 1;
                        right = index + 1;
                        down = index + width;
                        downLeft = down - 1;
                        downRight = down + 1;
                        // Any zero among the eight neighbours makes this mask pixel a boundary
                        // candidate; pixels deep inside the mask get 0 like pixels outside it.
                        if (mask[upLeft] == 0 || mask[up] == 0 || mask[upRight] == 0 || mask[left] == 0 || mask[right] == 0 || mask[downLeft] == 0 || mask[down] == 0 || mask[downRight] == 0)
                            output[index] = (byte)1;
                        else
                            output[index] = (byte)0;
                    }
                    else
                        output[index] = (byte)0;
                }
            }
            // start walks row half from column half to width-half-1, and index walks down the
            // column from there, so every window stays inside the area. With windowSize 5, half is
            // 2, columns run from 2 to width-3 and rows from 2 to height-4.
            for (start = half * width + half; start < (half + 1) * width - half; start++)
            {
                for (index = start; index < start + width * (height - windowSize); index += width)
                {
                    if (output[index] > 0)
                    {
                        insideCount = outsideCount = 0;
                        float insideSum;
                        float outsideSum;
                        insideSum = 0.0f;
                        outsideSum = 0.0f;
                        // The window's top-left corner is half rows up and half columns left of
                        // the pixel; windowStart steps across its columns and windowIndex down its
                        // rows.
                        for (windowStart = index - half * width - half; windowStart < index - half * width - half + windowSize; windowStart++)
                        {
                            for (windowIndex = windowStart; windowIndex < windowStart + windowSize * width; windowIndex += width)
                            {
                                if (mask[windowIndex] > 0)
                                {
                                    insideSum = insideSum + source[windowIndex];
                                    insideCount++;
                                }
                                else
                                {
                                    outsideSum = outsideSum + source[windowIndex];
                                    outsideCount++;
                                }
                                // The score is reassigned after every sample, so the value left
                                // after the last window pixel uses the whole window. A zero count
                                // can only hit one side because at least one sample has been
                                // counted. Inside mean 120 and outside mean 80 give 40; a window
                                // fully inside the mask gives its plain mean, truncated by the
                                // byte cast.
                                if (insideCount == 0)
                                {
                                    output[index] = (byte)Math.Abs(outsideSum / outsideCount);
                                }
                                else if (outsideCount == 0)
                                {
                                    output[index] = (byte)Math.Abs(insideSum / insideCount);
                                }
                                else
                                {
                                    output[index] = (byte)Math.Abs((insideSum / insideCount) - (outsideSum / outsideCount));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same filter sequence as ComputeGradients, and also writes a class from 0 to 3
        /// into the matching kind array, which holds the forward filter result until then. With
        /// backward b, forward f and v the value both filters read, the class is 2 or 3 when b + f
        /// &gt;= 2v and 0 or 1 otherwise. One is added when b &gt;= f, and the magnitude becomes |b
        /// - f|. Example: b 90, f 70 and v 75 give 10 &gt;= 0 and b &gt;= f, so class 3 with
        /// magnitude 20.
        /// </summary>
        private static void ComputeClassifiedGradients(byte[] source, byte[] first, byte[] second, byte[] firstKinds, byte[] secondKinds, int width, int height, int size, float factor)
        {
            int rowStart;
            int lastColumn = width - 1;
            int lastRow = height - 1;
            int beforeLastColumn = lastColumn - 1;
            int beforeLastRow = lastRow - 1;
            FilterTopToBottom(source, first, width, size, factor);
            rowStart = beforeLastRow * width;
            FilterBottomToTopInPlace(first, rowStart, width, factor);
            FilterLeftToRight(first, firstKinds, size, width, factor);
            FilterRightToLeft(first, second, size, width, lastColumn, beforeLastColumn, factor);
            for (int i = 0; i < size - 1; i++)
            {
                int backward = (int)second[i];
                int forward = (int)firstKinds[i];
                int value = (int)first[i];

                // b + f - 2v is tested as one sum of ints, so no byte arithmetic can wrap before
                // the sign is known.
                if (backward + forward - value - value >= 0)
                {
                    if ((value = backward - forward) >= 0)
                    {
                        firstKinds[i] = (byte)3;
                        first[i] = (byte)value;
                    }
                    else
                    {
                        firstKinds[i] = (byte)2;
                        first[i] = (byte)-value;
                    }
                }
                else
                {
                    if ((value = backward - forward) >= 0)
                    {
                        firstKinds[i] = (byte)1;
                        first[i] = (byte)value;
                    }
                    else
                    {
                        firstKinds[i] = (byte)0;
                        first[i] = (byte)-value;
                    }
                }
            }
            SmoothLeftToRight(source, second, size, width, factor);
            SmoothRightToLeftInPlace(second, size, width, beforeLastColumn, factor);
            SmoothTopToBottom(second, secondKinds, width, size, factor);
            rowStart = lastRow * width;
            // As in ComputeGradients, the backward column result lands in source and overwrites
            // the caller's pixels.
            SmoothBottomToTop(second, source, width, rowStart, factor);
            for (int i = 0; i < size - 1; i++)
            {
                int backward = (int)source[i];
                int forward = (int)secondKinds[i];
                int value = (int)second[i];
                if (backward + forward - value - value >= 0)
                {
                    if ((value = backward - forward) >= 0)
                    {
                        secondKinds[i] = (byte)3;
                        second[i] = (byte)value;
                    }
                    else
                    {
                        secondKinds[i] = (byte)2;
                        second[i] = (byte)-value;
                    }
                }
                else
                {
                    if ((value = backward - forward) >= 0)
                    {
                        secondKinds[i] = (byte)1;
                        second[i] = (byte)value;
                    }
                    else
                    {
                        secondKinds[i] = (byte)0;
                        second[i] = (byte)-value;
                    }
                }
            }
        }

        /// <summary>
        /// Visits rows 1 to height-1 and columns 1 to width-1 and looks only left and up, so no
        /// index leaves the array. A direction counts as a crossing when the class moves between
        /// the groups {0,1} and {2,3} from the previous pixel: class 2 after a 0 or 1, or class 1
        /// after a 2 or 3. A pixel passing the chosen test keeps that direction's magnitude; others
        /// get 0.
        /// </summary>
        private static void SelectContourPixels(byte[] first, byte[] second, byte[] firstKinds, byte[] secondKinds, byte[] output, int width, int height, float ratio)
        {
            int rowStart, index, left, up;

            for (int row = 1; row < height; row++)
            {
                rowStart = row * width;
                for (int column = 1; column < width; column++)
                {
                    index = rowStart + column;
                    left = index - 1;
                    up = index - width;
                    // When the horizontal magnitude dominates, only the horizontal crossing
                    // against the left neighbour is tested; the next branch is the vertical mirror
                    // against the pixel above.
                    if (first[index] > (byte)ratio * second[index])
                    {
                        // & binds tighter than ||, so this reads (class 2 and left below 2) or
                        // (left above 1 and class 1).
                        if (firstKinds[index] == (byte)2 & firstKinds[left] < (byte)2 || firstKinds[left] > (byte)1 & firstKinds[index] == (byte)1)
                            output[index] = first[index];
                        else
                            output[index] = (byte)0;
                    }
                    else if (second[index] > (byte)ratio * first[index])
                    {
                        if (secondKinds[index] == (byte)2 & secondKinds[up] < (byte)2 || secondKinds[up] > (byte)1 & secondKinds[index] == (byte)1)
                            output[index] = second[index];
                        else
                            output[index] = (byte)0;
                    }
                    else
                    {
                        // Neither direction dominates, so the horizontal crossing is tried first.
                        if (firstKinds[index] == (byte)2 & firstKinds[left] < (byte)2 || firstKinds[left] > (byte)1 & firstKinds[index] == (byte)1)
                            output[index] = first[index];
                        else
                            output[index] = (byte)0;
                        // The vertical test may then replace the result, but only when nothing was
                        // kept or the vertical magnitude is larger.
                        if (output[index] == 0 || (second[index] > first[index]))
                            if (secondKinds[index] == (byte)2 & secondKinds[up] < (byte)2 || secondKinds[up] > (byte)1 & secondKinds[index] == (byte)1)
                                output[index] = second[index];
                    }
                }
            }
        }

        /// <summary>
        /// Labels 8-connected runs of pixels above runThreshold, merging regions through parent
        /// links, then writes 255 for every pixel of each kept region and 0 elsewhere in output. A
        /// region is kept when its area exceeds minimumArea and at least one of its pixels exceeds
        /// seedThreshold. Only rows 1 to height-2 are scanned. Both thresholds are compared after a
        /// cast to byte, so only 0 to 255 are meaningful.
        /// </summary>
        private static void SelectRegions(byte[] source, byte[] output, int width, int height, int size, int runThreshold, int seedThreshold, int minimumArea)
        {
            int row, column, rowStart, index, run, previous, label;
            XZ rootRegion, otherRegion;
            int[][] previousRuns, currentRuns;
            int regionCapacity;
            int root = 0;
            int other = 0;
            int parent = 0;

            // Run tables are indexed from 1, and entry 0 and entry count+1 act as sentinels. For a
            // current run, slot 0 is the start column, slot 1 the end, slots 2 and 3 the first and
            // last touching previous run (0 when none), and slot 4 its region label. A previous
            // run keeps start, end and label in slots 0 to 2. Runs are separated by at least one
            // pixel, so a row holds at most about half its width in runs and width entries
            // suffice.
            previousRuns = new int[width][];
            currentRuns = new int[width][];

            for (int i = 0; i < width; i++)
            {
                previousRuns[i] = new int[3];
                previousRuns[i].Initialize();
                currentRuns[i] = new int[5];
                currentRuns[i].Initialize();
            }

            // Regions and segments are value types: fields of fresh array elements are written
            // directly. Both arrays grow by width entries when full, copying the used part.
            regionCapacity = width;
            XZ[] regions = new XZ[regionCapacity];

            int segmentCapacity = width;
            WZ[] segments = new WZ[segmentCapacity];

            // Counting starts at 1, so segment 0 is never filled.
            int segmentCount = 1;

            int previousCount = 0;
            int currentCount = 0;
            int regionCount = 0;
            for (row = 1; row < height - 1; row++)
            {
                rowStart = row * width;
                // Zeroing the first and last column of the row guarantees that every run starts
                // and ends inside the row.
                source[rowStart] = source[rowStart + width - 1] = (byte)0;
                for (column = 1; column < width - 1; column++)
                {
                    index = rowStart + column;
                    // A run starts where the left neighbour is at or below the threshold and ends
                    // where the right neighbour is, so a single pixel both starts and ends one
                    // run.
                    if (source[index] > (byte)runThreshold)
                    {
                        if (source[index - 1] <= (byte)runThreshold)
                            currentRuns[currentCount = currentCount + 1][0] = column;
                        if (source[index + 1] <= (byte)runThreshold)
                            currentRuns[currentCount][1] = column;
                    }
                }
                if (currentCount > 0)
                {
                    if (previousCount > 0)
                    {
                        previous = 1;
                        for (run = 1; run <= currentCount; run++)
                        {
                            // Walks previous runs in order while their start is at most one past
                            // the current run's end. A previous run touches when it also ends at
                            // most one before the current start, which admits diagonal contact:
                            // current 5..8 and previous 9..12 touch because 8 >= 8 and 12 >= 4.
                            while (currentRuns[run][1] >= previousRuns[previous][0] - 1 && previous <= previousCount)
                            {
                                if (previousRuns[previous][1] >= currentRuns[run][0] - 1 && currentRuns[run][2] == 0)
                                    currentRuns[run][2] = previous;
                                previous++;
                            }
                            // Stepping back one lets the next current run test the same previous
                            // run again, since one previous run can touch several current runs.
                            // Runs are disjoint and sorted, so every previous run from slot 2 to
                            // slot 3 touches this run.
                            if (currentRuns[run][2] > 0)
                                currentRuns[run][3] = previous = previous - 1;
                        }
                    }
                    // The sentinels hold a value no previous-run index reaches, so the comparisons
                    // with the neighbouring run fail at the first and last run.
                    currentRuns[currentCount + 1][2] = currentRuns[0][3] = 1000000;
                    for (run = 1; run <= currentCount; run++)
                    {
                        // No contact with the previous row, so a new region is opened holding just
                        // this run as its single segment.
                        if (currentRuns[run][2] == 0)
                        {
                            currentRuns[run][4] = regionCount = regionCount + 1;
                            if (regionCount >= regionCapacity)
                            {
                                regionCapacity = regionCapacity + width;
                                XZ[] grownRegions = new XZ[regionCapacity];
                                System.Array.Copy(regions, 0, grownRegions, 0, regionCapacity - width);
                                regions = grownRegions;
                            }
                            // Region fields: D is the parent label (0 for a root), C the segment
                            // count, A the pixel area, B its own label, and E and F the head and
                            // tail of its segment list.
                            regions[regionCount].D = 0;
                            regions[regionCount].C = 1;
                            regions[regionCount].A = currentRuns[run][1] - currentRuns[run][0] + 1;
                            regions[regionCount].B = regionCount;
                            if (segmentCount >= segmentCapacity)
                            {
                                segmentCapacity = segmentCapacity + width;
                                WZ[] grownSegments = new WZ[segmentCapacity];
                                System.Array.Copy(segments, 0, grownSegments, 0, segmentCapacity - width);
                                segments = grownSegments;
                            }
                            // Segment fields: A is the row, B the start column, C the length and D
                            // the next segment in the region's list.
                            segments[segmentCount].A = row;
                            segments[segmentCount].B = currentRuns[run][0];
                            segments[segmentCount].C = regions[regionCount].A;
                            segments[segmentCount].D = 0;
                            regions[regionCount].E = segmentCount;
                            regions[regionCount].F = segmentCount;
                            segmentCount++;
                        }
                        else
                            if (currentRuns[run - 1][3] == currentRuns[run][2])
                            {
                                // Labels stored for the previous row may have been merged since,
                                // so the parent chain in D is followed up to the root.
                                root = previousRuns[currentRuns[run - 1][2]][2];
                                parent = regions[root].D;
                                while (parent != 0)
                                {
                                    root = parent;
                                    parent = regions[root].D;
                                }
                                if (currentRuns[run][2] != currentRuns[run][3])
                                {
                                    for (label = currentRuns[run][2] + 1; label <= currentRuns[run][3]; label++)
                                    {
                                        other = previousRuns[label][2];
                                        parent = regions[other].D;
                                        while (parent != 0)
                                        {
                                            other = parent;
                                            parent = regions[other].D;
                                        }
                                        if (other != root)
                                        {
                                            // Merging links other's tail to root's head, so the
                                            // combined list starts at other's head and root's tail
                                            // stays the end. Area and segment counts are summed
                                            // into root, other points to root, and its area drops
                                            // to 0 so the final pass skips it.
                                            segments[regions[other].F].D = regions[root].E;
                                            regions[root].E = regions[other].E;
                                            regions[root].A = regions[root].A + regions[other].A;
                                            regions[root].C = regions[root].C + regions[other].C;
                                            regions[other].D = regions[root].B;
                                            regions[other].A = 0;
                                        }
                                    }
                                }
                                // The next run's first contact equals this run's last contact, so
                                // both reach the same previous run and the next run joins this
                                // root now. Example: a previous run 2..10 and current runs 2..3
                                // and 8..10 both have contacts 1..1, so the first current run also
                                // attaches the second.
                                if (currentRuns[run][3] == currentRuns[run + 1][2])
                                {
                                    regions[root].A = regions[root].A + (currentRuns[run + 1][1] - currentRuns[run + 1][0] + 1);
                                    if (segmentCount >= segmentCapacity)
                                    {
                                        segmentCapacity = segmentCapacity + width;
                                        WZ[] grownSegments = new WZ[segmentCapacity];
                                        System.Array.Copy(segments, 0, grownSegments, 0, segmentCapacity - width);
                                        segments = grownSegments;
                                    }
                                    segments[segmentCount].A = row;
                                    segments[segmentCount].B = currentRuns[run + 1][0];
                                    segments[segmentCount].C = currentRuns[run + 1][1] - currentRuns[run + 1][0] + 1;
                                    regions[root].C = regions[root].C + 1;
                                    segments[segmentCount].D = regions[root].E;
                                    regions[root].E = segmentCount;
                                    segmentCount++;
                                    currentRuns[run + 1][4] = regions[root].B;
                                }
                            }
                            else
                            {
                                // Usual case: the run joins the root of its first contact, its
                                // segment is prepended to the root's list, and the roots of its
                                // remaining contacts are merged in.
                                root = previousRuns[currentRuns[run][2]][2];
                                rootRegion = regions[root];
                                while (rootRegion.D != 0)
                                {
                                    root = rootRegion.D;
                                    rootRegion = regions[root];
                                }
                                regions[root].A = regions[root].A + (currentRuns[run][1] - currentRuns[run][0] + 1);
                                if (segmentCount >= segmentCapacity)
                                {
                                    segmentCapacity = segmentCapacity + width;
                                    WZ[] grownSegments = new WZ[segmentCapacity];
                                    System.Array.Copy(segments, 0, grownSegments, 0, segmentCapacity - width);
                                    segments = grownSegments;
                                }
                                segments[segmentCount].A = row;
                                segments[segmentCount].B = currentRuns[run][0];
                                segments[segmentCount].C = currentRuns[run][1] - currentRuns[run][0] + 1;
                                segments[segmentCount].D = regions[root].E;
                                regions[root].E = segmentCount;
                                segmentCount++;
                                currentRuns[run][4] = regions[root].B;
                                regions[root].C = regions[root].C + 1;
                                if (currentRuns[run][2] != currentRuns[run][3])
                                {
                                    for (label = currentRuns[run][2] + 1; label <= currentRuns[run][3]; label++)
                                    {
                                        other = previousRuns[label][2];
                                        otherRegion = regions[other];
                                        while (otherRegion.D != 0)
                                        {
                                            other = otherRegion.D;
                                            otherRegion = regions[other];
                                        }
                                        if (other != root)
                                        {
                                            segments[regions[other].F].D = regions[root].E;
                                            regions[root].E = regions[other].E;
                                            regions[root].A = regions[root].A + regions[other].A;
                                            regions[root].C = regions[root].C + regions[other].C;
                                            regions[other].D = regions[root].B;
                                            regions[other].A = 0;
                                        }
                                    }
                                }
                                if (currentRuns[run][3] == currentRuns[run + 1][2])
                                {
                                    regions[root].A = regions[root].A + (currentRuns[run + 1][1] - currentRuns[run + 1][0] + 1);
                                    if (segmentCount >= segmentCapacity)
                                    {
                                        segmentCapacity = segmentCapacity + width;
                                        WZ[] grownSegments = new WZ[segmentCapacity];
                                        System.Array.Copy(segments, 0, grownSegments, 0, segmentCapacity - width);
                                        segments = grownSegments;
                                    }
                                    segments[segmentCount].A = row;
                                    segments[segmentCount].B = currentRuns[run + 1][0];
                                    segments[segmentCount].C = currentRuns[run + 1][1] - currentRuns[run + 1][0] + 1;
                                    regions[root].C = regions[root].C + 1;
                                    segments[segmentCount].D = regions[root].E;
                                    regions[root].E = segmentCount;
                                    segmentCount++;
                                    currentRuns[run + 1][4] = regions[root].B;
                                }
                            }
                    }
                    // The current runs become the previous row, with labels moving from slot 4 to
                    // slot 2. Slots 2 and 3 are cleared because the contact search writes slot 2
                    // only while it is 0; the end sentinel is cleared for the same reason.
                    for (run = 1; run <= currentCount; run++)
                    {
                        previousRuns[run][0] = currentRuns[run][0];
                        previousRuns[run][1] = currentRuns[run][1];
                        previousRuns[run][2] = currentRuns[run][4];
                        currentRuns[run][2] = currentRuns[run][3] = 0;
                    }
                    currentRuns[currentCount + 1][2] = 0;
                }
                // A row without runs sets previousCount to 0, so every run of the next row opens a
                // new region.
                previousCount = currentCount;
                currentCount = 0;
            }
            // Everything outside a kept region ends up 0.
            Array.Clear(output, 0, output.Length);

            for (label = 1; label <= regionCount; label++)
            {
                var region = regions[label];
                // Merged labels have area 0 and fail this for any non-negative minimumArea. The
                // test is strict, so minimumArea 10 keeps regions of 11 pixels or more.
                if (region.A > minimumArea)
                {
                    var selected = false;
                    var next = segments[region.E];
                    // Scans the region's segments for a seed pixel. At the first seed found, the
                    // list is walked again from its head, every pixel of the region is set to 255,
                    // and the search ends.
                    for (int part = 1; part <= region.C && selected == false; part++)
                    {
                        for (column = next.B; column <= next.B + next.C - 1 && selected == false; column++)
                        {
                            index = next.A * width + column;
                            if (source[index] > (byte)seedThreshold)
                            {
                                next = segments[region.E];
                                for (int fill = 1; fill <= region.C; fill++)
                                {
                                    for (int fillColumn = next.B; fillColumn <= next.B + next.C - 1; fillColumn++)
                                    {
                                        output[next.A * width + fillColumn] = (byte)255;
                                    }
                                    next = segments[next.D];
                                }
                                selected = true;
                            }
                        }
                        if (selected)
                        {
                            break;
                        }
                        else
                        {
                            next = segments[next.D];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forward recursive filter down each column. The top row is copied, and each later pixel
        /// becomes the previous output moved toward the current input by factor, rounded by adding
        /// 0.5 before the byte cast. With factor in 0 to 1 the result stays between the two:
        /// previous 100, input 200 and factor 0.25 give 125.
        /// </summary>
        private static void FilterTopToBottom(byte[] source, byte[] target, int width, int size, float factor)
        {
            int before, current;

            for (int i = 0; i < width; i++)
            {
                target[i] = source[i];
                for (int j = i + width; j < size; j += width)
                {
                    before = (int)target[j - width];
                    current = (int)source[j];
                    target[j] = (byte)(before + factor * (current - before) + 0.5);
                }
            }
        }

        /// <summary>
        /// Backward filter up each column, in place, from the row at rowStart up to the top. The
        /// row below rowStart serves as the previous output and is left unchanged.
        /// </summary>
        private static void FilterBottomToTopInPlace(byte[] data, int rowStart, int width, float factor)
        {
            int before, current;

            for (int i = rowStart; i < rowStart + width; i++)
            {
                for (int j = i; j >= 0; j -= width)
                {
                    before = (int)data[j + width];
                    current = (int)data[j];
                    data[j] = (byte)(before + factor * (current - before) + 0.5);
                }
            }
        }

        /// <summary>
        /// Forward filter along each row, from source into target, with the first column copied as
        /// the seed.
        /// </summary>
        private static void FilterLeftToRight(byte[] source, byte[] target, int size, int width, float factor)
        {
            int before, current;

            for (int i = 0; i < size; i += width)
            {
                target[i] = source[i];
                for (int j = i + 1; j < i + width; j++)
                {
                    before = (int)target[j - 1];
                    current = (int)source[j];
                    target[j] = (byte)(before + factor * (current - before) + 0.5);
                }
            }
        }

        /// <summary>
        /// Backward filter along each row from startColumn to column 0. The value at lastColumn is
        /// copied as the seed, and callers pass the last and second-to-last column.
        /// </summary>
        private static void FilterRightToLeft(byte[] source, byte[] target, int size, int width, int lastColumn, int startColumn, float factor)
        {
            int before, current;

            for (int i = 0; i < size; i += width)
            {
                target[i + lastColumn] = source[i + lastColumn];
                for (int j = i + startColumn; j >= i; j--)
                {
                    before = (int)target[j + 1];
                    current = (int)source[j];
                    target[j] = (byte)(before + factor * (current - before) + 0.5);
                }
            }
        }

        /// <summary>
        /// Same forward row recurrence as FilterLeftToRight, from source into target.
        /// </summary>
        private static void SmoothLeftToRight(byte[] source, byte[] target, int size, int width, float factor)
        {
            int before, current;

            for (int i = 0; i < size; i += width)
            {
                target[i] = source[i];
                for (int j = i + 1; j < i + width; j++)
                {
                    before = (int)target[j - 1];
                    current = (int)source[j];
                    target[j] = ((byte)(before + factor * (current - before) + 0.5));
                }
            }
        }

        /// <summary>
        /// Backward row filter in place. Callers pass width-2 as startColumn, so the last column
        /// seeds each row unchanged.
        /// </summary>
        private static void SmoothRightToLeftInPlace(byte[] data, int size, int width, int startColumn, float factor)
        {
            int before, current;

            for (int i = 0; i < size; i += width)
            {
                for (int j = i + startColumn; j >= i; j--)
                {
                    before = (int)data[j + 1];
                    current = (int)data[j];
                    data[j] = ((byte)(before + factor * (current - before) + 0.5));
                }
            }
        }

        /// <summary>
        /// Forward column filter from source into target, with the top row copied as the seed.
        /// </summary>
        private static void SmoothTopToBottom(byte[] source, byte[] target, int width, int size, float factor)
        {
            int before, current;

            for (int i = 0; i < width; i++)
            {
                target[i] = source[i];
                for (int j = i + width; j < size; j += width)
                {
                    before = (int)target[j - width];
                    current = (int)source[j];
                    target[j] = ((byte)(before + factor * (current - before) + 0.5));
                }
            }
        }

        /// <summary>
        /// Backward column filter from source into target. The row at rowStart, the last row for
        /// every caller, is copied as the seed, and all rows above it are filtered.
        /// </summary>
        private static void SmoothBottomToTop(byte[] source, byte[] target, int width, int rowStart, float factor)
        {
            int before, current;

            for (int i = rowStart; i < rowStart + width; i++)
            {
                target[i] = source[i];
                for (int j = i - width; j >= 0; j -= width)
                {
                    before = (int)target[j + width];
                    current = (int)source[j];
                    target[j] = ((byte)(before + factor * (current - before) + 0.5));
                }
            }
        }

        /// <summary>
        /// Forward column filter in place; the top row stays as it is and seeds each column.
        /// </summary>
        private static void SmoothTopToBottomInPlace(byte[] data, int width, int size, float factor)
        {
            int before, current;

            for (int i = 0; i < width; i++)
            {
                for (int j = i + width; j < size; j += width)
                {
                    before = (int)data[j - width];
                    current = (int)data[j];
                    data[j] = ((byte)(before + factor * (current - before) + 0.5));
                }
            }
        }

        /// <summary>
        /// Backward column filter in place, starting one row above rowStart, so the row at rowStart
        /// stays unchanged.
        /// </summary>
        private static void SmoothBottomToTopInPlace(byte[] data, int rowStart, int width, float factor)
        {
            int before, current;

            for (int i = rowStart; i < rowStart + width; i++)
            {
                for (int j = i - width; j >= 0; j -= width)
                {
                    before = (int)data[j + width];
                    current = (int)data[j];
                    data[j] = ((byte)(before + factor * (current - before) + 0.5));
                }
            }
        }
    }
}
