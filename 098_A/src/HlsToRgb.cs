/*
 * Converts HLS samples back to RGB for Color3Transforms. C normalises the three channels and turns
 * First into a hue in degrees. It derives upper and lower channel levels from Second and Third.
 * HueToValue then reads each RGB channel off a piecewise-linear curve at the hue shifted by +120,
 * 0 and −120 degrees.
 */
using System;

namespace A
{
    #region class HlsToRgb
    internal sealed class HlsToRgb
    {
        #region constructors

        private HlsToRgb()
        { }
        #endregion

        #region methods

        public static PixelConverter Create(RM.QM format)
        {
            return Color3Transforms.Create(new Converter(format.B), format);
        }
        #endregion

        #region Converter
        private sealed class Converter
            : KT
        {
            #region constructors

            public Converter(int depth)
            {
                this.maxValue = EH.C[depth];
            }
            #endregion

            #region methods

            public void C(Color3 input, Color3 output)
            {
                input.DivideAll(this.maxValue);


                double hue = input.First * 360;
                // upper becomes the largest RGB channel and lower the smallest: with Second 0.5
                // and Third 1, upper is 0.5 × 2 = 1 and lower is 2 × 0.5 − 1 = 0.
                double upper = input.Second <= 0.5 ? input.Second * (1 + input.Third) : input.Second + input.Third - input.Second * input.Third;
                double lower = 2 * input.Second - upper;


                // A Third of exactly 0 gives a gray, with every channel equal to Second.
                if (0 == input.Third)
                    output.First = output.Second = output.Third = input.Second;
                else
                {
                    // Example, with hue 30: red at 150 gives upper (1), green at 30 gives 0 + 1 ×
                    // 30 / 60 = 0.5, and blue at −90 wraps to 270 and gives lower (0). The result
                    // is (1, 0.5, 0).
                    output.First = HueToValue(lower, upper, hue + 120);
                    output.Second = HueToValue(lower, upper, hue);
                    output.Third = HueToValue(lower, upper, hue - 120);
                }

                output.MultiplyAll(this.maxValue);
                // No 0.5 is added here, so Write truncates: 127.9 is stored as 127.
                output.Clamp(0, this.maxValue);
            }
            private static double HueToValue(double lower, double upper, double hue)
            {
                // A single wrap is enough for hues between −360 and 720. A hue of 0 to 360,
                // shifted by ±120, stays within −120 to 480.
                if (360 <= hue)
                    hue -= 360;
                else if (0 > hue)
                    hue += 360;

                if (hue < 60)
                    return lower + (upper - lower) * hue / 60;

                if (hue < 180)
                    return upper;

                if (hue < 240)
                    return lower + (upper - lower) * (240 - hue) / 60;

                return lower;
            }
            #endregion

            #region fields

            private double maxValue;
            #endregion
        }
        #endregion
    }
    #endregion
}
