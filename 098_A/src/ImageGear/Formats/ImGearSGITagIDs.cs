namespace ImageGear.Formats
{
    /// <summary>The tags of the SGI header fields in an SGI metadata tree, in header order.</summary>
    public enum ImGearSGITagIDs
    {
        kEItemMagic = 0,
        kEItemImageStorage = 1,
        kEItemImageBPC = 2,
        kEItemImageDimension = 3,
        kEItemImageXSize = 4,
        kEItemImageYSize = 5,
        kEItemImageZSize = 6,
        kEItemImagePixMin = 7,
        kEItemImagePixMax = 8,
        kEItemImageDummy = 9,
        kEItemImageName = 10,
        kEItemImageColorMap = 11,
        kEItemImageImageData = 12,
    }
}
