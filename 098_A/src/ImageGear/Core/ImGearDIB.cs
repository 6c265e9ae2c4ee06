using System;
using A;

namespace ImageGear.Core
{
    /// <summary>
    /// The pixels of a raster page: width, height, channel depths, colour space, palette and
    /// resolution. Rows are runs of samples, channel after channel, reached through GetRaster.
    /// </summary>
    [Serializable]
    public abstract class ImGearDIB : ICloneable
    {
        private int width;
        private int height;
        private ImGearColorSpace colorSpace;
        private int[] channelDepths;
        private ImGearRGBQuad[] palette;
        private ImGearResolution imageResolution = new ImGearResolution();
        private bool signed;

        protected ImGearDIB(int width, int height, ImGearColorSpace colorSpace, int[] channelDepths)
        {
            if (width < 0 || height < 0)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_IMAGE_DIMENSIONS, QDB.B(48012));
            }
            this.width = width;
            this.height = height;
            this.colorSpace = colorSpace;
            this.channelDepths = (int[])channelDepths.Clone();
            // An indexed image gets a grey ramp of 2^depth entries until a palette is set.
            if (colorSpace.Color == ImGearColorSpaceIDs.I && channelDepths.Length == 1 && channelDepths[0] <= 8)
            {
                int count = 1 << channelDepths[0];
                palette = new ImGearRGBQuad[count];
                for (int i = 0; i < count; i++)
                {
                    int level = count == 1 ? 0 : i * 255 / (count - 1);
                    palette[i] = new ImGearRGBQuad(level, level, level);
                }
            }
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public ImGearColorSpace ColorSpace
        {
            get { return colorSpace; }
        }

        public int[] ChannelDepths
        {
            get { return (int[])channelDepths.Clone(); }
        }

        public int ChannelCount
        {
            get { return channelDepths.Length; }
        }

        /// <summary>
        /// The width each sample is stored in (8 for depths of 1 to 8 bits, 16 up to 16, 32 up to
        /// 32); all channels of a DIB have one depth, which ChannelDepths gives.
        /// </summary>
        public int BitsPerChannel
        {
            get { return channelDepths.Length == 0 ? 0 : OP.G(channelDepths[0]); }
        }

        public int BitDepth
        {
            get
            {
                int sum = 0;
                foreach (int depth in channelDepths)
                {
                    sum += depth;
                }
                return sum;
            }
        }

        public ImGearRGBQuad[] Palette
        {
            get { return palette; }
            set { palette = value; }
        }

        /// <summary>The horizontal resolution in whole dots per inch; 0 when it is not absolute.</summary>
        internal int I()
        {
            return DotsPerInch(imageResolution.XNumerator, imageResolution.XDenominator);
        }

        /// <summary>The vertical resolution in whole dots per inch; 0 when it is not absolute.</summary>
        internal int J()
        {
            return DotsPerInch(imageResolution.YNumerator, imageResolution.YDenominator);
        }

        /// <summary>The horizontal resolution in whole dots per inch; 0 when it is not absolute.</summary>
        public int HorizontalResolution
        {
            get { return I(); }
        }

        /// <summary>The vertical resolution in whole dots per inch; 0 when it is not absolute.</summary>
        public int VerticalResolution
        {
            get { return J(); }
        }

        private int DotsPerInch(int numerator, int denominator)
        {
            if (imageResolution.Units == ImGearResolutionUnits.NO_ABS || denominator == 0)
            {
                return 0;
            }
            ImGearResolution inches = new ImGearResolution(numerator, denominator, numerator, denominator, imageResolution.Units);
            inches.ConvertUnits(ImGearResolutionUnits.INCHES);
            return inches.XNumerator / inches.XDenominator;
        }

        public ImGearResolution ImageResolution
        {
            get { return imageResolution; }
            set { imageResolution = value; }
        }

        public bool Signed
        {
            get { return signed; }
            set { signed = value; }
        }

        /// <summary>The alpha, mask and other channels that follow the colour channels, or null.</summary>
        public ImGearExtraChannelInfo[] ExtraChannelInfo { get; set; }

        public bool IsEmpty()
        {
            return width == 0 || height == 0;
        }

        public ImGearRectangle Bounds
        {
            get { return K(); }
        }

        /// <summary>The rectangle of the whole image.</summary>
        public ImGearRectangle K()
        {
            return new ImGearRectangle(0, 0, width, height);
        }

        /// <summary>The samples of one row, starting at its first pixel.</summary>
        public abstract ImGearArrayRef GetRaster(int row);

        /// <summary>The whole pixel store, starting at the first row.</summary>
        public abstract ImGearArrayRef GetImage();

        public abstract void AllocateImage();

        public abstract object Clone();

