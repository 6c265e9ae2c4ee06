using System;
using A;
using ImageGear.Core;

namespace ImageGear.Processing
{
    /// <summary>Geometry of raster pages: resize, crop, flip and rotate.</summary>
    public sealed class ImGearProcessing
    {
        private static readonly ImGearProcessingVerifier verifier = new ImGearProcessingVerifier();

        private ImGearProcessing()
        {
        }

        /// <summary>Tells which operations can be applied to a page.</summary>
        public static ImGearProcessingVerifier Verifier
        {
            get { return verifier; }
        }

        public static void Resize(ImGearPage page, int width, int height, ImGearInterpolationOptions options)
        {
            if (!verifier.CanApplyResize(page, width, height, options))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            ImGearRasterPage raster = (ImGearRasterPage)page;
            raster.ProcessingResult = WX.Interpolate(raster.DIB, width, height, options);
        }

        public static void Crop(ImGearPage page, int left, int top, int width, int height)
        {
            ImGearRasterPage raster = verifier.H(page);
            raster.ProcessingResult = WX.Crop(raster.DIB, left, top, width, height);
        }

        /// <summary>Mirrors the page in place.</summary>
        public static void Flip(ImGearPage page, ImGearFlipModes mode)
        {
            ImGearRasterPage raster = verifier.H(page);
            VK.A((SK)raster.DIB, mode);
        }

        /// <summary>
        /// Turns the page by angle degrees; uncovered pixels get background (black, or no ink
        /// for CMYK, when it is null).
        /// </summary>
        public static void Rotate(ImGearPage page, double angle, ImGearRotationModes mode, ImGearPixel background)
        {
            ImGearRasterPage raster = verifier.H(page);
            raster.ProcessingResult = ML.F(raster.DIB, angle, mode, background, ImGearInterpolations.NONE);
        }
    }

    /// <summary>Tells which geometry operations can be applied to a page.</summary>
    public sealed class ImGearProcessingVerifier
    {
        internal ImGearProcessingVerifier()
        {
        }

        /// <summary>
        /// True for a raster page of plain samples that passes the processing check and whose
        /// palette, if any, suits the interpolation.
        /// </summary>
        public bool CanApplyResize(ImGearPage page, int width, int height, ImGearInterpolationOptions options)
        {
            ImGearRasterPage raster = page as ImGearRasterPage;
            return width > 0 && height > 0 && ImGearRasterProcessing.Verifier.IsPageValid(raster) && raster.DIB is SK
                && InterpolationSupport.IsInterpolationSupported(raster.DIB, width, height, options);
        }

        /// <summary>The page as a raster page of plain samples that passed the processing check; else throws.</summary>
        internal ImGearRasterPage H(ImGearPage page)
        {
            ImGearRasterPage raster = page as ImGearRasterPage;
            if (!ImGearRasterProcessing.Verifier.IsPageValid(raster) || !(raster.DIB is SK))
            {
                ImGearException.ThrowError(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, QDB.B(48063));
            }
            return raster;
        }
    }
}
