namespace ImageGear.Formats.DICOM
{
    /// <summary>The DICOM photometric interpretations of pixel data.</summary>
    public enum ImGearDICOMPhotoInterpretations
    {
        UNKNOWN = 0,
        MONOCHROME1 = 1,
        MONOCHROME2 = 2,
        PALETTE_COLOR = 3,
        RGB = 4,
        HSV = 5,
        ARGB = 6,
        CMYK = 7,
        YBR_FULL = 8,
        YBR_FULL_422 = 9,
        YBR_PARTIAL_422 = 10,
        YBR_RCT = 11,
        YBR_ICT = 12
    }
}
