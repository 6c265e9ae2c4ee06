namespace ImageGear.Core
{
    /// <summary>
    /// How a mask channel hides the image: as alpha, as a transparency mask, or where it is black.
    /// </summary>
    public enum ImGearMaskChannelModes
    {
        AlphaChannel,
        TransparentMask,
        BlackHides
    }
}
