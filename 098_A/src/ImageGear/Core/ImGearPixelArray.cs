using System;
using A;

namespace ImageGear.Core
{
    /// <summary>
    /// A run of pixels, channel after channel, in 8, 16 or 32 bit storage.
    /// </summary>
    public class ImGearPixelArray
    {
        private Array content;
        private readonly int channelCount;
        private readonly int bitsPerChannel;

        public ImGearPixelArray(int pixelCount, int channelCount, int bitsPerChannel)
        {
            this.content = SK.Q(bitsPerChannel, pixelCount * channelCount);
            this.channelCount = channelCount;
            this.bitsPerChannel = bitsPerChannel;
        }

        /// <summary>The samples.</summary>
        public Array A
        {
            get { return content; }
            set { content = value; }
        }

        public Array Content
        {
            get { return content; }
        }

        public int Offset
        {
            get { return 0; }
        }

        public int PixelCount
        {
            get { return channelCount == 0 ? 0 : (Content.Length - Offset) / channelCount; }
        }

        public int ChannelCount
        {
            get { return channelCount; }
        }

        public int BitsPerChannel
        {
            get { return bitsPerChannel; }
        }

        /// <summary>The sample at index (pixel * ChannelCount + channel).</summary>
        public int this[int index]
        {
            get { return Convert.ToInt32(Content.GetValue(Offset + index)); }
            set { SK.R(Content, Offset + index, value); }
        }

        /// <summary>Sample channel of pixel pixel.</summary>
        public int this[int pixel, int channel]
        {
            get { return this[pixel * channelCount + channel]; }
            set { this[pixel * channelCount + channel] = value; }
        }

    }
}
