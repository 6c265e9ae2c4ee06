/*
 * Resamples the caller's shape array into waveShape, one period of round(2π/ω) samples, by linear
 * interpolation between neighbouring shape points. The palette subclasses repeat waveShape when
 * they build their profiles.
 */
using ImageGear.Core;

namespace A
{
    internal class PaletteWave : WaveEffect
    {
        protected float[] waveShape;

        public PaletteWave(SK image, float[] shape, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
            : base(image, amplitudes, frequency, phase, damping, area)
        {
            int length = (int)(6.2831853071795862 / (double)angularFrequency + 0.5);
            float step = (shape.Length - 1f) / (length - 1f);
            int width = ((ImGearDIB)image).Width;
            int height = ((ImGearDIB)image).Height;
            int diagonal = (int)System.Math.Sqrt(width * width + height * height);
            if (length > 2 * diagonal + 2)
            {
                length = 2 * diagonal + 2;
            }
            waveShape = new float[length];
            float fraction = 0f;
            int filled = 0;
            int segment;
            for (segment = 0; segment < shape.Length - 1; segment++)
            {
                // Example: 3 shape points and length 10 give step 2/9. Segment 0 emits fractions 0
                // to 0.889 (5 samples) and carries 0.111; segment 1 emits 0.111 to 1.0 (5
                // samples). The 1.0000009 bound lets a sum that lands just over 1 still emit the
                // end point.
                while ((double)fraction < 1.0000009 && filled < length)
                {
                    waveShape[filled] = shape[segment] * (1f - fraction) + shape[segment + 1] * fraction;
                    fraction += step;
                    filled++;
                }
                fraction -= 1f;
            }
            // After the loop, segment equals shape.Length − 1, so a slot left unfilled gets the
            // last shape point.
            if (filled < length)
            {
                waveShape[filled] = shape[segment];
            }
        }
    }
}
