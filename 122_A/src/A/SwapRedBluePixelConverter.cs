/*
 * Exchanges the first and third channel of every pixel, converting between red-first and
 * blue-first orders. ConvertPixels stages the source in a freshly allocated buffer sized for this
 * call, swaps in place there, then copies the whole buffer to the target. Any channel past the
 * third, such as alpha, passes through untouched.
 */
namespace A
{
    using ImageGear.Core;
    using System;

    internal class SwapRedBluePixelConverter : PixelConverter
    {
        private uint bitsPerChannel;
        private uint channelCount;
        /// <summary>
        /// Scratch buffer replaced on each ConvertPixels call; an instance should therefore handle
        /// one conversion at a time.
        /// </summary>
        private ImGearPixelArray buffer;

        public SwapRedBluePixelConverter(uint channelCount, uint bitsPerChannel)
        {
            this.channelCount = channelCount;
            this.bitsPerChannel = bitsPerChannel;
        }

        ~SwapRedBluePixelConverter()
        {
        }

        public override void ConvertPixels(ImGearPixelArray source, ImGearPixelArray target, uint pixelCount)
        {
            this.AllocateBuffer(pixelCount);
            source.A.CopyTo(this.buffer.A, 0);
            this.SwapRedAndBlue(pixelCount);
            this.buffer.A.CopyTo(target.A, 0);
        }

        private void AllocateBuffer(uint pixelCount)
        {
            // Sized from this call's pixel count, channel count and channel width; for 3 channels
            // at 8 bits, each pixel occupies 24 bits.
            this.buffer = new ImGearPixelArray((int) pixelCount, (int) this.channelCount, (int) this.bitsPerChannel);
        }

        private void SwapRedAndBlue(uint pixelCount)
        {
            // Indexes 0 and 2 need at least three channels per pixel; the swap works on channel
            // values, not bytes, so wider channels move as whole units.
            for (int i = 0; i < pixelCount; i++)
            {
                int first = this.buffer[i, 0];
                this.buffer[i, 0] = this.buffer[i, 2];
                this.buffer[i, 2] = first;
            }
        }
    }
}
