namespace ImageGear.Core
{
    /// <summary>
    /// A spot colour channel that masks the image, in the way its mode says.
    /// </summary>
    public class ImGearMaskSpotChannelInfo : ImGearSpotChannelInfo
    {
        public ImGearMaskSpotChannelInfo(ImGearMaskChannelModes mode, ImGearSpotColorVendorID vendorID, long colorID)
            : base(vendorID, colorID)
        {
            this.Mode = mode;
        }

        public ImGearMaskChannelModes Mode { get; set; }
    }
}
