namespace ImageGear.Formats
{
    /// <summary>The numbers of the EXIF Interoperability tags, as the EXIF specification gives them; InterOpStart is the tag of the Interoperability directory's tree (its pointer tag is 40965).</summary>
    public enum ImGearEXIFInterOpTagIDs
    {
        InteroperabilityIndex = 1,
        InteroperabilityVersion = 2,
        RelatedImageFileFormat = 4096,
        RelatedImageWidth = 4097,
        RelatedImageLength = 4098,
        InterOpStart = 1102,
    }
}
