namespace ImageGear.Recognition
{
    /// <summary>
    /// Character filters of a zone.
    /// </summary>
    public enum ImGearRecFilter
    {
    }
}
