using ImageGear.Core;

namespace ImageGear.Processing {
    /// <summary>
    /// The ImGearPixelCheckerThreshold class implements
    /// the IImGearPixelChecker interface.
    /// An area's or page's pixel is checked to see if it falls
    /// within the threshold around the start pixel.
    /// </summary>
    public class ImGearPixelCheckerThreshold : IImGearPixelChecker {
        private int[] _start;
        private int[] _end;

        /// <summary>
        /// Builds a per-channel accepted range of plus or minus threshold around the start pixel.
        /// </summary>
        public ImGearPixelCheckerThreshold(ImGearPixel startPixel,
          int threshold) {
            _start = new int[startPixel.ChannelCount];
            _end = new int[startPixel.ChannelCount];

            for (int i = 0; i < startPixel.ChannelCount; ++i) {
                // Bounds are kept as int so values below 0 or above the channel maximum need no
                // clamping.
                _start[i] = startPixel[i] - threshold;
                _end[i] = startPixel[i] + threshold;
            }
        }

        /// <summary>
        /// Checks the pixel.
        /// </summary>
        /// <remarks>
        /// Returns <b>true</b> if any channel of the pixel lies outside
        /// the threshold range around the start pixel; otherwise, <b>false</b>.
        /// </remarks>
        /// <param name="pixel">Pixel to check.</param>
        public bool CheckPixel(ImGearPixel pixel) {
            // Channel count comes from the checked pixel, so it must not exceed the start pixel's
            // count or indexing fails.
            int channels = pixel.A.Length;
            // Depths other than 8, 16 or 32 always return false, so such pixels are all accepted.
            switch (pixel.BitsPerChannel) {
                case 8:
                    byte[] _8bit = (byte[])pixel.A;

                    // Any single channel out of range rejects the pixel.
                    for (int i = 0; i < channels; ++i) {
                        if (_8bit[i] < _start[i] || _8bit[i] > _end[i])
                            return true;
                    }
                    break;

                case 16:
                    // Channels are read as signed shorts, so values above 32767 compare as
                    // negative.
                    short[] _16bit = (short[])pixel.A;

                    for (int i = 0; i < channels; ++i) {
                        if (_16bit[i] < _start[i] || _16bit[i] > _end[i])
                            return true;
                    }
                    break;

                case 32:
                    int[] _32bit = (int[])pixel.A;

                    for (int i = 0; i < channels; ++i) {
                        if (_32bit[i] < _start[i] || _32bit[i] > _end[i])
                            return true;
                    }
                    break;
            }

            return false;
        }
    }
}
