using System;
using ImageGear.Core;
using ImageGear.Processing;
using ImageGear.Internal;
using ImGearDIBFixedPoint = A.SK;
namespace ImageGear.Processing
{
    /// <summary>
    /// Determines whether the effects can be applied to a given page.
    /// </summary>
    public sealed class ImGearEffectsVerifier
    {
        /// <summary>
        /// Both low bits must be set for a colour space value to be excluded. For example, 7 &amp;
        /// 3 = 3 is rejected, while 5 &amp; 3 = 1 and 6 &amp; 3 = 2 pass.
        /// </summary>
        private const int ExcludedColorSpaceMask = 3;
        /// <summary>
        /// Keeps only the low 8 bits of a colour space value, so flag bits above them do not affect
        /// the comparison. For example, 0x1234 &amp; 0xFF = 0x34.
        /// </summary>
        private const int ColorSpaceIdMask = 0xFF;

        #region Constructos

        /// <summary>
        /// ImGearEffectsVerifier constructor.
        /// </summary>
        public ImGearEffectsVerifier()
        {
        }
        #endregion   
	
        /// <summary>
        /// This is the base check that every CanApply method relies on. It returns false for a null
        /// page or an empty DIB, and it never throws for null.
        /// </summary>
        internal bool IsPageValid(ImGearRasterPage page)
        {
            if (page == null)
            {
                return false;
            }
            // The license is checked only after the null test, so a null page returns false
            // without a license check. A non-null page is always checked, even when its DIB turns
            // out to be empty.
            ImGearLicense.I(LicenseComponent.Processing, global::A.QDB.B(3829));
            if (page.DIB.IsEmpty())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// This is the shared precondition for the colour-adjusting effects. It rejects pages with
        /// alpha or extra channels, and colour space values whose two low bits are both set.
        /// </summary>
        internal bool CanUseMasking(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            // Any alpha channel is rejected here, whether or not it is premultiplied. Vignette and
            // RoundCorners use a looser rule instead.
            if (page.DIB.ColorSpace.ContainsAlpha || page.DIB.ColorSpace.ContainsExtra)
            {
                return false;
            }
            // Example: a value ending in binary 11 fails here, while one ending in 01 or 10
            // passes.
            if (((int)page.DIB.ColorSpace.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the HotWax effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyHotWax(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the GlowingEdges effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyGlowingEdges(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Sketch effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplySketch(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the MonochromeFilm effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyMonochromeFilm(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            ImGearColorSpace pageCS = page.DIB.ColorSpace;
            if (((int)pageCS.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            if (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I)
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Boost effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyBoost(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            if (((int)page.DIB.ColorSpace.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the AdjustWhiteBalance effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyAdjustWhiteBalance(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            ImGearColorSpace pageCS = page.DIB.ColorSpace;
            if (((int)pageCS.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            if (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the RemoveChromaticAberration effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyRemoveChromaticAberration(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            ImGearColorSpace pageCS = page.DIB.ColorSpace;
            if (((int)pageCS.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            if (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the HighDensityRangeEffect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyHighDensityRangeEffect(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the Picturize effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyPicturize(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the Vignette effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyVignette(ImGearRasterPage page)
        {
            // This does not go through CanUseMasking, so a page with straight (non-premultiplied)
            // alpha can pass. Extra channels and premultiplied alpha are still rejected.
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.ContainsExtra || (page.DIB.ColorSpace.ContainsAlpha && page.DIB.ColorSpace.IsPremultiplied))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            if (((int)page.DIB.ColorSpace.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the RoundCorners effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyRoundCorners(ImGearRasterPage page)
        {
            // Uses the same rules as CanApplyVignette: straight alpha is allowed, while extra
            // channels and premultiplied alpha are rejected.
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.ContainsExtra || (page.DIB.ColorSpace.ContainsAlpha && page.DIB.ColorSpace.IsPremultiplied))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            if (((int)page.DIB.ColorSpace.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the NightVision effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyNightVision(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the ToyCamera effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyToyCamera(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the Sepia effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplySepia(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            ImGearColorSpace pageCS = page.DIB.ColorSpace;
            if (((int)pageCS.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            if (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the Duotone effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyDuotone(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            ImGearColorSpace pageCS = page.DIB.ColorSpace;
            if (((int)pageCS.Value & ExcludedColorSpaceMask) == ExcludedColorSpaceMask)
            {
                return false;
            }
            if (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the Spotlights effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplySpotlights(ImGearRasterPage page)
        {
            if (!this.CanUseMasking(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page and preview page can have the Spotlights effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        /// <param name="previewPage">A valid page.</param>
        public bool CanApplySpotlightsPreview(ImGearRasterPage page, ImGearRasterPage previewPage)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            if (!this.IsPageValid(previewPage))
            {
                return false;
            }
            if (previewPage.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the Solorize effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplySolarize(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (page.DIB.ColorSpace.IsPremultiplied)
            {
                return false;
            }
            // A paletted page passes only when its palette is bitonal. A page without a palette
            // passes at this point.
            if (page.DIB.Palette != null)
            {
                return ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette);
            }
            return true;
        }

        /// <summary>Determines whether the given page can have the ProcessArea effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyProcessArea(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            // Only fixed-point DIBs are accepted. Any page with a palette is rejected outright,
            // even a bitonal one.
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            if (page.DIB.Palette != null)
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Mosaic effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyMosaic(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            // A palette is allowed only when it is bitonal or pseudocolor. A page without a
            // palette passes.
            if (page.DIB.Palette != null &&
                !ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette) &&
                !ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Pixelate effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyPixelate(ImGearRasterPage page)
        {
            // Pixelate shares Mosaic's rules exactly, so any change to CanApplyMosaic changes this
            // method too.
            return this.CanApplyMosaic(page);
        }
        /// <summary>Determines whether the given page can have the Pinch effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        /// <param name="interpolate">A flag that indicates the use of interpolations.</param>
        public bool CanApplyPinch(ImGearRasterPage page, bool interpolate)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            ImGearDIB dib = page.DIB;
            if (!(dib is ImGearDIBFixedPoint))
            {
                return false;
            }
            // The palette is only checked when interpolating. Without interpolation, any palette
            // on a fixed-point DIB is accepted.
            if (interpolate && dib.Palette != null &&
                !ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette) &&
                !ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Wave effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        /// <param name="interpolate">A flag that indicates the use of interpolations.</param>
        public bool CanApplyWave(ImGearRasterPage page, bool interpolate)
        {
            return this.CanApplyPinch(page, interpolate);
        }
        /// <summary>Determines whether the given page can have the Cylinder effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        /// <param name="interpolate">A flag that indicates the use of interpolations.</param>
        public bool CanApplyCylinder(ImGearRasterPage page, bool interpolate)
        {
            return this.CanApplyPinch(page, interpolate);
        }
        /// <summary>Determines whether the given page can have the Sphere effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        /// <param name="interpolate">A flag that indicates the use of interpolations.</param>
        public bool CanApplySphere(ImGearRasterPage page, bool interpolate)
        {
            return this.CanApplyPinch(page, interpolate);
        }
        /// <summary>Determines whether the given page can have the Parabola effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        /// <param name="interpolate">A flag that indicates the use of interpolations.</param>
        public bool CanApplyParabola(ImGearRasterPage page, bool interpolate)
        {
            return this.CanApplyPinch(page, interpolate);
        }
        /// <summary>Determines whether the given page can have the Perspective effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyPerspective(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the DropShadow effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyDropShadow(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            if (page.DIB.Palette != null &&
                !ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette) &&
                !ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the EdgeDetection effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyEdgeDetection(ImGearRasterPage page)
        {
           if (!this.IsPageValid(page))
                return false;

            if (!(page.DIB is ImGearDIBFixedPoint))
                return false;

            // The DIB must also satisfy ImGearColorSpace.IsEmbeddable, on top of being
            // fixed-point.
            if (!ImGearColorSpace.IsEmbeddable(page.DIB))
                return false;

            return true;
        }
        /// <summary>Determines whether the given page can have the EdgeMap effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyEdgeMap(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            return (page.DIB is ImGearDIBFixedPoint);
        }
        /// <summary>Determines whether the given page can have the FunctionalLights effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyFunctionalLights(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            if (page.DIB.Palette != null &&
                !ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette) &&
                !ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Spatter effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplySpatter(ImGearRasterPage page)
        {
            return this.IsPageValid(page);
        }
        /// <summary>Determines whether the given page can have the Fragment effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyFragment(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            if (page.DIB.Palette != null &&
                !ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette) &&
                !ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Oilify effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyOilify(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            // The page is rejected only when all four conditions hold: it has a palette, that
            // palette is neither bitonal nor pseudocolor, and the channels are deeper than 16
            // bits. A non-bitonal palette with 8-bit channels still passes.
            if (page.DIB.Palette != null &&
                !ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette)
                && !ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette) &&
                (page.DIB.BitsPerChannel > 16))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Pointillist effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyPointillist(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the LensFlare effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyLensFlare(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            // Masking strips the flag bits, so an RGB value carrying extra high bits still counts
            // as RGB.
            ImGearColorSpaceIDs ID = (ImGearColorSpaceIDs)((int)page.DIB.ColorSpace.Value & ColorSpaceIdMask);
            if (ID != ImGearColorSpaceIDs.RGB)
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Shear effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyShear(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Aging effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyAging(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            if (!(page.DIB is ImGearDIBFixedPoint))
            {
                return false;
            }
            if (page.DIB.Palette != null &&
                !ImGearRasterProcessing.IsBitonalPalette(page.DIB.Palette) &&
                !ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette))
            {
                return false;
            }
            ImGearColorSpaceIDs ID = (ImGearColorSpaceIDs)((int)page.DIB.ColorSpace.Value & ColorSpaceIdMask);
            // After masking, only I, CMYK and RGB are accepted.
            if ((ID != ImGearColorSpaceIDs.I) && (ID != ImGearColorSpaceIDs.CMYK) && (ID != ImGearColorSpaceIDs.RGB))
            {
                return false;
            }
            return true;
        }
        /// <summary>Determines whether the given page can have the Ripple effect applied.</summary>
        /// <param name="page">A valid ImGearRasterPage.</param>
        public bool CanApplyRipple(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }
            return true;
        }
    }

    
	
    /// <summary>
    /// Converts a page to a form the named destination accepts, then puts back the original colour
    /// space and channel depths when DoProperRet is called. Each instance serves one page.
    /// </summary>
    internal class IMGEFFECTSHELPER
    {
        /// <summary>
        /// This stays RGB when no colour conversion was done. Otherwise it holds the page's
        /// original colour space, so DoProperRet knows what to restore.
        /// </summary>
        private ImGearColorSpaceIDs convertTo;
        /// <summary>
        /// Captured before any conversion, because DoProperRet needs the original per-channel
        /// depths.
        /// </summary>
        private int[]               asisBPS;
        /// <summary>
        /// A value of -1 means the bit depth was left unchanged. Any other value means the depths
        /// were changed and must be restored.
        /// </summary>
        private int                 correctBPS;
        ImGearRasterPage fRasterPage;
        public struct CONVERSIONTABLE
        {
            public string DestinationName;
            public int DestinationValue;
            public ImGearColorSpaceIDs asisColorSpace;
                    
            public CONVERSIONTABLE(string destName, int destValue, ImGearColorSpaceIDs ColorSpace)
            {
                this.DestinationName = destName;
                this.DestinationValue= destValue;
                this.asisColorSpace = ColorSpace;
            }
        }
        
        public IMGEFFECTSHELPER(ImGearRasterPage rasterPage, string sDestination)
        {
            fRasterPage = rasterPage;
            //STEP 1: get current page properties
            correctBPS = -1;
            convertTo = ImGearColorSpaceIDs.RGB;
            // Each row pairs a destination name with a total bit depth and the colour space it
            // accepts. A name can appear on several rows.
            IMGEFFECTSHELPER.CONVERSIONTABLE[] conversionTable = GetConversionTable();

            bool doConvertColorSpace = true;
            bool doConvertBPS = true;
            int PageBPS = rasterPage.DIB.BitDepth;
            asisBPS = rasterPage.DIB.ChannelDepths;
            ImGearColorSpaceIDs PageCS = rasterPage.DIB.ColorSpace.Value;
            bool destination16bit = false;

            //STEP 2: define what conversions are required
            
            for (int i = 0; i < conversionTable.Length; i++)
            {
                //check if destination need 16 bits
                if (conversionTable[i].DestinationValue == 48 && conversionTable[i].DestinationName.Equals(sDestination))
                    destination16bit=true;
                    
                //bugfix#0013819: don't change bit depth if current result destination supports it
                if (conversionTable[i].DestinationValue == PageBPS && conversionTable[i].DestinationName.Equals(sDestination))
                    doConvertBPS=false;
                    
                //does page need convert colors?
                if (conversionTable[i].asisColorSpace == PageCS)
                {
                    // Colour conversion is skipped only when a row for this same destination lists
                    // the page's colour space. Rows for other destinations do not count.
                    if (conversionTable[i].DestinationName.Equals(sDestination))
                        doConvertColorSpace = false;
                }
            }

            //STEP 3: do color space conversions if required
            if (doConvertColorSpace == true)
            {
                // The original space is recorded before converting, and it must be set before the
                // conversion call. If the page was already in a colour space other than RGB, this
                // is also what makes DoProperRet convert it back.
                convertTo = PageCS;
                ImGearRasterProcessing.ConvertColorSpace(rasterPage, new ImGearColorSpace(ImGearColorSpaceIDs.RGB));
            }
            if (doConvertBPS == true)
            {
                // Any value other than -1 marks the depths for restoring. Restoring uses asisBPS,
                // not this total.
                correctBPS = PageBPS;
                if(destination16bit)
                    ImGearRasterProcessing.ChangeChannelDepths(rasterPage, new int[3]{16,16,16});
                else
                    ImGearRasterProcessing.ChangeChannelDepths(rasterPage, new int[3] {8,8,8});
            }
        }
       
        /// <summary>
        /// Builds a new array on every call, so callers may modify the result without affecting
        /// other callers.
        /// </summary>
        public static IMGEFFECTSHELPER.CONVERSIONTABLE[] GetConversionTable()
        {
            IMGEFFECTSHELPER.CONVERSIONTABLE[] table = new IMGEFFECTSHELPER.CONVERSIONTABLE[9];
            table[0] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(109),24 ,ImGearColorSpaceIDs.RGB);
            table[1] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(109), 48, ImGearColorSpaceIDs.RGB);
            table[2] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(138), 24, ImGearColorSpaceIDs.RGB);
            table[3] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(138), 48, ImGearColorSpaceIDs.RGB);
            table[4] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(149), 24, ImGearColorSpaceIDs.RGB);
            table[5] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(158), 24, ImGearColorSpaceIDs.RGB);
            table[6] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(158), 48, ImGearColorSpaceIDs.RGB);
            table[7] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(158), 32, ImGearColorSpaceIDs.RGBA);
            table[8] = new IMGEFFECTSHELPER.CONVERSIONTABLE(global::A.TZE.B(158), 64, ImGearColorSpaceIDs.RGBA);
            return table;
        }

        /// <summary>
        /// Call this after the effect has been applied to undo the constructor's conversions. The
        /// colour space is restored first, then the saved channel depths. If nothing was converted,
        /// this does nothing.
        /// </summary>
        public void DoProperRet()
        {
            if (convertTo != ImGearColorSpaceIDs.RGB)
                ImGearRasterProcessing.ConvertColorSpace(fRasterPage, new ImGearColorSpace(convertTo));

            // -1 is the constructor's marker for a depth that was left unchanged.
            if (correctBPS != -1)
                ImGearRasterProcessing.ChangeChannelDepths(fRasterPage, asisBPS);

        }
    }
}
