namespace ImageGear.Formats
{
    /// <summary>
    /// Tags of the JP2 metadata tree: the root (45), the trees of the native boxes (1002, 1003,
    /// 1005, 1006) and the box fields (4 to 30), as the native codec's tags map onto them.
    /// </summary>
    public enum ImGearJP2TagIDs
    {
        IMAGE_HEADER_BOX_HEIGHT = 20,
        IMAGE_HEADER_BOX_WIDTH = 21,
        IMAGE_HEADER_BOX_NUM_COMPONENTS = 22,
        IMAGE_HEADER_BOX_BPC = 23,
        IMAGE_HEADER_BOX_COLOURSPACE = 24,
        UUID_BOX = 28,
        UUID = 29,
        UUID_DATA = 30,
        JP2 = 45,
    }
}
