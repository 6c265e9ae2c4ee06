namespace ImageGear.Recognition
{
    /// <summary>
    /// Inversion of a page image.
    /// </summary>
    public enum ImGearRecInvertMode
    {
        NO = 0
    }
}
