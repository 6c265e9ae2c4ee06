using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// One path of a preset shape (ZQC) to draw, with whether to stroke it and how to fill it; the
    /// values cannot change after construction.
    /// </summary>
    internal class OHD
    {
        public OHD(KRC element, bool stroke, PathFillModeValues fill)
        {
            Element = element;
            Stroke = stroke;
            Fill = fill;
        }

        public KRC Element { get; private set; }

        public bool Stroke { get; private set; }

        public PathFillModeValues Fill { get; private set; }
    }
}
