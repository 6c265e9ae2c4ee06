namespace ImageGear.Core
{
    /// <summary>Constants of the conversions between resolutions.</summary>
    public static class ImGearConstants
    {
        /// <summary>Inches in a meter: 100 / 2.54.</summary>
        public const double ImGearInchesBetweenMeters = 100 / 2.54;

        /// <summary>The resolution of a display, in dots per inch.</summary>
        public const double ImGearDotsPerInch = 96;
    }
}
