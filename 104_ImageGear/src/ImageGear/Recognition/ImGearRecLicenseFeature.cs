namespace ImageGear.Recognition
{
    /// <summary>
    /// The licensed features of the recognition component.
    /// </summary>
    public enum ImGearRecLicenseFeature
    {
        Ocr = 0,
        FormattedOutput,
        AsianOcr
    }
}
