using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// A request to render a vector drawing into a pixel buffer: A and B the size in pixels, C the
    /// colour space, D the bits per pixel (8 with E's 256-entry palette in blue, green, red, reserved
    /// order, else 24), F the drawing's handle and G the buffer the kernel fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct GEE
    {
        public int A;
        public int B;
        public int C;
        public int D;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] E;
        public IntPtr F;
        public IntPtr G;
    }
}
