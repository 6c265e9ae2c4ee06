using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using AT = DocumentFormat.OpenXml.Drawing;
namespace A {
    internal class HRC : TextEmbeddedObject
    {
        private CharacterBufferReference characterBuffer;
        private CAD properties;
        private RWC inline;
        private bool isPositioned;
        /// <summary>
        /// The public constructor builds run properties from the inline's style and the paragraph
        /// properties. IsPositioned starts false until a caller sets it.
        /// </summary>
        public HRC(RWC inline, FPC paragraphProperties)
        {
            Inline = inline;
            IsPositioned = false;
            this.characterBuffer = new CharacterBufferReference(WFD.B(2111), 0);
            this.properties = new CAD(Inline.Style, paragraphProperties);
        }
        /// <summary>
        /// This constructor leaves properties unset. It is reached only from E, which assigns the
        /// shared properties immediately afterwards.
        /// </summary>
        private HRC(RWC inline)
        {
            Inline = inline;
            IsPositioned = false;
            this.characterBuffer = new CharacterBufferReference(WFD.B(2111), 0);
        }
        public RWC Inline
        {
            get
            {
                return inline;
            }
            private set
            {
                inline = value;
            }
        }
        public bool IsPositioned
        {
            get
            {
                return isPositioned;
            }
            set
            {
                isPositioned = value;
            }
        }
        public override CharacterBufferReference CharacterBufferReference
        {
            get
            {
                return characterBuffer;
            }
        }
        /// <summary>
        /// The object occupies exactly one character position in the text source. This matches the
        /// one-character buffer reference created in the constructors.
        /// </summary>
        public override int Length
        {
            get
            {
                return 1;
            }
        }
        public override TextRunProperties Properties
        {
            get
            {
                return properties;
            }
        }
        /// <summary>
        /// Lines may break on either side of the object, so it can wrap like a word.
        /// </summary>
        public override LineBreakCondition BreakAfter
        {
            get
            {
                return LineBreakCondition.BreakPossible;
            }
        }
        public override LineBreakCondition BreakBefore
        {
            get
            {
                return LineBreakCondition.BreakPossible;
            }
        }
        /// <summary>
        /// Returning true means the formatter takes the metrics from Format as they are and does
        /// not stretch the object.
        /// </summary>
        public override bool HasFixedSize
        {
            get
            {
                return true;
            }
        }
        public override Rect ComputeBoundingBox(bool rightToLeft, bool sideways)
        {
            return new Rect(Inline.BoundingBox.F, Inline.BoundingBox.G, Inline.BoundingBox.H, Inline.BoundingBox.I);
        }
        public override void Draw(DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
        {
        }
        public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
        {
            // The arguments are width, height and baseline. Passing the height as the baseline
            // puts the object's bottom edge on the text baseline. A box 40 high therefore rises 40
            // above it and has no descent.
            return new TextEmbeddedObjectMetrics(Inline.BoundingBox.H, Inline.BoundingBox.I, Inline.BoundingBox.I);
        }
        /// <summary>
        /// The copy shares this run's properties object instead of rebuilding it from style.
        /// </summary>
        public HRC E(RWC inline)
        {
            HRC copy = new HRC(inline);
            copy.IsPositioned = IsPositioned;
            copy.properties = properties;
            return copy;
        }
    }
}
