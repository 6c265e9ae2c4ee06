namespace ImageGear.Formats.JPG
{
    /// <summary>
    /// How the JPEG filter stores four-component pages: as CMYK or as YCCK.
    /// </summary>
    public enum ImGearQuadComponentColorSpace
    {
        CMYK = 0,
        YCCK = 1,
    }
}
