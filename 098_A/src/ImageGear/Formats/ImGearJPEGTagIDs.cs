namespace ImageGear.Formats
{
    /// <summary>The fields of the JPEG marker segments in a JPEG metadata tree.</summary>
    public enum ImGearJPEGTagIDs
    {
        XMPHeader = 1,
        XMP = 2,
        // The segments and fields the JPEG filter's metadata tree holds (comment, ICC profile,
        // IPTC and TIFF-in-JPEG segments).
        TAG_STRING = 3,
        TAG_TREE = 4,
        TAG_PROFILE_STRING = 5,
        TAG_PROFILE = 6,
        TAG_CURRENT_PAGE = 7,
        TAG_IFF = 8,
        TAG_IPTC_NAA_STRING = 9,
        TAG_TIFFBPS = 10,
        Comment = 11,
        // The names the TIFF filter and the IPTC codec look the APP1 and APP13 segments up by: the
        // segments by marker, the Photoshop resource tree and the header string of APP13.
        ApplicationSegment_1 = 0xFFE1,
        ApplicationSegment_13 = 0xFFED,
        MarkerAPP13 = ApplicationSegment_13,
        PhotoshopTAG = TAG_TIFFBPS,
        HNHD = TAG_TIFFBPS,
        DataLength = TAG_IPTC_NAA_STRING,
    }
}
