/*
 * Converts RGB to HSI for Color3Transforms. C normalises the channels and projects them onto two
 * axes at right angles to the gray line. It stores the channel mean in First, the projection's
 * angle in Second and its length in Third. The angle comes from Math.Atan2, passed through EH.I
 * and divided by 360.
 */
using System;

namespace A
{
    #region class RgbToHsi
    internal sealed class RgbToHsi
    {
        #region constructors

        private RgbToHsi()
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
                double horizontal, vertical, sum;


                input.DivideAll(this.maxValue);

                // Both coefficient sets sum to zero, so any gray gives horizontal = vertical = 0
                // and a Third of 0.
                horizontal = -0.4082482904639 * input.First - 0.4082482904639 * input.Second + 0.8164965809277 * input.Third;
                vertical = 0.4082482904639 * input.First - 0.4082482904639 * input.Second;
                sum = input.First + input.Second + input.Third;

                output.First = sum / 3;
                // When horizontal is exactly 0, Second is set to 0 without calling Math.Atan2.
                output.Second = 0 != horizontal ? EH.I(Math.Atan2(vertical, horizontal)) / 360 : 0;
                output.Third = Math.Sqrt(horizontal * horizontal + vertical * vertical);


                output.MultiplyAll(this.maxValue);

                // A negative scaled value is wrapped by adding maxValue: a Second of −0.25 ×
                // maxValue becomes 0.75 × maxValue.
                if (output.First < 0) output.First += this.maxValue;
                if (output.Second < 0) output.Second += this.maxValue;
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
