namespace ImageGear.Formats
{
    /// <summary>The fields of the SPIFF directory entries.</summary>
    public enum ImGearSPIFFTagIDs
    {
        SequenceFileID = 1,
        SequenceXMP = 2,
    }
}
