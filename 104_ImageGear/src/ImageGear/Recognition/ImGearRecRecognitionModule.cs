namespace ImageGear.Recognition
{
    /// <summary>
    /// The recognition modules a zone can use.
    /// </summary>
    public enum ImGearRecRecognitionModule
    {
        AUTO = 0,
        OMNIFONT_MTX,
        OMNIFONT_MOR,
        OMNIFONT_FRX,
        OMNIFONT_PLUS2W,
        OMNIFONT_PLUS3W,
        DOT,
        ASIAN
    }
}
