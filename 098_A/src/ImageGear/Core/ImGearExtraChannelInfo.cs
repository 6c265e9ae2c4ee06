namespace ImageGear.Core
{
    /// <summary>
    /// Describes one extra channel of an image (alpha, mask or spot colour), after its colour
    /// channels.
    /// </summary>
    public class ImGearExtraChannelInfo
    {
        public string Name { get; set; }
    }
}
