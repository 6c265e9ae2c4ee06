namespace ImageGear.Recognition
{
    /// <summary>
    /// How a colour or gray image is reduced before recognition.
    /// </summary>
    public enum ImGearRecReductionMode
    {
        NO = 0,
        GRAY
    }
}
