namespace ImageGear.Formats
{
    /// <summary>The GIF blocks that hold further blocks in a GIF metadata tree.</summary>
    public enum ImGearGIFChunkIDs
    {
        SimpleAppDataBlock = 255,
        AppDataBlockExt = 4095,
    }
}
