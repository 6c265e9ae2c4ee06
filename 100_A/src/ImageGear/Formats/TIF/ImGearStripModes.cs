namespace ImageGear.Formats.TIF
{
    /// <summary>How a TIFF page is cut into strips or tiles when it is saved.</summary>
    public enum ImGearStripModes
    {
        None = 0,
        SingleStrip = 1,
        SingleImage = 2,
        THREE_COLOR_STRIP = 3,
        THREE_COLOR_TILE = 4,
    }
}
