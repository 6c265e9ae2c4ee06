namespace ImageGear.Formats.TIF
{
    /// <summary>The values of the TIFF ResolutionUnit tag (296).</summary>
    public enum ImGearTIFFResolutionUnit : ushort
    {
        NoAbsoluteUnit = 1,
        Inch = 2,
        Centimeter = 3,
    }
}
