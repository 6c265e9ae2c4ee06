namespace ImageGear.Recognition
{
    /// <summary>
    /// The kind of an output code page.
    /// </summary>
    public enum ImGearRecOutputCodePageType
    {
    }
}
