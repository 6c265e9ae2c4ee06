/*
 * Lays out a chart legend. The constructor reads the legend XML and caps the legend's size at a
 * fraction of the chart, chosen by whether the legend sits at the top or bottom. PE then fixes the
 * mark width, measures every series label, computes the legend's position and size, and draws its
 * background, in that order. SG places each series entry in rows inside the legend box, reordering
 * some series first. CreateEntry draws one entry's label, mark and marker. The mark width, entry
 * size and paragraph are stored on the instance so the later steps can read them.
 */
namespace A
{
    class MED : DRC
    {
        /// <summary>
        /// Mark width used unless every series is of kind ChartGroupKind.C.
        /// </summary>
        const double DefaultMarkWidth = 24d;

        /// <summary>
        /// Spacing added after each entry in a row, to each label's width, and before each mark.
        /// </summary>
        const double EntrySpacing = 4d;

        /// <summary>
        /// Upper bound on legend width: 80% of the chart width for top or bottom legends, a third
        /// of it otherwise.
        /// </summary>
        readonly double maxWidth;

        /// <summary>
        /// Upper bound on legend height: a third of the chart height for top or bottom legends, 80%
        /// of it otherwise.
        /// </summary>
        readonly double maxHeight;

        /// <summary>
        /// Stays null unless the legend's Layout has a ManualLayout. ComputeBounds applies it last.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.Charts.ManualLayout manualLayout;

        double markWidth;

        /// <summary>
        /// Read from the Overlay element, and false when that element has no value.
        /// </summary>
        bool isOverlapped;

        /// <summary>
        /// Right unless the legend XML gives a position.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues position;

        double entryWidth;

        double entryHeight;

        double defaultWidth;

        double defaultHeight;

        /// <summary>
        /// First paragraph found in the legend's text properties. When it is null, text falls back
        /// to RG.Paragraph.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.Paragraph paragraph;

        bool isTopBottom;

        GRC parent;

        public MED(DocumentFormat.OpenXml.Drawing.Charts.Legend legend, GRC chart) : base(chart.Parent.OwnerDocument, chart.Parent.Document)
        {
            Parent = chart;
            ReadLegend(legend);
            switch (Position)
            {
                case DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues.Top :
                case DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues.Bottom :
                    IsTopBottom = true;
                    break;
                default :
                    IsTopBottom = false;
                    break;
            }
            if (IsTopBottom)
            {
                maxWidth = RG.WE.BoundingBox.H * 0.8;
                maxHeight = RG.WE.BoundingBox.I / 3d;
            }
            else
            {
                maxWidth = RG.WE.BoundingBox.H / 3d;
                maxHeight = RG.WE.BoundingBox.I * 0.8;
            }
        }

        /// <summary>
        /// Fixed gap of 8. It separates the legend from the chart edge in ComputeBounds and follows
        /// the mark inside each entry.
        /// </summary>
        public static double EG
        {
            get
            {
                return 8d;
            }
        }

        public double MarkWidth
        {
            get
            {
                return markWidth;
            }

            private set
            {
                markWidth = value;
            }
        }

        public bool IsOverlapped
        {
            get
            {
                return isOverlapped;
            }

            private set
            {
                isOverlapped = value;
            }
        }

        public DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues Position
        {
            get
            {
                return position;
            }

            private set
            {
                position = value;
            }
        }

        public double EntryWidth
        {
            get
            {
                return entryWidth;
            }

            private set
            {
                entryWidth = value;
            }
        }

        public double EntryHeight
        {
            get
            {
                return entryHeight;
            }

            private set
            {
                entryHeight = value;
            }
        }

        public double DefaultWidth
        {
            get
            {
                return defaultWidth;
            }

            private set
            {
                defaultWidth = value;
            }
        }

        public double DefaultHeight
        {
            get
            {
                return defaultHeight;
            }

            private set
            {
                defaultHeight = value;
            }
        }

        public DocumentFormat.OpenXml.Drawing.Paragraph Paragraph
        {
            get
            {
                return paragraph;
            }

            private set
            {
                paragraph = value;
            }
        }

