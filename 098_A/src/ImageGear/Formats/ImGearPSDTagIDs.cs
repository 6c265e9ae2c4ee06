namespace ImageGear.Formats
{
    /// <summary>The nodes of a Photoshop metadata tree on the path to its XMP packet.</summary>
    public enum ImGearPSDTagIDs
    {
        XMPThumbnail = 1,
        XMPPacket = 2,
        Alias = 3,
    }
}
