/*
 * Lays out text for a chart element on top of BaseParser, taking the paragraph style, inset,
 * worksheet, region and image parts from the owning UChartLight. Text is measured or placed by
 * cloning a template paragraph, appending one run with the given text and passing the clone to
 * GImpactedParagraph.Init. CreateText first adds a frame container filled and stroked from the
 * inherited FillStyle and LineStyle, and then adds the laid-out text as a further inline of the
 * same element.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using DocumentFormat.OpenXml.Packaging;

namespace Drarivan.ImageGearProSDK
{
    internal class ChartParser: BaseParser
    {
        public ChartParser(UChartLight parent)
            :base(parent.OwnerDocument, parent.Document)
        {
            Parent = parent;
        }

        public UChartLight Parent
        {
            get;
            private set;
        }

        public override ImagePart GetImageStreamPart(string id)
        {
            return Parent.GetImageStreamPart(id);
        }

        public BoundingRectangle GetResultTextRectangle(string text, DocumentFormat.OpenXml.Drawing.Paragraph paragraph, double maxRunWidth)
        {
            // Cloning keeps the caller's paragraph unchanged, because the measuring run is
            // appended to the copy only.
            DocumentFormat.OpenXml.Drawing.Paragraph textParagraph = (DocumentFormat.OpenXml.Drawing.Paragraph)paragraph.Clone();
            DocumentFormat.OpenXml.Drawing.Run run = new DocumentFormat.OpenXml.Drawing.Run();
            run.Text = new DocumentFormat.OpenXml.Drawing.Text(text) ;
            var r = textParagraph.AppendChild(run);
            // A null previous paragraph makes this a standalone layout, measured at the given wrap
            // width.
            var ip = GImpactedParagraph.Init(textParagraph, null, Element.BindingElement, maxRunWidth, Parent.ParagraphStyle,
                Parent.Inset, Parent.Worksheet, null, true);
            // The box width is capped at the first line's width, so a short label does not take up
            // the full wrap width; the height is the full laid-out height.
            ip.BoundingBox.Width = Math.Min(ip.BoundingBox.Width, ip.FirstLineMetrics.Width);
            return ip.BoundingBox;
        }
        public BoundingRectangle GetResultTextRectangle(string text, DocumentFormat.OpenXml.Drawing.Paragraph paragraph)
        {
            // Uses the parent's region width as the wrap width.
            return GetResultTextRectangle(text, paragraph, Parent.RectangleRegion.Width);
        }

        public void CreateText(string text, DocumentFormat.OpenXml.Drawing.Paragraph paragraph)
        {
            // Uses the parent's paragraph style.
            CreateText(text, paragraph, Parent.ParagraphStyle);
        }
        public void CreateText(string text, DocumentFormat.OpenXml.Drawing.Paragraph paragraph, MParagraphStyle textStyle)
        {
            // The frame covers the element's whole bounding box and is added before the text
            // inline.
            CContainer root = CContainer.Create(Element.BindingElement.Root, null, Element.BoundingBox, null);
            Element.AddInline(root);
            if (FillStyle != null)
            {
                // A pattern fill is applied in place of a brush, so the two are never set
                // together.
                if (FillStyle.HasPattern)
                    ApplyPattern(root);
                else
                    root.FillBrush = FillStyle.Get(Parent.Document, new Rect(Element.BoundingBox.X, Element.BoundingBox.Y,
                            Element.BoundingBox.Width, Element.BoundingBox.Height), 0);
            }

            if (LineStyle != null)
            {
                // The line width from the style is scaled by AdjustmentFactor before it becomes
                // the stroke thickness.
                root.StrokeThickness = LineStyle.Width * ADoubleExtension.AdjustmentFactor;
                root.Stroke = LineStyle.GetStroke(Parent.Document);
                root.StrokeDashArray = LineStyle.GetDoubles();
            }
            // With no paragraph the frame is still drawn and only the text is skipped.
            if (paragraph == null) return;
            DocumentFormat.OpenXml.Drawing.Paragraph textParagraph = (DocumentFormat.OpenXml.Drawing.Paragraph)paragraph.Clone();
            DocumentFormat.OpenXml.Drawing.Run run = new DocumentFormat.OpenXml.Drawing.Run();
            run.Text = new DocumentFormat.OpenXml.Drawing.Text(text);
            var r = textParagraph.AppendChild(run);
            // The root translation is set to the box origin before layout, so the text is placed
            // relative to the element.
            Element.BindingElement.Root.Transform.Translation.X = Element.BoundingBox.X;
            Element.BindingElement.Root.Transform.Translation.Y = Element.BoundingBox.Y;
            // Math.Max keeps a negative box width from reaching layout, and a null textStyle falls
            // back to the parent's style.
            var fc = GImpactedParagraph.Init(textParagraph, null, Element.BindingElement, Math.Max(0, Element.BoundingBox.Width), textStyle ?? Parent.ParagraphStyle, Parent.Inset, Parent.Worksheet, null, true);
            Element.AddInline(fc);
        }
    }
}
