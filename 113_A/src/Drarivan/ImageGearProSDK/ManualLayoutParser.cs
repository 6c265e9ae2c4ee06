/*
 * Builds and places the title of a chart or, when a VaxisInfo is given, of one axis. The
 * constructor sets up a centered, bold default style and then reads the Title element: its overlay
 * flag, its shape properties and its text, whose paragraphs are laid out in a scratch container to
 * measure them. The measured box is capped, centered on the chart or axis rectangle, optionally
 * replaced by the title's ManualLayout, and stored through SetToRevitFormat. If no visible text
 * was found, a default run named from the parser data or from a string table entry is laid out
 * instead. Callers then use ApplyManualLayout to move an axis title beside its axis and
 * ApplyTextInlines to draw the frame and the kept paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml;

namespace Drarivan.ImageGearProSDK
{
    internal class ManualLayoutParser : ChartParser
    {
        MParagraphStyle m_defaultTextStyle;
        MTextBodyStyle m_defaultTitleBodyStyle;
        /// <summary>
        /// Holds the paragraphs of the last text body read, and ApplyTextInlines lays them out
        /// again.
        /// </summary>
        List<DocumentFormat.OpenXml.Drawing.Paragraph> m_titleParagraphs = new List<DocumentFormat.OpenXml.Drawing.Paragraph>();
        AxisTitleParser m_titleParser;
        VaxisInfo m_axisInfo;
        /// <summary>
        /// Set as soon as any laid-out line exists, and it stops AddTitle from adding the default
        /// title.
        /// </summary>
        bool m_showTitle;
        public ManualLayoutParser(DocumentFormat.OpenXml.Drawing.Charts.Title title, AxisTitleParser parser, VaxisInfo vaxisInfo)
            : base(parser.Parent)
        {
            m_titleParser = parser;
            m_axisInfo = vaxisInfo;
            // The default style is derived from the parent's paragraph style and then forced to
            // centered, bold text.
            m_defaultTextStyle = Parent.ParagraphStyle.GetTextParagraphProperties(null);
            m_defaultTitleBodyStyle = new MTextBodyStyle(Parent.Inset);
            m_defaultTextStyle.Update(new ParagraphProperties() { Alignment = TextAlignmentTypeValues.Center });
            // Font size is in hundredths of a point: 18 pt for a chart title and 10 pt for an axis
            // title.
            m_defaultTextStyle.RunStyle.Update(new DefaultRunProperties() { Bold = true, FontSize = vaxisInfo == null ? 1800 : 1000 });
            // Runs last, because reading the title lays text out with the default styles set
            // above.
            AddTitle(title);
        }
        /// <summary>
        /// Gap of 8 units kept between an axis's labels and its title, and between a chart's top
        /// and its title.
        /// </summary>
        public static double Margin { get { return 8; } }

        public bool IsOverlapped
        {
            get;
            private set;
        }

        DocumentFormat.OpenXml.Drawing.Charts.ManualLayout ManualLayout
        {
            get;
            set;
        }

        /// <summary>
        /// Draws the frame first and then chains each kept paragraph to the one before it, so they
        /// stack in order. The wrap width is the region width less the left and right insets,
        /// clamped at zero.
        /// </summary>
        public void ApplyTextInlines()
        {
            AppendTitleFrame();
            Element.BindingElement.Root.Transform.Translation.X = Element.BoundingBox.X + m_defaultTitleBodyStyle.Inset.Left;
            Element.BindingElement.Root.Transform.Translation.Y = Element.BoundingBox.Y + m_defaultTitleBodyStyle.Inset.Top;
            double textMaxRunWidth = RectangleRegion.Width;
            textMaxRunWidth = Math.Max(0, textMaxRunWidth - (m_defaultTitleBodyStyle.Inset.Left +
                 m_defaultTitleBodyStyle.Inset.Right));
            GImpactedParagraph prev = null;
            foreach (var item in m_titleParagraphs)
            {
                prev = GImpactedParagraph.Init(item, prev, Element.BindingElement, textMaxRunWidth, m_defaultTextStyle, m_defaultTitleBodyStyle, Parent.Worksheet, null, true);
                Element.AddInline(prev);
            }
        }

        /// <summary>
        /// Runs only for axis titles that have no manual layout, and moves RectangleRegion next to
        /// the axis box passed in.
        /// </summary>
        public void ApplyManualLayout(BoundingRectangle oldBoundingBox)
        {
            if (m_axisInfo == null) return;
            if (ManualLayout != null) return;
            double offset = m_axisInfo.Offset;
            switch (m_axisInfo.Position)
            {
                case AxisPositionValues.Left:
                case AxisPositionValues.Right:
                    // Left and right titles are centered vertically on the axis box. For the left
                    // case with axis X 100, offset 0, label width 30 and a region 200 wide and 20
                    // high, X is 100 - 10 - 30 - 8 - 100 = -48. The center is then at 52, which is
                    // half the region's height short of the label edge minus Margin, so a box
                    // turned upright about its center would end at that edge.
                    RectangleRegion.Y = oldBoundingBox.Y + (oldBoundingBox.Height - RectangleRegion.Height) / 2;
                    double halfHeight = RectangleRegion.Height / 2, halfWidth = RectangleRegion.Width / 2;
                    if (m_axisInfo.Position == AxisPositionValues.Left)
                        RectangleRegion.X = oldBoundingBox.X - offset - halfHeight - m_axisInfo.LabelWidth - Margin - halfWidth;
                    else
                        RectangleRegion.X = oldBoundingBox.X + oldBoundingBox.Width +
                            offset + m_axisInfo.LabelWidth + Margin + halfHeight - halfWidth;
                    break;
                // Top and bottom titles are centered horizontally. A top title's bottom edge sits
                // Margin above the labels, and a bottom title's top edge sits Margin below them.
                case AxisPositionValues.Bottom:
                case AxisPositionValues.Top:
                    RectangleRegion.X = oldBoundingBox.X + (oldBoundingBox.Width - RectangleRegion.Width) / 2;
                    if (m_axisInfo.Position == AxisPositionValues.Top)
                        RectangleRegion.Y = oldBoundingBox.Y - offset - RectangleRegion.Height - m_axisInfo.LabelHeight -
                            Margin;
                    else
                        RectangleRegion.Y = oldBoundingBox.Y + oldBoundingBox.Height + offset + m_axisInfo.LabelHeight + Margin;
                    break;
            }

        }

        /// <summary>
        /// Reads the children of the title in document order. Both TextProperties and ChartText
        /// feed the same text path, and each call clears the paragraph list, so the last text body
        /// read wins.
        /// </summary>
        void AddTitle(DocumentFormat.OpenXml.Drawing.Charts.Title title)
        {
            Layout layout = title.GetFirstChild<Layout>();
            ManualLayout = layout == null ? null : layout.ManualLayout;
            foreach (var item in title.Elements())
            {
                var overlay = item as Overlay;
                if (overlay != null)
                    IsOverlapped = (overlay.Val ?? false).Value;
                else
                {
                    var shape = item as ChartShapeProperties;
                    if (shape != null)
                        ApplyShapeProperties(shape);
                    else
                    {
                        var body = item as TextProperties;
                        if (body != null)
                            AddTitle(body);
                        else
                        {
                            var cText = item as ChartText;
                            if (cText != null)
                                AddTitle(cText);
                        }
                    }
                }
            }
            // A default one-run paragraph is built only when no visible line came out of the
            // title's own text.
            if (m_showTitle) return;
            var para = new DocumentFormat.OpenXml.Drawing.Paragraph();
            var r = para.AppendChild(CreateRun());
            // Wrapping the paragraph in RichText sends it through the same layout and sizing path
            // as real title text.
            AddTitle(new RichText(para));
        }

        /// <summary>
        /// Lays the body out to find its real width, then sizes and places the title's box.
        /// </summary>
        void AddTitle(TextBodyType textBodyType)
        {
            if (textBodyType == null)
                return;
            double maxWidth;
            double maxRunHeight = Parent.Element.BoundingBox.Height;
            BoundingRectangle chartRect;
            // A chart title may wrap at 4/5 of the chart width and be as tall as the chart; for
            // 500 by 400 that is 400 by 400. A vertical axis title runs along the axis height and
            // is capped at 10% of the chart width; a horizontal one uses the axis width and 20% of
            // the chart height.
            if (m_axisInfo == null)
            {
                chartRect = Parent.Element.BoundingBox;
                maxWidth = chartRect.Width * 4 / 5;
            }
            else
            {
                chartRect = m_axisInfo.Element.BoundingBox;
                if (m_axisInfo.IsVertical)
                {
                    maxWidth = chartRect.Height;
                    maxRunHeight = Parent.Element.BoundingBox.Width * 0.1;
                }
                else
                {
                    maxWidth = chartRect.Width;
                    maxRunHeight *= 0.2;
                }
            }
            // The scratch container serves only for measuring and is not added to Element.
            var ho = GetEmptyCContainer();
            GImpactedParagraph fc = null;
            m_titleParagraphs.Clear();
            foreach (var item in textBodyType.Elements())
            {
                var b = item as BodyProperties;
                // Body properties update the shared body style used by the paragraphs laid out
                // after them in this loop.
                if (b != null)
                    m_defaultTitleBodyStyle.Update(b);
                else
                {
                    var l = item as ListStyle;
                    if (l == null)
                    {
                        // List styles and any other non-paragraph children are skipped.
                        var para = item as DocumentFormat.OpenXml.Drawing.Paragraph;
                        if (para == null) continue;
                        bool hasRun = false;
                        foreach (var r in para.ChildElements)
                            if (r is DocumentFormat.OpenXml.Drawing.Run)
                            {
                                hasRun = true;
                                break;
                            }
                        // A paragraph with no run gets the default-named run appended to the
                        // source element itself, so it still shows text.
                        if (!hasRun) para.AppendChild(CreateRun());
                        m_titleParagraphs.Add(para);
                        fc = GImpactedParagraph.Init(para, fc, ho.BindingElement, maxWidth, m_defaultTextStyle, m_defaultTitleBodyStyle, Parent.Worksheet, null, true);
                        ho.AddInline(fc);
                    }
                }
            }
            // Alignment is applied before measuring, so the line positions read below already
            // include centering.
            ho.ApplyTextAligmentEx();

            // The horizontal extent of every laid-out line is gathered. When there are no lines,
            // m_showTitle stays false and nothing is sized.
            double minX = double.MaxValue;
            double maxX = 0;
            foreach (var c in ho.Inlines)
            {
                var cAxisTitleText = c as GImpactedParagraph;
                if (cAxisTitleText != null)
                {
                    foreach (var d in cAxisTitleText.Inlines)
                    {
                        m_showTitle = true;
                        maxX = Math.Max(d.Rectangle.X + d.Rectangle.Width, maxX);
                        minX = Math.Min(d.Rectangle.X, minX);
                    }
                }
            }

            if (m_showTitle)
            {
                // The width shrinks to the real text extent but never goes past the cap; lines
                // spanning 120 to 280 give 160.
                maxWidth = Math.Min(maxWidth, Math.Max(0, maxX - minX));
                maxRunHeight = Math.Min(ho.BoundingBox.Height, maxRunHeight);
                // The default box is centered on the chart or axis rectangle and placed Margin
                // below its top.
                double newX = chartRect.X + (chartRect.Width - maxWidth) / 2;
                double newY = chartRect.Y + Margin;
                // A manual layout, if present, replaces the whole computed box. The result is null
                // when the title has none.
                BoundingRectangle newBoundingBox = MiddleSizeRectangle(newX, newY, maxWidth, maxRunHeight);
                if (newBoundingBox != null)
                {
                    newX = newBoundingBox.X;
                    newY = newBoundingBox.Y;
                    maxWidth = newBoundingBox.Width;
                    maxRunHeight = newBoundingBox.Height;
                }
                // The stored width gets 1% added, so 160 becomes 161.6.
                SetToRevitFormat(newX, newY, maxWidth * 1.01, maxRunHeight);
            }
        }

        void AddTitle(ChartText t)
        {
            if (t == null)
                return;
            AddTitle(t.RichText);
        }

        /// <summary>
        /// The frame is the element's box grown by the body insets on each side. A vertical axis
        /// title is turned by 90 or -90 degrees, depending on the sign of the body rotation angle.
        /// </summary>
        void AppendTitleFrame()
        {
            var newBoundingBox = new BoundingRectangle(Element.BoundingBox.X - m_defaultTitleBodyStyle.Inset.Left,
                Element.BoundingBox.Y - m_defaultTitleBodyStyle.Inset.Top, Element.BoundingBox.Width + m_defaultTitleBodyStyle.Inset.Left +
                m_defaultTitleBodyStyle.Inset.Right, Element.BoundingBox.Height + m_defaultTitleBodyStyle.Inset.Top +
                 m_defaultTitleBodyStyle.Inset.Bottom);
            CContainer root = CContainer.Create(Element.BindingElement.Root, null, newBoundingBox, null);
            Element.AddInline(root);
            if (m_axisInfo != null)
            {
                if (m_axisInfo.IsVertical)
                    Element.SetTransform(new RotationTransform(
                        m_defaultTitleBodyStyle.RotationAngle > 0 ? 90 : -90, null, null));
            }
            if (FillStyle != null)
            {
                if (FillStyle.HasPattern)
                    ApplyPattern(root);
                else
                    root.FillBrush = FillStyle.Get(Parent.Document, new Rect(newBoundingBox.X, newBoundingBox.Y,
                        newBoundingBox.Width, newBoundingBox.Height), 0);
            }

            if (LineStyle != null)
            {
                root.StrokeThickness = LineStyle.Width * ADoubleExtension.AdjustmentFactor;
                root.Stroke = LineStyle.GetStroke(Parent.Document);
                root.StrokeDashArray = LineStyle.GetDoubles();
            }
        }

        /// <summary>
        /// A data name is kept only when no further item follows the first non-empty one. Names ""
        /// and "A" give "A", while "A" and "B" give nothing, which falls back to a string table
        /// entry that differs for chart and axis titles.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.Run CreateRun()
        {
            string name = string.Empty;
            foreach (var item in m_titleParser.Data)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    name = string.Empty;
                    break;
                }
                name = item.Name;
            }
            if (string.IsNullOrEmpty(name))
                name = m_axisInfo == null ? StringTable.Get(24277) : StringTable.Get(24256);
            return new DocumentFormat.OpenXml.Drawing.Run() { Text = new DocumentFormat.OpenXml.Drawing.Text(name) };
        }

        /// <summary>
        /// Applies the title's ManualLayout against the region of the AxisTitleParser's parent and
        /// returns null when there is none. In the default mode each value is a fraction of that
        /// region: with region X 0, width 500 and Left 0.1, left becomes 50. In Factor mode the
        /// computed value is multiplied instead.
        /// </summary>
        BoundingRectangle MiddleSizeRectangle(double left, double top, double width, double height)
        {
            if (ManualLayout == null)
                return null;
            if (ManualLayout.Left != null)
            {
                if (ManualLayout.LeftMode != null && ManualLayout.LeftMode.Val == LayoutModeValues.Factor)
                    left = m_titleParser.Parent.RectangleRegion.X + left * ManualLayout.Left.Val.Value;
                else
                    left = m_titleParser.Parent.RectangleRegion.X + m_titleParser.Parent.RectangleRegion.Width * ManualLayout.Left.Val.Value;
            }
            if (ManualLayout.Top != null)
            {
                if (ManualLayout.TopMode != null && ManualLayout.TopMode.Val == LayoutModeValues.Factor)
                    top = m_titleParser.Parent.RectangleRegion.Y + top * ManualLayout.Top.Val.Value;
                else
                    top = m_titleParser.Parent.RectangleRegion.Y + m_titleParser.Parent.RectangleRegion.Height * ManualLayout.Top.Val.Value;
            }
            if (ManualLayout.Width != null)
            {
                if (ManualLayout.WidthMode != null && ManualLayout.WidthMode.Val == LayoutModeValues.Factor)
                    width *= ManualLayout.Width.Val.Value;
                else
                    width = m_titleParser.Parent.RectangleRegion.Width * ManualLayout.Width.Val.Value;
            }
            if (ManualLayout.Height != null)
            {
                if (ManualLayout.HeightMode != null && ManualLayout.HeightMode.Val == LayoutModeValues.Factor)
                    height *= ManualLayout.Height.Val.Value;
                else
                    height = m_titleParser.Parent.RectangleRegion.Height * ManualLayout.Height.Val.Value;
            }
            // For rotated text, the rectangle is turned and its origin is shifted by the amount
            // the rotation moved it, in the opposite direction.
            if (m_defaultTitleBodyStyle != null)
            {
                if (m_defaultTitleBodyStyle.RotationAngle != 0)
                {
                    RotateRectangle rr = new RotateRectangle(left, top, width, height);
                    new RotationTransform(m_defaultTitleBodyStyle.RotationAngle, null, null).Apply(rr);
                    double angleDx = left - rr.X, angleDy = top - rr.Y;
                    left += angleDx;
                    top += angleDy;
                }
            }
            return new BoundingRectangle(left, top, width, height);
        }
    }
}
