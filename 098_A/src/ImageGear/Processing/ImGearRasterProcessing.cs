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
        /// are converted through the palette.
        /// </summary>
        public static void ConvertColorSpace(ImGearRasterPage page, ImGearColorSpace colorSpace)
        {
            if (!verifier.CanApplyConvertColorSpace(page, colorSpace))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearDIB source = page.DIB;
            int bits = source.BitsPerChannel;
            int[] depths = new int[colorSpace.ColorChannelCount + colorSpace.AlphaChannelCount];
            for (int i = 0; i < depths.Length; i++)
            {
                depths[i] = bits;
            }
            ImGearDIB target = ImGearDIB.M(source.Width, source.Height, colorSpace, depths, true);
            ImGearDIB.N(target, source);
            RM.QM options = new RM.QM(WN.J(source.GetRaster(0).Content), bits);
            PixelConverter converter = PixelConverter.Create(options, source.ColorSpace, source.Palette, colorSpace);
            for (int y = 0; y < source.Height; y++)
            {
                converter.Convert(source.GetRaster(y), source.ChannelCount, target.GetRaster(y), target.ChannelCount, source.Width);
            }
            page.ProcessingResult = target;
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
            ImGearRectangle region = page.ROI == null ? null : page.ROI.BoundRectangle;
            page.ProcessingResult = SJ.D(page.DIB, ImGearContrastModes.AUTO, 0, page.DIB.ColorSpace.ColorChannelCount, region, false);
        }

        /// <summary>
        /// Puts width pixels of channels samples from source through a lookup table (an int
        /// array indexed by sample) into target; without a table the samples are copied.
        /// </summary>
        internal static void L(ImGearArrayRef source, ImGearArrayRef target, int width, int channels, object table)
        {
            int[] lookup = table as int[];
            int count = width * channels;
            for (int i = 0; i < count; i++)
            {
                int value = Convert.ToInt32(source.Content.GetValue(source.Offset + i));
                SK.R(target.Content, target.Offset + i, lookup == null ? value : lookup[value]);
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
    }
}
