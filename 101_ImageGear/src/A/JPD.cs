/*
 * Holds two drawing settings, with defaults of 50 for gradient quality and a background color
 * whose three components are all 255.
 */
using ImageGear.Core;

namespace A
{
    sealed class JPD
    {
        int gradientQuality;
        ImGearRGBQuad backgroundColor;

        public JPD()
        {
            GradientQuality = 50;
            BackgroundColor = new ImGearRGBQuad(255, 255, 255);
        }

        public int GradientQuality { get { return gradientQuality; } set { gradientQuality = value; } }

        public ImGearRGBQuad BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }
    }
}
