using System.Runtime.InteropServices;

namespace A
{
    /// <summary>The engine's description of an output format; C is its default file extension.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 2)]
    internal struct FAF
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string A;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string B;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string C;
    }
}