        /// <summary>
        /// Horizontal space in front of each label, made of the mark plus the EG gap. With the
        /// default mark width this is 24 + 8 = 32.
        /// </summary>
        protected double QG
        {
            get
            {
                return markWidth + MED.EG;
            }
        }

        protected bool IsTopBottom
        {
            get
            {
                return isTopBottom;
            }

            private set
            {
                isTopBottom = value;
            }
        }

        protected GRC Parent
        {
            get
            {
                return parent;
            }

            private set
            {
                parent = value;
            }
        }

        /// <summary>
        /// The chart's own parent, which supplies the chart bounds, the default paragraph and image
        /// parts.
        /// </summary>
        protected LLD RG
        {
            get
            {
                return Parent.Parent;
            }
        }

        public override DocumentFormat.OpenXml.Packaging.ImagePart OE(string id)
        {
            return RG.OE(id);
        }

        /// <summary>
        /// The order is required. QG depends on markWidth and is used by MeasureEntries and
        /// ComputeBounds. ComputeBounds needs EntryWidth and EntryHeight from MeasureEntries. The
        /// background is made only after YE has received the final position and size.
        /// </summary>
        public void PE()
        {
            markWidth = ComputeMarkWidth();
            MeasureEntries();
            ComputeBounds();
            CreateBackground();
        }

        /// <summary>
        /// Reads EntryHeight, EntryHeight's rows and each series' LabelWidth, so it relies on PE
        /// having measured the entries first.
        /// </summary>
        public void SG()
        {
            double height = WE.BoundingBox.I, width = WE.BoundingBox.H;
            bool isVertical = false, isSwapped = false;
            // Bar orientation is taken from the first category axis only, as the bars take it
            // from there; with no such axis, both flags stay false.
            foreach (SHD group in Parent.PlotArea.HG)
            {
                if (group.Type == TVC.A)
                {
                    isVertical = group.IsVertical;
                    isSwapped = group.IsSwapped;
                    break;
                }
            }
            // Index of the last entry placed by the ChartGroupKind.C branches. It starts at -1, so
            // the first insert goes to index 0.
            int lastIndex = -1;
            bool hasOtherSeries = false;
            GTC currentGroup = null;
            int groupStart = 0;
            System.Collections.Generic.List<MLD> entries = new System.Collections.Generic.List<MLD>();
            // Series of type ChartGroupKind.C are reordered within their own group. groupStart marks where
            // the current group begins in entries, so inserting at groupStart reverses that
            // group's order, while inserting at ++lastIndex keeps it.
            foreach (MLD item in Parent.F)
            {
                MLD series = item;
                // A new owning group starts a new run for reordering. Its first entry goes right
                // after the last placed one.
                if (series.Parent != currentGroup)
                {
                    groupStart = lastIndex + 1;
                    currentGroup = series.Parent;
                }
                switch (series.Parent.O)
                {
                    // With non-Standard grouping, order is kept only when bars are vertical.
                    // Otherwise each insert at groupStart reverses the group: s1, s2, s3 end up as
                    // s3, s2, s1.
                    case ChartGroupKind.C :
                        if (series.Parent.SeriesGrouping != DocumentFormat.OpenXml.Drawing.Charts.GroupingValues.Standard)
                        {
                            if (isVertical)
                            {
                                entries.Insert(++lastIndex, series);
                                continue;
                            }
                            else
                            {
                                entries.Insert(groupStart, series);
                                ++lastIndex;
                                continue;
                            }
                        }
                        else
                        {
                            // With Standard grouping, the group is reversed only when orientation
                            // is both vertical and swapped.
                            if (isVertical && isSwapped)
                            {
                                entries.Insert(groupStart, series);
                                ++lastIndex;
                                continue;
                            }
                            entries.Insert(++lastIndex, series);
                            continue;
                        }
                    // Other series are appended without moving lastIndex. A later ChartGroupKind.C group then
                    // starts at lastIndex + 1, which can fall before these appended entries.
                    default :
                        entries.Add(series);
                        hasOtherSeries = true;
                        continue;
                }
            }
            // обрабатываю разделение по колонкам/строкам
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, double>> rows = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, double>>(entries.Count);
            int count = 0 ;
            double rowWidth = 0;
            // Greedy row wrapping: an entry that would overflow the legend width starts a new row.
            // Each row records its entry count and its used width, including trailing spacing. If
            // the very first entry is wider than the legend, no empty row is recorded before it.
            foreach (MLD series in entries)
            {
                double itemWidth = series.LabelWidth + QG;
                if (width - rowWidth - itemWidth < 0)
                {
                    if (count > 0)
                        rows.Add(new System.Collections.Generic.KeyValuePair<int, double>(count, rowWidth));
                    count = 1;
                    rowWidth = itemWidth + MED.EntrySpacing;
                }
                else
                {
                    rowWidth += itemWidth + MED.EntrySpacing;
                    ++count;
                }
            }
            // Records the final row. count is at least 1 whenever rowWidth is positive. For
            // example, with width 200 and entries 90 wide, the rows become (2, 188) and (1, 94).
            if (rowWidth > 0)
                rows.Add(new System.Collections.Generic.KeyValuePair<int, double>(count > 0 ? count : 1, rowWidth));
            int rowCount = rows.Count;
            // отступ сверху
            double rowGap = (height - rowCount * EntryHeight) / (2 * rowCount), // отступ вертикальный между рядами
                    columnGap = double.MaxValue;
            // ширина вертикального промежутка
            for (int row = 0 ; row < rowCount; ++row)
            {
                int columns = rows[row].Key;
                // All rows share the smallest gap, clamped at 0, so entries stay inside the
                // narrowest fit. For rows (2, 188) and (1, 94) in width 200, the gap is min(12/4,
                // 106/2) = 3.
                columnGap = System.Math.Max(0, System.Math.Min(columnGap, (width - rows[row].Value) / (2 * columns)));
            }
            int entryIndex = 0;
            double rowTop = rowGap;
            for (int row = 0, rowEnd = rowCount; row < rowEnd; ++row)
            {
                int columns = rows[row].Key ;
                double left = columnGap ;
                for (int column = 0 ; column < columns ; ++column)
                {
                    ERC label = CreateEntry(entries[entryIndex++], rowTop, left, hasOtherSeries);
                    // Each entry takes a gap on both sides plus QG plus its label's VE.H.
                    left += columnGap + QG + label.VE.H + columnGap;
                }
                rowTop += rowGap + EntryHeight + rowGap;
                // Layout stops once the next row would pass the bottom by more than 0.01. This
                // drops the remaining entries without failing on rounding error.
                if (rowTop + EntryHeight - height > 0.01)
                    break;
            }
        }

