using System;
using A;
using ImageGear.Core;

namespace ImageGear.Processing
{
    /// <summary>Processing of raster pages: colour conversion and region encryption.</summary>
    public sealed class ImGearRasterProcessing
    {
        private static readonly ImGearRasterProcessingVerifier verifier = new ImGearRasterProcessingVerifier();

        private ImGearRasterProcessing()
        {
        }

        /// <summary>Tells which operations can be applied to a page.</summary>
        public static ImGearRasterProcessingVerifier Verifier
        {
            get { return verifier; }
        }

        /// <summary>
        /// Passes each sample of channel c of the page through lut[c] (a channel without a LUT is
        /// copied); the page's DIB is replaced by one of the LUTs' output depths.
        /// </summary>
        public static void TransformWithLUT(ImGearRasterPage page, ImGearMultichannelLUT lut)
        {
            ImGearDIB source = page.DIB;
            int width = source.Width;
            int channels = source.ChannelCount;
            int[] depths = (int[])source.ChannelDepths.Clone();
            for (int c = 0; c < channels; c++)
            {
                if (lut[c] != null)
                {
                    depths[c] = lut[c].OutputDepth;
                }
            }
            ImGearDIB target = ImGearDIB.M(width, source.Height, (ImGearColorSpace)source.ColorSpace.Clone(), depths, true);
            ImGearDIB.N(target, source);
            for (int y = 0; y < source.Height; y++)
            {
                ImGearArrayRef from = source.GetRaster(y);
                ImGearArrayRef to = target.GetRaster(y);
                for (int i = 0; i < width * channels; i++)
                {
                    int value = Convert.ToInt32(from.Content.GetValue(from.Offset + i));
                    if (from.Content is short[] && !source.Signed)
                    {
                        value &= 0xFFFF;
                    }
                    ImGearLUT channelLut = lut[i % channels];
                    if (channelLut != null)
                    {
                        value = channelLut[value];
                    }
                    if (to.Content is byte[])
                    {
                        ((byte[])to.Content)[to.Offset + i] = (byte)value;
                    }
                    else if (to.Content is short[])
                    {
                        ((short[])to.Content)[to.Offset + i] = (short)value;
                    }
                    else
                    {
                        ((int[])to.Content)[to.Offset + i] = value;
                    }
                }
            }
            page.ProcessingResult = target;
        }

        /// <summary>A new one-channel (gray) page holding channel channelIndex of page's pixels.</summary>
        public static ImGearRasterPage CreateChannelCopy(ImGearRasterPage page, int channelIndex)
        {
            int width = page.DIB.Width;
            int channels = page.DIB.ChannelCount;
            ImGearRasterPage copy = new ImGearRasterPage(width, page.DIB.Height, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { page.DIB.ChannelDepths[channelIndex] }, true);
            for (int y = 0; y < page.DIB.Height; y++)
            {
                ImGearArrayRef source = page.DIB.GetRaster(y);
                ImGearArrayRef target = copy.DIB.GetRaster(y);
                for (int x = 0; x < width; x++)
                {
                    target.Content.SetValue(source.Content.GetValue(source.Offset + x * channels + channelIndex), target.Offset + x);
                }
            }
            return copy;
        }

        /// <summary>
        /// Converts the page's pixels into colorSpace, keeping the channel depth; indexed pixels
        /// are converted through the palette, whose 8-bit levels they become outside an indexed
        /// space. A bitonal page's rows (an int a pixel) are narrowed to bytes for the converter.
        /// </summary>
        public static void ConvertColorSpace(ImGearRasterPage page, ImGearColorSpace colorSpace)
        {
            if (!verifier.CanApplyConvertColorSpace(page, colorSpace))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearDIB source = page.DIB;
            int bits = source.ChannelDepths[0];
            bool indexed = source.ColorSpace.Color == ImGearColorSpaceIDs.I && colorSpace.Color != ImGearColorSpaceIDs.I;
            int[] depths = new int[colorSpace.ColorChannelCount + colorSpace.AlphaChannelCount];
            for (int i = 0; i < depths.Length; i++)
            {
                depths[i] = indexed && bits <= 8 ? 8 : bits;
            }
            ImGearDIB target = ImGearDIB.M(source.Width, source.Height, colorSpace, depths, true);
            ImGearDIB.N(target, source);
            bool bitonal = source is WY;
            ImGearArrayRef narrowed = bitonal ? QQ.L(source.ChannelDepths, source.Width) : default(ImGearArrayRef);
            RM.QM options = new RM.QM(bitonal ? WN.VN.B : WN.J(source.GetRaster(0).Content), bits);
            PixelConverter converter = PixelConverter.Create(options, source.ColorSpace, source.Palette, colorSpace);
            for (int y = 0; y < source.Height; y++)
            {
                ImGearArrayRef row = source.GetRaster(y);
                if (bitonal)
                {
                    L(row, narrowed, source.Width, 1, null);
                    row = narrowed;
                }
                converter.Convert(row, source.ChannelCount, target.GetRaster(y), target.ChannelCount, source.Width);
            }
            page.ProcessingResult = target;
        }

