/*
 * Converts RGB to CMY by subtracting each channel from maxValue, run over pixel arrays by
 * Color3Transforms.
 */
using System;

namespace A
{
    #region class RgbToCmy
    internal sealed class RgbToCmy
    {
        #region constructors

        private RgbToCmy()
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
                // Works directly in sample units with no normalising. An input of 0 becomes
                // maxValue and maxValue becomes 0, so inputs within [0, maxValue] give outputs in
                // the same range.
                output.First = this.maxValue - input.First;
                output.Second = this.maxValue - input.Second;
                output.Third = this.maxValue - input.Third;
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
