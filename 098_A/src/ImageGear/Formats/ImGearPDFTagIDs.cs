namespace ImageGear.Formats
{
    /// <summary>The blocks of a PDF metadata tree.</summary>
    public enum ImGearPDFTagIDs
    {
        XMP = 1,
    }
}
