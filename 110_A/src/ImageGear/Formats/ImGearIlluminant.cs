namespace ImageGear.Formats
{
    /// <summary>
    /// The light a camera's colour matrix was calibrated under, as the DNG calibration
    /// illuminant tags number it (the EXIF light sources).
    /// </summary>
    public enum ImGearIlluminant
    {
        UNKNOWN = 0,
        DAYLIGHT = 1,
        FLUORESCENT = 2,
        TUNGSTEN = 3,
        FLASH = 4,
        FINE_WEATHER = 9,
        CLOUDY_WEATHER = 10,
        SHADE = 11,
        DAYLIGHT_FLUORESCENT = 12,
        DAY_WHITE_FLUORESCENT = 13,
        COOL_WHITE_FLUORESCENT = 14,
        WHITE_FLUORESCENT = 15,
        STANDARD_LIGHT_A = 17,
        STANDARD_LIGHT_B = 18,
        STANDARD_LIGHT_C = 19,
        D55 = 20,
        D65 = 21,
        D75 = 22,
        D50 = 23,
        ISO_STUDIO_TUNGSTEN = 24,
    }
}
