using ImageGear.Core;

namespace ImageGear.Processing
{
    /// <summary>One channel of a raster page (UpdateChannelFrom).</summary>
    public class ImGearChannelRef
    {
        private ImGearRasterPage page;
        private int channelIndex;

        /// <summary>The first channel of page.</summary>
        public ImGearChannelRef(ImGearRasterPage page)
            : this(page, 0)
        {
        }

        public ImGearChannelRef(ImGearRasterPage page, int channelIndex)
        {
            this.page = page;
            this.channelIndex = channelIndex;
        }

        public ImGearRasterPage Page
        {
            get { return page; }
        }

        public int ChannelIndex
        {
            get { return channelIndex; }
        }
    }
}
