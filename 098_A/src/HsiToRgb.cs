/*
 * Converts HSI samples to RGB for Color3Transforms. C normalises, treats Second as an angle and
 * Third as a radius, and splits the radius into a cosine part and a sine part. Each channel is
 * First plus a fixed mix of the two parts.
 */
using System;

namespace A
{
    #region class HsiToRgb
    internal sealed class HsiToRgb
    {
        #region constructors

        private HsiToRgb()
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
                double cosPart;
                double sinPart;


                input.DivideAll(this.maxValue);

                // Second is scaled from 0..1 to 0..360 and passed through EH.H before Math.Cos and
                // Math.Sin, which take radians.
                input.Second = EH.H(360 * input.Second);

                cosPart = input.Third * Math.Cos(input.Second);
                sinPart = input.Third * Math.Sin(input.Second);

                // With Third at 0 both parts vanish and all three channels equal First, giving a
                // gray.
                output.First = input.First - 0.4082482904639 * cosPart + 1.224744871392 * sinPart;
                output.Third = input.First + 0.8164965809277 * cosPart;
                output.Second = input.First - 0.4082482904639 * cosPart - 1.224744871392 * sinPart;


                output.MultiplyAll(this.maxValue);
                // No 0.5 is added before clamping, so Write truncates the result.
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
