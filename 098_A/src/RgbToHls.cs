/*
 * Converts RGB to HLS for Color3Transforms. C normalises the channels and finds the largest and
 * smallest. Second is set to their mean and, unless the two are equal, Third to the saturation and
 * First to the hue. The hue is stored as a fraction of 360 degrees, and all three channels are
 * scaled to maxValue and clamped.
 */
using System;

namespace A
{
    #region class RgbToHls
    internal sealed class RgbToHls
    {
        #region constructors

        private RgbToHls()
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


                double min = Math.Min(input.First, Math.Min(input.Second, input.Third));
                double max = Math.Max(input.First, Math.Max(input.Second, input.Third));

                output.First = output.Third = 0;
                output.Second = (max + min) / 2;

                // Equal max and min, as in any gray, leave hue and saturation at 0. The test also
                // keeps delta and both saturation denominators from being zero.
                if (max != min)
                {
                    output.Third = output.Second <= 0.5 ? (max - min) / (max + min) : (max - min) / (2 - max - min);

                    double delta = max - min;
                    // max is one of the three channels, so one branch always matches. Example: (1,
                    // 0.5, 0) has max 1 in First, so the hue is (0.5 − 0) / 1 = 0.5 sixths, which
                    // is 30 degrees, stored as 0.0833. Lightness is 0.5 and saturation 1.
                    if (input.First == max)
                        output.First = (input.Second - input.Third) / delta;
                    else if (input.Second == max)
                        output.First = 2 + (input.Third - input.First) / delta;
                    else if (input.Third == max)
                        output.First = 4 + (input.First - input.Second) / delta;

                    output.First *= 60;

                    // A red maximum with blue above green gives a negative hue; −30 becomes 330.
                    if (output.First < 0) output.First += 360;
                }

                output.First /= 360;


                output.MultiplyAll(this.maxValue);
                output.Clamp(0, this.maxValue);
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
