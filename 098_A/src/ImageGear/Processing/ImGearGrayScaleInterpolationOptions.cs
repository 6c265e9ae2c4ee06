namespace ImageGear.Processing
{
    /// <summary>
    /// Options of a grayscale resize of a bitonal image: the threshold, in percent, with which
    /// the grey levels are taken.
    /// </summary>
    public class ImGearGrayScaleInterpolationOptions : ImGearInterpolationOptions
    {
        public int Threshold;

        public ImGearGrayScaleInterpolationOptions(int threshold)
            : base(ImGearInterpolations.Grayscale)
        {
            Threshold = threshold;
        }
    }
}
