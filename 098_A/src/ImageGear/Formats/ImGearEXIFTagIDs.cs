namespace ImageGear.Formats
{
    /// <summary>The numbers of EXIF tags, as the EXIF specification gives them.</summary>
    public enum ImGearEXIFTagIDs
    {
        ComponentsConfiguration = 37121,
        ColorSpace = 40961,
        PixelXDimension = 40962,
        PixelYDimension = 40963,
        // The EXIF directory's tree under IFD0 (its pointer tag is ImGearTIFTagIDs.EXIF_IFD).
        EXIF_IFD = 1100,
        MAKER_NOTE = 37500,
    }
}
