namespace ImageGear.Recognition
{
    /// <summary>
    /// The orientation of a page image.
    /// </summary>
    public enum ImGearRecOrientationMode
    {
        NO = 0,
        RIGHT_FLIPPED,
        DOWN_FLIPPED,
        LEFT_FLIPPED,
        FLIPPED
    }
}
