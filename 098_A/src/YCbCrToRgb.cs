/*
 * Converts YCbCr back to RGB for Color3Transforms. C removes offset from the second and third
 * channels, applies fixed weights in sample units and clamps to [0, maxValue].
 */
using System;

namespace A
{
    #region class YCbCrToRgb
    internal sealed class YCbCrToRgb
    {
        #region constructors

        private YCbCrToRgb()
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
                // Subtracting offset undoes RgbToYCbCr, which adds it to the same two channels.
                input.Subtract(0, this.offset, this.offset);

                // With both channels at offset the output is the gray (Y, Y, Y). A third channel
                // 10 above offset raises the first output by 14.02 and lowers the second by 7.14.
                output.First = input.First + 1.402 * input.Third;
                output.Second = input.First - 0.34414 * input.Second - 0.71414 * input.Third;
                output.Third = input.First + 1.772 * input.Second;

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