        /// <summary>
        /// Converts the page to the colour space, then takes its first three channels through the
        /// matrix (each result channel the sum of the matrix row times the channels), kept within
        /// the channel range.
        /// </summary>
        public static void ConvertColorSpace(ImGearRasterPage page, ImGearColorSpace colorSpace, double[,] matrix)
        {
            if (page.DIB.ColorSpace.Value != colorSpace.Value)
            {
                ConvertColorSpace(page, colorSpace);
            }
            ImGearDIB dib = page.DIB;
            int size = Math.Min(3, Math.Min(matrix.GetLength(0), matrix.GetLength(1)));
            double[] input = new double[size];
            for (int y = 0; y < dib.Height; y++)
            {
                for (int x = 0; x < dib.Width; x++)
                {
                    ImGearPixel pixel = dib.GetPixelCopy(x, y);
                    for (int c = 0; c < size; c++)
                    {
                        // A pixel gives 16-bit samples back sign-extended.
                        input[c] = dib.Signed ? pixel[c] : pixel[c] & ((1L << OP.G(dib.ChannelDepths[c])) - 1);
                    }
                    for (int c = 0; c < size; c++)
                    {
                        double sum = 0.0;
                        for (int k = 0; k < size; k++)
                        {
                            sum += matrix[c, k] * input[k];
                        }
                        int max = (1 << dib.ChannelDepths[c]) - 1;
                        pixel[c] = (int)Math.Max(0.0, Math.Min(max, sum + 0.5));
                    }
                    dib.UpdatePixelFrom(x, y, pixel);
                }
            }
        }

        /// <summary>
        /// Converts the page's pixels into colorSpace; the conversion above goes without colour
        /// profiles, so useProfiles changes nothing yet.
        /// </summary>
        public static void ConvertColorSpace(ImGearRasterPage page, ImGearColorSpace colorSpace, bool useProfiles)
        {
            ConvertColorSpace(page, colorSpace);
        }

        /// <summary>
        /// Inverts the page's colour channels in its region of interest; an indexed page has its
        /// palette inverted instead.
        /// </summary>
        public static void InvertContrast(ImGearRasterPage page)
        {
            if (!verifier.CanApplyInvertContrast(page, ImGearContrastModes.AUTO))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            if (page.DIB is WY)
            {
                // A bitonal page's pixels are flipped where its region holds them.
                WY bitonal = (WY)page.DIB;
                for (int y = 0; y < bitonal.Height; y++)
                {
                    for (int x = 0; x < bitonal.Width; x++)
                    {
                        if (page.ROI == null || page.ROI.PointInRegion(x, y))
                        {
                            bitonal.F[y][x] = 1 - bitonal.F[y][x];
                        }
                    }
                }
                return;
            }
            ImGearRectangle region = page.ROI == null ? null : page.ROI.BoundRectangle;
            page.ProcessingResult = SJ.D(page.DIB, ImGearContrastModes.AUTO, 0, page.DIB.ColorSpace.ColorChannelCount, region, false);
        }

        /// <summary>
        /// Puts width pixels of channels samples from source through a lookup table (an int
        /// array of 2^depth entries indexed by the sample's bits, so a 16-bit sample read back
        /// from a short as negative finds its entry) into target; without a table the samples
        /// are copied.
        /// </summary>
        internal static void L(ImGearArrayRef source, ImGearArrayRef target, int width, int channels, object table)
        {
            int[] lookup = table as int[];
            int count = width * channels;
            for (int i = 0; i < count; i++)
            {
                int value = Convert.ToInt32(source.Content.GetValue(source.Offset + i));
                SK.R(target.Content, target.Offset + i, lookup == null ? value : lookup[value & (lookup.Length - 1)]);
            }
        }

