using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>What a content holds: its flags and, for a form or cache, its bounding box and matrix.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ImGearPDEContentAttrs
    {
        public ImGearPDEContentFlags Flags;
        public ImGearPDFFixedRect BBox = new ImGearPDFFixedRect();
        public ImGearPDFFixedMatrix Matrix = new ImGearPDFFixedMatrix();
    }
}
