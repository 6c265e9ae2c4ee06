/*
 * Plain field record: a byte, four shorts, four bytes, a ushort, another byte and a resolution
 * object, with no behaviour.
 */
using ImageGear.Core;

namespace A
{
    internal struct OLB
    {
        // Fields
        public byte A;
        public short B;
        public short C;
        public short D;
        public short E;
        public byte F;
        public byte G;
        public byte H;
        public byte I;
        public ushort J;
        public byte K;
        public ImGearResolution L;
    }
}
