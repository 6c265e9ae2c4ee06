namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Determines the way of updating the <see cref="ImGearPageView">ImGearPageView</see>.
    /// </summary>
    public enum ImGearUpdateMode
    {
        /// <summary>
        /// Manual screen update. In this case you can call the <see cref="ImGearPageView.Update">ImGearPageView.Update</see> method in your code
        /// to update the control after changing properties.
        /// </summary>
        Manual,
        /// <summary>
        /// Automatic screen update, that means the <see cref="ImGearPageView">ImGearPageView</see> is updated after every <see cref="ImGearPageView">ImGearPageView</see> property
        /// change. For example, if you change the <see cref="ImGearPageView.Zoom">ImGearPageView.Zoom</see> property, the screen is immediately updated, reflecting this change.
        /// </summary>
        Automatic
    }
}
