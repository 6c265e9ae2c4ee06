namespace ImageGear.Core
{
    /// <summary>
    /// An extra channel shown in a colour of its own, with an opacity in percent.
    /// </summary>
    public class ImGearColorChannelInfo : ImGearExtraChannelInfo
    {
        private ImGearPixel color;

        public ImGearColorChannelInfo(ImGearColorSpace colorSpace, ImGearPixel color)
        {
            this.ColorSpace = colorSpace;
            this.color = color.Clone();
        }

        public ImGearColorSpace ColorSpace { get; private set; }

        public int Opacity { get; set; }

        public ImGearPixel GetColorValueCopy()
        {
            return color.Clone();
        }
    }
}
