namespace ImageGear.Recognition
{
    /// <summary>
    /// The kind of a space letter.
    /// </summary>
    public enum ImGearRecSpaceType
    {
    }
}
