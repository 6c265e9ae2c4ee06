/*
 * Converts RGB to YIQ for Color3Transforms. C applies fixed weights in sample units without
 * normalising, adds offset to the second and third channels and clamps to [0, maxValue].
 */
using System;

namespace A
{
    #region class RgbToYiq
    internal sealed class RgbToYiq
    {
        #region constructors

        private RgbToYiq()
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
                // The first row's weights sum to 1, and the rows 0.596 − 0.274 − 0.322 and 0.212 −
                // 0.523 + 0.311 sum to 0, so a gray g gives (g, offset, offset).
                output.First = 0.299 * input.First + 0.587 * input.Second + 0.114 * input.Third;
                output.Second = 0.596 * input.First - 0.274 * input.Second - 0.322 * input.Third + this.offset;
                output.Third = 0.212 * input.First - 0.523 * input.Second + 0.311 * input.Third + this.offset;

                // No 0.5 is added, so Write truncates fractional results.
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
