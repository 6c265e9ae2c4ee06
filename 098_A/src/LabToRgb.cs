/*
 * Converts Lab samples to RGB for Color3Transforms. C removes offset from the second and third
 * channels and normalises. It rescales the channels by 100, 256 and 256, then rebuilds X, Y and Z
 * with InverseLab and the factors 0.951 and 1.089. A 3×3 matrix maps those to RGB, which is
 * scaled, rounded and clamped.
 */
using System;

namespace A
{
    #region class LabToRgb
    internal sealed class LabToRgb
    {
        #region constructors

        private LabToRgb()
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
                // maxValue and offset are read once for the depth; RgbToLab uses the same pair, so
                // a round trip must keep the same format.B.
                this.maxValue = EH.C[depth];
                this.offset = EH.D[depth];
            }
            #endregion

            #region methods

            public void C(Color3 input, Color3 output)
            {
                // The offset is removed before dividing, undoing RgbToLab, which adds it after
                // scaling.
                input.Subtract(0, this.offset, this.offset);

                input.DivideAll(this.maxValue);
                input.Multiply(100, 256, 256);

                // Example: L 100 gives fy 1 and Y 1. With a = b = 0, X is 0.951 and Z is 1.089,
                // and the matrix returns about (1.0, 1.0, 1.0).
                double fy = (input.First + 16) / 116;
                double yValue = InverseLab(fy);
                double xValue = InverseLab(input.Second / 500 + fy) * 0.951;
                double zValue = InverseLab(fy - input.Third / 200) * 1.089;

                output.First = 3.063 * xValue - 1.393 * yValue - 0.476 * zValue;
                output.Second = -0.969 * xValue + 1.876 * yValue + 0.042 * zValue;
                output.Third = 0.068 * xValue - 0.229 * yValue + 1.069 * zValue;


                output.MultiplyAll(this.maxValue);
                output.Add(0.5, 0.5, 0.5);
                output.Clamp(0, this.maxValue);
            }
            private static double InverseLab(double value)
            {
                // The two branches meet at the threshold: 0.2069 cubed and (0.2069 − 0.1379) /
                // 7.787 both give about 0.008856.
                if (0.20689303442300 < value)
                    return value * value * value;

                return (value - 0.13793103448275862) / 7.787;
            }
            #endregion

            #region fields

            private double maxValue, offset;

            #endregion
        }
        #endregion
    }
    #endregion
}
