/*
 * Holds a page resolution normalised to meters, together with a NamedRange. Update derives the
 * base size and per-axis DPI values from them. Set Resolution and PageState first, because Update
 * reads both. Until Update runs with a non-null PageState, all four getters return 0.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using AnnotationConversion;
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.Display;
using ImageGear.ART.XML;

namespace AnnotationConversion
{
    internal class PageResolution
    {
        /// <summary>
        /// Update does nothing while this is null.
        /// </summary>
        NamedRange pageState = null;
        /// <summary>
        /// Owned copy. The setter copies fields into it, so it never aliases the caller's object.
        /// </summary>
        ImGearResolution resolution = new ImGearResolution();

        int baseWidth;
        int baseHeight;
        int dpiX;
        int dpiY;

        public PageResolution()
        {

        }

        public int BaseWidth
        {
            get { return baseWidth; }
        }

        public int BaseHeight
        {
            get { return baseHeight; }
        }

        public int DpiX
        {
            get { return dpiX; }
        }

        public int DpiY
        {
            get { return dpiY; }
        }

        public NamedRange PageState
        {
            set { pageState = value; }
        }

        public IImGearResolution Resolution
        {
            set
            {
                resolution.Units = value.Units;
                resolution.XNumerator = value.XNumerator;
                resolution.XDenominator = value.XDenominator;
                resolution.YNumerator = value.YNumerator;
                resolution.YDenominator = value.YDenominator;

                // Make sure we have a valid resolution
                if ((resolution.XNumerator == 0) && (resolution.YNumerator == 0))
                {
                    // A resolution with both numerators zero is replaced by 300/1 per inch.
                    resolution.XNumerator = 300;
                    resolution.YNumerator = 300;
                    resolution.XDenominator = resolution.YDenominator = 1;
                    resolution.Units = ImGearResolutionUnits.INCHES;
                }

                if (resolution.Units == ImGearResolutionUnits.NO_ABS)
                {
                    // A unitless resolution keeps only its X:Y ratio and becomes 300 per inch
                    // vertically. For example, X 2/1 and Y 1/1 give XNumerator 600000000 over
                    // 1000000, which is 600 against 300.
                    resolution.XNumerator = ( int)(0.3e9 * ((double)resolution.XNumerator / (double)resolution.XDenominator)
                        / ((double)resolution.YNumerator / (double)resolution.YDenominator));
                    resolution.XDenominator = 1000000;
                    resolution.YNumerator = 300000000;
                    resolution.YDenominator = 1000000;
                    resolution.Units = ImGearResolutionUnits.INCHES;
                }

                // Every path ends in meters, so Update's ratios are per meter.
                resolution.ConvertUnits(ImGearResolutionUnits.METERS);
            }
        }

        public void Update()
        {
            if (null != pageState)
            {
                // Both base dimensions take the same Index value.
                baseWidth = baseHeight = pageState.Index;
                // The ratio is rounded to the nearest whole number first, then multiplied by the
                // range's Length.
                dpiX = pageState.Length * ((int)System.Math.Round((double)resolution.XNumerator / (double)resolution.XDenominator));
                dpiY = pageState.Length * ((int)System.Math.Round((double)resolution.YNumerator / (double)resolution.YDenominator));
            }
        }
    }

    /// <summary>
    /// Passes the draw target straight to UnitConverter and adds nothing of its own.
    /// </summary>
    internal class ConverterAdapter : UnitConverter
    {
        public ConverterAdapter(IDrawTarget host)
            : base(host)
        {
        }
    }
}
