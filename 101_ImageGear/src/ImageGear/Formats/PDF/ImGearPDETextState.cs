using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The text state of a run: spacings, leading, rise and font size in fixed-point units
    /// (16.16), the horizontal scale as a fixed-point percentage, and the render mode (3 draws
    /// nothing).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ImGearPDETextState
    {
        public int CharSpacing;
        public int WordSpacing;
        public int Scale = 100 << 16;
        public int Leading;
        public int Rise;
        public int FontSize = 1 << 16;
        public int RenderMode;
    }
}
