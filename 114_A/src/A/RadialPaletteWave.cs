/*
 * Makes a circular wave whose cycle follows waveShape. GetPosition is the distance from the
 * center, and BuildProfile repeats waveShape from a phase-chosen start with e^(−i·damping) decay,
 * so the wave is undamped at the center.
 */
using ImageGear.Core;

namespace A
{
    internal class RadialPaletteWave : PaletteWave
    {
        private int centerX;

        private int centerY;

        public RadialPaletteWave(SK image, ImGearPoint center, float[] shape, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
            : base(image, shape, amplitudes, frequency, phase, damping, area)
        {
            centerX = center.X;
            centerY = center.Y;
        }

        public override void BuildProfile()
        {
            int leftSquared = centerX * centerX;
            int topSquared = centerY * centerY;
            int rightSquared = (((ImGearDIB)image).Width - centerX) * (((ImGearDIB)image).Width - centerX);
            int bottomSquared = (((ImGearDIB)image).Height - centerY) * (((ImGearDIB)image).Height - centerY);
            // The rounded distance to the farthest image corner. For example, a 100×50 image with
            // center (20, 10) gives √(6400 + 1600) ≈ 89.4, which rounds to 89 and yields 91
            // profile entries.
            int maxDistance = (int)(System.Math.Sqrt(System.Math.Max(leftSquared, rightSquared) + System.Math.Max(topSquared, bottomSquared)) + 0.5);
            profile = new float[maxDistance + 2];
            int shapeIndex = (int)(waveShape.Length * phase / 2f / System.Math.PI);
            if (shapeIndex < 0)
            {
                // Wraps a negative start into range: waveShape length 10 and phase −π/2 give −2,
                // which becomes 8. A start of −10 gives 10, which the loop below resets to 0.
                shapeIndex = shapeIndex % waveShape.Length + waveShape.Length;
            }
            int i = 0;
            while (i < profile.Length)
            {
                if (shapeIndex >= waveShape.Length)
                {
                    shapeIndex = 0;
                }
                profile[i] = (float)((double)waveShape[shapeIndex] * System.Math.Exp((float)(-i) * damping));
                i++;
                shapeIndex++;
            }
        }

        public override float GetPosition(int x, int y)
        {
            float dx = x - centerX;
            float dy = y - centerY;
            return (float)System.Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
