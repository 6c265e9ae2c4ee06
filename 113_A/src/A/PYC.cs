namespace A
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media.TextFormatting;
    using ImageGear.Formats.Office;

    /// <summary>
    /// The box a text span takes on a formatted line (G, which the tab TZC measures the run after
    /// it by): the first text bounds of the span's characters, found from the position of the Word
    /// run the span's text was cut from (RTC.Run), as the PowerPoint formatter MTC finds a run's
    /// bounds. Null when the span is not such a run's text or has no bounds. (Other files call
    /// PYC for the colour text and EMU lengths TSC gives as StringFromColor and Emu.)
    /// </summary>
    internal static class PYC
    {
        public static RZC G(TextSpan<TextRun> span, TextLine line)
        {
            RTC text = span.Value as RTC;
            if (text == null || text.Run == null)
            {
                return null;
            }

            IList<TextBounds> bounds = line.GetTextBounds(text.Run.Position, span.Length);
            if (bounds == null || bounds.Count == 0)
            {
                return null;
            }

            Rect rect = bounds[0].Rectangle;
            return new RZC(rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
