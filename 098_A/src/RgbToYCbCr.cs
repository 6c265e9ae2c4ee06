/*
 * Converts RGB to YCbCr for Color3Transforms. C applies fixed weights directly in sample units,
 * adds offset to the two colour-difference channels and clamps to [0, maxValue].
 */
using System;

namespace A
{
    #region class RgbToYCbCr
    internal sealed class RgbToYCbCr
    {
        #region constructors

        private RgbToYCbCr()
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
                // The first row's weights sum to 1 and the other two rows' weights sum to 0, so a
                // gray g gives (g, offset, offset).
                output.First = 0.299 * input.First + 0.587 * input.Second + 0.114 * input.Third;
                output.Second = -0.1687 * input.First - 0.3313 * input.Second + 0.5 * input.Third + this.offset;
                output.Third = 0.5 * input.First - 0.4187 * input.Second - 0.0813 * input.Third + this.offset;

                // Nothing rounds before clamping, so Write truncates the fractions.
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
