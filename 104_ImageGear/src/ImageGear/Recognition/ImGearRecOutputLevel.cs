namespace ImageGear.Recognition
{
    /// <summary>
    /// The level of formatting of an output document.
    /// </summary>
    public enum ImGearRecOutputLevel
    {
        AUTO = 0
    }
}
