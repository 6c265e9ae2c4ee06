/*
 * Provides static entry points that wrap each wave type. Each one builds the effect on the given
 * image, runs Apply, and returns the same image object, which has been changed in place rather
 * than copied.
 */
using ImageGear.Core;

namespace A
{
    internal class WaveEffects
    {
        public static ImGearDIB ApplyRadialWave(ImGearDIB image, ImGearPoint center, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
        {
            // The image is cast directly to SK, so callers must pass an image that is a SK.
            RadialWave wave = new RadialWave((SK)(object)image, center, amplitudes, frequency, phase, damping, area);
            wave.Apply();
            return image;
        }

        /// <summary>
        /// angleDegrees 0 makes the wave vary down the rows, and 90 makes it vary across the
        /// columns.
        /// </summary>
        public static ImGearDIB ApplyLinearWave(ImGearDIB image, float angleDegrees, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
        {
            LinearWave wave = new LinearWave((SK)(object)image, angleDegrees, amplitudes, frequency, phase, damping, area);
            wave.Apply();
            return image;
        }

        /// <summary>
        /// The PaletteWave constructor resamples shape to one wave period before Apply runs.
        /// </summary>
        public static ImGearDIB ApplyRadialPaletteWave(ImGearDIB image, ImGearPoint center, float[] shape, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
        {
            RadialPaletteWave wave = new RadialPaletteWave((SK)(object)image, center, shape, amplitudes, frequency, phase, damping, area);
            wave.Apply();
            return image;
        }

        /// <summary>
        /// The same angle convention as ApplyLinearWave, with the cycle taken from the resampled
        /// shape.
        /// </summary>
        public static ImGearDIB ApplyLinearPaletteWave(ImGearDIB image, float angleDegrees, float[] shape, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
        {
            LinearPaletteWave wave = new LinearPaletteWave((SK)(object)image, angleDegrees, shape, amplitudes, frequency, phase, damping, area);
            wave.Apply();
            return image;
        }
    }
}