        public ImGearPixel GetPixelCopy(int x, int y)
        {
            ImGearPixel pixel = new ImGearPixel(ChannelCount, BitsPerChannel);
            ImGearArrayRef raster = GetRaster(y);
            Copy(raster.Content, raster.Offset + x * ChannelCount, pixel.A, 0, ChannelCount);
            return pixel;
        }

        public void UpdatePixelFrom(int x, int y, ImGearPixel pixel)
        {
            ImGearArrayRef raster = GetRaster(y);
            Copy(pixel.A, 0, raster.Content, raster.Offset + x * ChannelCount, ChannelCount);
        }

        public ImGearPixelArray GetRowCopy(int x, int y, int count)
        {
            ImGearPixelArray row = new ImGearPixelArray(count, ChannelCount, BitsPerChannel);
            ImGearArrayRef raster = GetRaster(y);
            Copy(raster.Content, raster.Offset + x * ChannelCount, row.Content, row.Offset, count * ChannelCount);
            return row;
        }

        public void UpdateRowFrom(int x, int y, ImGearPixelArray row)
        {
            ImGearArrayRef raster = GetRaster(y);
            Copy(row.Content, row.Offset, raster.Content, raster.Offset + x * ChannelCount, row.PixelCount * ChannelCount);
        }

        /// <summary>The pixels of the area from (left, top) to (right, bottom), both corners inside it, row after row.</summary>
        public ImGearPixelArray GetAreaCopy(int left, int top, int right, int bottom)
        {
            int width = right - left + 1;
            ImGearPixelArray area = new ImGearPixelArray(width * (bottom - top + 1), ChannelCount, BitsPerChannel);
            for (int y = top; y <= bottom; y++)
            {
                ImGearArrayRef raster = GetRaster(y);
                Copy(raster.Content, raster.Offset + left * ChannelCount, area.A, (y - top) * width * ChannelCount, width * ChannelCount);
            }
            return area;
        }

        public void UpdateAreaFrom(int left, int top, int right, int bottom, ImGearPixelArray area)
        {
            int width = right - left + 1;
            for (int y = top; y <= bottom; y++)
            {
                ImGearArrayRef raster = GetRaster(y);
                Copy(area.A, (y - top) * width * ChannelCount, raster.Content, raster.Offset + left * ChannelCount, width * ChannelCount);
            }
        }

        public ImGearPixelArray GetColumnCopy(int x, int y, int count)
        {
            ImGearPixelArray column = new ImGearPixelArray(count, ChannelCount, BitsPerChannel);
            for (int i = 0; i < count; i++)
            {
                ImGearArrayRef raster = GetRaster(y + i);
                Copy(raster.Content, raster.Offset + x * ChannelCount, column.Content, column.Offset + i * ChannelCount, ChannelCount);
            }
            return column;
        }

        public void UpdateColumnFrom(int x, int y, ImGearPixelArray column)
        {
            for (int i = 0; i < column.PixelCount; i++)
            {
                ImGearArrayRef raster = GetRaster(y + i);
                Copy(column.Content, column.Offset + i * ChannelCount, raster.Content, raster.Offset + x * ChannelCount, ChannelCount);
            }
        }

        /// <summary>
        /// Copies samples between arrays; a bitonal DIB keeps its samples as ints while pixels
        /// and pixel arrays of one bit use bytes, so unlike element types are copied one by one.
        /// </summary>
        private static void Copy(Array source, int sourceIndex, Array target, int targetIndex, int length)
        {
            if (source.GetType() == target.GetType())
            {
                Array.Copy(source, sourceIndex, target, targetIndex, length);
                return;
            }
            for (int i = 0; i < length; i++)
            {
                SK.R(target, targetIndex + i, Convert.ToInt32(source.GetValue(sourceIndex + i)));
            }
        }

        /// <summary>Makes a DIB of the given size, colour space and depths.</summary>
        /// <summary>
        /// Makes a DIB of the given size, colour space and depths: a one-channel 1-bit image is a
        /// bitonal DIB (WY), every other a DIB of plain samples (SK).
        /// </summary>
        public static ImGearDIB M(int width, int height, ImGearColorSpace colorSpace, int[] channelDepths, bool allocate)
        {
            if (channelDepths.Length == 1 && channelDepths[0] == 1)
            {
                return new WY(width, height, colorSpace, allocate);
            }
            return new SK(width, height, colorSpace, channelDepths, allocate);
        }

        /// <summary>Carries palette, resolution and sign from source over to target.</summary>
        public static void N(ImGearDIB target, ImGearDIB source)
        {
            if (source.palette != null)
            {
                target.palette = (ImGearRGBQuad[])source.palette.Clone();
            }
            target.imageResolution = (ImGearResolution)source.imageResolution.Clone();
            target.signed = source.signed;
        }
    }
}
