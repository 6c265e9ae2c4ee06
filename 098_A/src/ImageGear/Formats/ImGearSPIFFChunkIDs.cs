namespace ImageGear.Formats
{
    /// <summary>The directory entries of a SPIFF metadata tree.</summary>
    public enum ImGearSPIFFChunkIDs
    {
        Sequence = 1,
    }
}
