/*
 * Lays out and draws a bar chart group. ReadSeries collects series, axis ids, grouping, gap width
 * and overlap from the BarChart element. Prepare then adds one closed rectangle path per plotted
 * point to the plot area, and Render places each data label against that same rectangle. Both go
 * through GetBarRect, which splits a category slot into gap and bar widths. For stacked groupings
 * it starts a bar at the value point of the nearest earlier series whose value has the same sign.
 * Rectangles may have a negative width or height, and the label code reads that sign to find which
 * edge is the bar's value end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using Underline = DocumentFormat.OpenXml.Wordprocessing.Underline;
using UnderlineValues = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues;

namespace A
{
    internal class WVC : ChartGroup
    {
        private readonly BarChart barChart;
        /// <summary>
        /// Gap between category slots, in bar widths. ReadSeries divides the stored percentage by
        /// 100, so 150 gives the default 1.5, and half of it goes on each side of a slot's bars.
        /// </summary>
        private double gapWidth = 1.5;
        /// <summary>
        /// Fraction of a bar width by which neighbouring bars in one slot overlap, from the stored
        /// percentage over 100; it stays 0 when the chart gives none.
        /// </summary>
        private double overlap;
        private const double LabelMargin = 4;

        #region Construction/Destruction

        private WVC(BarChart chart, AZC chartSpace) : base(chartSpace)
        {
            barChart = chart;
        }

        /// <summary>
        /// The constructor is private and this is its only caller here, so Initialize runs before
        /// the caller gets the group.
        /// </summary>
        public static ChartGroup AB(BarChart chart, AZC chartSpace)
        {
            WVC result = new WVC(chart, chartSpace);
            result.Initialize();
            return result;
        }
        #endregion

        public override ChartGroupKind ChartKind
        {
            get
            {
                return ChartGroupKind.C;
            }
        }

        /// <summary>
        /// Default label position: centred inside the bar for stacked and percent-stacked
        /// groupings, outside the value end for standard ones.
        /// </summary>
        public override DataLabelPositionValues LabelPosition
        {
            get
            {
                if (SeriesGrouping != GroupingValues.Standard)
                    return DataLabelPositionValues.Center;
                return DataLabelPositionValues.OutsideEnd;
            }
        }

        /// <summary>
        /// Adds one closed rectangle path to the plot area's QE for each point that has a bar.
        /// Points where GetBarRect returns null, because the category point or the value is
        /// missing, are skipped.
        /// </summary>
        public override void Prepare()
        {
            uint seriesIndex = 0;
            foreach (SVC series in Series)
            {
                int pointCount = series.JF;
                for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
                {
                    SVC baseSeries = this.GetStackBaseSeries(series, pointIndex);
                    bool valueAxisVertical;
                    OTD rect = this.GetBarRect(series, seriesIndex, pointIndex, baseSeries, out valueAxisVertical);
                    if (rect != null)
                    {
                        // The corners are walked from (F, G) through F + H and G + I, which are
                        // the x, y, width and height given to OTD's constructor. A negative width
                        // or height still yields a closed rectangle.
                        YUC path = series.MF(Parent.PlotArea.QE.BindingElement, false);
                        path.IsClosed = true;
                        path.IH();
                        path.CE(rect.F, rect.G, true);
                        path.LH(rect.F + rect.H, rect.G, true);
                        path.LH(rect.F + rect.H, rect.G + rect.I, true);
                        path.LH(rect.F, rect.G + rect.I, true);
                        path.JH();
                        path.BE(Parent.PlotArea.InitialRect.F, Parent.PlotArea.InitialRect.G);
                        path.ZD();
                        Parent.PlotArea.QE.QG(path);
                    }
                }
                ++seriesIndex;
            }
        }

        /// <summary>
        /// Positions the labels of series whose KF is set. GetBarRect gets the same arguments as in
        /// Prepare, so each label is placed against the rectangle drawn for its point.
        /// </summary>
        public override void Render()
        {
            uint seriesIndex = 0;
            foreach (SVC series in Series)
            {
                if (series.KF)
                {
                    int pointCount = series.JF;
                    for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
                    {
                        SVC baseSeries = this.GetStackBaseSeries(series, pointIndex);
                        bool valueAxisVertical;
                        OTD rect = this.GetBarRect(series, seriesIndex, pointIndex, baseSeries, out valueAxisVertical);
                        XYC label = series.NF(pointIndex);
                        // Points without a label object or without a bar are skipped. The bar
                        // rectangle is still computed for them.
                        if (label == null || rect == null)
                            continue;
                        double x = 0;
                        double y = 0;
                        bool insideBase = false;
                        // x and y are the label's top-left corner, and PE.H and PE.I are the
                        // label's width and height. Label positions not listed below leave x and y
                        // at 0.
                        switch (series.LabelPos)
                        {
                        case DataLabelPositionValues.OutsideEnd:
                            if (valueAxisVertical)
                            {
                                x = rect.F + rect.H / 2 - label.PE.H / 2;
                                if (rect.I > 0)
                                    y = rect.G - label.PE.I - LabelMargin;
                                else
                                    y = rect.G + LabelMargin;
                            }
                            else
                            {
                                // Horizontal bars are handled the same way along x: the label goes
                                // past F + H, to its left when H is negative and to its right
                                // otherwise.
                                y = rect.G + rect.I / 2 - label.PE.I / 2;
                                if (rect.H < 0)
                                    x = rect.F + rect.H - label.PE.H - LabelMargin;
                                else
                                    x = rect.F + rect.H + LabelMargin;
                            }
                            break;
                        case DataLabelPositionValues.InsideBase:
                            insideBase = true;
                            break;
                        case DataLabelPositionValues.InsideEnd:
                            // The label goes just inside the value end and falls back to the base
                            // placement when it would cross the base edge G + I. Example: G 50, I
                            // 10, label height 12: y is 54, its bottom 66 passes 60, so insideBase
                            // is set.
                            if (valueAxisVertical)
                            {
                                x = rect.F + rect.H / 2 - label.PE.H / 2;
                                if (rect.I < 0)
                                    y = rect.G - label.PE.I - LabelMargin;
                                else
                                    y = rect.G + LabelMargin;
                                if (rect.I < 0 ? y < rect.G + rect.I : y + label.PE.I > rect.G + rect.I)
                                    insideBase = true;
                            }
                            else
                            {
                                y = rect.G + rect.I / 2 - label.PE.I / 2;
                                // With positive H the label ends LabelMargin before F + H and must
                                // not start left of F. With H of zero or less it starts after F +
                                // H and must end before F.
                                if (rect.H > 0)
                                {
                                    x = rect.F + rect.H - label.PE.H - LabelMargin;
                                    if (x < rect.F)
                                        insideBase = true;
                                }
                                else
                                {
                                    x = rect.F + rect.H + LabelMargin;
                                    if (x + label.PE.H > rect.F)
                                        insideBase = true;
                                }
                            }
                            break;
                        case DataLabelPositionValues.Center:
                            x = rect.F + rect.H / 2 - label.PE.H / 2;
                            y = rect.G + rect.I / 2 - label.PE.I / 2;
                            break;
                        }
                        if (insideBase)
                        {
                            if (valueAxisVertical)
                            {
                                x = rect.F + rect.H / 2 - label.PE.H / 2;
                                if (rect.I > 0)
                                    y = rect.G + rect.I - label.PE.I - LabelMargin;
                                else
                                    y = rect.G + rect.I + LabelMargin;
                            }
                            else
                            {
                                y = rect.G + rect.I / 2 - label.PE.I / 2;
                                if (rect.H < 0)
                                    x = rect.F - label.PE.H - LabelMargin;
                                else
                                    x = rect.F + LabelMargin;
                            }
                        }
                        label.QE.BE(x, y);
                        label.QE.ZD();
                        Parent.PlotArea.QE.QG(label.QE);
                    }
                }
                // seriesIndex goes up once per series, as in Q.
                ++seriesIndex;
            }
        }

        /// <summary>
        /// Reads the chart's child elements in document order. Series and axis ids are registered,
        /// grouping sets SeriesGrouping, and gap width and overlap are turned from percentages into
        /// fractions. Elements of any other type are ignored.
        /// </summary>
        protected override void ReadSeries()
        {
            foreach (OpenXmlElement element in barChart.Elements())
            {
                BarChartSeries series = element as BarChartSeries;
                if (series != null)
                    this.AddSeries(series);
                else
                {
                    AxisId axisId = element as AxisId;
                    if (axisId != null)
                        this.AddAxis(axisId);
                    else
                    {
                        BarGrouping grouping = element as BarGrouping;
                        if (grouping != null)
                        {
                            // A grouping element without a value is skipped, and values not listed
                            // below leave SeriesGrouping unchanged.
                            if (grouping.Val == null || !grouping.Val.HasValue)
                                continue;
                            switch (grouping.Val.Value)
                            {
                            case BarGroupingValues.Stacked:
                                SeriesGrouping = GroupingValues.Stacked;
                                break;
                            case BarGroupingValues.PercentStacked:
                                SeriesGrouping = GroupingValues.PercentStacked;
                                break;
                            // Clustered and standard both map to Standard, so GetStackBaseSeries
                            // stacks nothing for either.
                            case BarGroupingValues.Clustered:
                            case BarGroupingValues.Standard:
                                SeriesGrouping = GroupingValues.Standard;
                                break;
                            }
                        }
                        else
                        {
                            GapWidth gap = element as GapWidth;
                            if (gap != null)
                            {
                                if (gap.Val != null)
                                {
                                    if (gap.Val.HasValue)
                                        gapWidth = gap.Val.Value / 100.0;
                                }
                            }
                            else
                            {
                                Overlap seriesOverlap = element as Overlap;
                                if (seriesOverlap != null)
                                {
                                    if (seriesOverlap.Val != null)
                                    {
                                        if (seriesOverlap.Val.HasValue)
                                            overlap = seriesOverlap.Val.Value / 100.0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #region Implementation

        /// <summary>
        /// Returns the bar's (x, y, width, height), or null when the category point, the value or
        /// the slot from CG is missing. valueAxisVertical is set before any early return, so
        /// callers can read it even when the result is null.
        /// </summary>
        private OTD GetBarRect(SVC series, uint seriesIndex, int pointIndex, SVC baseSeries, out bool valueAxisVertical)
        {
            KJE categoryPoint = null;
            KJE valuePoint = null;
            VVC categoryAxis = null;
            VVC valueAxis = null;
            foreach (VVC axis in Parent.PlotArea.EH)
            {
                // Only axes this group uses are considered. TVC.A axes give the category point,
                // any other type is taken as the value axis, and a later match overwrites an
                // earlier one.
                if (!UsesAxis(axis.Id))
                    continue;
                if (axis.Type == TVC.A)
                {
                    categoryPoint = axis.BG(pointIndex, true);
                    categoryAxis = axis;
                }
                else
                {
                    valueAxis = axis;
                    double? value = series.VerticalValues.G(pointIndex);
                    if (value.HasValue)
                        valuePoint = axis.BG(value.Value, true);
                }
            }
            valueAxisVertical = (valueAxis != null) && valueAxis.IsVertical;
            if (categoryPoint == null || valuePoint == null)
                return null;
            KJE point = new KJE(categoryPoint.C + valuePoint.C, categoryPoint.D + valuePoint.D);
            KJE basePoint = (baseSeries != null) ? GetBaseValuePoint(baseSeries, pointIndex) : null;
            var segment = categoryAxis.CG(point, true);
            if (segment == null)
                return null;
            double length = System.Math.Abs(categoryAxis.IsVertical ? segment.Second.D - segment.First.D : segment.Second.C - segment.First.C);
            // A slot holds SeriesCount bars plus gapWidth bar widths of gap, less the overlapped
            // parts. Example: length 100, 2 series, gap 1.5 and overlap 0 give barWidth 28.57 and
            // gapOffset 21.43; series 1 then spans 50 to 78.57, leaving 21.43 on the far side.
            double barWidth = length / (SeriesCount + gapWidth - overlap * (SeriesCount - 1));
            double gapOffset = barWidth * gapWidth / 2.0;
            // Each later series moves by barWidth minus overlapWidth. With overlap 0.5 and the
            // same numbers, barWidth is 33.33, gapOffset is 25, and series 1 starts at 41.67.
            double overlapWidth = barWidth * overlap;
            double x;
            double y;
            double width;
            double height;
            if (categoryAxis.IsVertical)
            {
                // A swapped category axis measures from the Second end and reverses the series
                // order, so series 0 takes the last position in the slot.
                if (categoryAxis.IsSwapped)
                {
                    x = segment.Second.C;
                    y = segment.Second.D + gapOffset + (SeriesCount - 1 - seriesIndex) * barWidth - (SeriesCount - 1 - seriesIndex) * overlapWidth;
                    width = point.C - segment.Second.C;
                    height = barWidth;
                }
                else
                {
                    x = segment.First.C;
                    y = segment.First.D + gapOffset + seriesIndex * barWidth - seriesIndex * overlapWidth;
                    width = point.C - segment.Second.C;
                    height = barWidth;
                }
                // For a stacked bar, the base series' value point moves the start edge and
                // shortens the width by the same amount.
                if (basePoint != null)
                {
                    x += basePoint.C - segment.First.C;
                    width -= basePoint.C - segment.First.C;
                }
            }
            else
            {
                if (categoryAxis.IsSwapped)
                {
                    x = segment.Second.C + gapOffset + (SeriesCount - 1 - seriesIndex) * barWidth - (SeriesCount - 1 - seriesIndex) * overlapWidth;
                    y = point.D;
                    width = barWidth;
                    height = segment.First.D - point.D;
                }
                else
                {
                    x = segment.First.C + gapOffset + seriesIndex * barWidth - seriesIndex * overlapWidth;
                    y = point.D;
                    width = barWidth;
                    height = segment.First.D - point.D;
                }
                if (basePoint != null)
                {
                    height -= segment.First.D - basePoint.D;
                }
            }
            return new OTD(x, y, width, height);
        }

        private KJE GetBaseValuePoint(SVC baseSeries, int pointIndex)
        {
            foreach (VVC axis in Parent.PlotArea.EH)
            {
                if (UsesAxis(axis.Id) && (axis.Type == TVC.B))
                {
                    double? value = baseSeries.VerticalValues.G(pointIndex);
                    if (value.HasValue)
                        return axis.BG(value.Value, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for Standard grouping or for a point without a value. Otherwise it returns
        /// the nearest earlier series in SeriesIndices order whose value here has the same sign,
        /// with zero matching either sign. Example: values 5, −3, 2 in that order; the third series
        /// skips −3 and stacks on 5.
        /// </summary>
        private SVC GetStackBaseSeries(SVC series, int pointIndex)
        {
            if (SeriesGrouping == GroupingValues.Standard)
                return null;
            double? value = series.ValueAxisValues.G(pointIndex);
            if (!value.HasValue)
                return null;
            uint index = series.Index;
            for (uint previous = GetPreviousSeriesIndex(index); previous != uint.MaxValue; previous = GetPreviousSeriesIndex(previous))
            {
                SVC previousSeries = FindSeries(previous);
                double? previousValue = previousSeries.ValueAxisValues.G(pointIndex);
                if (!previousValue.HasValue)
                    continue;
                if (System.Math.Sign(value.Value) * System.Math.Sign(previousValue.Value) >= 0)
                    return previousSeries;
            }
            return null;
        }

        /// <summary>
        /// Returns the entry just before index in SeriesIndices. When index is the first entry or
        /// the list is empty it returns uint.MaxValue, which ends the loop in GetStackBaseSeries.
        /// </summary>
        private uint GetPreviousSeriesIndex(uint index)
        {
            uint previous = uint.MaxValue;
            foreach (uint current in SeriesIndices)
            {
                if (current == index)
                    break;
                previous = current;
            }
            return previous;
        }
        #endregion
    }
}
