/*
 * Lets a drawn element (RPC) sit inside a line of WPF text as an embedded object one character
 * long. Its size comes from the element's bounding box, line breaks are allowed before and after
 * it, and F forwards positioning arguments to the element's CE. E makes a copy bound to another
 * element that shares this object's text run properties and its IsPositioned value.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace A
{
    internal class XID : TextEmbeddedObject
    {
        /// <summary>
        /// Reference to an empty character buffer.
        /// </summary>
        CharacterBufferReference characterBuffer;

        QUC properties;

        /// <summary>
        /// Reference to the relevant OpenXml drawn element.
        /// </summary>
        RPC inline;

        /// <summary>
        /// Starts false in both constructors. E copies it, and code outside sets it.
        /// </summary>
        bool isPositioned;

        public XID(RPC inline, ExcelCore document)
        {
            this.Inline = inline;
            this.IsPositioned = false;
            // The one-character run points at offset 0 of a fixed string.
            this.characterBuffer = new CharacterBufferReference(WLD.B(1303), 0);
            // Properties are built from the element's style only in this constructor. The private
            // one leaves them null, and E fills them in.
            this.properties = new QUC(this.Inline.Style, document);
        }

        private XID(RPC inline)
        {
            this.Inline = inline;
            this.IsPositioned = false;
            this.characterBuffer = new CharacterBufferReference(WLD.B(1303), 0);
        }

        public RPC Inline
        {
            get { return inline; }
            private set { inline = value; }
        }

        public bool IsPositioned
        {
            get { return isPositioned; }
            set { isPositioned = value; }
        }

        public override CharacterBufferReference CharacterBufferReference
        {
            get { return characterBuffer; }
        }

        /// <summary>
        /// A length of 1 makes the text formatter count the object as a single character position.
        /// </summary>
        public override int Length
        {
            get { return 1; }
        }

        public override TextRunProperties Properties
        {
            get { return properties; }
        }

        public override System.Windows.LineBreakCondition BreakAfter
        {
            get { return System.Windows.LineBreakCondition.BreakPossible; }
        }

        public override LineBreakCondition BreakBefore
        {
            get { return System.Windows.LineBreakCondition.BreakPossible; }
        }

        public override bool HasFixedSize
        {
            get { return true; }
        }

        public override Rect ComputeBoundingBox(bool rightToLeft, bool sideways)
        {
            return new Rect(Inline.BoundingBox.F, Inline.BoundingBox.G, Inline.BoundingBox.H, Inline.BoundingBox.I);
        }

        public override void Draw(System.Windows.Media.DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
        {
        }

        public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
        {
            return new TextEmbeddedObjectMetrics(Inline.BoundingBox.H, Inline.BoundingBox.I, Inline.BoundingBox.I);
        }

        public XID E(RPC inline)
        {
            XID copy = new XID(inline);
            copy.IsPositioned = this.IsPositioned;
            // The copy shares this object's properties instance rather than building a new one
            // from its own element's style.
            copy.properties = this.properties;

            return copy;
        }

        public void F(double first, double second, double third, double fourth, double fifth, FlowDirection flowDirection, ExcelCore document)
        {
            this.Inline.CE(first, second, third, fourth, fifth, flowDirection, document);
        }
    }
}
