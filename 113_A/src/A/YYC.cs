namespace A
{
    using System;
    using System.Collections.Generic;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing.Charts;
    using Paragraph = DocumentFormat.OpenXml.Drawing.Paragraph;
    using Run = DocumentFormat.OpenXml.Drawing.Run;

    /// <summary>
    /// The title of a sheet's chart or of one of its axes. Written from its callers and its twin in
    /// the slide chart engine (KLD), on the chart frame UXC.
    /// </summary>
    internal class YYC : XYC
    {
        /// <summary>
        /// Separation between an axis and its title.
        /// </summary>
        public static double EG { get { return 8; } }

        /// <summary>
        /// The paragraphs of the title, one a line.
        /// </summary>
        private readonly List<Paragraph> paragraphs = new List<Paragraph>();

        private readonly UWC titleStyle;

        private readonly AZC ownerChart;

        /// <summary>
        /// The axis of an axis title; null for the chart's title.
        /// </summary>
        private readonly VVC titleAxis;

        private readonly NLD insets;

        private ManualLayout manualLayout;

        private bool hasText;

        public YYC(Title title, AZC chart, VVC axis)
            : base(chart.Parent)
        {
            ownerChart = chart;
            titleAxis = axis;

            // Titles are centred and bold, 10.8 points, before their own properties are read.
            titleStyle = Parent.ParagraphStyle.Duplicate();
            insets = new NLD(Parent.XE);
            titleStyle.UpdateAttributes(new ParagraphProperties() { Alignment = TextAlignmentTypeValues.Center });
            titleStyle.RunStyle.V(new DefaultRunProperties() { Bold = true, FontSize = 2160 });
            // Reading comes last because it lays out text with the style and insets set up above.
            ReadTitle(title);
        }

        /// <summary>
        /// Whether the title overlaps the plot area.
        /// </summary>
        public bool IsOverlapped { get; private set; }

        /// <summary>
        /// Draws the title's box and text.
        /// </summary>
        public void Render()
        {
            DrawBoundary();

            // The text origin sits at the corner of the stored box, which holds the text only.
            QE.BindingElement.SP.TN.N.X = PE.F;
            QE.BindingElement.SP.TN.N.Y = PE.G;

            // Clamped to zero so the wrap width is never negative.
            double maxTextWidth = Math.Max(0, PE.H);

            GWC line = null;
            foreach (Paragraph paragraph in paragraphs)
            {
                line = GWC.IG(paragraph, line, QE.BindingElement, maxTextWidth, titleStyle, insets, Parent.Worksheet, null, true);
                QE.QG(line);
            }
        }

        /// <summary>
        /// Places an axis title beside its axis and the axis labels, centred on the plot area.
        /// </summary>
        public void AG(OTD plotArea)
        {
            // Only axis titles can adjust their position, and a manual layout already fixed it.
            if (titleAxis == null || manualLayout != null)
                return;

            double axisMargin = titleAxis.LE;

            switch (titleAxis.Position)
            {
                case AxisPositionValues.Left:
                case AxisPositionValues.Right:
                    // Vertical titles are turned about their centre, so the half sizes shift the box.
                    PE.G = plotArea.G + (plotArea.I - PE.I) / 2;
                    double wHalf = PE.H / 2;
                    double hHalf = PE.I / 2;
                    if (titleAxis.Position == AxisPositionValues.Left)
                        PE.F = plotArea.F - axisMargin - hHalf - titleAxis.LabelWidth - EG - wHalf;
                    else
                        PE.F = plotArea.F + plotArea.H + axisMargin + titleAxis.LabelWidth + EG + hHalf - wHalf;
                    break;
                case AxisPositionValues.Bottom:
                case AxisPositionValues.Top:
                    PE.F = plotArea.F + (plotArea.H - PE.H) / 2;
                    if (titleAxis.Position == AxisPositionValues.Top)
                        PE.G = plotArea.G - axisMargin - PE.I - titleAxis.LabelHeight - EG;
                    else
                        PE.G = plotArea.G + plotArea.I + axisMargin + titleAxis.LabelHeight + EG;
                    break;
            }
        }

        private void ReadTitle(Title title)
        {
            Layout layout = title.GetFirstChild<Layout>();
            // Without a layout, automatic placement is used.
            manualLayout = layout == null ? null : layout.ManualLayout;

            foreach (OpenXmlElement element in title.Elements())
            {
                if (element is Overlay)
                {
                    IsOverlapped = ((Overlay)element).Val ?? false;
                }
                else if (element is ChartShapeProperties)
                {
                    JE((ChartShapeProperties)element);
                }
                else if (element is TextProperties)
                {
                    ReadTextBody((TextProperties)element);
                }
                else if (element is ChartText)
                {
                    ReadTextBody(((ChartText)element).RichText);
                }
            }

            // A default title text only if no text was found.
            if (hasText)
                return;

            Paragraph paragraph = new Paragraph();
            paragraph.AppendChild(CreateTitleRun());
            ReadTextBody(new RichText(paragraph));
        }

        private void ReadTextBody(TextBodyType textBody)
        {
            if (textBody == null)
                return;

            // Chart titles may use up to 80% of the chart width; vertical axis titles take the
            // axis length as width because they are turned.
            double titleWidth;
            double titleHeight = Parent.QE.BoundingBox.I;
            OTD area;
            if (titleAxis == null)
            {
                area = Parent.QE.BoundingBox;
                titleWidth = area.H * 4 / 5;
            }
            else
            {
                area = titleAxis.QE.BoundingBox;
                if (titleAxis.IsVertical)
                {
                    titleWidth = area.I;
                    titleHeight = Parent.QE.BoundingBox.H * 0.1;
                }
                else
                {
                    titleWidth = area.H;
                    titleHeight = Parent.QE.BoundingBox.I * 0.2;
                }
            }

            ESC textContainer = RE();

            GWC line = null;
            // Cleared so that reading a second text body replaces the lines.
            paragraphs.Clear();
            foreach (OpenXmlElement element in textBody.Elements())
            {
                if (element is BodyProperties)
                {
                    insets.LoadInstance((BodyProperties)element);
                    continue;
                }
                Paragraph paragraph = element as Paragraph;
                if (paragraph == null)
                    continue;
                bool hasRuns = false;
                foreach (OpenXmlElement child in paragraph.ChildElements)
                {
                    if (child is Run)
                    {
                        hasRuns = true;
                        break;
                    }
                }
                if (!hasRuns)
                {
                    // A paragraph without runs gets the default title text so it still shows something.
                    paragraph.AppendChild(CreateTitleRun());
                }
                paragraphs.Add(paragraph);

                line = GWC.IG(paragraph, line, textContainer.BindingElement, titleWidth, titleStyle, insets, Parent.Worksheet, null, true);
                textContainer.QG(line);
            }
            textContainer.ZD();

            // The text's extent, from the left-most letter.
            double startX = double.MaxValue;
            double width = 0;
            foreach (OPC element in textContainer.NG)
            {
                GWC textLine = element as GWC;
                if (textLine != null)
                {
                    foreach (RPC inline in textLine.Inlines)
                    {
                        hasText = true;
                        width = Math.Max(inline.BoundingBox.F + inline.BoundingBox.H, width);
                        startX = Math.Min(inline.BoundingBox.F, startX);
                    }
                }
            }

            if (hasText)
            {
                // The title box never grows past the available width or height, only shrinks to
                // fit the text.
                titleWidth = Math.Min(titleWidth, Math.Max(0, width - startX));
                titleHeight = Math.Min(textContainer.BoundingBox.I, titleHeight);

                double x = area.F + (area.H - titleWidth) / 2;
                double y = area.G + EG;

                OTD manual = ApplyManualLayout(x, y, titleWidth, titleHeight);
                if (manual != null)
                {
                    x = manual.F;
                    y = manual.G;
                    titleWidth = manual.H;
                    titleHeight = manual.I;
                }

                // The width gets 1% extra, which keeps the measured text from being wrapped again
                // when it is drawn.
                SE(x, y, titleWidth * 1.01, titleHeight);
            }
        }

        /// <summary>
        /// The title's frame: the text box widened by the insets, turned a quarter for a vertical
        /// axis.
        /// </summary>
        private void DrawBoundary()
        {
            OTD box = new OTD(PE.F - insets.Inset.Left,
                PE.G - insets.Inset.Top,
                PE.H + insets.Inset.Left + insets.Inset.Right,
                PE.I + insets.Inset.Top + insets.Inset.Bottom);

            OTC titleArea = OTC.AG(QE.BindingElement.SP, (JSD)null, box, (System.Windows.Media.Brush)null);
            QE.QG(titleArea);

            if (titleAxis != null && titleAxis.IsVertical)
            {
                QE.PG(new WDD(insets.RotationAngle > 0 ? 90 : -90, null, null));
            }

            if (FillStyle != null)
            {
                if (FillStyle.P)
                    VE(titleArea);
                else
                    titleArea.DF = FillStyle.M(Document, new System.Windows.Rect(box.F, box.G, box.H, box.I), 0);
            }

            if (LineStyle != null)
            {
                titleArea.ZE = LineStyle.Width * XAD.B;
                titleArea.AF = LineStyle.L(Document);
                titleArea.BF = LineStyle.T();
            }
        }

        /// <summary>
        /// A run with the name of the chart's only series, else the default title.
        /// </summary>
        private Run CreateTitleRun()
        {
            string text = string.Empty;
            // A name is used only when the chart has exactly one series.
            foreach (SVC series in ownerChart.F)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    text = string.Empty;
                    break;
                }
                text = series.Name;
            }

            if (string.IsNullOrEmpty(text))
            {
                text = titleAxis == null ? WLD.B(24277) : WLD.B(24256);
            }

            return new Run() { Text = new Text(text) };
        }

        /// <summary>
        /// The title box as the manual layout places it, or null without one.
        /// </summary>
        private OTD ApplyManualLayout(double x, double y, double w, double h)
        {
            if (manualLayout == null)
                return null;

            OTD chartBox = ownerChart.Parent.PE;
            if (manualLayout.Left != null)
            {
                // In factor mode the offset shifts the computed position by a fraction of the
                // chart; otherwise it is a fraction of the chart measured from its origin.
                if (manualLayout.LeftMode != null && manualLayout.LeftMode.Val == LayoutModeValues.Factor)
                    x = x + chartBox.H * manualLayout.Left.Val.Value;
                else
                    x = chartBox.F + chartBox.H * manualLayout.Left.Val.Value;
            }
            if (manualLayout.Top != null)
            {
                if (manualLayout.TopMode != null && manualLayout.TopMode.Val == LayoutModeValues.Factor)
                    y = y + chartBox.I * manualLayout.Top.Val.Value;
                else
                    y = chartBox.G + chartBox.I * manualLayout.Top.Val.Value;
            }
            if (manualLayout.Width != null)
            {
                if (manualLayout.WidthMode != null && manualLayout.WidthMode.Val == LayoutModeValues.Factor)
                    w *= manualLayout.Width.Val.Value;
                else
                    w = chartBox.H * manualLayout.Width.Val.Value;
            }
            if (manualLayout.Height != null)
            {
                if (manualLayout.HeightMode != null && manualLayout.HeightMode.Val == LayoutModeValues.Factor)
                    h *= manualLayout.Height.Val.Value;
                else
                    h = chartBox.I * manualLayout.Height.Val.Value;
            }

            // For turned text the origin is moved by the opposite of the turn's shift, so the
            // turned box lands where the layout asked.
            if (insets.RotationAngle != 0)
            {
                OTD turned = new OTD(x, y, w, h);
                new WDD(insets.RotationAngle, null, null).R(turned);
                x = x + x - turned.F;
                y = y + y - turned.G;
            }

            return new OTD(x, y, w, h);
        }
    }
}
