namespace ImageGear.Formats.XMP.EXIF
{
    /// <summary>
    /// The direction letter of an XMP GPS coordinate.
    /// </summary>
    public enum ImGearXMPGPSDirection
    {
        North,
        South,
        East,
        West,
    }
}
