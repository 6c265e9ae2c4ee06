/*
 * Builds a chart legend out of shapes. The constructor reads the Open XML Legend (position,
 * overlay, manual layout, shape and text properties) and derives size limits from the bounding
 * box. Measure then fixes the mark width, measures each series name, computes the legend rectangle
 * and adds a background. LayoutEntries then orders the series, packs them into rows and adds one
 * text, one mark and an optional marker per entry. Measure must run before LayoutEntries, because
 * the layout reads EntryHeight, MarkAreaWidth and each series' LabelWidth, which Measure fills in;
 * shapes go into QE through QG, so the background is added before any entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;

namespace A
{
    internal class ChartLegend : JSC
    {
        /// <summary>
        /// Mark width used whenever at least one series belongs to a group whose kind is not
        /// ChartGroupKind.C; see CalculateMarkWidth.
        /// </summary>
        private const double DefaultMarkWidth = 24D;

        private const double EntrySpacing = 4D;

        /// <summary>
        /// Upper bounds for the legend size, fixed in the constructor; MeasureEntries caps label
        /// widths with them, and CalculateBounds caps the automatic size.
        /// </summary>
        private readonly double maxWidth;

        private readonly double maxHeight;

        /// <summary>
        /// Taken from the legend's Layout element only when that element has a ManualLayout;
        /// CalculateBounds applies it after the automatic placement.
        /// </summary>
        private ManualLayout manualLayout;

        public ChartLegend(Legend legend, AZC chart) : base(chart.Parent.OwnerDocument, chart.Parent.Document)
        {
            // Parent is set first because ChartSpace, used below, reads Parent.Parent.
            Parent = chart;
            // Load must come before the IsTopBottom test, since Position defaults to Right and
            // only Load changes it.
            Load(legend);
            IsTopBottom = Position == LegendPositionValues.Top || Position == LegendPositionValues.Bottom;
            if (IsTopBottom)
            {
                // A top or bottom legend may use 80% of the bounding box's H and a third of its I,
                // so an H of 500 gives a maxWidth of 400; left and right legends swap these
                // ratios.
                maxWidth = ChartSpace.QE.BoundingBox.H * 0.8D;
                maxHeight = ChartSpace.QE.BoundingBox.I / 3D;
            }
            else
            {
                maxWidth = ChartSpace.QE.BoundingBox.H / 3D;
                maxHeight = ChartSpace.QE.BoundingBox.I * 0.8D;
            }
        }

        /// <summary>
        /// Gap kept between the legend and the chart edge it is docked to in CalculateBounds.
        /// </summary>
        public static double Margin => 8;

        public double MarkWidth { get; private set; }

        public bool IsOverlapped { get; private set; }

        public LegendPositionValues Position { get; private set; }

        public double EntryWidth { get; private set; }

        public double EntryHeight { get; private set; }

        public double DefaultWidth { get; private set; }

        public double DefaultHeight { get; private set; }

        public Paragraph Paragraph { get; private set; }

        /// <summary>
        /// Room for the mark plus 8 units of padding; with the default mark width of 24 this is 32.
        /// </summary>
        protected double MarkAreaWidth => MarkWidth + 8;

        protected bool IsTopBottom { get; private set; }

        protected AZC Parent { get; private set; }

        protected UXC ChartSpace => Parent.Parent;

        /// <summary>
        /// Forwards the relationship id unchanged to the owning chart space.
        /// </summary>
        public override ImagePart IE(string relationshipId)
        {
            return ChartSpace.IE(relationshipId);
        }

        public void Measure()
        {
            // Order matters: MarkAreaWidth depends on MarkWidth, and MeasureEntries uses it for
            // the label width cap. CalculateBounds needs EntryWidth and EntryHeight, and
            // AddBackground reads QE.BoundingBox after CalculateBounds has passed its rectangle to
            // SE.
            MarkWidth = CalculateMarkWidth();
            MeasureEntries();
            CalculateBounds();
            AddBackground();
        }

        public void LayoutEntries()
        {
            double height = QE.BoundingBox.I;
            double width = QE.BoundingBox.H;
            bool isVertical = false;
            bool isSwapped = false;
            // Only the first category axis decides the direction and swap flags, as the bars take
            // them from it. If there is none, both stay false.
            foreach (VVC plot in Parent.PlotArea.EH)
            {
                if (plot.Type != TVC.A)
                {
                    continue;
                }

                isVertical = plot.IsVertical;
                isSwapped = plot.IsSwapped;
                break;
            }

            // lastIndex is the position of the last ChartGroupKind.C series placed, and groupStart
            // is where the current group's series begin. Series of other kinds are appended and do
            // not advance lastIndex, so every ChartGroupKind.C series ends up ahead of all the
            // others.
            int lastIndex = -1;
            bool hasOtherSeries = false;
            ChartGroup currentGroup = null;
            int groupStart = 0;
            List<SVC> entries = new List<SVC>();
            foreach (var series in Parent.F)
            {
                if (series.Parent != currentGroup)
                {
                    groupStart = lastIndex + 1;
                    currentGroup = series.Parent;
                }

                switch (series.Parent.ChartKind)
                {
                    case ChartGroupKind.C:
                        // Non-standard grouping keeps the group's order when isVertical and
                        // reverses it otherwise: inserting s1, s2 and s3 at a groupStart of 0
                        // gives s3, s2, s1.
                        if (series.Parent.SeriesGrouping != GroupingValues.Standard)
                        {
                            if (isVertical)
                            {
                                entries.Insert(++lastIndex, series);
                            }
                            else
                            {
                                entries.Insert(groupStart, series);
                                lastIndex++;
                            }
                        }
                        else if (isVertical && isSwapped != false)
                        {
                            // With standard grouping, only a layout that is both vertical and
                            // swapped reverses the group; any other standard case keeps document
                            // order.
                            entries.Insert(groupStart, series);
                            lastIndex++;
                        }
                        else
                        {
                            entries.Insert(++lastIndex, series);
                        }

                        break;

                    default:
                        entries.Add(series);
                        // Remembered so that AddEntry draws ChartGroupKind.C boxes across the full
                        // MarkWidth when another kind shares the legend.
                        hasOtherSeries = true;
                        break;
                }
            }

            var rows = new List<KeyValuePair<int, double>>(entries.Count);
            int entriesInRow = 0;
            double rowWidth = 0D;
           
            // Greedy row packing: an entry needs LabelWidth plus MarkAreaWidth, and 4 more units
            // of spacing are counted after each one. The first entry of a row is placed even if it
            // alone is too wide. For example, with a width of 200 and entries 90 wide, the row
            // reaches 94, then 188, and the third entry starts a new row, giving rows (2, 188) and
            // (1, 94).
            foreach (SVC item in entries)
            {
                double itemWidth = item.LabelWidth + MarkAreaWidth;
                if (entriesInRow > 0 && width - rowWidth - itemWidth < 0D)
                {
                    rows.Add(new KeyValuePair<int, double>((entriesInRow <= 0) ? 1 : entriesInRow, rowWidth));
                    entriesInRow = 1;
                    rowWidth = itemWidth + 4;
                }
                else
                {
                    rowWidth += itemWidth + 4;
                    entriesInRow++;
                }
            }

            // Closes the last open row; with no entries rowWidth stays 0 and no row is added.
            if (rowWidth > 0D)
            {
                rows.Add(new KeyValuePair<int, double>((entriesInRow <= 0) ? 1 : entriesInRow, rowWidth));
            }

            int count = rows.Count;
            // The height left over after the rows is split into equal gaps above and below each
            // row: a height of 60 with two rows of EntryHeight 20 gives (60 - 40) / 4 = 5, so the
            // rows start at 5 and 35.
            double verticalGap = (height - (double) count * EntryHeight) / (double) (count * 2);
            // Each row's spare width is split on both sides of every entry, and all rows share one
            // gap: the smallest, clamped at 0. With the rows above, (200 - 188) / 4 = 3 and (200 -
            // 94) / 2 = 53, so the gap is 3.
            double horizontalGap = double.MaxValue;
            for (int rowIndex = 0; rowIndex < count; rowIndex++)
            {
                var row = rows[rowIndex];
                int columns = row.Key;
                horizontalGap = Math.Max(0D, Math.Min(horizontalGap, (width - rows[rowIndex].Value) / (double) (columns * 2)));
            }

            int entryIndex = 0;
            double top = verticalGap;
            for (int rowIndex = 0; rowIndex < count; rowIndex++)
            {
                int columns = rows[rowIndex].Key;
                double left = horizontalGap;
                for (int column = 0; column < columns; column++)
                {
                    XYC entryText = AddEntry(entries[entryIndex++], top, left, hasOtherSeries);
                    // The next column starts after a gap, this entry's mark area, entryText's PE.H
                    // and another gap.
                    left += horizontalGap + MarkAreaWidth + entryText.PE.H + horizontalGap;
                }

                top += verticalGap + EntryHeight + verticalGap;
                // Rows whose bottom would pass the height by more than 0.01 are dropped; the check
                // runs after a row is placed, so the first row is drawn even if it does not fit.
                if (top + EntryHeight - height > 0.01D)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Adds one entry at top and left, both relative to the legend: the name text, then a mark
        /// chosen by the group kind, then a marker when the group shows markers. It returns the
        /// text so the caller can advance past it.
        /// </summary>
        private XYC AddEntry(SVC series, double top, double left, bool fullWidthMark)
        {
            // Vertical middle of the entry row, where a ChartGroupKind.B line and the marker are
            // centred.
            double centerY = EntryHeight / 2D + top;
            double markLeft = 4D + left;
            XYC entryText = new XYC(ChartSpace);
            entryText.QE.BoundingBox.F = QE.BoundingBox.F + MarkAreaWidth + left;
            entryText.QE.BoundingBox.G = QE.BoundingBox.G + top;
            entryText.QE.BoundingBox.H = series.LabelWidth + 4;
            entryText.QE.BoundingBox.I = EntryHeight;
            // The legend's own paragraph wins, and otherwise the chart space's paragraph is used,
            // as in MeasureEntries.
            Paragraph paragraph = Paragraph;
            if (paragraph == null)
                paragraph = ChartSpace.Paragraph;
            entryText.JE(series.Name, paragraph);
            QE.QG(entryText.QE);
            switch (series.Parent.ChartKind)
            {
                case ChartGroupKind.B:
                {
                    // An open path along centerY from markLeft to markLeft + MarkWidth; the points
                    // are relative, and BE is called with QE.BoundingBox.F and G.
                    var line = series.MF(QE.BindingElement);
                    line.IsClosed = false;
                    line.IH();
                    line.CE(markLeft, centerY, true);
                    line.LH(markLeft + MarkWidth, centerY, true);
                    line.JH();
                    line.BE(QE.BoundingBox.F, QE.BoundingBox.G);
                    line.ZD();
                    QE.QG(line);
                    break;
                }

                case ChartGroupKind.C:
                {
                    var box = series.MF(QE.BindingElement, false);
                    box.IsClosed = true;
                    // The box height follows the first GWC's FirstLineMetrics.Baseline and falls
                    // back to EntryHeight, so the box sits on the text baseline.
                    double markHeight = EntryHeight;

                    foreach (OPC element in entryText.QE.NG)
                    {
                        if (!(element is GWC textBlock))
                        {
                            continue;
                        }

                        if (textBlock.FirstLineMetrics != null)
                        {
                            markHeight = textBlock.FirstLineMetrics.Baseline;
                            break;
                        }
                    }

                    double baseline = markHeight + top;
                    // The box is 60% of that height and, unless fullWidthMark is set, is centred
                    // with a width equal to its height: a baseline of 15 gives a markHeight of 9
                    // and, with a MarkWidth of 24, an offset of 7.5 on each side.
                    markHeight *= 0.6;
                    double markOffset = fullWidthMark ? 0D : (MarkWidth - markHeight) / 2;
                    box.IH();
                    box.CE(markLeft + markOffset, baseline, true);
                    box.LH(markLeft + MarkWidth - markOffset, baseline, true);
                    box.LH(markLeft + MarkWidth - markOffset, baseline - markHeight, true);
                    box.LH(markLeft + markOffset, baseline - markHeight, true);
                    box.JH();
                    box.BE(QE.BoundingBox.F, QE.BoundingBox.G);
                    box.ZD();
                    QE.QG(box);
                    break;
                }
            }

            if (series.Parent.ShowMarker)
            {
                var marker = new YKD(series, true);
                // Unlike the path points, the marker centre adds QE.BoundingBox.F and G to the
                // local position itself.
                var center = new KJE(QE.BoundingBox.F + markLeft + MarkWidth / 2,
                    QE.BoundingBox.G + centerY);
                var shapes = marker.NE(center, QE.BindingElement);
                // A null result from NE adds nothing.
                if (shapes != null)
                {
                    foreach (var shape in shapes)
                    {
                        QE.QG(shape);
                    }
                }
            }

            return entryText;
        }

        private void Load(Legend legend)
        {
            // Right is the position when the legend has no LegendPosition child.
            Position = LegendPositionValues.Right;

            foreach (var element in legend.Elements())
            {
                switch (element)
                {
                    case LegendPosition _:
                        // The value is read through legend.LegendPosition rather than from the
                        // matched element.
                        Position = legend.LegendPosition.Val.Value;
                        continue;
                    case Overlay overlay:
                        // An Overlay without a Val counts as not overlapping.
                        IsOverlapped = overlay.Val ?? false;
                        continue;
                    case Layout layout:
                        // A Layout without a ManualLayout leaves any earlier manual layout in
                        // place.
                        if (layout.ManualLayout != null)
                        {
                            manualLayout = layout.ManualLayout;
                        }

                        continue;
                    case ChartShapeProperties shapeProperties:
                        JE(shapeProperties);
                        continue;
                    case TextProperties textProperties:
                        LoadTextProperties(textProperties);
                        continue;
                    default:
                        continue;
                }
            }
        }

        private void LoadTextProperties(TextProperties textProperties)
        {
            if (textProperties == null)
            {
                return;
            }
            foreach (var element in textProperties.Elements())
            {
                // Only the first Paragraph is kept: once Paragraph is set, every later element is
                // skipped.
                if (element is BodyProperties || element is ListStyle || Paragraph != null)
                {
                    continue;
                }

                if (!(element is Paragraph paragraph))
                {
                    continue;
                }

                this.Paragraph = paragraph;
            }
        }

        private void MeasureEntries()
        {
            XYC measureText = new XYC(ChartSpace);
            // Labels may be at most maxWidth less the mark area and 4 units of spacing, and never
            // less than 0: a maxWidth of 400 with a MarkAreaWidth of 32 gives 364.
            double maxLabelWidth = Math.Max(maxWidth - MarkAreaWidth - 4, 0);
            foreach (SVC series in Parent.F)
            {
                // Unnamed series are not measured, so their LabelWidth and LabelHeight keep
                // whatever they held, and they do not affect EntryWidth or EntryHeight.
                if (!string.IsNullOrEmpty(series.Name))
                {
                    OTD labelSize = measureText.VG(series.Name, Paragraph ?? ChartSpace.Paragraph, maxLabelWidth);
                    series.LabelWidth = labelSize.H;
                    series.LabelHeight = labelSize.I;
                    // EntryWidth and EntryHeight grow to the largest label, starting from their
                    // current values, which are 0 on a new legend.
                    EntryWidth = Math.Max(labelSize.H, EntryWidth);
                    EntryHeight = Math.Max(labelSize.I, EntryHeight);
                }
            }

            // Caps the entry size at the limits even when measuring returned more.
            EntryWidth = Math.Min(EntryWidth, maxLabelWidth);
            EntryHeight = Math.Min(EntryHeight, maxHeight);
        }

        private void CalculateBounds()
        {
            double width = maxWidth;
            double height = maxHeight;
            // Every series counts here, named or not.
            int seriesCount = Parent.F.Count();
            if (IsTopBottom)
            {
                int columns = 1;
                double columnWidth = EntryWidth + MarkAreaWidth + 4;
                // Tries the most columns first and keeps the largest count whose row is narrower
                // than maxWidth; if none fits, one column and maxWidth are used. For example, with
                // 5 series, a column width of 100 and a maxWidth of 400, 4 columns give 400, which
                // is not less, so 3 are used: width 300 and height 2 × EntryHeight.
                for (int candidate = seriesCount; candidate > 0; candidate--)
                {
                    double rowWidth = columnWidth * candidate;
                    if (rowWidth < maxWidth)
                    {
                        width = rowWidth;
                        columns = candidate;
                        break;
                    }
                }

                height = EntryHeight * Math.Ceiling(seriesCount / (double) columns);
            }
            else
            {
                width = EntryWidth + MarkAreaWidth + 4;
                // A side legend is one column wide and as tall as the most entries that stay under
                // maxHeight, or else maxHeight.
                for (int candidate = seriesCount; candidate > 0; candidate--)
                {
                    double columnHeight = EntryHeight * candidate;
                    if (columnHeight < maxHeight)
                    {
                        height = columnHeight;
                        break;
                    }
                }
            }

            // Each docked position centres the legend along its edge and keeps Margin from that
            // edge; any other position takes its top from the Top rule and its left from the Right
            // rule.
            double centerX = ChartSpace.PE.F + ChartSpace.PE.H / 2;
            double centerY = ChartSpace.PE.G + ChartSpace.PE.I / 2;
            double left;
            double top;
            switch (Position)
            {
                case LegendPositionValues.Left:
                    top = centerY - height / 2;
                    left = ChartSpace.PE.F + ChartLegend.Margin;
                    break;

                case LegendPositionValues.Right:
                    top = centerY - height / 2;
                    left = ChartSpace.PE.F + ChartSpace.PE.H - width - ChartLegend.Margin;
                    break;

                case LegendPositionValues.Top:
                    top = ChartSpace.PE.G + ChartLegend.Margin;
                    left = centerX - width / 2;
                    break;

                case LegendPositionValues.Bottom:
                    top = ChartSpace.PE.G + ChartSpace.PE.I - height - ChartLegend.Margin;
                    left = centerX - width / 2;
                    break;

                default:
                    top = ChartSpace.PE.G + ChartLegend.Margin;
                    left = ChartSpace.PE.F + ChartSpace.PE.H - width - ChartLegend.Margin;
                    break;
            }

            // The automatic size is recorded before the manual layout may change it.
            DefaultWidth = width;
            DefaultHeight = height;
            if (manualLayout != null)
            {
                if (manualLayout.Left != null)
                {
                    if (manualLayout.LeftMode != null)
                    {
                        // In Factor mode the value shifts the computed position by a fraction of
                        // the chart size. In any other mode, or when no mode is given, it is a
                        // fraction of the chart size measured from the chart origin.
                        left = manualLayout.LeftMode.Val == LayoutModeValues.Factor
                            ? left + ChartSpace.PE.H * manualLayout.Left.Val.Value
                            : ChartSpace.PE.F + ChartSpace.PE.H * manualLayout.Left.Val.Value;
                    }
                    else
                    {
                        left = ChartSpace.PE.F + ChartSpace.PE.H * manualLayout.Left.Val.Value;
                    }
                }

                // Top follows the same rule as left, using PE.G and PE.I.
                if (manualLayout.Top != null)
                {
                    if (manualLayout.TopMode != null)
                    {
                        top = manualLayout.TopMode.Val == LayoutModeValues.Factor
                            ? top + ChartSpace.PE.I * manualLayout.Top.Val.Value
                            : ChartSpace.PE.G + ChartSpace.PE.I * manualLayout.Top.Val.Value;
                    }
                    else
                    {
                        top = ChartSpace.PE.G + ChartSpace.PE.I * manualLayout.Top.Val.Value;
                    }
                }

                // In Factor mode the value scales the automatic width, so 0.5 on 300 gives 150;
                // otherwise it is a fraction of ChartSpace.PE.H. Height below works the same way
                // with PE.I.
                if (manualLayout.Width != null)
                {
                    if (manualLayout.WidthMode != null)
                    {
                        width = manualLayout.WidthMode.Val == LayoutModeValues.Factor
                            ? width * manualLayout.Width.Val.Value
                            : ChartSpace.PE.H * manualLayout.Width.Val.Value;
                    }
                    else
                    {
                        width = ChartSpace.PE.H * manualLayout.Width.Val.Value;
                    }
                }

                if (manualLayout.Height != null)
                {
                    if (manualLayout.HeightMode != null)
                    {
                        height = manualLayout.HeightMode.Val == LayoutModeValues.Factor
                            ? height * manualLayout.Height.Val.Value
                            : ChartSpace.PE.I * manualLayout.Height.Val.Value;
                    }
                    else
                    {
                        height = ChartSpace.PE.I * manualLayout.Height.Val.Value;
                    }
                }
            }

            // SE receives the final left, top, width and height.
            SE(left, top, width, height);
        }

        private void AddBackground()
        {
            // The background covers QE.BoundingBox and is added before the entry shapes that
            // LayoutEntries adds later.
            OTC background = OTC.AG(QE.BindingElement.SP, null, QE.BoundingBox, null);
            QE.QG(background);
            if (FillStyle != null)
            {
                // When FillStyle.P is set the background is handed to VE; otherwise its DF comes
                // from FillStyle.M over the legend rectangle.
                if (FillStyle.P)
                {
                    VE(background);
                }
                else
                {
                    background.DF = FillStyle.M(ChartSpace.Document,
                        new System.Windows.Rect(QE.BoundingBox.F, QE.BoundingBox.G, QE.BoundingBox.H, QE.BoundingBox.I), 0);
                }
            }

            if (LineStyle != null)
            {
                // The border width is LineStyle.Width scaled by XAD.B.
                background.ZE = LineStyle.Width * XAD.B;
                background.AF = LineStyle.L(ChartSpace.Document);
                background.BF = LineStyle.T();
            }
        }

        private double CalculateMarkWidth()
        {
            // allBars starts true, so a legend without series also takes the text-based width.
            bool allBars = true;
            foreach (var series in Parent.F)
            {
                if (series.Parent.ChartKind != ChartGroupKind.C)
                {
                    allBars = false;
                    break;
                }
            }

            if (allBars)
            {
                // The mark is half the height of the text WLD.B returns, measured with the legend
                // paragraph: a height of 18 gives 9.
                OTD sampleSize = new XYC(ChartSpace).VG(WLD.B(15636), Paragraph ?? ChartSpace.Paragraph, maxWidth);
                return sampleSize.I * 0.5;
            }

            return DefaultMarkWidth;
        }
    }
}
