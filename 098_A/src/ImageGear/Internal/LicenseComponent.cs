namespace ImageGear.Internal
{
    /// <summary>The parts of the library a licence check is made for.</summary>
    public enum LicenseComponent
    {
        Core = 0,
        Formats = 1,
        Processing = 2,
        Display = 3,
        Jpeg2000 = 4,
        PDF = 6,
        ART = 5,
        RecognitionFormattedOutput = 7,
        Recognition = 8,
        RecognitionAsian = 9,
        /// <summary>The vector formats: DWF (Design), DWG and DXF (BL), DGN (IntegrationModule).</summary>
        Design = 10,
        BL = 11,
        IntegrationModule = 12,
    }
}
