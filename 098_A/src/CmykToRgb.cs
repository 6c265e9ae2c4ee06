/*
 * Converts four-channel CMYK samples to three-channel RGB. Create builds a Converter sized by
 * format.B and hands it to Color4To3Transforms, which calls B once per pixel.
 */
using System;

namespace A
{
    #region class CmykToRgb
    internal sealed class CmykToRgb
    {
        #region constructors

        private CmykToRgb()
        { }
        #endregion

        #region methods

        public static PixelConverter Create(RM.QM format)
        {
            return Color4To3Transforms.Create(new Converter(format.B), format);
        }
        #endregion

        #region Converter
        private sealed class Converter
            : VU
        {
            #region constructors

            public Converter(int depth)
            {
                this.maxValue = EH.C[depth];
            }
            #endregion

            #region methods

            public void B(Color4 input, Color3 output)
            {
                // Normalises to 0..1 in place. The transform re-reads input for every pixel, so
                // changing it here does not carry over to the next pixel.
                input.DivideAll(this.maxValue);

                // Black is folded into each ink before inverting: cyan 0.2 with black 0.5 gives
                // 0.2 × 0.5 + 0.5 = 0.6, so red is 1 − 0.6 = 0.4.
                input.First = input.First * (1 - input.Fourth) + input.Fourth;
                input.Second = input.Second * (1 - input.Fourth) + input.Fourth;
                input.Third = input.Third * (1 - input.Fourth) + input.Fourth;

                output.First = 1 - input.First;
                output.Second = 1 - input.Second;
                output.Third = 1 - input.Third;

                output.MultiplyAll(this.maxValue);
                // Adding 0.5 makes the truncating Write round to the nearest whole sample.
                output.Add(0.5, 0.5, 0.5);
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
