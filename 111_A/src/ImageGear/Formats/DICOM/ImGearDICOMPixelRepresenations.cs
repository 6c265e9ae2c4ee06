namespace ImageGear.Formats.DICOM
{
    /// <summary>The DICOM pixel representations (0028,0103).</summary>
    public enum ImGearDICOMPixelRepresenations
    {
        UNKNOWN = -1,
        UNSIGNED = 0,
        COMPLEMENT_2S = 1
    }
}
