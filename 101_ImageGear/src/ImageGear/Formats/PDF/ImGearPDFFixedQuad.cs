using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A quadrilateral in PDF space by its four corners, in fixed-point units (16.16).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ImGearPDFFixedQuad
    {
        private int topLeftH, topLeftV, topRightH, topRightV;
        private int bottomLeftH, bottomLeftV, bottomRightH, bottomRightV;

        public ImGearPDFFixedPoint TopLeft
        {
            get { return new ImGearPDFFixedPoint(topLeftH, topLeftV); }
            set { topLeftH = value.H; topLeftV = value.V; }
        }

        public ImGearPDFFixedPoint TopRight
        {
            get { return new ImGearPDFFixedPoint(topRightH, topRightV); }
            set { topRightH = value.H; topRightV = value.V; }
        }

        public ImGearPDFFixedPoint BottomLeft
        {
            get { return new ImGearPDFFixedPoint(bottomLeftH, bottomLeftV); }
            set { bottomLeftH = value.H; bottomLeftV = value.V; }
        }

        public ImGearPDFFixedPoint BottomRight
        {
            get { return new ImGearPDFFixedPoint(bottomRightH, bottomRightV); }
            set { bottomRightH = value.H; bottomRightV = value.V; }
        }
    }
}
