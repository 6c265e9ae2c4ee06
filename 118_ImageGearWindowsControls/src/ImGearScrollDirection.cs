namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Indicates whether the scroll direction is horizontal or vertical.
    /// </summary>
    public enum ImGearScrollDirection
    {
        /// <summary>
        /// Represents horizontal scroll direction.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Represents vertical scroll direction.
        /// </summary>
        Vertical
    }
}
