/*
 * Holds a snapshot of metrics for one formatted piece of text: four numbers and run properties
 * passed in by the caller, plus five values read from a WPF TextLine at construction. Every
 * property has a private setter, so nothing changes after the constructor has run.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace A
{
    internal class YID
    {
        /// <summary>
        /// Actual baseline.
        /// </summary>
        double actualBaseline;

        /// <summary>
        /// Text top.
        /// </summary>
        double textTop;

        /// <summary>
        /// Underline position.
        /// </summary>
        double underlinePosition;

        /// <summary>
        /// Underline thickness.
        /// </summary>
        double underlineThickness;

        /// <summary>
        /// Text run properties.
        /// </summary>
        TextRunProperties properties;

        /// <summary>
        /// These five fields mirror the TextLine properties of the same names and are read in the
        /// constructor.
        /// </summary>
        double baseline;

        double markerBaseline;

        double markerHeight;

        double textBaseline;

        double textHeight;

        /// <summary>
        /// line must not be null, since five of its properties are read. The four numbers and the
        /// properties are stored as given, without checks.
        /// </summary>
        public YID(double actualBaseline, double textTop, double underlinePosition, double underlineThickness, TextLine line, TextRunProperties properties)
        {
            this.ActualBaseline = actualBaseline;
            this.TextTop = textTop;
            this.UnderlinePosition = underlinePosition;
            this.UnderlineThickness = underlineThickness;
            this.Properties = properties;

            this.Baseline = line.Baseline;
            this.MarkerBaseline = line.MarkerBaseline;
            this.MarkerHeight = line.MarkerHeight;
            this.TextBaseline = line.TextBaseline;
            this.TextHeight = line.TextHeight;
        }

        public double ActualBaseline
        {
            get { return actualBaseline; }
            private set { actualBaseline = value; }
        }

        public double TextTop
        {
            get { return textTop; }
            private set { textTop = value; }
        }

        public double UnderlinePosition
        {
            get { return underlinePosition; }
            private set { underlinePosition = value; }
        }

        public double UnderlineThickness
        {
            get { return underlineThickness; }
            private set { underlineThickness = value; }
        }

        /// <summary>
        /// This is the same reference that was passed to the constructor, not a copy.
        /// </summary>
        public TextRunProperties Properties
        {
            get { return properties; }
            private set { properties = value; }
        }

        public double Baseline
        {
            get { return baseline; }
            private set { baseline = value; }
        }

        public double MarkerBaseline
        {
            get { return markerBaseline; }
            private set { markerBaseline = value; }
        }

        public double MarkerHeight
        {
            get { return markerHeight; }
            private set { markerHeight = value; }
        }

        public double TextBaseline
        {
            get { return textBaseline; }
            private set { textBaseline = value; }
        }

        public double TextHeight
        {
            get { return textHeight; }
            private set { textHeight = value; }
        }
    }
}
