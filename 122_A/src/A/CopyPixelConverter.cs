/*
 * Handles conversions where the source and target pixel layouts match, copying the source data
 * into the target as it is.
 */
namespace A
{
    using ImageGear.Core;
    using System;

    internal class CopyPixelConverter : PixelConverter
    {
        private uint bitsPerPixel;

        public CopyPixelConverter(uint channelCount, uint bitsPerChannel)
        {
            this.bitsPerPixel = channelCount * bitsPerChannel;
        }

        ~CopyPixelConverter()
        {
        }

        public override void ConvertPixels(ImGearPixelArray source, ImGearPixelArray target, uint pixelCount)
        {
            // pixelCount is ignored; the whole source data is copied into the target from offset
            // 0.
            source.A.CopyTo(target.A, 0);
        }
    }
}
