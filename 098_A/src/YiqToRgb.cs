/*
 * Converts YIQ back to RGB for Color3Transforms. C removes offset from the second and third
 * channels, applies fixed weights in sample units and clamps to [0, maxValue].
 */
using System;

namespace A
{
    #region class YiqToRgb
    internal sealed class YiqToRgb
    {
        #region constructors

        private YiqToRgb()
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
                // Undoes the offset that RgbToYiq adds to the same two channels, so their neutral
                // value becomes 0.
                input.Subtract(0, this.offset, this.offset);

                // Each output starts from First, so second and third channels at offset give the
                // gray (Y, Y, Y). A second channel 10 above offset adds 9.56 to the first output.
                output.First = input.First + 0.956 * input.Second + 0.621 * input.Third;
                output.Second = input.First - 0.272 * input.Second - 0.647 * input.Third;
                output.Third = input.First - 1.105 * input.Second + 1.702 * input.Third;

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
