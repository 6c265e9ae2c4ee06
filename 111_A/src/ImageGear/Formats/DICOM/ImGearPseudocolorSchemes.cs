namespace ImageGear.Formats.DICOM
{
    /// <summary>
    /// The pseudocolor schemes ImGearDICOM.BuildPseudocolorLUT fills an RGB LUT with.
    /// </summary>
    public enum ImGearPseudocolorSchemes
    {
        Default = 0,
        OilFilm,
        DarkBlueToBightRed,
        GreenToRed,
        RedGreenBlue,
        Thermal,
        BrightRainbow,
    }
}
