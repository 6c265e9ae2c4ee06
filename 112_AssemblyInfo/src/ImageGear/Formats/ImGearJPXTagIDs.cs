namespace ImageGear.Formats
{
    /// <summary>
    /// Tags of the JPX metadata tree: the root (47), the trees of the native boxes (1002, 1003,
    /// 1006, 1007) and the box fields (4 to 30), as the native codec's tags map onto them.
    /// </summary>
    public enum ImGearJPXTagIDs
    {
        BRAND = 20,
        COLOR_SPACE = 21,
        UUID_BOX = 28,
        UUID = 29,
        UUID_DATA = 30,
        JPX = 47,
    }
}
