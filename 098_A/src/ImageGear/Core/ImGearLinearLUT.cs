using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A LUT given by a line: input x gives Slope * x + Intercept, rounded and kept within the
    /// output range.
    /// </summary>
    [Serializable]
    public class ImGearLinearLUT : ImGearLUT
    {
        public double Slope = 1.0;

        public double Intercept;

        public ImGearLinearLUT(int inputDepth, bool inputIsSigned, int outputDepth, bool outputIsSigned)
            : base(inputDepth, inputIsSigned, outputDepth, outputIsSigned)
        {
        }

        /// <summary>A line holds no table.</summary>
        public override Array Table
        {
            get
            {
                ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, global::A.QDB.B(48342));
                return null;
            }
        }

        public override int this[int input]
        {
            get
            {
                long min = OutputIsSigned ? global::A.OP.J(OutputDepth) : global::A.OP.I(OutputDepth);
                long max = OutputIsSigned ? global::A.OP.K(OutputDepth) : global::A.OP.H(OutputDepth);
                double value = Math.Round(Slope * input + Intercept);
                return (int)(value < min ? min : value > max ? max : (long)value);
            }
            set
            {
                ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, global::A.QDB.B(48342));
            }
        }

        public override ImGearLUT Clone()
        {
            ImGearLinearLUT copy = new ImGearLinearLUT(InputDepth, InputIsSigned, OutputDepth, OutputIsSigned);
            copy.Slope = Slope;
            copy.Intercept = Intercept;
            return copy;
        }
    }
}
