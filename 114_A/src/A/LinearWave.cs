/*
 * Makes a straight-fronted, damped cosine wave. BuildProfile samples cos(i·ω +
 * phase)·e^(−i·damping) and also sets the direction and offset that GetPosition reads, so Apply's
 * call to BuildProfile must come before any position is requested.
 */
using ImageGear.Core;

namespace A
{
    internal class LinearWave : WaveEffect
    {
        private float angle;

        private float negatedSine;

        private float cosine;

        private float diagonal;

        public LinearWave(SK image, float angleDegrees, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
            : base(image, amplitudes, frequency, phase, damping, area)
        {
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
            // For pixels inside the image, |x·cos + y·sin| is at most the diagonal, so positions
            // fall in 0..2·diagonal. For example, a 3×4 image gives diagonal 5 and 12 entries.
            profile = new float[2 * length + 2];
            double scale = 1.0 / System.Math.Exp((0f - diagonal) * damping);
            for (int i = 0; i < profile.Length; i++)
            {
                profile[i] = (float)(System.Math.Cos((double)((float)i * angularFrequency + phase)) * System.Math.Exp((double)((float)(-i) * damping)) * scale);
            }
        }

        public override float GetPosition(int x, int y)
        {
            return x * cosine - y * negatedSine + diagonal;
        }
    }
}
