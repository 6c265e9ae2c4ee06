/*
 * Turns a measurement unit and an image resolution into separate X and Y aspect numerators and
 * denominators. Callers set Unit and Resolution, then call Apply. The four Aspect getters return 0
 * until Apply has run, and they keep the last results until it runs again.
 */
using ImageGear.Core;
using System;


namespace ImageGear.ART.Windows.Controls
{
    class MeasurementUnitConverter
    {
        ImGearARTMeasurementUnit unit;
        ImGearResolution resolution = new ImGearResolution();

        int aspectNumeratorX;
        int aspectNumeratorY;
        int aspectDenominatorX;
        int aspectDenominatorY;

        public int AspectNumeratorX { get { return aspectNumeratorX; } }
        public int AspectNumeratorY { get { return aspectNumeratorY; } }
        public int AspectDenominatorX { get { return aspectDenominatorX; } }
        public int AspectDenominatorY { get { return aspectDenominatorY; } }

        public ImGearARTMeasurementUnit Unit
        {
            set
            {
                unit = value;
            }
        }

        public IImGearResolution Resolution
        {
            set
            {
                // The values are copied into this class's own resolution object, so the
                // normalization below never writes to the object passed in.
                resolution.Units = value.Units;
                resolution.XNumerator = value.XNumerator;
                resolution.XDenominator = value.XDenominator;

                resolution.YNumerator = value.YNumerator;
                resolution.YDenominator = value.YDenominator;

                // A resolution whose two numerators are both zero is treated as 300 pixels per
                // inch on each axis.
                if (resolution.XNumerator == 0 && resolution.YNumerator == 0)
                {
                    resolution.XNumerator = resolution.YNumerator = 300;
                    resolution.XDenominator = resolution.YDenominator = 1;
                    resolution.Units = ImGearResolutionUnits.PelsPerInch;
                }

                if (resolution.Units == ImGearResolutionUnits.Unspecified)
                {
                    // A resolution with no units keeps only its X:Y ratio: Y is fixed at 300 per
                    // inch and X is scaled to match; for example, X 2/1 and Y 1/1 give X
                    // 600000000/1000000, which is 600 per inch.
                    resolution.XNumerator = (int)(300000000 * ((double)resolution.XNumerator / resolution.XDenominator) / ((double)resolution.YNumerator / resolution.YDenominator));
                    resolution.XDenominator = 1000000;
                    resolution.YNumerator = 300000000;
                    resolution.YDenominator = 1000000;
                    resolution.Units = ImGearResolutionUnits.PelsPerInch;
                }

                resolution.ConvertUnits(ImGearResolutionUnits.PelsPerCentimeter);
            }
        }

        public void Apply()
        {
            aspectNumeratorX = aspectNumeratorY = unit.AspectNumerator;
            // Each denominator is the unit's AspectDenominator multiplied by the per-centimeter
            // resolution rounded to a whole number; for example, a resolution of 118/1 and an
            // AspectDenominator of 1 give 118.
            aspectDenominatorX = unit.AspectDenominator * (int)Math.Round((double)resolution.XNumerator / resolution.XDenominator);
            aspectDenominatorY = unit.AspectDenominator * (int)Math.Round((double)resolution.YNumerator / resolution.YDenominator);
        }
    }
}
