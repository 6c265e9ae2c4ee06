/*
 * Overrides WJ with fixed results: FB accepts every input, EB does nothing, and GB and HB depend
 * only on bitDepth.
 */
#pragma warning disable 0067


using ImageGear.Formats;
using ImageGear.Core;

namespace A
{
    internal class AFB : WJ
    {
        public override bool FB(sbyte bitDepth, long fitWidth)
        {
            return true;
        }

        public override int HB(sbyte bitDepth)
        {
            // For example, bitDepth 8 gives 256 + (136 + 1) = 393.
            return (256 + ((bitDepth ^ 128) + 1));
        }

        public override void EB()
        {
        }

        public override int GB(sbyte bitDepth)
        {
            return bitDepth + 1;
        }
    }
}
