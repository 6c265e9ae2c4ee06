/*
 * Plain field record grouping a VJB, a double, uints, two byte arrays, two bytes, a WJB array, two
 * ints, a flag, a drawing colour, two shorts and a resolution object, with no behaviour.
 */
using System.Drawing;
using ImageGear.Core;

namespace A
{
    internal struct XJB
    {
        // Fields
        public VJB A;
        public double B;
        public uint C;
        public uint D;
        public uint E;
        public byte[] F;
        public byte[] G;
        public byte H;
        public byte I;
        public WJB[] J;
        public uint K;
        public int L;
        public int M;
        public bool N;
        public Color O;
        public short P;
        public short Q;
        public ImGearResolution R;
    }
}
