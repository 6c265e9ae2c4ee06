namespace ImageGear.Formats
{
    /// <summary>The fields of the JPEG marker segments in a JPEG metadata tree.</summary>
    public enum ImGearJPEGTagIDs
    {
        XMPHeader = 1,
        XMP = 2,
    }
}
