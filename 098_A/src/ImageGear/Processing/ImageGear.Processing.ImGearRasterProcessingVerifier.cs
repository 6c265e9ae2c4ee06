namespace ImageGear.Processing
{
    using global::ImageGear.Core;
    using global::ImageGear.Internal;

    /// <summary>
    /// Verifier for the processing operations.
    /// </summary>
    public sealed class ImGearRasterProcessingVerifier
    {
        internal ImGearRasterProcessingVerifier() { }

        /// <summary>
        /// Determines whether DIB is valid for a process
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> when the page holds a non-empty DIB; otherwise, <c>false</c>.</returns>
        internal bool IsPageValid(ImGearRasterPage page)
        {	//check that DIB is not empty.
            
            if (page == null)
            {
                return false;
            }
            // The licence check runs only for a non-null page and before the emptiness test, so
            // every verifier that calls this method checks the Processing licence even when the
            // page turns out empty. Reordering it after the DIB test would skip the check for
            // empty pages.
            ImGearLicense.I(LicenseComponent.Processing, global::A.QDB.B(3829));
            return !page.DIB.IsEmpty();
        }

        #region GeneralFunctions

        /// <summary>
        /// Determines whether Gaussian Blur can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> when Gaussian Blur can be applied on the specified page; otherwise, <c>false</c>.</returns>
        public bool CanApplyGaussianBlur(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }

            // Every valid DIB except a bitonal one is accepted, including non-simple DIB types.
            if (page.DIB is global::A.WY)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether Blend operation can be applied.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="pageToBlendWith">The page to blend with.</param>
        /// <returns><c>true</c> if blend operation can be applied; otherwise, <c>false</c>.</returns>
        public bool CanApplyBlend(ImGearRasterPage page, ImGearRasterPage pageToBlendWith)
        {
            if (!this.IsPageValid(page) || !this.IsPageValid(pageToBlendWith))
            {
                return false;
            }

            ImGearColorSpaceIDs pageColor, otherColor;
            ImGearColorSpace pageSpace = page.DIB.ColorSpace;
            // Masking with ColorMask keeps only the colour-model bits, so pages that differ only
            // in bits outside the mask, such as alpha or other flags, still count as the same
            // colour for blending.
            pageColor = pageSpace.Value & ImGearColorSpaceIDs.ColorMask;
            ImGearColorSpace otherSpace = pageToBlendWith.DIB.ColorSpace;
            otherColor = otherSpace.Value & ImGearColorSpaceIDs.ColorMask;

            if (pageColor != otherColor)
            {
                return false;
            }

            // Only the first ColorChannelCount depths of the first page are compared, so extra
            // channels beyond the colour channels, such as alpha, are not required to match. A
            // zero result from Compare means the depths are equal.
            return 0 == ChannelDepthUtils.Compare(page.DIB.ChannelDepths, pageToBlendWith.DIB.ChannelDepths, page.DIB.ColorSpace.ColorChannelCount);
        }

        /// <summary>
        /// Determines whether reduce operation can be applied.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="reductionMethod">The reduction method to check compatibility.</param>
        /// <returns>
        /// <c>true</c> when the specified page can be reduced; otherwise, <c>false</c>.
        /// </returns>
        public bool CanApplyReduce(ImGearRasterPage page, ImGearReductionMethods reductionMethod)
        {
            if (!this.IsPageValid(page) || !(page.DIB is global::A.SK))
            {
                return false;
            }

            // A missing or empty depth array is rejected here, before BitsPerChannel is read
            // below.
            if (page.DIB.ChannelDepths == null || page.DIB.ChannelDepths.Length < 1)
            {
                return false;
            }

            // Pages with one bit per channel or less are already at the lowest depth and are not
            // reduced.
            if (page.DIB.ChannelDepths[0] <= 1)
            {
                return false;
            }

            ImGearReductionMethods method = reductionMethod;

            switch (method)
            {
                // Every reduction method targets the indexed colour space I. The first flag is
                // true for BAYER, BITONAL, DIFFUSE and HALFTONE and false for MEDIAN, OCTREE and
                // POPULARITY; the last flag is always false.
                case ImGearReductionMethods.BAYER: return ColorReduction.CanReduce(page.DIB, new ImGearColorSpace(ImGearColorSpaceIDs.I), true, false);
                case ImGearReductionMethods.BITONAL: return ColorReduction.CanReduce(page.DIB, new ImGearColorSpace(ImGearColorSpaceIDs.I), true, false);
                case ImGearReductionMethods.DIFFUSE: return ColorReduction.CanReduce(page.DIB, new ImGearColorSpace(ImGearColorSpaceIDs.I), true, false);
                case ImGearReductionMethods.HALFTONE: return ColorReduction.CanReduce(page.DIB, new ImGearColorSpace(ImGearColorSpaceIDs.I), true, false);
                case ImGearReductionMethods.MEDIAN: return ColorReduction.CanReduce(page.DIB, new ImGearColorSpace(ImGearColorSpaceIDs.I), false, false);
                case ImGearReductionMethods.OCTREE: return ColorReduction.CanReduce(page.DIB, new ImGearColorSpace(ImGearColorSpaceIDs.I), false, false);
                case ImGearReductionMethods.POPULARITY: return ColorReduction.CanReduce(page.DIB, new ImGearColorSpace(ImGearColorSpaceIDs.I), false, false);
                // SCALE always returns true once the checks above have passed, without asking
                // ColorReduction.
                case ImGearReductionMethods.SCALE: return true;
                // An unknown reduction method is reported as unsupported rather than throwing.
                default: return false;
            }
        }

        /// <summary>
        /// Determines whether ConvertColorSpace can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="space">The color space.</param>
        /// <returns>
        /// <c>true</c> if ConvertColorSpace can be applied on the specified page; otherwise, <c>false</c>.
        /// </returns>
        public bool CanApplyConvertColorSpace(ImGearRasterPage page, ImGearColorSpace space)
        {
            if (this.IsPageValid(page))
            {
                return ColorSpaceConverter.CanConvert(page.DIB.ColorSpace, space);
            }

            return false;
        }

        /// <summary>
        /// Determines whether Merge operation can be applied.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="pageToMergeWith">The page to merge with.</param>
        /// <returns><c>true</c> if merge operation can be applied; otherwise, <c>false</c>.</returns>
        public bool CanApplyMerge(ImGearRasterPage page, ImGearRasterPage pageToMergeWith)
        {
            if (!this.IsPageValid(page) || !this.IsPageValid(pageToMergeWith))
            {
                return false;
            }
            ImGearColorSpace pageSpace = page.DIB.ColorSpace;
            // Unlike Blend, Merge needs the full colour space to be equal, flags included, not
            // just the masked colour bits.
            if (!pageSpace.Equals(pageToMergeWith.DIB.ColorSpace))
            {
                return false;
            }

            // A paletted page can be merged only when its palette is grayscale; a page without a
            // palette passes once the colour spaces match.
            if (page.DIB.Palette != null)
            {
                return PaletteUtils.IsGrayscale(page.DIB.Palette);
            }

            return true;
        }

        /// <summary>
        /// Determines whether TransformWithLUT can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if TransformWithLUT can be applied on the specified page; otherwise, <c>false</c>.</returns>
        public bool CanApplyTransformWithLUT(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }

            if (!(page.DIB is global::A.SK))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether Blend with alpha operation can be applied.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="alpha">The alpha page.</param>
        /// <returns><c>true</c> if blend alpha operation can be applied; otherwise, <c>false</c>.</returns>
        public bool CanApplyBlendWithAlpha(ImGearRasterPage page, ImGearRasterPage alpha)
        {
            if (!this.IsPageValid(page) || !this.IsPageValid(alpha))
            {
                return false;
            }

            ImGearColorSpaceIDs pageColor, alphaColor;
            ImGearColorSpace alphaSpace = alpha.DIB.ColorSpace;
            // The second page must carry an alpha channel; its colour part is then compared with
            // the first page below.
            if (!alphaSpace.ContainsAlpha)
            {
                return false;
            }

            ImGearColorSpace pageSpace = page.DIB.ColorSpace;
            // Both colour values are masked so the alpha bit present on the second page does not
            // make the comparison fail.
            pageColor = pageSpace.Value & ImGearColorSpaceIDs.ColorMask;
            ImGearColorSpace alphaPageSpace = alpha.DIB.ColorSpace;
            alphaColor = alphaPageSpace.Value & ImGearColorSpaceIDs.ColorMask;
            if (pageColor != alphaColor)
            {
                return false;
            }

            // Only the colour channel count of the first page is used, so the extra alpha channel
            // of the second page is left out of the depth comparison.
            return 0 == ChannelDepthUtils.Compare(page.DIB.ChannelDepths, alpha.DIB.ChannelDepths, page.DIB.ColorSpace.ColorChannelCount);
        }
        #endregion

        #region Contrast Functions

        /// <summary>
        /// Determines whether invert contrast can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if invert contrast can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyInvertContrast(ImGearRasterPage page)
        {
            // AUTO is the default mode for the one-argument overload; the other contrast overloads
            // do the same.
            return this.CanApplyInvertContrast(page, ImGearContrastModes.AUTO);
        }

        /// <summary>
        /// Determines whether invert contrast can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="mode">The contrast mode.</param>
        /// <returns><c>true</c> if invert contrast can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyInvertContrast(ImGearRasterPage page, ImGearContrastModes mode)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }

            // Bitonal pages get their own mode test; every other DIB type goes through
            // ContrastUtils.
            if (page.DIB is global::A.WY)
            {
                return BitonalContrast.IsSupported(page.DIB, mode);
            }

            // The mode is passed by reference, so CheckMode may rewrite it, for example by
            // resolving AUTO. Any such change stays local to this check.
            return ContrastUtils.CheckMode(page.DIB, ref mode);
        }

		/// <summary>
		/// Determines whether adjust contrast can be applied on the specified page.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <returns><c>true</c> if adjust contrast can be applied; <c>false</c> otherwise.</returns>
		public bool CanApplyAdjustContrast(ImGearRasterPage page)
        {
            return this.CanApplyAdjustContrast(page, ImGearContrastModes.AUTO);
        }

        /// <summary>
        /// Determines whether adjust contrast can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="mode">The contrast mode.</param>
        /// <returns><c>true</c> if adjust contrast can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyAdjustContrast(ImGearRasterPage page, ImGearContrastModes mode)
        {
            return this.IsPageValid(page) && page.DIB is global::A.SK && ContrastUtils.CheckMode(page.DIB, ref mode);
        }

        /// <summary>
        /// Determines whether stretch contrast can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if stretch contrast can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyStretchContrast(ImGearRasterPage page)
        {
            return this.CanApplyStretchContrast(page, ImGearContrastModes.AUTO);
        }

        /// <summary>
        /// Determines whether stretch contrast can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="mode">The contrast mode.</param>
        /// <returns><c>true</c> if stretch contrast can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyStretchContrast(ImGearRasterPage page, ImGearContrastModes mode)
        {
            return this.IsPageValid(page) && page.DIB is global::A.SK && ContrastUtils.CheckMode(page.DIB, ref mode);
        }

		/// <summary>
		/// Determines whether equalize contrast can be applied on the specified page.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <returns><c>true</c> if equalize contrast can be applied; <c>false</c> otherwise.</returns>
		public bool CanApplyEqualizeContrast(ImGearRasterPage page)
        {
            return this.CanApplyEqualizeContrast(page, ImGearContrastModes.AUTO);
        }

        /// <summary>
        /// Determines whether equalize contrast can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="mode">The contrast mode.</param>
        /// <returns><c>true</c> if equalize contrast can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyEqualizeContrast(ImGearRasterPage page, ImGearContrastModes mode)
        {
            // Equalize also needs 16 bits per channel or fewer, which the other contrast
            // operations do not require.
            return this.IsPageValid(page) && page.DIB is global::A.SK && ContrastUtils.CheckMode(page.DIB, ref mode) && page.DIB.BitsPerChannel <= 16;
        }

		/// <summary>
		/// Determines whether fill with color can be applied on the specified page using the defined color space.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <param name="fillColor">Color to fill with in the color space of the page.</param>
		/// <returns>
		///   <c>true</c> if operation can be applied; <c>false</c> otherwise.
		/// </returns>
		public bool CanApplyFill(ImGearRasterPage page, IImGearRGBQuad fillColor)
        {
            // Only the page and the presence of a colour are checked; the colour values are not
            // compared with the page's colour space.
            return this.IsPageValid(page) && fillColor != null;
        }
        #endregion

        #region Other Functions

        /// <summary>
        /// Determines whether Demosaic can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if Demosaic can be applied on the specified page; otherwise, <c>false</c>.</returns>
        public bool CanApplyDemosaic(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }

            if (!(page.DIB is global::A.SK)) return false;

            // Only a simple DIB without a palette qualifies.
            if (page.DIB.Palette != null) return false;
            return true;
        }

        /// <summary>
        /// Determines whether image can be crypted.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="password">The password.</param>
        /// <returns><c>true</c> if image can be crypted; <c>false</c> otherwise.</returns>
        public bool CanApplyCrypt(ImGearRasterPage page, string password)
        {
            // This check ignores the page completely, so it never calls IsPageValid and never
            // makes the licence check. Only a null or empty password is rejected.
            if (string.IsNullOrEmpty(password)) return false;
            return true;
        }

        /// <summary>
        /// Determines whether image can be despeckled.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if image can be despeckled; <c>false</c> otherwise.</returns>
        public bool CanApplyDespeckle(ImGearRasterPage page)
        {
            // Despeckle, skew detection and deskew accept bitonal DIBs only, while the filters
            // below accept simple DIBs only.
            return this.IsPageValid(page) && page.DIB is global::A.WY;
        }

        /// <summary>
        /// Determines whether skew angle can be found on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if skew angle can be found; <c>false</c> otherwise.</returns>
        public bool CanApplyFindSkewAngle(ImGearRasterPage page)
        {
            return this.IsPageValid(page) && page.DIB is global::A.WY;
        }

        /// <summary>
        /// Determines whether page can be deskewed.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if page can be deskewed; <c>false</c> otherwise.</returns>
        public bool CanApplyDeskew(ImGearRasterPage page)
        {
            return this.IsPageValid(page) && page.DIB is global::A.WY;
        }

        /// <summary>
        /// Determines whether convolve can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if convolve can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyConvolve(ImGearRasterPage page)
        {
            return this.IsPageValid(page) && page.DIB is global::A.SK;
        }

        /// <summary>
        /// Determines whether sharpen can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if sharpen can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplySharpen(ImGearRasterPage page)
        {
            return this.IsPageValid(page) && page.DIB is global::A.SK;
        }

        /// <summary>
        /// Determines whether filter with median can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if filter with median can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyFilterWithMedian(ImGearRasterPage page)
        {
            return this.IsPageValid(page) && page.DIB is global::A.SK;
        }

        /// <summary>
        /// Determines whether filter with unsharp mask can be applied on the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if filter with unsharp mask can be applied; <c>false</c> otherwise.</returns>
        public bool CanApplyFilterWithUnsharpMask(ImGearRasterPage page)
        {
            return this.IsPageValid(page) && page.DIB is global::A.SK;
        }

        /// <summary>
        /// Determines whether image can be smoothed.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns><c>true</c> if image can be smoothed; <c>false</c> otherwise.</returns>
        public bool CanApplySmooth(ImGearRasterPage page)
        {
            return this.IsPageValid(page) && page.DIB is global::A.SK;
        }

        /// <summary>
        /// Determines whether statistics can be calculated.
        /// </summary>
        /// <param name="page">The page image.</param>
        /// <returns>
        ///   <c>true</c> if statistics can be calculated; <c>false</c> otherwise.
        /// </returns>
        public bool CanApplyCalculateStatistics(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }

            if (!(page.DIB is global::A.SK))
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Determines whether Erode operation can be applied.
		/// </summary>
		/// <param name="page">The page to apply the operation on.</param>
		/// <returns><c>true</c> if operation can be applied; otherwise, <c>false</c>.</returns>
		public bool CanApplyErode(ImGearRasterPage page)
        {
            // The null guard has to come before the colour space is read below, because that read
            // dereferences page.DIB before IsPageValid is reached.
            if (page == null)
            {
                return false;
            }
            // The colour space is read before IsPageValid runs, so an empty DIB still has its
            // colour space read here. The licence check happens only inside IsPageValid, at the
            // return.
            ImGearColorSpaceIDs colorSpace = page.DIB.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask;

            // Either a pure grey colour space or a palette that PaletteUtils reports as grayscale
            // is accepted. For a grey page the palette test is skipped by short-circuit, so a null
            // palette is handed to IsGrayscale only when the colour is not Gy.
            return this.IsPageValid(page) && (colorSpace == ImGearColorSpaceIDs.Gy || PaletteUtils.IsGrayscale(page.DIB.Palette));
        }

        /// <summary>
        /// Determines whether Dilate operation can be applied.
        /// </summary>
        /// <param name="page">The page to apply the operation on.</param>
        /// <returns><c>true</c> if operation can be applied; otherwise, <c>false</c>.</returns>
        public bool CanApplyDilate(ImGearRasterPage page)
        {
            if (page == null)
            {
                return false;
            }
            // As in CanApplyErode, the colour space is read before IsPageValid, so the page must
            // already be non-null with a DIB present.
            ImGearColorSpaceIDs colorSpace = page.DIB.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask;

            return this.IsPageValid(page) && (colorSpace == ImGearColorSpaceIDs.Gy || PaletteUtils.IsGrayscale(page.DIB.Palette));
        }

        /// <summary>
        /// Determines whether Open operation can be applied.
        /// </summary>
        /// <param name="page">The page to operate on.</param>
        /// <returns><c>true</c> if the operation can be applied; otherwise, <c>false</c>.</returns>
        public bool CanApplyOpen(ImGearRasterPage page)
        {
            if (page == null)
            {
                return false;
            }
            // Same ordering as Erode and Dilate: the null guard protects this read, which happens
            // before validation.
            ImGearColorSpaceIDs colorSpace = page.DIB.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask;

            return this.IsPageValid(page) && (colorSpace == ImGearColorSpaceIDs.Gy || PaletteUtils.IsGrayscale(page.DIB.Palette));
        }

        /// <summary>
        /// Determines whether Close operation can be applied.
        /// </summary>
        /// <param name="page">The page to operate on.</param>
        /// <returns><c>true</c> if the operation can be applied; otherwise, <c>false</c>.</returns>
        public bool CanApplyClose(ImGearRasterPage page)
        {
            if (page == null)
            {
                return false;
            }
            // Same ordering as the other morphology checks.
            ImGearColorSpaceIDs colorSpace = page.DIB.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask;

            return this.IsPageValid(page) && (colorSpace == ImGearColorSpaceIDs.Gy || PaletteUtils.IsGrayscale(page.DIB.Palette));
        }

        /// <summary>
        /// Determines whether specified page can be despeckled (geometric despeckle).
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>
        ///   <c>true</c> if page can be despeckled; <c>false</c> otherwise.
        /// </returns>
        public bool CanApplyGeomDespeckle(ImGearRasterPage page)
        {
            if (this.IsPageValid(page))
            {
                if (page.DIB is global::A.SK)
                {
                    // Once the generic checks pass, compatibility is left to the operation itself.
                    return global::A.YZ.D(page.DIB);
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether specified page can be enhanced.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>
        ///   <c>true</c> if page can be enhanced; <c>false</c> otherwise.
        /// </returns>
        public bool CanApplyEnhanceLocal(ImGearRasterPage page)
        {
            if (this.IsPageValid(page))
            {
                if (page.DIB is global::A.SK)
                {
                    return LocalEnhancement.IsCompatible(page.DIB);
                }
            }

            return false;
        }

		/// <summary>
		/// Determines whether tilt can be added to the specified page.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <returns>
		///   <c>true</c> if tilt can be added; <c>false</c> otherwise.
		/// </returns>
		public bool CanApplyAddTilt(ImGearRasterPage page)
        {
            if (this.IsPageValid(page) && page.DIB is global::A.SK)
            {
                // The add, find and remove tilt checks all use the same TiltCorrection
                // compatibility test.
                return global::A.MCB.E(page.DIB);
            }
            return false;
        }

        /// <summary>
        /// Determines whether specified page can find tilt.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>
        ///   <c>true</c> if page can find tilt; <c>false</c> otherwise.
        /// </returns>
        public bool CanApplyFindTilt(ImGearRasterPage page)
        {
            if (this.IsPageValid(page))
            {
                if (page.DIB is global::A.SK)
                {
                    return global::A.MCB.E(page.DIB);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether specified page can remove tilt.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>
        ///   <c>true</c> if page can remove tilt; <c>false</c> otherwise.
        /// </returns>
        public bool CanApplyRemoveTilt(ImGearRasterPage page)
        {
            if (this.IsPageValid(page))
            {
                if (page.DIB is global::A.SK)
                {
                    return global::A.MCB.E(page.DIB);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether a histogram can be tabulated for the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>
        ///   <c>true</c> if a histogram can be tabulated; <c>false</c> otherwise.
        /// </returns>
        public bool CanApplyTabulateHistogram(ImGearRasterPage page)
        {
            if (!this.IsPageValid(page))
            {
                return false;
            }

            // A histogram needs only a valid, non-empty page; any DIB type is accepted.
            return true;
        }
        #endregion // OtherFunctions
    }
}
