using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>The colour of a bookmark as the engine hands it: its kind and up to four components (fixed-point).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class PDColor
    {
        public COLORTYPE ColorType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] color = new int[4];
    }

    /// <summary>The colour spaces of a PDColor.</summary>
    internal enum COLORTYPE
    {
        GRAY = 0,
        RGB = 1,
        CMYK = 2,
    }
}
