using System;

namespace AnnotationConversion
{
    /// <summary>
    /// Class for use with multiple images and multiple document systems; used for scaling.
    /// </summary>
    class ScaleCalibration
    {
        /// <summary>
        /// Holds the resolution being used.
        /// </summary>
        private ImageGear.Core.ImGearResolution resolution = new ImageGear.Core.ImGearResolution(ImageGear.Core.ImGearResolutionUnits.CENTIMETERS);

        /// <summary>
        /// The aspect and pixel fields stay zero until UpdatePixelDimensions runs, so read them
        /// only after calling it.
        /// </summary>
        private int xAspect;
        private int yAspect;
        private int xPixels;
        private int yPixels;

        /// <summary>
        /// The units that the internal integer aspect ratio values are in.
        /// </summary>
        private ImageGear.ART.ImGearARTMeasurementUnit unit = ImageGear.ART.ImGearARTMeasurementUnit.Meter;

        /// <summary>
        /// Initializes a new instance that scales in meters.
        /// </summary>
        public ScaleCalibration()
        {
        }

        /// <summary>
        /// Gets the horizontal aspect value in measurement units.
        /// </summary>
        /// <exclude />
        public int XAspect
        {
            get
            {
                return xAspect;
            }
        }

        /// <summary>
        /// Gets the vertical aspect value in measurement units.
        /// </summary>
        /// <exclude />
        public int YAspect
        {
            get
            {
                return yAspect;
            }
        }

        /// <summary>
        /// Gets the number of pixels that match the horizontal aspect value.
        /// </summary>
        /// <exclude />
        public int XPixels
        {
            get
            {
                return xPixels;
            }
        }

        /// <summary>
        /// Gets the number of pixels that match the vertical aspect value.
        /// </summary>
        /// <exclude />
        public int YPixels
        {
            get
            {
                return yPixels;
            }
        }

        /// <summary>
        /// Sets the units being used as an integer aspect ratio.
        /// </summary>
        /// <exclude />
        public ImageGear.ART.ImGearARTMeasurementUnit MeasurementUnit
        {
            set { unit = value; }
        }
        
        /// <summary>
        /// Gets or sets the resolution being used for scaling.
        /// </summary>
        /// <exclude />
        public ImageGear.Core.IImGearResolution Resolution
        {
            get { return resolution; }
            
            set
            {
                // The incoming values are copied field by field into the owned resolution object,
                // so later changes to the caller's object do not reach this one.
                this.resolution.Units = value.Units;

                this.resolution.XNumerator = value.XNumerator;
                this.resolution.XDenominator = value.XDenominator;

                resolution.YNumerator = value.YNumerator;
                resolution.YDenominator = value.YDenominator;

                // Check if any resolution values have been set.
                if (resolution.XNumerator == 0)
                {
                    // The 300 dpi English default applies only when both numerators are zero; a
                    // zero in just one axis passes through unchanged.
                    if (resolution.YNumerator == 0)
                    {
                        resolution.XNumerator = 300; resolution.YNumerator = 300;
                        resolution.XDenominator = resolution.YDenominator = 1;
                        resolution.Units = ImageGear.Core.ImGearResolutionUnits.INCHES;
                    }
                }
                 
                // Units without an absolute measure become English at 300 dpi, keeping the aspect ratio.
                if (resolution.Units == ImageGear.Core.ImGearResolutionUnits.NO_ABS)
                {
                    // The Y axis is pinned at 300 and X keeps the original X:Y ratio, both as
                    // fixed point with a denominator of 1000000. Example: X 2/1 and Y 1/1 give X
                    // 600000000/1000000 (600) and Y 300000000/1000000 (300). A zero Y numerator or
                    // a zero denominator makes the double division infinite or NaN before the int
                    // cast.
                    resolution.XNumerator = (int)((300000000 * ((double)resolution.XNumerator / (double)resolution.XDenominator) / ((double)resolution.YNumerator / (double)resolution.YDenominator)));
                    resolution.XDenominator = 1000000;
                    resolution.YNumerator = (int)300000000; resolution.YDenominator = 1000000;
                    resolution.Units = ImageGear.Core.ImGearResolutionUnits.INCHES;
                }

                // Always convert to metric units.
                resolution.ConvertUnits(ImageGear.Core.ImGearResolutionUnits.CENTIMETERS);
            }
        }

        /// <summary>
        /// Recomputes the aspect values and the matching pixel counts from the unit and the resolution.
        /// </summary>
        /// <exclude />
        public void UpdatePixelDimensions()
        {
            // Both axes share the unit's numerator; only the pixel counts differ per axis.
            xAspect = yAspect = unit.AspectNumerator;
            // The resolution is rounded to a whole number before it is multiplied. Example:
            // 11811.02/1 with a denominator of 2000 gives 11811 * 2000 = 23622000 pixels. Large
            // denominators can overflow int.
            xPixels = unit.AspectDenominator*((int)Math.Round((double)resolution.XNumerator/(double)resolution.XDenominator));
            yPixels = unit.AspectDenominator*((int)Math.Round((double)resolution.YNumerator / (double)resolution.YDenominator));
        }
    }
}
