/*
 * Makes a circular, damped cosine wave around a center point. Each pixel's position is its
 * distance from the center, and BuildProfile samples cos(i·ω + phase)·e^(−i·damping) at every
 * whole distance, so the wave is undamped at the center.
 */
using ImageGear.Core;

namespace A
{
    internal class RadialWave : WaveEffect
    {
        private int centerX;

        private int centerY;

        public RadialWave(SK image, ImGearPoint center, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
            : base(image, amplitudes, frequency, phase, damping, area)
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
            int maxDistance = (int)(System.Math.Sqrt(System.Math.Max(leftSquared, rightSquared) + System.Math.Max(topSquared, bottomSquared)) + 0.5);
            // Two entries beyond the farthest-corner distance keep profile[upper] in range when
            // Apply interpolates near that distance.
            profile = new float[maxDistance + 2];
            for (int i = 0; i < profile.Length; i++)
            {
                profile[i] = (float)(System.Math.Cos((double)((float)i * angularFrequency + phase)) * System.Math.Exp((double)((float)(-i) * damping)));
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
