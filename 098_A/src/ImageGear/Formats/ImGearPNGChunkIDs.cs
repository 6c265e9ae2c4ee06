namespace ImageGear.Formats
{
    /// <summary>The PNG chunks in a PNG metadata tree, numbered by their four-letter type read as a big-endian number.</summary>
    public enum ImGearPNGChunkIDs
    {
        iTXt = 1767135348,
        gIFx = 1732855416,
    }
}
