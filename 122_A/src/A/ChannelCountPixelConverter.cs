/*
 * Converts pixel data between two channel counts that share one bit depth, by staging it in
 * scratch buffers. ConvertPixels allocates both buffers for the call's pixel count, copies the
 * source data into the source-side buffer, copies the leading channels of each pixel across to the
 * target-side buffer, then copies that buffer out to the caller's target. The buffers are fields
 * that each call replaces, so one instance should not serve two conversions at the same time.
 */
namespace A
{
    using ImageGear.Core;
    using System;

    internal class ChannelCountPixelConverter : PixelConverter
    {
        /// <summary>
        /// Stored as channel count times bits per channel; the channel count is recovered later by
        /// dividing by bitsPerChannel.
        /// </summary>
        private uint sourceBitsPerPixel;
        private uint targetBitsPerPixel;
        private uint bitsPerChannel;
        /// <summary>
        /// Scratch buffers, reallocated by AllocateBuffers on every ConvertPixels call and sized to
        /// that call's pixel count.
        /// </summary>
        private ImGearPixelArray sourceBuffer;
        private ImGearPixelArray targetBuffer;

        public ChannelCountPixelConverter(uint sourceChannelCount, uint targetChannelCount, uint bitsPerChannel)
        {
            // For example, 4 source channels at 8 bits per channel gives 32 here, and 3 target
            // channels gives 24 below.
            this.sourceBitsPerPixel = sourceChannelCount * bitsPerChannel;
            this.targetBitsPerPixel = targetChannelCount * bitsPerChannel;
            this.bitsPerChannel = bitsPerChannel;
        }

        ~ChannelCountPixelConverter()
        {
        }

        public override void ConvertPixels(ImGearPixelArray source, ImGearPixelArray target, uint pixelCount)
        {
            // Must run before the copies below, because both buffers are sized from this call's
            // pixelCount.
            this.AllocateBuffers(pixelCount);
            // The whole source data is copied from offset 0, so the staged layout matches the
            // source pixel for pixel.
            source.A.CopyTo(this.sourceBuffer.A, 0);
            this.CopyChannels(pixelCount);
            // The target receives the entire staging buffer, including any extra channels
            // CopyChannels did not write.
            this.targetBuffer.A.CopyTo(target.A, 0);
        }

        private void AllocateBuffers(uint pixelCount)
        {
            // Dividing the bits per pixel by bitsPerChannel gives back the channel count: 32 / 8 =
            // 4 channels, each 8 bits wide.
            this.sourceBuffer = new ImGearPixelArray((int) pixelCount, (int) (this.sourceBitsPerPixel / this.bitsPerChannel), (int) this.bitsPerChannel);
            this.targetBuffer = new ImGearPixelArray((int) pixelCount, (int) (this.targetBitsPerPixel / this.bitsPerChannel), (int) this.bitsPerChannel);
        }

        /// <summary>
        /// Copies the leading min(source, target) channels of each pixel. For example, 4
        /// channels down to 3 at 8 bits copies 3 per pixel and drops the fourth. Any extra target
        /// channels keep whatever the newly allocated buffer holds.
        /// </summary>
        private void CopyChannels(uint pixelCount)
        {
            // Despite the names, these two values are channel counts per pixel, not byte counts;
            // with 16-bit channels, 64 / 16 = 4.
            uint sourceBytes = this.sourceBitsPerPixel / this.bitsPerChannel;
            uint targetBytes = this.targetBitsPerPixel / this.bitsPerChannel;
            uint copyCount = Math.Min(sourceBytes, targetBytes);
            for (int i = 0; i < pixelCount; i++)
            {
                // The widening to long lets the int index be compared with the uint copyCount.
                for (int j = 0; ((long) j) < copyCount; j++)
                {
                    this.targetBuffer[i, j] = this.sourceBuffer[i, j];
                }
            }
        }
    }
}
