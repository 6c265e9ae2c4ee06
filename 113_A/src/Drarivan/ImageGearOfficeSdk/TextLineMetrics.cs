/*
 * Captures one laid-out WPF text line's baseline, marker and width measurements as settable
 * values, together with a height and start position that the caller supplies instead of reading
 * them from the TextLine.
 */
using System.Windows.Media.TextFormatting;

namespace Drarivan.ImageGearOfficeSdk
{
    internal class TextLineMetrics
    {
        public TextLineMetrics(TextLine textLine, double height, double start)
        {
            Baseline = textLine.Baseline;
            Height = height;
            MarkerBaseline = textLine.MarkerBaseline;
            MarkerHeight = textLine.MarkerHeight;
            Width = textLine.Width;
            Start = start;
        }

        public double Baseline { get; set; }
        public double Height { get; set; }
        public double MarkerBaseline { get; set; }
        public double MarkerHeight { get; set; }
        public double Start { get; set; }
        public double Width { get; set; }
    }
}