        /// <summary>
        /// top and left are relative to the legend box. The label is placed in absolute
        /// coordinates, while the marks are drawn locally and then shifted by the legend origin
        /// through WC. When fullWidth is true, a ChartGroupKind.C mark spans the whole MarkWidth.
        /// </summary>
        ERC CreateEntry (MLD entry, double top, double left, bool fullWidth)
        {
            // Vertical centre of the entry, used for the line mark and the marker.
            double centerY = EntryHeight / 2d + top;
            double markLeft = MED.EntrySpacing + left;
            ERC label = new ERC(RG);
            label.WE.BoundingBox.F = WE.BoundingBox.F + QG + left;
            label.WE.BoundingBox.G = WE.BoundingBox.G + top;
            label.WE.BoundingBox.H = entry.LabelWidth + MED.EntrySpacing;
            label.WE.BoundingBox.I = EntryHeight;
            label.PE(entry.Name, Paragraph ?? RG.Paragraph, RG.ParaStyles);
            WE.SE(label.WE);
            switch (entry.Parent.O)
            {
                // A horizontal line MarkWidth long at the entry's vertical centre.
                case ChartGroupKind.B :
                    WED line = entry.YG(WE.BindingElement);
                    line.IsClosed = false;
                    line.UE();
                    line.XC(markLeft, centerY, true);
                    line.XE(markLeft + MarkWidth, centerY, true);
                    line.VE();
                    line.WC(WE.BoundingBox.F, WE.BoundingBox.G);
                    line.UC();
                    WE.SE(line);
                    break;
                case ChartGroupKind.C :
                    WED fill = entry.YG(WE.BindingElement, false);
                    fill.IsClosed = true;

                    // The bar height comes from the baseline of the label's first text line. When
                    // no XHD child has line metrics, it falls back to EntryHeight.
                    double markHeight = EntryHeight;
                    foreach (KRC element in label.WE.QE)
                    {
                        if (element is XHD)
                        {
                            XHD text = (XHD) element;
                            if (text.FirstLineMetrics != null)
                            {
                                markHeight = text.FirstLineMetrics.Baseline;
                                break;
                            }
                        }
                    }
                    double baseline = markHeight + top;
                    // The bar is 60% of the baseline height. When it is not full width, it is
                    // centred within the mark area by offset on both sides, which gives a square;
                    // offset can be negative if the bar is taller than MarkWidth.
                    markHeight *= 0.6;
                    // Example: a baseline of 10 gives markHeight 6. With MarkWidth 24 the offset
                    // is 9, so the mark spans markLeft + 9 to markLeft + 15, drawn upward from the
                    // baseline.
                    double offset = fullWidth ? 0 : (MarkWidth - markHeight) / 2;
                    fill.UE();
                    fill.XC(markLeft + offset, baseline, true);
                    fill.XE(markLeft + MarkWidth - offset, baseline, true);
                    fill.XE(markLeft + MarkWidth - offset, baseline - markHeight, true);
                    fill.XE(markLeft + offset, baseline - markHeight, true);
                    fill.VE();
                    fill.WC(WE.BoundingBox.F, WE.BoundingBox.G);
                    fill.UC();
                    WE.SE(fill);
                    break;
            }
            // The marker is centred on the mark area in absolute coordinates. A null element
            // collection adds nothing.
            if (entry.Parent.ShowMarker)
            {
                TGD marker = new TGD(entry, true);

                KJE center = new KJE(WE.BoundingBox.F + markLeft + MarkWidth / 2, WE.BoundingBox.G + centerY);
                System.Collections.Generic.ICollection<KRC> markerElements = marker.TE(center, WE.BindingElement);
                if (markerElements != null)
                    foreach (KRC element in markerElements)
                        WE.SE(element);
            }
            return label;
        }

