/*
 * Converts RGB to YUV for Color3Transforms. C normalises the channels, applies fixed weights,
 * scales back to maxValue, adds offset to the second and third channels and clamps.
 */
using System;

namespace A
{
    #region class RgbToYuv
    internal sealed class RgbToYuv
    {
        #region constructors

        private RgbToYuv()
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
                // The weights below act on values from 0 to 1, which is why offset is only added
                // after MultiplyAll.
                input.DivideAll(this.maxValue);

                // The first row sums to 1, and the other two rows each sum to 0.00001, so a gray g
                // gives about (g, offset, offset).
                output.First = 0.299 * input.First + 0.587 * input.Second + 0.114 * input.Third;
                output.Second = -0.14713 * input.First - 0.28886 * input.Second + 0.436 * input.Third;
                output.Third = 0.615 * input.First - 0.51498 * input.Second - 0.10001 * input.Third;

                output.MultiplyAll(this.maxValue);
                output.Add(0, this.offset, this.offset);
                // No 0.5 is added, so Write truncates.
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
