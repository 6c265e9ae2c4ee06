namespace ImageGear.Formats
{
    /// <summary>The tags of the BMP header fields in a BMP metadata tree, numbered from 100 in header order.</summary>
    public enum ImGearBMPTagIDs
    {
        BitCount = 104,
        Compression = 105,
    }
}
