namespace ImageGear.Recognition
{
    /// <summary>
    /// The stage of work that a progress report is about.
    /// </summary>
    public enum ImGearRecProcess
    {
        UNKNOWN = 0
    }
}
