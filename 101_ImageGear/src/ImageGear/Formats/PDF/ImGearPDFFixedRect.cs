using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A rectangle in PDF space, in fixed-point units (16.16).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ImGearPDFFixedRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public ImGearPDFFixedRect()
        {
        }

        public ImGearPDFFixedRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
