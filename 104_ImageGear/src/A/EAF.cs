using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// The engine's description of an image: its size and resolution, the bytes of a row, the bits
    /// of a pixel and the row order (-1 bottom-up, 0 top-down).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct EAF
    {
        public DAF imageDimensions;
        public DAF imageResolution;
        public uint bytesPerLine;
        public ushort bitsPerPixel;
        public int imageOrigin;
    }
}
