/*
 * Reports the Group34 codec type through B, and its A method builds a BUB from the image,
 * parameters and stream, without using format or options.
 */
using ImageGear.Core;
using ImageGear.Formats.TIF;

namespace A
{
    // Group 3/4 strip codec factory
    internal class ZTB : GTB.DTB
    {
        public ZTB() : base()
        {
        }

        public override GTB.ETB A(ImageGear.Core.ImGearDIB image, GTB.WSB parameters, FH stream, FX format, EQ options)
        {
            return new BUB(image, parameters, stream);
        }

        public override GTB.StripCodecType B
        {
            get { return GTB.StripCodecType.Group34; }
        }

    }
}
