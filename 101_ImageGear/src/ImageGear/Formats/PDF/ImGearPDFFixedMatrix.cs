using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A transformation matrix [A B C D H V] in fixed-point units (16.16).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ImGearPDFFixedMatrix
    {
        public int A;
        public int B;
        public int C;
        public int D;
        public int H;
        public int V;
    }
}
