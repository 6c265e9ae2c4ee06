/*
 * Plain field record: two bytes, two ushorts, two uints and a short.
 */
namespace A
{
    internal struct VJB
    {
        // Fields
        public byte A;
        public byte B;
        public ushort C;
        public ushort D;
        public uint E;
        public uint F;
        public short G;
    }
}
