namespace ImageGear.Formats
{
    /// <summary>The order of the pixels in a byte, as the TIFF FillOrder tag (266) gives it.</summary>
    public enum ImGearFillOrder
    {
        MSB = 1,
        LSB = 2,
    }
}
