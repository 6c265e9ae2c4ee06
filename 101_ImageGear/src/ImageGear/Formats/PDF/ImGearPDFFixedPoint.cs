using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A point in PDF space, in fixed-point units (16.16).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ImGearPDFFixedPoint
    {
        public int H;
        public int V;

        public ImGearPDFFixedPoint()
        {
        }

        public ImGearPDFFixedPoint(int h, int v)
        {
            H = h;
            V = v;
        }
    }
}