        /// <summary>
        /// Children are handled by type, and a later element of the same type overwrites an earlier
        /// one. Unrecognized children are ignored.
        /// </summary>
        void ReadLegend(DocumentFormat.OpenXml.Drawing.Charts.Legend legend)
        {
            Position = DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues.Right;
            foreach (DocumentFormat.OpenXml.OpenXmlElement element in legend.Elements())
            {
                DocumentFormat.OpenXml.Drawing.Charts.LegendPosition legendPosition = element as DocumentFormat.OpenXml.Drawing.Charts.LegendPosition;
                if (legendPosition != null)
                    this.Position = legend.LegendPosition.Val.Value;
                else
                {
                    DocumentFormat.OpenXml.Drawing.Charts.Overlay overlay = element as DocumentFormat.OpenXml.Drawing.Charts.Overlay;
                    if (overlay != null)
                        IsOverlapped = overlay.Val ?? false;
                    else
                    {
                        DocumentFormat.OpenXml.Drawing.Charts.Layout layout = element as DocumentFormat.OpenXml.Drawing.Charts.Layout;
                        if (layout != null)
                        {
                            if (layout.ManualLayout != null)
                                manualLayout = layout.ManualLayout;
                        }
                        else
                        {
                            DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties shapeProperties = element as DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties;
                            if (shapeProperties != null)
                                this.PE(shapeProperties);
                            else
                            {
                                DocumentFormat.OpenXml.Drawing.Charts.TextProperties textProperties = element as DocumentFormat.OpenXml.Drawing.Charts.TextProperties;
                                if (textProperties != null)
                                    ReadTextProperties(textProperties);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BodyProperties and ListStyle are skipped. Only the first Paragraph is kept, and any
        /// later ones are ignored.
        /// </summary>
        void ReadTextProperties(DocumentFormat.OpenXml.Drawing.Charts.TextProperties textProperties)
        {
            if (textProperties == null)
                return;
            foreach (DocumentFormat.OpenXml.OpenXmlElement element in textProperties.Elements())
            {
                if (element is DocumentFormat.OpenXml.Drawing.BodyProperties)
                    continue;
                if (element is DocumentFormat.OpenXml.Drawing.ListStyle)
                    continue;
                if (Paragraph == null)
                {
                    DocumentFormat.OpenXml.Drawing.Paragraph candidate = element as DocumentFormat.OpenXml.Drawing.Paragraph;
                    if (candidate != null)
                        Paragraph = candidate;
                }
            }
        }

        /// <summary>
        /// Labels are measured against a width limit equal to maxWidth less the mark area and
        /// spacing, clamped at 0. For example, maxWidth 120 with QG 32 gives a limit of 84. Unnamed
        /// series are skipped, so their label size is left as it was. EntryWidth and EntryHeight
        /// become the largest label sizes, capped by the limits.
        /// </summary>
        void MeasureEntries()
        {
            ERC measurer = new ERC(RG);
            double limit = System.Math.Max(maxWidth - QG - MED.EntrySpacing, 0);
            foreach (MLD series in Parent.F)
            {
                if (string.IsNullOrEmpty(series.Name))
                    continue;
                OTD size = measurer.DF(series.Name, Paragraph ?? RG.Paragraph, limit);
                series.LabelWidth = size.H;
                series.LabelHeight = size.I;
                EntryWidth = System.Math.Max (size.H, EntryWidth);
                EntryHeight = System.Math.Max (size.I, EntryHeight);
            }
            EntryWidth = System.Math.Min(EntryWidth, limit);
            EntryHeight = System.Math.Min(EntryHeight, maxHeight);
        }

        /// <summary>
        /// For top or bottom legends it picks the most columns whose total width stays strictly
        /// under maxWidth. For example, 5 series with itemWidth 60 and maxWidth 200 give 3 columns,
        /// width 180 and a height of 2 rows. If not even one column fits, width stays maxWidth and
        /// there is one column. With no series, the height is 0.
        /// </summary>
        void ComputeBounds()
        {
            double width = maxWidth, height = maxHeight;
            int count = System.Linq.Enumerable.Count(Parent.F);
            if (IsTopBottom)
            {
                int columns = 1;
                double itemWidth = EntryWidth + QG + MED.EntrySpacing;
                for (int candidate = count; candidate > 0; --candidate)
                {
                    double rowWidth = itemWidth * candidate;
                    if (rowWidth < maxWidth)
                    {
                        width = rowWidth;
                        columns = candidate;
                        break;
                    }
                }
                height = EntryHeight * System.Math.Ceiling((double) count / columns);
            }
            else
            {
                // Side legends use one column. The height is the tallest whole number of entries
                // that stays under maxHeight, or maxHeight if none fits.
                width = EntryWidth + QG + MED.EntrySpacing;
                for (int candidate = count; candidate > 0; --candidate)
                {
                    double columnHeight = EntryHeight * candidate;
                    if (columnHeight < maxHeight)
                    {
                        height = columnHeight;
                        break;
                    }
                }
            }
            double centerX = RG.VE.F + RG.VE.H / 2;
            double centerY = RG.VE.G + RG.VE.I / 2;
            double x, y;
            // Left and Right legends are centred vertically, and Top and Bottom legends
            // horizontally, each EG in from the chart edge. Any other position lands in the
            // top-right corner.
            switch (Position)
            {
                case DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues.Left :
                    y = centerY - height / 2;
                    x = RG.VE.F + MED.EG;
                    break;
                case DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues.Right :
                    y = centerY - height / 2;
                    x = RG.VE.F + RG.VE.H - width - MED.EG;
                    break;
                case DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues.Top :
                    y = RG.VE.G + MED.EG;
                    x = centerX - width / 2;
                    break;
                case DocumentFormat.OpenXml.Drawing.Charts.LegendPositionValues.Bottom :
                    y = RG.VE.G + RG.VE.I - height - MED.EG;
                    x = centerX - width / 2;
                    break;
                default :
                    y = RG.VE.G + MED.EG;
                    x = RG.VE.F + RG.VE.H - width - MED.EG;
                    break;
            }
            // The automatic size is kept before the manual layout can override it.
            DefaultWidth = width;
            DefaultHeight = height;
            if (manualLayout != null)
            {
                if (manualLayout.Left != null)
                {
                    // In Factor mode, x and y shift the automatic position by a fraction of the
                    // chart size. Edge mode, the default, places the legend at a fraction of the
                    // chart size.
                    if (manualLayout.LeftMode != null && manualLayout.LeftMode.Val == DocumentFormat.OpenXml.Drawing.Charts.LayoutModeValues.Factor)
                        x = x + RG.VE.H * manualLayout.Left.Val.Value;
                    else
                        x = RG.VE.F + RG.VE.H * manualLayout.Left.Val.Value;
                }
                if (manualLayout.Top != null)
                {
                    if (manualLayout.TopMode != null && manualLayout.TopMode.Val == DocumentFormat.OpenXml.Drawing.Charts.LayoutModeValues.Factor)
                        y = y + RG.VE.I * manualLayout.Top.Val.Value;
                    else
                        y = RG.VE.G + RG.VE.I * manualLayout.Top.Val.Value;
                }
                // In Factor mode, width and height scale the automatic size. Otherwise they are a
                // fraction of the chart size; for example, 0.25 of a chart 400 wide gives 100.
                if (manualLayout.Width != null)
                {
                    if (manualLayout.WidthMode != null && manualLayout.WidthMode.Val == DocumentFormat.OpenXml.Drawing.Charts.LayoutModeValues.Factor)
                        width *= manualLayout.Width.Val.Value;
                    else
                        width = RG.VE.H * manualLayout.Width.Val.Value;
                }
                if (manualLayout.Height != null)
                {
                    if (manualLayout.HeightMode != null && manualLayout.HeightMode.Val == DocumentFormat.OpenXml.Drawing.Charts.LayoutModeValues.Factor)
                        height *= manualLayout.Height.Val.Value;
                    else
                        height = RG.VE.I * manualLayout.Height.Val.Value;
                }
            }
            YE(x, y, width, height);
        }

        /// <summary>
        /// The background covers WE.BoundingBox. FillStyle.P sends the fill through BF; otherwise
        /// the fill comes from FillStyle.M over the same rectangle. Without a fill or line style,
        /// those parts are left unset.
        /// </summary>
        void CreateBackground()
        {
            RAD background = RAD.GE(WE.BindingElement.SP, null, WE.BoundingBox, null);
            WE.SE(background);
            if (FillStyle != null)
            {
                if (FillStyle.P)
                    BF(background);
                else
                    background.KD = FillStyle.M(RG.Style, new System.Windows.Rect(WE.BoundingBox.F, WE.BoundingBox.G, WE.BoundingBox.H, WE.BoundingBox.I), 0);
            }
            if (LineStyle != null)
            {
                // The line width is scaled by TSC.LeftRightRatio.
                background.GD = LineStyle.Width * TSC.LeftRightRatio;
                background.HD = LineStyle.L(RG.Style);
                background.ID = LineStyle.T();
            }
        }

        /// <summary>
        /// If every series is of kind ChartGroupKind.C, which also holds when there are no series,
        /// the mark width is half the measured text height. For example, a height of 14 gives 7.
        /// Otherwise the width is DefaultMarkWidth.
        /// </summary>
        double ComputeMarkWidth()
        {
            bool allBars = true;
            foreach (MLD series in Parent.F)
            {
                if (series.Parent.O != ChartGroupKind.C)
                {
                    allBars = false;
                    break;
                }
            }
            if (allBars)
            {
                ERC measurer = new ERC(RG);
                OTD size = measurer.DF(WLD.B(15636), Paragraph ?? RG.Paragraph, maxWidth);
                double result = size.I * 0.5;
                return result;
            }
            return MED.DefaultMarkWidth;
        }
    }
}
