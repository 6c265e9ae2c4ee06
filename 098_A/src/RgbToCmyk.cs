/*
 * Splits RGB into CMY plus a black channel for Color3To4Transforms. B normalises and inverts the
 * channels, takes black as the smallest of the three inks, removes it from each and rescales them
 * by what is left. The four results are then scaled to maxValue, rounded and clamped.
 */
using System;

namespace A
{
    #region class RgbToCmyk
    internal sealed class RgbToCmyk
    {
        #region constructors

        private RgbToCmyk()
        { }
        #endregion

        #region methods

        public static PixelConverter Create(RM.QM format)
        {
            return Color3To4Transforms.Create(new Converter(format.B), format);
        }
        #endregion

        #region Converter
        private sealed class Converter
            : QU
        {
            #region constructors

            public Converter(int depth)
            {
                this.maxValue = EH.C[depth];
            }
            #endregion

            #region methods

            public void B(Color3 input, Color4 output)
            {
                input.DivideAll(this.maxValue);

                output.First = 1 - input.First;
                output.Second = 1 - input.Second;
                output.Third = 1 - input.Third;
                // Example: RGB (0.5, 0.25, 0) gives CMY (0.5, 0.75, 1). Black is 0.5 and the
                // remainder 0.5, so C, M and Y become 0, 0.5 and 1.
                output.Fourth = Math.Min(output.First, Math.Min(output.Second, output.Third));

                // Above 0.99 the remainder would be under 0.01 and the divisions below would blow
                // small differences up. Such pixels, including RGB (0, 0, 0), become pure black
                // (0, 0, 0, 1).
                if (0.99 < output.Fourth)
                {
                    output.First = output.Second = output.Third = 0;
                    output.Fourth = 1;
                }
                else
                {
                    double remainder = 1 - output.Fourth;

                    output.First = (output.First - output.Fourth) / remainder;
                    output.Second = (output.Second - output.Fourth) / remainder;
                    output.Third = (output.Third - output.Fourth) / remainder;
                }

                output.MultiplyAll(this.maxValue);
                // Adding 0.5 makes the truncating Color4.Write round to the nearest sample.
                output.Add(0.5, 0.5, 0.5, 0.5);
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
