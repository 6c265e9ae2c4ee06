using ImageGear.Core;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents recognition preprocessing settings.
    /// </summary>
    public sealed class ImGearRecPreprocessingSettings : ImGearRecSettingsCollectionObjectBase
    {
        internal ImGearRecPreprocessingSettings( A.NativeHandle rafInterface )
            : base()
        {
            this.Handle = rafInterface;
        }

        #region Public methods and properties

        /// <summary>
        /// Gets or sets a value indicating the type of deskew to perform on
        /// the image.
        /// </summary>
        public ImGearRecDeskewMode DeskewMode
        {
            get
            {
                // The NO value is used only as a starting value for the out parameter; the native
                // call writes the real mode over it.
                ImGearRecDeskewMode mode = ImGearRecDeskewMode.NO;

                int ret = A.NativeMethods.kRecGetImgDeskew(
                    this.Handle.Value, out mode );

                A.RecUtils.CheckError( ret );

                return ( mode );
            }

            set
            {
                int ret = A.NativeMethods.kRecSetImgDeskew(
                    this.Handle.Value, value );

                A.RecUtils.CheckError( ret );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the recognition engine
        /// should attempt to remove small dots from the image.
        /// </summary>
        public bool DespeckleMode
        {
            get
            {
                int dOnOff = 0;

                int ret = A.NativeMethods.kRecGetImgDespeckleMode(
                    this.Handle.Value, out dOnOff );

                A.RecUtils.CheckError( ret );

                // Any non-zero value from the engine reads as true.
                return ( ( dOnOff == 0 ) ? ( false ) : ( true ) );
            }

            set
            {
                // True is written as -1 and false as 0, the same convention as MOR IsFaxed.
                int ret = A.NativeMethods.kRecSetImgDespeckleMode(
                    this.Handle.Value, ( value == true ) ? ( -1 ) : ( 0 ) );

                A.RecUtils.CheckError( ret );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how the image will be processed for
        /// inversion.
        /// </summary>
        public ImGearRecInvertMode InversionMode
        {
            get
            {
                ImGearRecInvertMode mode = ImGearRecInvertMode.NO;

                int ret = A.NativeMethods.kRecGetImgInvert(
                    this.Handle.Value, out mode );

                A.RecUtils.CheckError( ret );

                return ( mode );
            }

            set
            {
                int ret = A.NativeMethods.kRecSetImgInvert(
                    this.Handle.Value, value );

                A.RecUtils.CheckError( ret );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how the recognition module will
        /// determine the rotation of the image.
        /// </summary>
        public ImGearRecOrientationMode OrientationMode
        {
            get
            {
                ImGearRecOrientationMode mode = ImGearRecOrientationMode.NO;

                int ret = A.NativeMethods.kRecGetImgRotation(
                    this.Handle.Value, out mode );

                A.RecUtils.CheckError( ret );

                return ( mode );
            }

            set
            {
                // The flipped orientations are refused with a warning, and the engine setting is
                // left as it was.
                switch ( value )
                {
                    case ImGearRecOrientationMode.FLIPPED:
                    case ImGearRecOrientationMode.RIGHT_FLIPPED:
                    case ImGearRecOrientationMode.DOWN_FLIPPED:
                    case ImGearRecOrientationMode.LEFT_FLIPPED:
                        // If ThrowWarning does not throw, the set does nothing and no error is
                        // raised.
                        ImGearWarning.D(
                            ImGearErrorCodes.NOT_SUPPORTED,
                            A.ABF.B(4379) );
                        break;
                    default:
                        {
                            int ret = A.NativeMethods.kRecSetImgRotation(
                            this.Handle.Value, value );

                            A.RecUtils.CheckError( ret );
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how the image should be reduced
        /// from a color or grayscale image to a black and white image.
        /// </summary>
        public ImGearRecReductionMode PrimaryReductionMode
        {
            get
            {
                ImGearRecReductionMode mode = ImGearRecReductionMode.NO;

                int ret = A.NativeMethods.kRecGetImgConvMode(
                    this.Handle.Value, out mode );

                A.RecUtils.CheckError( ret );

                return ( mode );
            }

            set
            {
                int ret = A.NativeMethods.kRecSetImgConvMode(
                    this.Handle.Value, value );

                A.RecUtils.CheckError( ret );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how a color image should be reduced
        /// to a grayscale image.
        /// </summary>
        public ImGearRecReductionMode SecondaryReductionMode
        {
            get
            {
                ImGearRecReductionMode mode = ImGearRecReductionMode.NO;

                int ret = A.NativeMethods.kRecGetImgBinarizationMode(
                    this.Handle.Value, out mode );

                A.RecUtils.CheckError( ret );

                return ( mode );
            }

            set
            {
                // NO and GRAY are refused with a warning and the engine value is left as it was,
                // even though the getter can still return them.
                switch ( value )
                {
                    case ImGearRecReductionMode.NO:
                    case ImGearRecReductionMode.GRAY:
                        ImGearWarning.D(
                            ImGearErrorCodes.NOT_SUPPORTED,
                            A.ABF.B(4635) );
                        break;
                    default:
                        {
                            int ret = A.NativeMethods.kRecSetImgBinarizationMode(
                            this.Handle.Value, value );

                            A.RecUtils.CheckError( ret );
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets an integer value indicating the brightness value above
        /// which all colors in a color image will become white during
        /// reduction of a color image to a black and white image.
        /// </summary>
        public int ReductionBrightness
        {
            get
            {
                int brightness = 0;

                int ret = A.NativeMethods.kRecGetImgBrightness(
                    this.Handle.Value, out brightness );

                A.RecUtils.CheckError( ret );

                return ( brightness );
            }

            set
            {
                // The value is passed to the engine without a range check; only the native error
                // code reports a bad value.
                int ret = A.NativeMethods.kRecSetImgBrightness(
                    this.Handle.Value, value );

                A.RecUtils.CheckError( ret );
            }
        }

        /// <summary>
        /// Gets or sets an integer value indicating the threshold above which
        /// all color in a color or grayscale image will become white during
        /// reduction to a black and white image.
        /// </summary>
        public int ReductionThreshold
        {
            get
            {
                int threshold = 0;

                int ret = A.NativeMethods.kRecGetImgThreshold(
                    this.Handle.Value, out threshold );

                A.RecUtils.CheckError( ret );

                return ( threshold );
            }

            set
            {
                // The value is passed to the engine without a range check; any range limit is
                // enforced only by the engine's error code.
                int ret = A.NativeMethods.kRecSetImgThreshold(
                    this.Handle.Value, value );

                A.RecUtils.CheckError( ret );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image will have 
        /// its resolution enhanced for recognition.
        /// </summary>
        public ImGearRecResEnhancementMode ResEnhancementMode
        {
            get
            {
                ImGearRecResEnhancementMode mode = ImGearRecResEnhancementMode.NO;

                int ret = A.NativeMethods.kRecGetImgResolEnhancement(
                    this.Handle.Value, out mode );

                A.RecUtils.CheckError( ret );

                return ( mode );
            }

            set
            {
                int ret = A.NativeMethods.kRecSetImgResolEnhancement(
                    this.Handle.Value, value );

                A.RecUtils.CheckError( ret );
            }
        }

        /// <summary>
        /// Gets or sets an integer value indicating the amount of skew in the
        /// deskewing of the image.
        /// </summary>
        public int SkewAmount
        {
            get
            {
                int skewAmount = 0;

                int ret = A.NativeMethods.kRecGetImgSlope(
                    this.Handle.Value, out skewAmount );

                A.RecUtils.CheckError( ret );

                return ( skewAmount );
            }

            set
            {
                // Like the other integer settings, this value is passed straight through, and only
                // the native error code can reject it.
                int ret = A.NativeMethods.kRecSetImgSlope(
                    this.Handle.Value, value );

                A.RecUtils.CheckError( ret );
            }
        }
        #endregion
    }
}
