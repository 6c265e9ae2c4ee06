namespace ImageGear.Recognition
{
    /// <summary>
    /// Resolution enhancement of a page image.
    /// </summary>
    public enum ImGearRecResEnhancementMode
    {
        NO = 0
    }
}
