namespace ImageGear.Formats
{
    /// <summary>The blocks of a PostScript metadata tree.</summary>
    public enum ImGearPSTagIDs
    {
        XMP = 1,
    }
}
