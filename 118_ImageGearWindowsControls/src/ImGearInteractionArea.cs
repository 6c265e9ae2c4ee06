namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Determines an interraction area.
    /// </summary>
    public enum ImGearInteractionArea
    {
        /// <summary>
        /// Represents the device interaction area. The value can be used, for example, in <see cref="ImGearPageView.Transform(ImGearPoint, ImGearInteractionArea, ImGearInteractionArea, ImGearScrollDirection)">ImGearPageView.Transform(ImGearPoint, ImGearInteractionArea, ImGearInteractionArea, ImGearScrollDirection)</see>.
        /// </summary>
        Device,
        /// <summary>
        /// Represents the image interaction area. The value can be used, for example, in <see cref="ImGearPageView.Transform(ImGearPoint, ImGearInteractionArea, ImGearInteractionArea, ImGearScrollDirection)">ImGearPageView.Transform(ImGearPoint, ImGearInteractionArea, ImGearInteractionArea, ImGearScrollDirection)</see>.
        /// </summary>
        Image
    }
}