        /// <summary>Scrambles the page's region of interest (the whole page without one) with password.</summary>
        public static void Encrypt(ImGearRasterPage page, string password)
        {
            Crypt(page, password, true);
        }

        /// <summary>
        /// A GDI+ bitmap of the area outputRect: the part sourceRect of the page is drawn scaled
        /// into destRect, with the given interpolation, over the background colour; the bitmap
        /// carries the given resolution (dots per inch) when it is above 0.
        /// </summary>
        public static System.Drawing.Bitmap Export(ImGearRasterPage page, ImGearRectangle sourceRect, ImGearRectangle destRect, ImGearRectangle outputRect, ImGearInterpolationOptions interpolation, ImGearRGBQuad background, int resolutionX, int resolutionY)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(Math.Max(1, outputRect.Width), Math.Max(1, outputRect.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            if (resolutionX > 0 && resolutionY > 0)
            {
                bitmap.SetResolution(resolutionX, resolutionY);
            }
            using (System.Drawing.Bitmap source = ImageGear.Display.ImGearPageDisplay.ToBitmap(page.DIB))
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.Clear(System.Drawing.Color.FromArgb(background.Red, background.Green, background.Blue));
                switch (interpolation == null ? ImGearInterpolations.NEAREST_NEIGHBOR : interpolation.C)
                {
                    case ImGearInterpolations.BILINEAR: graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear; break;
                    case ImGearInterpolations.BICUBIC: graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic; break;
                    case ImGearInterpolations.AVERAGE: graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear; break;
                    default: graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor; break;
                }
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                graphics.DrawImage(source,
                    new System.Drawing.Rectangle(destRect.Left - outputRect.Left, destRect.Top - outputRect.Top, destRect.Width, destRect.Height),
                    new System.Drawing.Rectangle(sourceRect.Left, sourceRect.Top, sourceRect.Width, sourceRect.Height),
                    System.Drawing.GraphicsUnit.Pixel);
            }
            return bitmap;
        }

        /// <summary>
        /// Smallest and largest sample of each channel in the page's region of interest (the
        /// whole page without one).
        /// </summary>
        public static ImGearChannelStatistics[] CalculateStatistics(ImGearRasterPage page)
        {
            if (!verifier.CanApplyCalculateStatistics(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearRectangle region = NCB.C(page.DIB, page.ROI == null ? null : page.ROI.BoundRectangle);
            int channels = page.DIB.ChannelCount;
            ImGearChannelStatistics[] statistics = new ImGearChannelStatistics[channels];
            for (int channel = 0; channel < channels; channel++)
            {
                long min = long.MaxValue;
                long max = long.MinValue;
                for (int y = region.Top; y <= region.Bottom; y++)
                {
                    ImGearArrayRef raster = page.DIB.GetRaster(y);
                    for (int x = region.Left; x <= region.Right; x++)
                    {
                        long value = Sample(raster, raster.Offset + x * channels + channel, page.DIB.Signed);
                        min = Math.Min(min, value);
                        max = Math.Max(max, value);
                    }
                }
                statistics[channel] = new ImGearChannelStatistics(min, max);
            }
            return statistics;
        }

        /// <summary>A sample of raster; unsigned samples are read without the sign their storage type gives them.</summary>
        internal static long Sample(ImGearArrayRef raster, int index, bool signed)
        {
            long value = Convert.ToInt64(raster.Content.GetValue(index));
            if (!signed && raster.Content is short[])
            {
                value &= 0xFFFF;
            }
            else if (!signed && raster.Content is int[])
            {
                value &= 0xFFFFFFFF;
            }
            return value;
        }

        /// <summary>Gives the page's channels the bit depths channelDepths, scaling the samples to them.</summary>
        public static void ChangeChannelDepths(ImGearRasterPage page, int[] channelDepths)
        {
            ChangeChannelDepths(page, channelDepths, true);
        }

        /// <summary>
        /// Gives the page's channels the bit depths channelDepths. With scale the samples keep their
        /// place in the range of their depth; without it they keep their values, cut to the
        /// largest that the new depth holds.
        /// </summary>
        public static void ChangeChannelDepths(ImGearRasterPage page, int[] channelDepths, bool scale)
        {
            ImGearDIB source = page.DIB;
            int channels = source.ChannelCount;
            if (channelDepths == null || channelDepths.Length != channels)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(48063));
            }
            ImGearDIB target = ImGearDIB.M(source.Width, source.Height, (ImGearColorSpace)source.ColorSpace.Clone(), channelDepths, true);
            ImGearDIB.N(target, source);
            for (int y = 0; y < source.Height; y++)
            {
                ImGearArrayRef from = source.GetRaster(y);
                ImGearArrayRef to = target.GetRaster(y);
                for (int i = 0; i < source.Width * channels; i++)
                {
                    long oldMax = (1L << source.ChannelDepths[i % channels]) - 1;
                    long newMax = (1L << channelDepths[i % channels]) - 1;
                    long value = Sample(from, from.Offset + i, source.Signed);
                    value = scale ? (value * newMax + oldMax / 2) / oldMax : Math.Min(value, newMax);
                    SK.R(to.Content, to.Offset + i, (int)value);
                }
            }
            page.ProcessingResult = target;
        }

