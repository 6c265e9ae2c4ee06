namespace ImageGear.Core
{
    /// <summary>
    /// Identifies the vendor of the colour book a spot channel takes its colour from. Files store
    /// it as a number, which is cast to this type as it is read.
    /// </summary>
    public enum ImGearSpotColorVendorID
    {
    }
}
