/*
 * Converts RGB to Lab for Color3Transforms. C normalises the channels and mixes them into X, Y and
 * Z. It divides X by 0.951 and Z by 1.089, then forms the three Lab values with Lab. Those are
 * rescaled by 100, 256 and 256, scaled to maxValue, offset on the last two channels and clamped.
 */
using System;

namespace A
{
    #region class RgbToLab
    internal sealed class RgbToLab
    {
        #region constructors

        private RgbToLab()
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
                this.offset = EH.D[depth];
                this.maxValue = EH.C[depth];
            }
            #endregion

            #region methods

            public void C(Color3 input, Color3 output)
            {
                input.DivideAll(this.maxValue);

                // The rows sum to 0.951, 1.000 and 1.089, so after the two divisions below, RGB
                // (1, 1, 1) gives X = Y = Z = 1.
                double xValue = 0.431 * input.First + 0.342 * input.Second + 0.178 * input.Third;
                double yValue = 0.222 * input.First + 0.707 * input.Second + 0.071 * input.Third;
                double zValue = 0.020 * input.First + 0.130 * input.Second + 0.939 * input.Third;

                xValue /= 0.951;
                zValue /= 1.089;

                // Example: X = Y = Z = 1 gives L 100 and a = b = 0. Dividing by 100, 256 and 256
                // gives 1, 0 and 0, and after scaling and the offset the result is (maxValue,
                // offset, offset).
                output.First = 116.0 * Lab(yValue) - 16;
                output.Second = 500 * (Lab(xValue) - Lab(yValue));
                output.Third = 200 * (Lab(yValue) - Lab(zValue));


                output.Divide(100, 256, 256);
                output.MultiplyAll(this.maxValue);
                output.Add(0, this.offset, this.offset);
                output.Clamp(0, this.maxValue);
            }
            private static double Lab(double value)
            {
                // The branches meet at the threshold: the cube root of 0.008856 and 7.787 ×
                // 0.008856 + 0.1379 both give about 0.2069.
                return 0.008856 < value ? Math.Pow(value, 0.33333333333333333333) : 7.787 * value + 0.137931034482758620690;
            }
            #endregion

            #region fields

            private double offset, maxValue;
            #endregion
        }
        #endregion
    }
    #endregion
}
