namespace ImageGear.Core
{
    /// <summary>
    /// A colour channel that masks the image, in the way its mode says.
    /// </summary>
    public class ImGearMaskColorChannelInfo : ImGearColorChannelInfo
    {
        public ImGearMaskColorChannelInfo(ImGearMaskChannelModes mode, ImGearColorSpace colorSpace, ImGearPixel color)
            : base(colorSpace, color)
        {
            this.Mode = mode;
        }

        public ImGearMaskChannelModes Mode { get; set; }
    }
}
