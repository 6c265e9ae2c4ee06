using System;

namespace ImageGear.Core
{
    /// <summary>One LUT for each channel of a page: item c maps the samples of channel c.</summary>
    [Serializable]
    public class ImGearMultichannelLUT
    {
        private readonly ImGearLUT[] luts;

        public ImGearMultichannelLUT(int channelCount)
        {
            luts = new ImGearLUT[channelCount];
        }

        public int ChannelCount
        {
            get { return luts.Length; }
        }

        public ImGearLUT this[int channel]
        {
            get { return luts[channel]; }
            set { luts[channel] = value; }
        }
    }
}
