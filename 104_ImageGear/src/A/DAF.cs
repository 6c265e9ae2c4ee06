using System.Runtime.InteropServices;

namespace A
{
    /// <summary>A pair of engine coordinates: a point, a size or a resolution.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct DAF
    {
        public uint x;
        public uint y;
    }
}
