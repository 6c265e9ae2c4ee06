using ImageGear.Core;

namespace ImageGear.Processing
{
    /// <summary>
    /// A white balance: the chromaticity (x, y) of the white that a preset stands for.
    /// </summary>
    public class ImGearWhiteBalance
    {
        private readonly ImGearWhiteBalancePreset preset;

        public ImGearWhiteBalance(ImGearWhiteBalancePreset preset)
        {
            this.preset = preset;
        }

        /// <summary>The chromaticity of the preset's white.</summary>
        public ImGearDoublePoint GetWhiteXY()
        {
            switch (preset)
            {
                default:
                    return new ImGearDoublePoint(0.3127, 0.3290);
            }
        }
    }
}
