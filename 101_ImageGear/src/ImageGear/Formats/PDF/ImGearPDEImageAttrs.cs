using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>What an image element is: its flags, size, bits per component and decode array (fixed-point).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ImGearPDEImageAttrs
    {
        public ImGearPDEImageAttrFlags Flags;
        public int Width;
        public int Height;
        public int BitsPerComponent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] Decode = new int[32];
    }
}
