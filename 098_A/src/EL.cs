using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Palette tests: whether palette indices order the colours by brightness, so that indices can
    /// be interpolated like grey levels.
    /// </summary>
    internal static class EL
    {
        /// <summary>True for a grey palette whose levels rise with the index.</summary>
        public static bool E(ImGearRGBQuad[] palette)
        {
            return IsRamp(palette, true);
        }

        /// <summary>True for a grey palette whose levels fall with the index.</summary>
        public static bool F(ImGearRGBQuad[] palette)
        {
            return IsRamp(palette, false);
        }

        /// <summary>The palette size of a bit count: 2 to its power for 1 to 8 bits (2 for 1, 256 for 8), else 0.</summary>
        public static int C(int bitCount)
        {
            return bitCount >= 1 && bitCount <= 8 ? 1 << bitCount : 0;
        }

        private static bool IsRamp(ImGearRGBQuad[] palette, bool rising)
        {
            if (palette == null || palette.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < palette.Length; i++)
            {
                ImGearRGBQuad entry = palette[i];
                if (entry.Red != entry.Green || entry.Green != entry.Blue)
                {
                    return false;
                }
                if (i > 0 && (rising ? entry.Red <= palette[i - 1].Red : entry.Red >= palette[i - 1].Red))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
