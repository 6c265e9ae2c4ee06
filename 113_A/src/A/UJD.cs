namespace A
{
    using System.Windows;
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// Represents the formatting applicable to an entire document or
    /// paragraph.
    /// </summary>
    internal class UJD : TextParagraphProperties
    {
        /// <summary>
        /// The direction of text progression flow.
        /// </summary>
        private FlowDirection flowDirection;

        /// <summary>
        /// Alignment for the line with respect
        /// to the horizontal margins.
        /// </summary>
        private TextAlignment textAlignment;

        /// <summary>
        /// Specifies whether the line is the first line
        /// of a paragraph.
        /// </summary>
        private bool firstLineInParagraph;

        /// <summary>
        /// Specifies whether a TextLine with a height/depth of zero
        /// may be skipped by the low-level text engine.
        /// </summary>
        private bool alwaysCollapsible;

        /// <summary>
        /// Specifies the TextRunProperties to apply to text without explicit
        /// formatting information.
        /// </summary>
        private TextRunProperties defaultTextRunProperties;

        /// <summary>
        /// Specifies the TextWrapping to apply for text that is too
        /// long to fit on a single line.
        /// </summary>
        private TextWrapping textWrapping;

        /// <summary>
        /// Specifies the height of every line in this paragraph.
        /// </summary>
        private double lineHeight;

        /// <summary>
        /// Specifies the Indent for the first line in the paragraph.
        /// </summary>
        private double indent;

        /// <summary>
        /// Specifies the Indent for all but the first line in the paragraph.
        /// </summary>
        private double paragraphIndent;

        /// <summary>
        /// Initializes a new instance of the <see cref="UJD"/> class.
        /// </summary>
        /// <param name="flowDirection">
        /// The <see cref="FlowDirection"/>.
        /// </param>
        /// <param name="textAlignment">
        /// The <see cref="TextAlignment"/>.
        /// </param>
        /// <param name="firstLineInParagraph">
        /// The FirstLineInParagraph flag.
        /// </param>
        /// <param name="alwaysCollapsible">
        /// The AlwaysCollapsible flag.
        /// </param>
        /// <param name="defaultTextRunProperties">
        /// The DefaultTextRunProperties.
        /// </param>
        /// <param name="textWrapping">
        /// The TextWrapping.
        /// </param>
        /// <param name="lineHeight">
        /// The LineHeight.
        /// </param>
        /// <param name="indent">
        /// The Indent.
        /// </param>
        /// <param name="paragraphIndent">
        /// The paragraph Indent.
        /// </param>
        public UJD(FlowDirection flowDirection, TextAlignment textAlignment,
            bool firstLineInParagraph, bool alwaysCollapsible, TextRunProperties defaultTextRunProperties,
            TextWrapping textWrapping, double lineHeight, double indent, double paragraphIndent)
        {
            // The values are stored as given, with no range checks. A negative line height or
            // indent is passed to the text formatter unchanged.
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

        /// <summary>
        /// Gets the direction of text progression flow.
        /// </summary>
        public override FlowDirection FlowDirection
        {
            get
            {
                return flowDirection;
            }
        }

        /// <summary>
        /// Gets the alignment for the line with respect
        /// to the horizontal margins.
        /// </summary>
        public override TextAlignment TextAlignment
        {
            get
            {
                return textAlignment;
            }
        }

        /// <summary>
        /// Gets whether the line is the first line of a paragraph.
        /// </summary>
        public override bool FirstLineInParagraph
        {
            get
            {
                return firstLineInParagraph;
            }
        }

        /// <summary>
        /// Gets whether a TextLine with a height/depth of zero
        /// may be skipped by the low-level text engine.
        /// </summary>
        public override bool AlwaysCollapsible
        {
            get
            {
                return alwaysCollapsible;
            }
        }

        /// <summary>
        /// Gets the TextRunProperties to apply to text without explicit
        /// formatting information.
        /// </summary>
        public override TextRunProperties DefaultTextRunProperties
        {
            get
            {
                return defaultTextRunProperties;
            }
        }

        /// <summary>
        /// Gets how text should be wrapped when it is too long to fit on a
        /// single line.
        /// </summary>
        public override TextWrapping TextWrapping
        {
            get
            {
                return textWrapping;
            }
        }

        /// <summary>
        /// Gets the height of every line in this paragraph.
        /// </summary>
        public override double LineHeight
        {
            get
            {
                return lineHeight;
            }
        }

        /// <summary>
        /// Gets the indent for the first line in the paragraph.
        /// </summary>
        public override double Indent
        {
            get
            {
                return indent;
            }
        }

        /// <summary>
        /// Gets the indent for all but the first line in the paragraph.
        /// </summary>
        public override double ParagraphIndent
        {
            get
            {
                return paragraphIndent;
            }
        }

        /// <summary>
        /// Gets the marker properties for the first line in
        /// this paragraph.
        /// </summary>
        public override TextMarkerProperties TextMarkerProperties
        {
            get
            {
                // No list marker is ever supplied to the text formatter for these paragraphs.
                return null;
            }
        }

        /// <summary>
        /// Sets the height of every line in this paragraph.
        /// </summary>
        /// <param name="lineHeight">
        /// Height of the lines in this paragraph.
        /// </param>
        public void J(double lineHeight)
        {
            // J, K and L change this instance in place, so one object can be adjusted from line to
            // line. Anything still holding it sees the new values.
            this.lineHeight = lineHeight;
        }

        /// <summary>
        /// Sets the first line indent.
        /// </summary>
        /// <param name="indent">
        /// The indent for the first line.
        /// </param>
        public void K(double indent)
        {
            this.indent = indent;
        }

        /// <summary>
        /// Sets whether the line is the first line of a paragraph.
        /// </summary>
        /// <param name="isFirstLineInParagraph">
        /// true if the line is the first line of a paragraph.
        /// </param>
        public void L(bool isFirstLineInParagraph)
        {
            firstLineInParagraph = isFirstLineInParagraph;
        }
    }

}
