/*
 * Picks a strip decoder from the image's type and bit depth and hands it the settings and the run
 * decoder.
 */
using ImageGear.Core;

namespace A
{
    internal class HXB : GTB.ATB
    {
        public HXB()
        {
        }

        public override GTB.BTB A(ImGearDIB image, GTB.WSB settings, FH stream, CH decoder)
        {
            GTB.BTB result;
            // Images that are not SK get the bitonal decoder.
            if (image is SK)
            {
                // A 12-bit first channel is tested before BitsPerChannel, so it never reaches the
                // other cases; depths other than 8 and 32 fall through to the short decoder.
                if (image.ChannelDepths[0] == 12)
                {
                    result = new TwelveBitStripDecoder(image, settings, decoder);
                }
                else if (image.BitsPerChannel == 8)
                {
                    result = new ByteStripDecoder(image, settings, decoder);
                }
                else if (image.BitsPerChannel == 32)
                {
                    result = new IntStripDecoder(image, settings, decoder);
                }
                else
                {
                    result = new ShortStripDecoder(image, settings, decoder);
                }
            }
            else
            {
                result = new BitonalStripDecoder(image, settings, decoder);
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
