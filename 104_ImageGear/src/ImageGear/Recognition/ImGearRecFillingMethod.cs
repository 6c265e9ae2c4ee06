namespace ImageGear.Recognition
{
    /// <summary>
    /// The filling methods (character sets) of a zone.
    /// </summary>
    public enum ImGearRecFillingMethod
    {
        DEFAULT = 0,
        NO_OCR,
        OMNIFONT,
        DRAFTDOT9,
        DRAFTDOT24,
        OCRA,
        OCRB,
        ASIAN
    }
}