        /// <summary>How many samples of channel channelIndex hold each value, over the whole page.</summary>
        public static int[] TabulateHistogram(ImGearRasterPage page, int channelIndex)
        {
            if (!verifier.CanApplyTabulateHistogram(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            int channels = page.DIB.ChannelCount;
            int[] histogram = new int[1 << page.DIB.ChannelDepths[channelIndex]];
            for (int y = 0; y < page.DIB.Height; y++)
            {
                ImGearArrayRef raster = page.DIB.GetRaster(y);
                for (int x = 0; x < page.DIB.Width; x++)
                {
                    histogram[Sample(raster, raster.Offset + x * channels + channelIndex, false)]++;
                }
            }
            return histogram;
        }

        /// <summary>
        /// Geometric despeckle of an 8-bit gray page's region of interest: each of the iterations
        /// moves every pixel at most one step toward its neighbours.
        /// </summary>
        public static void GeomDespeckle(ImGearRasterPage page, int iterations)
        {
            if (!verifier.CanApplyGeomDespeckle(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            page.ProcessingResult = SpeckleRemoval.Apply(page.DIB, iterations, page.ROI == null ? null : page.ROI.BoundRectangle);
        }

        /// <summary>The skew of the lines on a bitonal page, in degrees, positive when they go down to the right.</summary>
        public static double FindSkewAngle(ImGearRasterPage page)
        {
            if (!verifier.CanApplyFindSkewAngle(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            return SkewCorrection.FindAngle((WY)page.DIB);
        }

        /// <summary>Finds the skew of a bitonal page and turns the page back by it.</summary>
        public static void Deskew(ImGearRasterPage page)
        {
            if (!verifier.CanApplyDeskew(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            WY image = (WY)page.DIB;
            page.ProcessingResult = SkewCorrection.Rotate(image, SkewCorrection.FindAngle(image));
        }

        /// <summary>
        /// Stretches the colour channels of the page's region of interest: each sample becomes
        /// slope times itself plus intercept, then is raised to gamma within its range.
        /// </summary>
        public static void AdjustContrast(ImGearRasterPage page, double slope, double intercept, double gamma)
        {
            if (!verifier.CanApplyAdjustContrast(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearRectangle region = page.ROI == null ? null : page.ROI.BoundRectangle;
            int channels = page.DIB.ColorSpace.ColorChannelCount;
            ImGearDIB result = SJ.F(page.DIB, ImGearContrastModes.AUTO, slope, intercept, 0, channels, region, false);
            if (gamma != 1.0)
            {
                result = SJ.G(result, ImGearContrastModes.AUTO, gamma, 0, channels, region, false);
            }
            page.ProcessingResult = result;
        }

        /// <summary>Averages every sample of the page with its neighbours in a square of kernelSize pixels a side.</summary>
        public static void Smooth(ImGearRasterPage page, int kernelSize)
        {
            if (!verifier.CanApplySmooth(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            double[] kernel = new double[Math.Max(1, kernelSize)];
            for (int i = 0; i < kernel.Length; i++)
            {
                kernel[i] = 1.0 / kernel.Length;
            }
            SeparableFilter.Apply(page.DIB, kernel);
        }

        /// <summary>Blurs the page with a gaussian of standard deviation radius pixels.</summary>
        public static void GaussianBlur(ImGearRasterPage page, double radius)
        {
            if (!verifier.CanApplyGaussianBlur(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            int reach = (int)Math.Ceiling(3 * radius);
            double[] kernel = new double[2 * reach + 1];
            double sum = 0;
            for (int i = -reach; i <= reach; i++)
            {
                kernel[i + reach] = radius > 0 ? Math.Exp(-i * i / (2 * radius * radius)) : 1.0;
                sum += kernel[i + reach];
            }
            for (int i = 0; i < kernel.Length; i++)
            {
                kernel[i] /= sum;
            }
            SeparableFilter.Apply(page.DIB, kernel);
        }

        /// <summary>True for a page of grey pixels: a rising grey palette, or equal colour channels in every pixel.</summary>
        public static bool ImageIsGray(ImGearRasterPage page)
        {
            return page.DIB is SK ? SJ.C(page.DIB) : EL.E(page.DIB.Palette);
        }

        /// <summary>Copies the samples of the channel source into the channel target, over the area both pages cover.</summary>
        public static void UpdateChannelFrom(ImGearChannelRef target, ImGearChannelRef source)
        {
            ImGearDIB to = target.Page.DIB;
            ImGearDIB from = source.Page.DIB;
            for (int y = 0; y < Math.Min(to.Height, from.Height); y++)
            {
                ImGearArrayRef targetRow = to.GetRaster(y);
                ImGearArrayRef sourceRow = from.GetRaster(y);
                for (int x = 0; x < Math.Min(to.Width, from.Width); x++)
                {
                    long value = Sample(sourceRow, sourceRow.Offset + x * from.ChannelCount + source.ChannelIndex, from.Signed);
                    SK.R(targetRow.Content, targetRow.Offset + x * to.ChannelCount + target.ChannelIndex, (int)value);
                }
            }
        }

        /// <summary>
        /// Merges source into page with its top left corner at (x, y), over the area both cover:
        /// ImGearMergeOr ors each sample of source into the sample beneath it.
        /// </summary>
        public static void Merge(ImGearRasterPage page, ImGearRasterPage source, int x, int y, ImGearMergeModes mode)
        {
            ImGearDIB to = page.DIB;
            ImGearDIB from = source.DIB;
            int channels = Math.Min(to.ChannelCount, from.ChannelCount);
            for (int row = Math.Max(0, -y); row < from.Height && row + y < to.Height; row++)
            {
                ImGearArrayRef targetRow = to.GetRaster(row + y);
                ImGearArrayRef sourceRow = from.GetRaster(row);
                for (int column = Math.Max(0, -x); column < from.Width && column + x < to.Width; column++)
                {
                    for (int c = 0; c < channels; c++)
                    {
                        int index = targetRow.Offset + (column + x) * to.ChannelCount + c;
                        long value = Sample(targetRow, index, to.Signed) | Sample(sourceRow, sourceRow.Offset + column * from.ChannelCount + c, from.Signed);
                        SK.R(targetRow.Content, index, (int)value);
                    }
                }
            }
        }

        /// <summary>
        /// Lays the page alpha, whose last channel is its opacity, over page with its top left
        /// corner at (x, y): each colour sample becomes the mix of both by that opacity.
        /// </summary>
        public static void BlendWithAlpha(ImGearRasterPage page, int x, int y, ImGearRasterPage alpha)
        {
            if (!verifier.CanApplyBlendWithAlpha(page, alpha))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearDIB target = page.DIB;
            ImGearDIB layer = alpha.DIB;
            int colors = target.ColorSpace.ColorChannelCount;
            int opacityChannel = layer.ChannelCount - 1;
            double opaque = (1L << layer.ChannelDepths[opacityChannel]) - 1;
            for (int row = Math.Max(0, -y); row < layer.Height && row + y < target.Height; row++)
            {
                ImGearArrayRef targetRow = target.GetRaster(row + y);
                ImGearArrayRef layerRow = layer.GetRaster(row);
                for (int column = Math.Max(0, -x); column < layer.Width && column + x < target.Width; column++)
                {
                    int layerIndex = layerRow.Offset + column * layer.ChannelCount;
                    int targetIndex = targetRow.Offset + (column + x) * target.ChannelCount;
                    double opacity = Sample(layerRow, layerIndex + opacityChannel, false) / opaque;
                    for (int c = 0; c < colors; c++)
                    {
                        double mixed = Sample(targetRow, targetIndex + c, target.Signed) * (1 - opacity) + Sample(layerRow, layerIndex + c, layer.Signed) * opacity;
                        SK.R(targetRow.Content, targetIndex + c, (int)Math.Round(mixed));
                    }
                }
            }
        }

        /// <summary>Adds to a gray page's region of interest a gradient of xSlope and ySlope per pixel, level at its centre.</summary>
        public static void AddTilt(ImGearRasterPage page, double xSlope, double ySlope)
        {
            if (!verifier.CanApplyAddTilt(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            page.ProcessingResult = MCB.A(page.DIB, xSlope, ySlope, page.ROI == null ? null : page.ROI.BoundRectangle);
        }

        /// <summary>The plane that fits a gray page's region of interest best: its slopes and its level at the centre.</summary>
        public static void FindTilt(ImGearRasterPage page, out double xSlope, out double ySlope, out double offset)
        {
            if (!verifier.CanApplyFindTilt(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            MCB.C(page.DIB, out xSlope, out ySlope, out offset, page.ROI == null ? null : page.ROI.BoundRectangle);
        }

        /// <summary>Takes the best fitting plane out of a gray page's region of interest; its level too with subtractOffset.</summary>
        public static void RemoveTilt(ImGearRasterPage page, bool subtractOffset)
        {
            if (!verifier.CanApplyRemoveTilt(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            page.ProcessingResult = MCB.B(page.DIB, subtractOffset, page.ROI == null ? null : page.ROI.BoundRectangle);
        }

        /// <summary>Stretches the colour channels of the page's region of interest so that their samples fill the whole range.</summary>
        public static void StretchContrast(ImGearRasterPage page)
        {
            if (!verifier.CanApplyStretchContrast(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearRectangle region = page.ROI == null ? null : page.ROI.BoundRectangle;
            page.ProcessingResult = SJ.H(page.DIB, ImGearContrastModes.AUTO, 0, page.DIB.ColorSpace.ColorChannelCount, region, false);
        }

        /// <summary>Equalizes the histogram of the colour channels in the page's region of interest.</summary>
        public static void EqualizeContrast(ImGearRasterPage page)
        {
            if (!verifier.CanApplyEqualizeContrast(page))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearRectangle region = page.ROI == null ? null : page.ROI.BoundRectangle;
            page.ProcessingResult = SJ.I(page.DIB, ImGearContrastModes.AUTO, 0, page.DIB.ColorSpace.ColorChannelCount, region);
        }

        /// <summary>Restores a region that Encrypt scrambled with the same password and region.</summary>
        public static void Decrypt(ImGearRasterPage page, string password)
        {
            Crypt(page, password, false);
        }

        private static void Crypt(ImGearRasterPage page, string password, bool encrypt)
        {
            if (!verifier.CanApplyCrypt(page, password))
            {
                ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(48063));
            }
            ImGearRectangle region = page.ROI == null ? new ImGearRectangle() : page.ROI.BoundRectangle;
            ImageScrambler scrambler = new ImageScrambler(page.DIB, password, region);
            page.ProcessingResult = encrypt ? scrambler.Scramble() : scrambler.Unscramble();
        }

        /// <summary>
        /// Converts a pixel given in the colour space, depths and palette named to the format of
        /// the page's DIB, in place, through the page conversions on a page of one pixel.
        /// </summary>
        public static void ConvertPixelFormat(ImGearPixel pixel, ImGearColorSpace colorSpace, int[] channelDepths, ImGearRGBQuad[] palette, ImGearRasterPage page)
        {
            ImGearRasterPage single = new ImGearRasterPage(1, 1, colorSpace, channelDepths, true);
            if (palette != null)
            {
                single.DIB.Palette = palette;
            }
            single.DIB.UpdatePixelFrom(0, 0, pixel);
            if (single.DIB.ColorSpace.Value != page.DIB.ColorSpace.Value)
            {
                ConvertColorSpace(single, page.DIB.ColorSpace);
            }
            if (global::ImageGear.Internal.ChannelDepthUtils.Compare(single.DIB.ChannelDepths, page.DIB.ChannelDepths, page.DIB.ChannelDepths.Length) != 0)
            {
                ChangeChannelDepths(single, page.DIB.ChannelDepths);
            }
            pixel.F(single.DIB.GetPixelCopy(0, 0));
        }

        /// <summary>True for a palette of two entries (the effects' verifier lets these through).</summary>
        internal static bool IsBitonalPalette(ImGearRGBQuad[] palette)
        {
            return palette != null && palette.Length == 2;
        }

        /// <summary>True for a palette of colours, not a grey ramp.</summary>
        internal static bool IsPseudocolorPalette(ImGearRGBQuad[] palette)
        {
            return palette != null && !global::ImageGear.Internal.PaletteUtils.IsGrayscale(palette);
        }
    }
}
