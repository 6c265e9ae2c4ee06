namespace ImageGear.Processing
{
    /// <summary>
    /// The white points an <see cref="ImGearWhiteBalance"/> is made from.
    /// </summary>
    public enum ImGearWhiteBalancePreset
    {
        /// <summary>
        /// Automatic white balance: the white of daylight (D65), taken when the picture names none.
        /// </summary>
        AWB = 0,
    }
}
