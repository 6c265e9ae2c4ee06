/*
 * Converts YUV back to RGB for Color3Transforms. C removes offset from the second and third
 * channels, normalises, applies fixed weights, scales back to maxValue and clamps.
 */
using System;

namespace A
{
    #region class YuvToRgb
    internal sealed class YuvToRgb
    {
        #region constructors

        private YuvToRgb()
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
                this.offset = EH.D[depth];
            }
            #endregion

            #region methods

            public void C(Color3 input, Color3 output)
            {
                // Offset is removed before dividing, the reverse of RgbToYuv, which adds it after
                // scaling.
                input.Subtract(0, this.offset, this.offset);
                input.DivideAll(this.maxValue);

                // Each output starts from First, so second and third channels at offset give the
                // gray (Y, Y, Y). A normalised third channel of 0.1 adds 0.114 to the first
                // output.
                output.First = input.First + 1.13983 * input.Third;
                output.Second = input.First - 0.39465 * input.Second - 0.5806 * input.Third;
                output.Third = input.First + 2.03211 * input.Second;


                output.MultiplyAll(this.maxValue);
                // No 0.5 is added, so Write truncates the clamped values.
                output.Clamp(0, this.maxValue);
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
