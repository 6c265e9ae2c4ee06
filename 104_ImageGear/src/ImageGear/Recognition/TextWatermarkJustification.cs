namespace ImageGear.Recognition
{
    /// <summary>
    /// Where the evaluation watermark's text stands in a stretch of letters; Auto picks centre,
    /// left or right by turns.
    /// </summary>
    public enum TextWatermarkJustification
    {
        Left = 0,
        Center,
        Right,
        Auto
    }
}
