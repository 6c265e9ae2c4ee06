using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Iterative speckle removal on an 8-bit single-channel area. Each pass nudges pixel values by
    /// at most one step toward their neighbours along four directions.
    /// </summary>
    internal class SpeckleRemoval
    {
        private const ImGearErrorCodes UnsupportedImageError = (ImGearErrorCodes)40;

        private const ImGearColorSpaceIDs SupportedColorSpace = (ImGearColorSpaceIDs)2;

        /// <summary>
        /// These static fields are shared across calls, so concurrent calls are not isolated from
        /// each other.
        /// </summary>
        private static int channelsPerPixel;

        private static int bitsPerChannel;

        public static ImGearDIB Apply(ImGearDIB image, int iterations, IImGearRectangle area)
        {
            if (!IsSupported(image))
            {
                ImGearException.ThrowError(UnsupportedImageError);
            }
            channelsPerPixel = 1;
            bitsPerChannel = 8;
            ImGearRectangle region = NCB.C(image, area);
            int width = region.Width;
            int height = region.Height;
            Array pixels = null;
            Array scratch = null;
            if (bitsPerChannel == 8)
            {
                // A one-pixel zero border around the area lets neighbour lookups at the edges stay
                // inside the buffer. Buffer size is (w+2)(h+2); for a 3x2 area that is 20 bytes.
                pixels = new byte[(width + 2) * (height + 2) * channelsPerPixel];
                scratch = new byte[(width + 2) * (height + 2) * channelsPerPixel];
            }
            Array.Clear(pixels, 0, pixels.Length);
            Array.Clear(scratch, 0, scratch.Length);
            ReadArea(image, pixels, region);
            for (int i = 0; i < iterations; i++)
            {
                RunIteration(pixels, scratch, width, height);
            }
            WriteArea(image, pixels, region);
            return image;
        }

        private static void ReadArea(ImGearDIB image, Array buffer, IImGearRectangle area)
        {
            // Stride includes the two border columns; interior pixels start at offset stride+1.
            int stride = area.Width + 2;
            int rows = area.Height + 2;
            int index = 0;
            ImGearPixelArray areaCopy = image.GetAreaCopy(area.Left, area.Top, area.Right, area.Bottom);
            if (bitsPerChannel == 8)
            {
                byte[] pixels = (byte[])(object)buffer;
                for (int y = 1; y < rows - 1; y++)
                {
                    for (int x = 1; x < stride - 1; x++)
                    {
                        pixels[y * stride + x] = (byte)areaCopy.A.GetValue(index++);
                    }
                }
            }
        }

        private static void WriteArea(ImGearDIB image, Array buffer, IImGearRectangle area)
        {
            int stride = area.Width;
            int rows = area.Height;
            int index = 0;
            // The output array holds only the interior w*h values, in the same row order that
            // ReadArea used.
            ImGearPixelArray pixelArray = new ImGearPixelArray(stride * rows, 1, 8);
            stride += 2;
            rows += 2;
            if (bitsPerChannel == 8)
            {
                byte[] pixels = (byte[])(object)buffer;
                for (int y = 1; y < rows - 1; y++)
                {
                    for (int x = 1; x < stride - 1; x++)
                    {
                        pixelArray.A.SetValue(pixels[y * stride + x], index++);
                    }
                }
            }
            image.UpdateAreaFrom(area.Left, area.Top, area.Right, area.Bottom, pixelArray);
        }

        /// <summary>
        /// Each pass covers the horizontal, vertical and both diagonal directions.
        /// </summary>
        private static void RunIteration(Array pixels, Array scratch, int width, int height)
        {
            ProcessDirection(pixels, scratch, width, height, 1, 0);
            ProcessDirection(pixels, scratch, width, height, 0, 1);
            ProcessDirection(pixels, scratch, width, height, 1, 1);
            ProcessDirection(pixels, scratch, width, height, 1, -1);
        }

        /// <summary>
        /// Raising in both directions comes before lowering, so dark pits are filled before bright
        /// peaks are cut in the same direction.
        /// </summary>
        private static void ProcessDirection(Array pixels, Array scratch, int width, int height, int rowOffset, int columnOffset)
        {
            RaiseValues(pixels, scratch, width, height, rowOffset, columnOffset);
            RaiseValues(pixels, scratch, width, height, -rowOffset, -columnOffset);
            LowerValues(pixels, scratch, width, height, -rowOffset, -columnOffset);
            LowerValues(pixels, scratch, width, height, rowOffset, columnOffset);
        }

        private static void RaiseValues(Array pixels, Array scratch, int width, int height, int rowOffset, int columnOffset)
        {
            // The first interior pixel sits at row 1, column 1 of the padded buffer.
            int start = width + 2 + 1;
            int forward = rowOffset * (width + 2) + columnOffset;
            int backward = -forward;
            if (bitsPerChannel == 8)
            {
                byte[] source = (byte[])(object)pixels;
                byte[] target = (byte[])(object)scratch;
                int sourceIndex = start;
                int targetIndex = start;
                int neighborIndex = sourceIndex + backward;
                int previousIndex = targetIndex + backward;
                int nextIndex = targetIndex + forward;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        byte value = source[sourceIndex];
                        // First stage: a pixel rises by one when its backward neighbour is at
                        // least 2 higher. The result goes to scratch so reads stay unaffected by
                        // this stage's writes.
                        if (source[neighborIndex] >= value + 2)
                        {
                            value = (byte)(value + 1);
                        }
                        target[targetIndex++] = value;
                        sourceIndex++;
                        neighborIndex++;
                    }
                    // Skips the two border cells between rows.
                    sourceIndex += 2;
                    targetIndex += 2;
                    neighborIndex += 2;
                }
                sourceIndex = start;
                targetIndex = start;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        byte value = target[targetIndex];
                        // Second stage: a pixel rises again when its neighbours on both sides,
                        // read from scratch, are not lower and strictly higher respectively.
                        if (target[nextIndex] >= value && target[previousIndex] > value)
                        {
                            value = (byte)(value + 1);
                        }
                        source[sourceIndex] = value;
                        sourceIndex++;
                        targetIndex++;
                        previousIndex++;
                        nextIndex++;
                    }
                    sourceIndex += 2;
                    targetIndex += 2;
                    nextIndex += 2;
                    previousIndex += 2;
                }
            }
        }

        private static void LowerValues(Array pixels, Array scratch, int width, int height, int rowOffset, int columnOffset)
        {
            int start = width + 2 + 1;
            int forward = rowOffset * (width + 2) + columnOffset;
            int backward = -forward;
            if (bitsPerChannel == 8)
            {
                byte[] source = (byte[])(object)pixels;
                byte[] target = (byte[])(object)scratch;
                int sourceIndex = start;
                int targetIndex = start;
                int neighborIndex = sourceIndex + backward;
                int previousIndex = targetIndex + backward;
                int nextIndex = targetIndex + forward;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        byte value = source[sourceIndex];
                        // Mirror of RaiseValues: a pixel drops when its neighbour is at least 2
                        // lower. Because value is promoted to int, value - 2 can go negative
                        // without wrapping.
                        if (source[neighborIndex] <= value - 2)
                        {
                            value = (byte)(value - 1);
                        }
                        target[targetIndex++] = value;
                        sourceIndex++;
                        neighborIndex++;
                    }
                    sourceIndex += 2;
                    targetIndex += 2;
                    neighborIndex += 2;
                }
                sourceIndex = start;
                targetIndex = start;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        byte value = target[targetIndex];
                        if (target[nextIndex] <= value && target[previousIndex] < value)
                        {
                            value = (byte)(value - 1);
                        }
                        source[sourceIndex] = value;
                        sourceIndex++;
                        targetIndex++;
                        previousIndex++;
                        nextIndex++;
                    }
                    sourceIndex += 2;
                    targetIndex += 2;
                    nextIndex += 2;
                    previousIndex += 2;
                }
            }
        }

        /// <summary>
        /// Only the color space with id 2 at 1 channel and 8 bits is accepted.
        /// </summary>
        public static bool IsSupported(ImGearDIB image)
        {
            ImGearColorSpace colorSpace = image.ColorSpace;
            int channelCount = image.ChannelCount;
            int bitDepth = image.BitDepth;
            if (colorSpace.Value != SupportedColorSpace || channelCount != 1 || bitDepth != 8)
            {
                return false;
            }
            return true;
        }
    }
}
