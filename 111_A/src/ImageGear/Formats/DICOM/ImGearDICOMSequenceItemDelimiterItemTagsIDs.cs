namespace ImageGear.Formats.DICOM
{
    /// <summary>The item tag of a DICOM sequence.</summary>
    public enum ImGearDICOMSequenceItemDelimiterItemTagsIDs
    {
        SequenceItemDelimitationItem = unchecked((int)0xFFFEE000)
    }
}
