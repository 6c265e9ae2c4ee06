namespace ImageGear.Formats
{
    /// <summary>How a PNG save cuts the image data into IDAT chunks: a fixed number of rows, or a fixed buffer size.</summary>
    public enum ImGearPNGStrip
    {
        STRIP_FIXED_COUNT = 0,
        STRIP_FIXED_BUFFER = 1,
    }
}
