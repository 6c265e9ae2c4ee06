/*
 * Makes a straight-fronted wave whose cycle follows the resampled waveShape instead of a cosine.
 * BuildProfile tiles waveShape along a damped profile and sets the direction fields; GetPosition
 * projects each pixel onto that direction, offset by the image diagonal so that positions inside
 * the image are not negative.
 */
using ImageGear.Core;

namespace A
{
    internal class LinearPaletteWave : PaletteWave
    {
        private float angle;

        private float negatedSine;

        private float cosine;

        private float diagonal;

        public LinearPaletteWave(SK image, float angleDegrees, float[] shape, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
            : base(image, shape, amplitudes, frequency, phase, damping, area)
        {
            // The angle in radians minus π/2. At 0°, the position becomes diagonal − y, so the
            // wave varies down the rows.
            angle = (float)((double)angleDegrees * System.Math.PI / 180.0 - System.Math.PI / 2.0);
        }

        public override void BuildProfile()
        {
            negatedSine = (float)(0.0 - System.Math.Sin(angle));
            cosine = (float)System.Math.Cos(angle);
            int width = ((ImGearDIB)image).Width;
            int height = ((ImGearDIB)image).Height;
            diagonal = (float)System.Math.Sqrt(width * width + height * height);
            int length = (int)diagonal;
            profile = new float[2 * length + 2];
            // Equals exp(diagonal·damping), which cancels the decay at index diagonal, the
            // position of pixels on the line through (0, 0).
            double scale = 1.0 / System.Math.Exp((0f - diagonal) * damping);
            int shapeIndex = (int)(waveShape.Length * phase / 2f / System.Math.PI);
            int i = 0;
            while (i < profile.Length)
            {
                if (shapeIndex >= waveShape.Length)
                {
                    shapeIndex = 0;
                }
                profile[i] = (float)((double)waveShape[shapeIndex] * System.Math.Exp((float)(-i) * damping) * scale);
                i++;
                shapeIndex++;
            }
        }

        public override float GetPosition(int x, int y)
        {
            return x * cosine - y * negatedSine + diagonal;
        }
    }
}
