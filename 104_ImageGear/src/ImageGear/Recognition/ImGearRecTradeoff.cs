namespace ImageGear.Recognition
{
    /// <summary>
    /// The recognition trade-off between accuracy and speed.
    /// </summary>
    public enum ImGearRecTradeoff
    {
    }
}
