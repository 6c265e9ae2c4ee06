namespace ImageGear.Formats
{
    /// <summary>The fields of the Cineon/DPX raster structure block.</summary>
    public enum ImGearDPXRasterStructureTagIDs
    {
        MetaDataFileID = 1,
        MetaDataSpecialCharacteristics = 2,
    }
}
