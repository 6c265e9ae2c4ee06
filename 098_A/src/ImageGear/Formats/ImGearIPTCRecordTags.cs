namespace ImageGear.Formats
{
    /// <summary>The tags of the IPTC record trees: the IPTC record numbers.</summary>
    public enum ImGearIPTCRecordTags
    {
        EnvelopeRecord = 1,
        ApplicationRecord = 2,
        NewsPhotoRecord = 3,
        PreObjectDataDescriptionRecord = 7,
        ObjectDataDescriptionRecord = 8,
        PostDataDescriptionRecord = 9,
        Unknown = 999,
        AplicationRecord = ApplicationRecord,
        PreObjectDataRecord = PreObjectDataDescriptionRecord,
        ObjectDataRecord = ObjectDataDescriptionRecord,
        PostObjectDataRecord = PostDataDescriptionRecord,
    }
}
