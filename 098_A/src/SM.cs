using ImageGear.Core;

namespace A
{
    /// <summary>Checks the settings of a pixel conversion.</summary>
    internal static class SM
    {
        /// <summary>
        /// Throws unless the element type is byte, short or int and the depth fits it.
        /// </summary>
        public static void B(RM.QM format)
        {
            int storage = OP.G(format.B);
            bool fits = (format.A == WN.VN.B && storage == 8) || (format.A == WN.VN.C && storage == 16) || (format.A == WN.VN.D && storage == 32);
            if (!fits)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(48063), format.B);
            }
        }
    }
}
