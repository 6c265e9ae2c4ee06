/*
 * Lays out and renders bar-type chart groups from an Open XML BarChart. S reads the series, axis
 * ids, grouping, gap width and overlap from the chart element. GetRectangle turns one data point
 * of one series into a rectangle on the plot area's normalized scale, and Q and R use those
 * rectangles to add bar outlines and positioned labels to Parent.PlotArea.WE. Q and R walk U in
 * the same order and count the series ordinal the same way, so each label lands on the bar drawn
 * for the same point. For stacked groupings, GetBarStackingPrevChart picks an earlier series with
 * a same-signed value, and that series' value point becomes the base of the current bar.
 */
using System;
using System.Linq;
using Drawing = DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearSdk.Document.Formats
{
    internal class HTC : GTC
    {
        /// <summary>
        /// The source element; S iterates its children, and no other method in this class reads it.
        /// </summary>
        private readonly Drawing.Charts.BarChart barChart;
        /// <summary>
        /// Fraction of a bar length by which neighbouring series bars overlap. S sets it to
        /// Overlap.Val / 100, so 50 gives 0.5, and each following bar is shifted back by half a
        /// bar.
        /// </summary>
        private double overlap = 0;
        /// <summary>
        /// Gap between category slots, measured in bar lengths, from GapWidth.Val / 100. The
        /// default of 1.5 equals a value of 150 and is kept when the chart has no GapWidth.
        /// </summary>
        private double gapWidth = 1.5;
        /// <summary>
        /// Distance in plot coordinates between a label and the bar edge that R places it against.
        /// </summary>
        private const double LABEL_MARGIN = 4;

        private HTC(Drawing.Charts.BarChart barChart, GRC parent)
            : base(parent)
        {
            this.barChart = barChart;
        }

        public override ChartGroupKind O
        {
            get { return ChartGroupKind.C; }
        }

        public override Drawing.Charts.DataLabelPositionValues P
        {
            get
            {
                // Any grouping other than Standard, which as mapped by S means stacked or
                // percent-stacked, yields Center; Standard yields OutsideEnd.
                return (SeriesGrouping != Drawing.Charts.GroupingValues.Standard)
                    ? Drawing.Charts.DataLabelPositionValues.Center
                    : Drawing.Charts.DataLabelPositionValues.OutsideEnd;
            }
        }

        /// <summary>
        /// Creates new instance of HTC (Bar Type Chart Object) and fills in all its members
        /// </summary>
        public static GTC AB(Drawing.Charts.BarChart barChart, GRC parent)
        {
            // The constructor is private, so this is the only way to obtain an HTC, and it always
            // runs the instance AB before returning the object.
            HTC htc = new HTC(barChart, parent);
            htc.AB();
            return htc;
        }

        /// <summary>
        /// Draws shape for each data point of each row in chart model
        /// </summary>
        public override void Q()
        {
            // Ordinal of the series (row) being drawn
            UInt32 iO = 0;
            // iO counts every series in U, including ones that produce no rectangle, so each
            // series keeps the same slot position in GetRectangle whether or not earlier series
            // had data.
            foreach (MLD row in U)
            {
                int num = row.YI;
                for (int i = 0; i < num; i++)
                {
                    // This is null for standard grouping, or when no earlier series has a
                    // same-signed value at i; the bar then starts at the category axis.
                    MLD prevRow = GetBarStackingPrevChart(row, i); // Used only for Stacking
                    bool bNegativeY;

                    OTD rectData = GetRectangle(row, iO, i, prevRow, out bNegativeY);
                    // Points with no value or no matching axis scale return null and are skipped,
                    // so no shape is added for them.
                    if (rectData != null)
                    {
                        WED bindingElement = row.YG(Parent.PlotArea.WE.BindingElement, false);

                        bindingElement.IsClosed = true;
                        bindingElement.UE();

                        bindingElement.XC(rectData.F, rectData.G, true);
                        bindingElement.XE(rectData.F + rectData.H, rectData.G, true);
                        bindingElement.XE(rectData.F + rectData.H, rectData.G + rectData.I, true);
                        bindingElement.XE(rectData.F, rectData.G + rectData.I, true);

                        bindingElement.VE();
                        bindingElement.WC(Parent.PlotArea.InitialRect.F, Parent.PlotArea.InitialRect.G);
                        bindingElement.UC();
                        
                        // Each point is added as soon as it is built, so bars reach the plot area
                        // in series order and, within a series, in point order.
                        Parent.PlotArea.WE.SE(bindingElement);
                    }
                }

                iO++;
            }
        }

        /// <summary>
        /// Calculates and draws labels for each data point of each row in chart model 
        /// </summary>
        public override void R()
        {
            // Ordinal of the series (row) being drawn
            UInt32 iO = 0;
            // iO advances for every series, including those skipped by ZI, so the rectangle
            // recomputed here is the same one that Q drew for this point.
            foreach (MLD row in U)
            {
                // Only series with ZI set get labels.
                if (row.ZI)
                {
                    int num = row.YI;
                    for (int i = 0; i < num; i++)
                    {
                        MLD prevRow = GetBarStackingPrevChart(row, i);  // Used only for stacking
                        bool bNegativeY;

                        // The rectangle is recomputed with the same arguments as in Q rather than
                        // stored. Here bNegativeY is true when the value axis is vertical, meaning
                        // the bars extend along Y.
                        OTD rectData = GetRectangle(row, iO, i, prevRow, out bNegativeY);
                        // AJ(i) may return null, in which case the point gets no label even if its
                        // bar exists.
                        ERC sText = row.AJ(i);
                        if (sText != null && rectData != null)
                        {
                            double x = 0;
                            double y = 0;

                            switch (row.LabelPos)
                            {
                                case Drawing.Charts.DataLabelPositionValues.OutsideEnd:
                                {
                                    // Vertical value axis: the label is centred horizontally and
                                    // placed LABEL_MARGIN beyond the value edge G. For example,
                                    // with G=50, I=30 and a label height of 10, y = 50-10-4 = 36,
                                    // so the label spans 36..46, above the bar's 50..80.
                                    if (bNegativeY)
                                    {
                                        x = rectData.F + rectData.H / 2 - sText.VE.H / 2;
                                        if (rectData.I > 0)
                                        {
                                            y = rectData.G - sText.VE.I - LABEL_MARGIN;
                                        }
                                        else
                                        {
                                            y = rectData.G + LABEL_MARGIN;
                                        }
                                    }
                                    else
                                    {
                                        // Horizontal value axis: the label is centred vertically
                                        // and placed past the value edge F+H, to its left when H <
                                        // 0. For example, F=20, H=60 gives x = 84.
                                        y = rectData.G + rectData.I / 2 - sText.VE.I / 2;
                                        if (rectData.H < 0)
                                        {
                                            x = rectData.F + rectData.H - sText.VE.H - LABEL_MARGIN;
                                        }
                                        else
                                        {
                                            x = rectData.F + rectData.H + LABEL_MARGIN;
                                        }
                                    }

                                    break;
                                }

                                case Drawing.Charts.DataLabelPositionValues.InsideBase:
                                {
                                    if (bNegativeY)
                                    {
                                        x = rectData.F + rectData.H / 2 - sText.VE.H / 2;
                                        if (rectData.I > 0)
                                        {
                                            y = rectData.G + rectData.I - sText.VE.I - LABEL_MARGIN;
                                        }
                                        else
                                        {
                                            y = rectData.G + rectData.I + LABEL_MARGIN;
                                        }
                                    }
                                    else
                                    {
                                        y = rectData.G + rectData.I / 2 - sText.VE.I / 2;
                                        if (rectData.H < 0)
                                        {
                                            x = rectData.F - sText.VE.H - LABEL_MARGIN;
                                        }
                                        else
                                        {
                                            x = rectData.F + LABEL_MARGIN;
                                        }
                                    }

                                    break;
                                }

                                case Drawing.Charts.DataLabelPositionValues.InsideEnd:
                                {
                                    // InsideEnd places the label just inside the value edge, then
                                    // checks that it still lies within the bar. If the bar is too
                                    // short, control jumps to InsideBase, which recomputes both x
                                    // and y. For example, with H=10 and a label width of 15, x =
                                    // F-9 < F, so InsideBase gives x = F+4.
                                    if (bNegativeY)
                                    {
                                        x = rectData.F + rectData.H / 2 - sText.VE.H / 2;
                                        if (rectData.I < 0)
                                        {
                                            y = rectData.G - sText.VE.I - LABEL_MARGIN;
                                        }
                                        else
                                        {
                                            y = rectData.G + LABEL_MARGIN;
                                        }

                                        // When I < 0 the bar spans G+I..G, so the label top must
                                        // not go above G+I; otherwise the label bottom must not
                                        // pass the base G+I.
                                        if (rectData.I < 0 ? y >= rectData.G + rectData.I : y + sText.VE.I <= rectData.G + rectData.I)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        y = rectData.G + rectData.I / 2 - sText.VE.I / 2;
                                        if (rectData.H > 0)
                                        {
                                            x = rectData.F + rectData.H - sText.VE.H - LABEL_MARGIN;
                                            if (x >= rectData.F)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            x = rectData.F + rectData.H + LABEL_MARGIN;
                                            if (x + sText.VE.H <= rectData.F)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    //else we fall down to inside base
                                    goto case Drawing.Charts.DataLabelPositionValues.InsideBase;
                                }

                                // The label's midpoint matches the rectangle's midpoint whatever
                                // the signs of H and I, because F + H/2 and G + I/2 are midpoints
                                // in either direction.
                                case Drawing.Charts.DataLabelPositionValues.Center:
                                {
                                    x = rectData.F + rectData.H / 2 - sText.VE.H / 2;
                                    y = rectData.G + rectData.I / 2 - sText.VE.I / 2;
                                    break;
                                }
                            }

                            // The label element from sText.WE is positioned and then added to the
                            // plot area the same way Q adds bar outlines.
                            sText.WE.WC(x, y);
                            sText.WE.UC();
                            Parent.PlotArea.WE.SE(sText.WE);
                        }
                    }
                }

                iO++;
            }
        }

        /// <summary>
        /// Reads additional properties stored in the bar chart and fills in other
        /// members of HTC needed for drawing (overlap, gapWidth)
        /// </summary>
        protected override void S()
        {
            // Each child is matched by type; children of any type not listed here fall through the
            // switch and are ignored.
            foreach (DocumentFormat.OpenXml.OpenXmlElement element in barChart.Elements())
            {
                switch (element)
                {
                    case Drawing.Charts.BarChartSeries _:
                        {
                            // Series go to BB and axis ids go to CB; continue moves straight on to
                            // the next child.
                            BB((Drawing.Charts.BarChartSeries)element);
                            continue;
                        }

                    case Drawing.Charts.AxisId _:
                        {
                            CB((Drawing.Charts.AxisId)element);
                            continue;
                        }

                    case Drawing.Charts.BarGrouping gr:
                        {
                            // A BarGrouping without a value leaves SeriesGrouping as it was.
                            if (gr.Val != null && gr.Val.HasValue)
                            {
                                switch (gr.Val.Value)
                                {
                                    case Drawing.Charts.BarGroupingValues.PercentStacked:
                                    {
                                        SeriesGrouping = Drawing.Charts.GroupingValues.PercentStacked;
                                        break;
                                    }

                                    case Drawing.Charts.BarGroupingValues.Stacked:
                                    {
                                        SeriesGrouping = Drawing.Charts.GroupingValues.Stacked;
                                        break;
                                    }

                                    // Clustered and Standard both map to Standard, so P and
                                    // GetBarStackingPrevChart treat them alike: no stacking base,
                                    // and OutsideEnd labels.
                                    case Drawing.Charts.BarGroupingValues.Clustered:
                                    case Drawing.Charts.BarGroupingValues.Standard:
                                    {
                                        SeriesGrouping = Drawing.Charts.GroupingValues.Standard;
                                        break;
                                    }
                                }
                            }

                            continue;
                        }

                    case Drawing.Charts.GapWidth _:
                        {
                            Drawing.Charts.GapWidth gw = (Drawing.Charts.GapWidth)element;
                            if (gw.Val != null && gw.Val.HasValue)
                            {
                                // Val is a percentage, so 150 becomes 1.5 bar lengths. A GapWidth
                                // without a value keeps the current gapWidth.
                                gapWidth = (double)gw.Val.Value / 100;
                            }

                            continue;
                        }

                    case Drawing.Charts.Overlap _:
                        {
                            Drawing.Charts.Overlap ol = (Drawing.Charts.Overlap)element;
                            if (ol.Val != null)
                            {
                                if (ol.Val.HasValue)
                                {
                                    // Overlap is also a percentage and may be negative. For
                                    // example, -25 gives -0.25, which makes the step between
                                    // series bars in GetRectangle, elemLength * (1 - overlap),
                                    // longer than a bar.
                                    overlap = (double)ol.Val.Value / 100;
                                }
                            }

                            continue;
                        }
                }
            }
        }

        /// <summary>
        /// For Barchart - Calculates bounding rectangle for rectangular shape with respect to normalized scale and
        /// columns (row) number
        /// </summary>
        /// <param name="row">MLD with VerticalValues</param>
        /// <param name="iRow">ordinal of row</param>
        /// <param name="iCol">ordinal of column</param>
        /// <param name="prevRow">MLD is previous row. Used only for stacking</param>
        /// <param name="bNegative">the value axis is vertical</param>
        private OTD GetRectangle(MLD row, UInt32 iRow, int iCol, MLD prevRow, out bool bNegative)
        {
            // These stay null until a matching axis scale is found; if either the category point
            // or the value point is missing, the method returns null.
            KJE valueAxisScaleMinPoint = null;
            KJE origMinPoint = null;
            SHD catAxisScale = null;
            SHD valueAxisScale = null;

            // Find X axis values (on normalized scale)
            foreach (SHD axisScale in Parent.PlotArea.HG)
            {
                // Only scales whose Id passes Y are used; if several scales of one kind match, the
                // last one wins.
                if (Y(axisScale.Id))
                {
                    switch (axisScale.Type)
                    {
                        // A TVC.A scale is used as the category axis, and the point index iCol
                        // itself is mapped onto it.
                        case TVC.A:
                            {
                                origMinPoint = axisScale.XH(iCol, true);
                                catAxisScale = axisScale;
                                break;
                            }

                        // Any other TVC type is used as the value axis, and this series' value at
                        // iCol is mapped onto it.
                        default:
                            {
                                valueAxisScale = axisScale;
                                double? val = row.VerticalValues.G(iCol);
                                if (val != null)
                                {
                                    valueAxisScaleMinPoint = axisScale.XH(val.Value, true);
                                }

                                break;
                            }
                    }
                }
            }

            // bNegative is assigned before the early return, so callers get the axis orientation
            // even when no rectangle is produced.
            bNegative = valueAxisScale != null && valueAxisScale.IsVertical;
            if (origMinPoint == null || valueAxisScaleMinPoint == null)
            {
                return null;
            }

            // The category and value points are added component by component to give the bar's
            // value end in normalized coordinates.
            KJE valueAxisScaleMaxPoint = new KJE( // normalized values
                            origMinPoint.C + valueAxisScaleMinPoint.C,
                            origMinPoint.D + valueAxisScaleMinPoint.D);

            KJE origSecPoint = (prevRow != null) ? GetPrevChartValuePoint(prevRow, iCol) : null;

            // The First and Second points of the result are used below as the two edges of the
            // category slot; the method gives up when YH returns null.
            XXC.VXC<KJE, KJE> minMax = catAxisScale.YH(valueAxisScaleMaxPoint, true);
            if (minMax == null)
            {
                return null;
            }

            // Slot length along the category direction: D differences for a vertical category axis
            // and C differences otherwise. Abs makes the result independent of which edge comes
            // first.
            double lenUsefulAfterScaleConvertion = Math.Abs(catAxisScale.IsVertical
                    ? minMax.Second.D - minMax.First.D
                    : minMax.Second.C - minMax.First.C);

            // A slot holds V bars plus a gap of gapWidth bar lengths, minus the
            // overlapping parts. E.g. a slot of 100 with 3 series, gap 1.5 and overlap 0 gives 100
            // / 4.5 ≈ 22.2 per bar.
            double elemLength = lenUsefulAfterScaleConvertion / (V + gapWidth - (V - 1) * overlap);
            double lastGap = elemLength * gapWidth / 2;
            // Half the gap sits before the first bar and half after the last, so the slot is
            // filled exactly. For example, V=2, gapWidth 1.0, overlap 0.5 and a slot of 100 give
            // elemLength 40, lastGap 20 and elemHeight 20, so series 0 covers 20..60, series 1
            // covers 40..80, and 20 is left after it.
            double elemHeight = elemLength * overlap;

            OTD result;
            // A vertical category axis gives horizontal bars: the slot runs along D and the bar
            // length runs along C.
            if (catAxisScale.IsVertical)
            {
                // X
                if (catAxisScale.IsSwapped)
                {
                    // Swapped axes count series from Second using V-1-iRow, which reverses the
                    // series order within the slot.
                    result = new OTD(
                        minMax.Second.C,
                        minMax.Second.D + lastGap + (V - 1 - iRow) * elemLength - (V - 1 - iRow) * elemHeight,
                        valueAxisScaleMaxPoint.C - minMax.Second.C,
                        elemLength);
                }
                else
                {
                    result = new OTD(
                        minMax.First.C,
                        minMax.First.D + lastGap + iRow * elemLength - iRow * elemHeight,
                        valueAxisScaleMaxPoint.C - minMax.Second.C,
                        elemLength);
                }

                // Stacking: the base edge F moves by the previous series' offset from First.C, and
                // H shrinks by the same amount, so F+H stays at the value end.
                if (origSecPoint != null)
                {
                    result.F += (origSecPoint.C - minMax.First.C);
                    result.H -= (origSecPoint.C - minMax.First.C);
                }
            }
            else
            {
                // Y
                if (catAxisScale.IsSwapped)
                {
                    result = new OTD(
                        minMax.Second.C + lastGap + (V - 1 - iRow) * elemLength - (V - 1 - iRow) * elemHeight,
                        valueAxisScaleMaxPoint.D,
                        elemLength,
                        minMax.First.D - valueAxisScaleMaxPoint.D);
                }
                else
                {
                    result = new OTD(
                        minMax.First.C + lastGap + iRow * elemLength - iRow * elemHeight,
                        valueAxisScaleMaxPoint.D,
                        elemLength,
                        minMax.First.D - valueAxisScaleMaxPoint.D);
                }

                if (origSecPoint != null)
                {
                    result.I -= (minMax.First.D - origSecPoint.D);
                }
            }

            return result;
        }
        
        /// <summary>
        /// For Stacking returns point of previous series (row in chart)
        /// </summary>
        private KJE GetPrevChartValuePoint(MLD row, int iCol)
        {
            // Find value axis values (on normalized scale)
            foreach (SHD axisScale in Parent.PlotArea.HG)
            {
                if (Y(axisScale.Id))
                {
                    // Unlike GetRectangle, only a TVC.B scale counts here, and the first match
                    // returns at once; the result is null if no scale matches or the value at iCol
                    // is missing.
                    if (axisScale.Type == TVC.B)
                    {
                        double? val = row.VerticalValues.G(iCol);
                        if (val != null)
                        {
                            return axisScale.XH(val.Value, true);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// For stacking returns previous series to currently proceeded one.
        /// Because data series order can be from top to bottom or vice versa this method is needed
        /// </summary>
        private MLD GetBarStackingPrevChart(MLD row, int iCol)
        {
            // Standard grouping never stacks, so it always yields null.
            if (SeriesGrouping != Drawing.Charts.GroupingValues.Standard)
            {
                // Find X axis values (on normalized scale)
                double? val = row.ValueAxisValues.G(iCol);
                if (val == null)
                {
                    return null;
                }

                // Walks backwards through X from this series, skipping earlier series whose value
                // at iCol is missing or of opposite sign, so positive and negative values stack
                // separately; a zero matches either sign. For example, a value of -3 whose nearest
                // earlier series hold 2 and then -1 returns the -1 series.
                for (UInt32 nextRowIndex = GetBarStackingPrevChart(row.Index); nextRowIndex != UInt32.MaxValue; nextRowIndex = GetBarStackingPrevChart(nextRowIndex))
                {
                    MLD nextRow = Z(nextRowIndex);
                    double? nextVal = nextRow.ValueAxisValues.G(iCol);
                    if (nextVal != null
                    && Math.Sign(val.Value) * Math.Sign(nextVal.Value) >= 0)
                    {
                        return nextRow;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the index of the chart series (row) that precedes the given one
        /// </summary>
        private UInt32 GetBarStackingPrevChart(UInt32 prevInd)
        {
            // UInt32.MaxValue is the sentinel that ends the caller's loop; it is returned when
            // prevInd is the first entry of X or X is empty.
            UInt32 ret = UInt32.MaxValue;
            foreach (UInt32 ind in X)
            {
                if (ind == prevInd)
                {
                    break;
                }

                // ret trails one step behind the loop, so when the match is found it holds the
                // entry just before prevInd in X's order.
                ret = ind;
            }

            return ret;
        }
    }
}
