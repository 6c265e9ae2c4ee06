using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A colour value as the engine takes it: up to eight components (fixed-point).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class PDEColorValueData
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] Values = new int[8];
    }
}
