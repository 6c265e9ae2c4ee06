using System.Windows;
using System.Windows.Media.TextFormatting;

namespace A
{
    /// <summary>
    /// The text run of a Word inline element (a tab, an image, a group), written from its callers
    /// and in the form of the Excel map's XID: the element stands in its line as one character of
    /// the element's size.
    /// </summary>
    internal class URC : TextEmbeddedObject
    {
        private CharacterBufferReference characterBuffer;

        private TextRunProperties properties;

        public URC(FQC inline)
        {
            this.Inline = inline;
            this.IsPositioned = false;
            // One character position in the line, as the Excel map's run gives it.
            this.characterBuffer = new CharacterBufferReference(WLD.B(1303), 0);
            this.properties = new SpecificTextProperties(inline.Style);
        }

        private URC(FQC inline, TextRunProperties properties)
        {
            this.Inline = inline;
            this.characterBuffer = new CharacterBufferReference(WLD.B(1303), 0);
            this.properties = properties;
        }

        public FQC Inline { get; private set; }

        public bool IsPositioned { get; set; }

        /// <summary>
        /// A hidden element's run takes no room in its line.
        /// </summary>
        public bool IsHidden { get; set; }

        public override CharacterBufferReference CharacterBufferReference
        {
            get { return characterBuffer; }
        }

        public override int Length
        {
            get { return 1; }
        }

        public override TextRunProperties Properties
        {
            get { return properties; }
        }

        public override LineBreakCondition BreakAfter
        {
            get { return LineBreakCondition.BreakPossible; }
        }

        public override LineBreakCondition BreakBefore
        {
            get { return LineBreakCondition.BreakPossible; }
        }

        public override bool HasFixedSize
        {
            get { return true; }
        }

        public override Rect ComputeBoundingBox(bool rightToLeft, bool sideways)
        {
            return IsHidden ? Rect.Empty : new Rect(Inline.BoundingBox.X, Inline.BoundingBox.Y, Inline.BoundingBox.Width, Inline.BoundingBox.Height);
        }

        /// <summary>
        /// Draws nothing: the element is shown through its own bound element, and the line only
        /// keeps room for it.
        /// </summary>
        public override void Draw(System.Windows.Media.DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
        {
        }

        /// <summary>
        /// Width and height come from the element's box, and the baseline is its height, so the
        /// element sits on the baseline.
        /// </summary>
        public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
        {
            if (IsHidden)
            {
                return new TextEmbeddedObjectMetrics(0, 0, 0);
            }

            return new TextEmbeddedObjectMetrics(Inline.BoundingBox.Width, Inline.BoundingBox.Height, Inline.BoundingBox.Height);
        }

        /// <summary>
        /// The run of a copy of the element, sharing these run properties.
        /// </summary>
        public URC F(FQC inline)
        {
            URC copy = new URC(inline, this.properties);
            copy.IsPositioned = this.IsPositioned;
            copy.IsHidden = this.IsHidden;
            return copy;
        }
    }
}
