namespace ImageGear.Formats
{
    /// <summary>
    /// The colour of one cell of a colour filter array, as the DNG CFA pattern tag numbers it.
    /// </summary>
    public enum ImGearCFAColor
    {
        RED = 0,
        GREEN = 1,
        BLUE = 2,
    }
}
