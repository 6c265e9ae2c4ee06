namespace ImageGear.Recognition
{
    /// <summary>
    /// The kind of a zone.
    /// </summary>
    public enum ImGearRecZoneType
    {
        AUTO = 0
    }
}
