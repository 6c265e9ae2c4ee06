/*
 * Picks a strip encoder from the output format's depths. WN.H's result selects the bitonal
 * encoder; otherwise the first entry of format.C chooses the byte, 12-bit or short encoder.
 */
using ImageGear.Core;

namespace A
{
    internal class IXB : GTB.DTB
    {
        public IXB()
        {
        }
        public override GTB.ETB A(ImGearDIB image, GTB.WSB settings, FH stream, FX format, EQ encoder)
        {
            GTB.ETB result = null;
            if (WN.H(format.C) == WN.UN.A)
            {
                result = new BitonalStripEncoder(image, settings, encoder);
            }
            else
            {
                // Depths 2, 4 and 8 share the byte encoder. Any other depth, 32 included, is
                // reported as NotSupportedOrImplemented with result still null.
                switch (format.C[0])
                {
                    case 2:
                    case 4:
                    case 8:
                        result = new ByteStripEncoder(image, settings, encoder);
                        break;
                    case 12:
                        result = new TwelveBitStripEncoder(image, settings, encoder);
                        break;
                    case 16:
                        result = new ShortStripEncoder(image, settings, encoder);
                        break;
                    default:
                        ImGearException.ThrowError(ImGearErrorCodes.NotSupportedOrImplemented);
                        break;
                }
            }
            return result;
        }
        public override GTB.StripCodecType B
        {
            get
            {
                return GTB.StripCodecType.Simple;
            }
        }
    }
}
