using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace Drarivan.ImageGearSdk.Document.Formats
{
    /// <summary>
    /// Inline from SharedContents which represents embedded images or shapes (similar to image, but with Fill & Line).
    /// In MSOffice, a Floating Shape can be attached/inline to a para. Even if a shape is floating, it's always associated with a paragraph
    /// </summary>
    internal class KTC : TextEmbeddedObject
    {
        private CharacterBufferReference CharBufferReference;
        private DCD properties;
        private DWC inline;
        private bool isPositioned;
        private bool isHidden;

        public KTC(DWC inline, PowerPointCore tpro) : this(inline)
        {
            properties = new DCD(Inline.Style, tpro);
        }

        private KTC(DWC inline)
        {
            Inline = inline;
            IsPositioned = false;
            IsHidden = false;
            // The single space fills the one-character slot that the formatter needs for this
            // object.
            CharBufferReference = new CharacterBufferReference(" ", 0);
        }

        public DWC Inline
        {
            get { return inline; }
            private set { inline = value; }
        }

        public bool IsPositioned
        {
            get { return isPositioned; }
            set { isPositioned = value; }
        }

        public bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        public override CharacterBufferReference CharacterBufferReference
        {
            get { return CharBufferReference; }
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
            // A positioned and hidden object keeps its location but takes no size in the line.
            if (IsPositioned && IsHidden)
            {
                return new Rect(Inline.BoundingBox.X, Inline.BoundingBox.Y, 0, 0);
            }
            else
            {
                return new Rect(Inline.BoundingBox.X, Inline.BoundingBox.Y, Inline.BoundingBox.Width, Inline.BoundingBox.Height);
            }
        }

        public override void Draw(DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
        {
            // do nothing, image is to be drawn elsewhere
        }

        public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
        {
            if (IsPositioned && IsHidden)
            {
                // IPE with hidden, the OLE is hidden in this paragraph
                return new TextEmbeddedObjectMetrics(0, 0, 0);
            }
            else
            {
                double w = Inline.BoundingBox.Width;
                double h = Inline.BoundingBox.Height;
                // The baseline is set to the full height, so the object sits on the text baseline
                // with nothing below it.
                double baseline = Inline.BoundingBox.Height;
                return new TextEmbeddedObjectMetrics(w, h, baseline);
            }
        }

        public KTC ForInline(DWC inline)
        {
            // The copy shares the same run properties and flags but wraps the new inline.
            return new KTC(inline) { IsPositioned = IsPositioned, IsHidden = IsHidden, properties = properties };
        }

        /// <summary>
        /// Draws the contents of the inline into the region of size 'width' x 'height' with given top-left corner position.
        /// </summary>
        /// <param name="x"> Left of the area for the contents to draw into. </param>
        /// <param name="y"> Top of the area for the contents to draw into. </param>
        /// <param name="width"> Width of the area. </param>
        /// <param name="height"> Height of the area. </param>
        /// <param name="offset"> Offset passed on to the inline. </param>
        /// <param name="flowDirection"> Flow direction of the text. </param>
        /// <param name="m_CustomTabStops"> Custom tab stops for the inline, if any. </param>
        /// <param name="tpro"> Text properties passed on to the inline. </param>
        public void Draw(double x, double y, double width, double height, double offset, FlowDirection flowDirection, List<FWC.EWC> m_CustomTabStops, PowerPointCore tpro)
        {
            // Tab stops are passed only to FWC inlines; other types ignore them.
            if (m_CustomTabStops != null)
            {
                FWC insideFWC = Inline as FWC;
                if (insideFWC != null)
                {
                    insideFWC.CustomTabStops = m_CustomTabStops;
                }
            }

            Inline.XC(x, y, width, height, offset, flowDirection, tpro);
        }
    }
}
