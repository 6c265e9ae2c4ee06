using System;

namespace ImageGear.Core
{
    public enum ImGearResolutionUnits
    {
        NO_ABS = 0,
        INCHES = 1,
        CENTIMETERS = 2,
        METERS = 3,
        UNSPECIFIED = NO_ABS,
        DPI = INCHES,
        DotsPerInch = INCHES,
        PPCM = CENTIMETERS,
        PPM = METERS,
        DP10I = 4,
        PP10CM = 5,
        Feet = 6,
        Millimeters = 7,
        Unspecified = NO_ABS,
        Inch = INCHES,
        Meter = METERS,
        PelsPerInch = INCHES,
        PelsPerCentimeter = CENTIMETERS,
        ASPECT_RATIO = NO_ABS,
    }

    /// <summary>
    /// Pixels per unit in each direction, as fractions.
    /// </summary>
    [Serializable]
    public class ImGearResolution : ICloneable, IImGearResolution
    {
        private int xNumerator;
        private int xDenominator = 1;
        private int yNumerator;
        private int yDenominator = 1;
        private ImGearResolutionUnits units = ImGearResolutionUnits.NO_ABS;

        public ImGearResolution()
        {
        }

        public ImGearResolution(ImGearResolutionUnits units)
        {
            this.units = units;
        }

        public ImGearResolution(IImGearResolution resolution)
            : this(resolution.XNumerator, resolution.XDenominator, resolution.YNumerator, resolution.YDenominator, resolution.Units)
        {
        }

        public ImGearResolution(int xNumerator, int xDenominator, int yNumerator, int yDenominator, ImGearResolutionUnits units)
        {
            this.xNumerator = xNumerator;
            this.xDenominator = xDenominator;
            this.yNumerator = yNumerator;
            this.yDenominator = yDenominator;
            this.units = units;
        }

        public int XNumerator
        {
            get { return xNumerator; }
            set { xNumerator = value; }
        }

        public int XDenominator
        {
            get { return xDenominator; }
            set { xDenominator = value; }
        }

        public int YNumerator
        {
            get { return yNumerator; }
            set { yNumerator = value; }
        }

        public int YDenominator
        {
            get { return yDenominator; }
            set { yDenominator = value; }
        }

        public ImGearResolutionUnits Units
        {
            get { return units; }
            set { units = value; }
        }

        /// <summary>
        /// Expresses the resolution per another unit; between NO_ABS and a length unit only the
        /// unit changes.
        /// </summary>
        public void ConvertUnits(ImGearResolutionUnits target)
        {
            double from = PerMetre(units);
            double to = PerMetre(target);
            if (from != 0 && to != 0)
            {
                xNumerator = (int)Math.Round(xNumerator * from / to);
                yNumerator = (int)Math.Round(yNumerator * from / to);
            }
            units = target;
        }

        /// <summary>How many of the unit make a metre; 0 for NO_ABS.</summary>
        private static double PerMetre(ImGearResolutionUnits unit)
        {
            switch (unit)
            {
                case ImGearResolutionUnits.INCHES:
                    return 100 / 2.54;
                case ImGearResolutionUnits.CENTIMETERS:
                    return 100;
                case ImGearResolutionUnits.METERS:
                    return 1;
                default:
                    return 0;
            }
        }

        public object Clone()
        {
            return new ImGearResolution(xNumerator, xDenominator, yNumerator, yDenominator, units);
        }
    }
}
