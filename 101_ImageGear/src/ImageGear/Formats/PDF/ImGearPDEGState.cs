using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The graphic state as the engine takes it: the stroke and fill colour spaces by handle,
    /// line width, miter limit and flatness in fixed-point units (16.16).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class ImGearPDEGState
    {
        internal IntPtr StrokeSpace;
        internal IntPtr FillSpace;
        internal int LineWidth = 1 << 16;
        internal int MiterLimit = 10 << 16;
        internal int Flatness;
    }
}
