namespace ImageGear.WPF
{
    /// <summary>
    /// The allowed range for the magnifier's zoom factor.
    /// </summary>
    internal class ImGearMagnifierZoomRange
    {
        public const int Minimum = 1;
        public const int Maximum = 500;

        public ImGearMagnifierZoomRange()
        {
        }
    }
}
