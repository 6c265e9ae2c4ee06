namespace ImageGear.Formats.TIF
{
    /// <summary>What a TIFF load does with the palette of a bitonal page.</summary>
    public enum ImGearTIFFBitonalPaletteMode
    {
        LEGACY = 0,
        FIX = 1,
        KEEP_AS_IS = 2,
    }
}
