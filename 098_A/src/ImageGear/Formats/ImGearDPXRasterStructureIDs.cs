namespace ImageGear.Formats
{
    /// <summary>The blocks of a Cineon/DPX metadata tree.</summary>
    public enum ImGearDPXRasterStructureIDs
    {
        RasterStructure = 1,
    }
}
