/*
 * Holds a fixed snapshot of metrics for one formatted text line, together with the run properties
 * used on it. Four values come from the caller, while Baseline, MarkerBaseline, MarkerHeight,
 * TextBaseline and TextHeight are read from the TextLine once in the constructor, so later use of
 * the line is not reflected here. All setters are private, so nothing changes after construction.
 */
using System.Windows;

namespace Drarivan.ImageGearSdk.Document.Formats
{
    internal class LTC
    {
        public LTC(double actualBaseline, double textTop, double underlinePosition, double underlineThickness, System.Windows.Media.TextFormatting.TextLine line, System.Windows.Media.TextFormatting.TextRunProperties properties)
        {
            ActualBaseline = actualBaseline;
            TextTop = textTop;
            UnderlinePosition = underlinePosition;
            UnderlineThickness = underlineThickness;
            Properties = properties;
            Baseline = line.Baseline;
            MarkerBaseline = line.MarkerBaseline;
            MarkerHeight = line.MarkerHeight;
            TextBaseline = line.TextBaseline;
            TextHeight = line.TextHeight;
        }

        public double ActualBaseline { get; private set; }

        public double TextTop { get; private set; }

        public double UnderlinePosition { get; private set; }

        public double UnderlineThickness { get; private set; }

        /// <summary>
        /// Only the reference is stored; the properties object itself is not copied.
        /// </summary>
        public System.Windows.Media.TextFormatting.TextRunProperties Properties { get; private set; }

        public double Baseline { get; private set; }

        public double MarkerBaseline { get; private set; }

        public double MarkerHeight { get; private set; }

        public double TextBaseline { get; private set; }

        public double TextHeight { get; private set; }
    }
}
