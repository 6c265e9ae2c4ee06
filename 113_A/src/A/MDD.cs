/*
 * Concrete TextParagraphProperties whose overrides return the values given to the constructor
 * unchanged. J, K and L replace the line height, indent and first-line flag after construction, so
 * one instance can be adjusted between lines without being rebuilt. Every other setting stays
 * fixed for the instance's lifetime.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace A
{
    internal class MDD : TextParagraphProperties
    {
        private FlowDirection flowDirection;
        private TextAlignment textAlignment;
        private bool firstLineInParagraph;
        private bool alwaysCollapsible;
        private TextRunProperties defaultTextRunProperties;
        private TextWrapping textWrapping;
        private double lineHeight;
        private double indent;
        private double paragraphIndent;

        public MDD(FlowDirection flowDirection, TextAlignment textAlignment, bool firstLineInParagraph, bool alwaysCollapsible, TextRunProperties defaultTextRunProperties, TextWrapping textWrapping, double lineHeight, double indent, double paragraphIndent)
        {
            this.flowDirection = flowDirection;
            this.textAlignment = textAlignment;
            this.firstLineInParagraph = firstLineInParagraph;
            this.alwaysCollapsible = alwaysCollapsible;
            this.defaultTextRunProperties = defaultTextRunProperties;
            this.textWrapping = textWrapping;
            this.lineHeight = lineHeight;
            this.indent = indent;
            this.paragraphIndent = paragraphIndent;
        }

        #region TextParagraphProperties Members

        public override FlowDirection FlowDirection
        {
            get { return flowDirection; }
        }

        public override TextAlignment TextAlignment
        {
            get { return textAlignment; }
        }

        public override bool FirstLineInParagraph
        {
            get { return firstLineInParagraph; }
        }

        public override bool AlwaysCollapsible
        {
            get { return alwaysCollapsible; }
        }

        public override TextRunProperties DefaultTextRunProperties
        {
            get { return defaultTextRunProperties; }
        }

        public override TextWrapping TextWrapping
        {
            get { return textWrapping; }
        }

        public override double LineHeight
        {
            get { return lineHeight; }
        }

        public override double Indent
        {
            get { return indent; }
        }

        public override double ParagraphIndent
        {
            get { return paragraphIndent; }
        }

        /// <summary>
        /// Always null, so paragraphs formatted with these properties carry no list marker.
        /// </summary>
        public override TextMarkerProperties TextMarkerProperties
        {
            get { return null; }
        }
        #endregion TextParagraphProperties Members

        /// <summary>
        /// The new value affects only formatting calls made after it, because WPF reads these
        /// properties when it formats each line.
        /// </summary>
        public void J(double value)
        {
            lineHeight = value;
        }

        public void K(double value)
        {
            indent = value;
        }

        /// <summary>
        /// Setting false makes later lines be formatted as not starting the paragraph.
        /// </summary>
        public void L(bool value)
        {
            firstLineInParagraph = value;
        }
    }
}
