namespace ImageGear.Core
{
    /// <summary>
    /// An extra channel shown in a spot colour: the colour with the ID ColorID in the vendor's
    /// colour book, with an opacity in percent.
    /// </summary>
    public class ImGearSpotChannelInfo : ImGearExtraChannelInfo
    {
        public ImGearSpotChannelInfo(ImGearSpotColorVendorID vendorID, long colorID)
        {
            this.VendorID = vendorID;
            this.ColorID = colorID;
        }

        public ImGearSpotColorVendorID VendorID { get; private set; }

        public long ColorID { get; private set; }

        public int Opacity { get; set; }
    }
}
