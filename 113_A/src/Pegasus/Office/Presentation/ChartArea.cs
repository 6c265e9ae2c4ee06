/*
 * Builds a chart model from an Open XML chart element and lays out its plot area. Create runs
 * Init, which turns each line, scatter and bar chart element into a chart group. Init then sets up
 * the title, legend, plot panel and groups in a fixed order, growing the parent shape's bounding
 * box to cover them. Layout measures how much room axis labels, axis titles, the chart title and
 * the legend need on each side and passes those amounts to the plot panel's Squeeze. The groups
 * list and title field are filled once during Init and read later by Axes and Layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using System.Windows;

namespace Pegasus.Office.Presentation
{
    /// <summary> Represents a chart area in a chart. </summary>
    internal class ChartArea
    {
        #region Data

        /// <summary>
        /// Chart groups in the order their elements appear in the plot area. It stays empty when
        /// the plot area holds none of the three handled chart types.
        /// </summary>
        private readonly List<ChartGroup> _groups = new List<ChartGroup>(2);

        /// <summary>
        /// Null unless the chart has a title and at least one group was built, since InitTitle runs
        /// only after that check.
        /// </summary>
        private ChartTitle _title;

        /// <summary>
        /// Private, so instances come from Create, which runs Init right after the parent is set.
        /// </summary>
        private ChartArea(DrawingShape parent)
        {
            this.Parent = parent;
        }

        #endregion //Data

        #region Properties

        /// <summary> Gets parent drawing. </summary>
        /// <value> The parent drawing. </value>
        public DrawingShape Parent { get; private set; }

        /// <summary> Gets the plot area. </summary>
        /// <value> The plot area. </value>
        public ChartPanel PlotArea { get; private set; }

        /// <summary> Gets chart legend. </summary>
        /// <value> The chart legend. </value>
        public ChartLegend Legend { get; private set; }

        /// <summary> Gets all axes of all chart groups. </summary>
        /// <value> All axes of all chart groups. </value>
        public IEnumerable<ChartAxis> Axes
        {
            // An iterator, so each enumeration walks the current groups again. It yields every
            // axis of one group before any axis of the next.
            get
            {
                foreach (var group in _groups)
                {
                    foreach (var axis in group.Axes)
                    {
                        yield return axis;
                    }
                }
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary> Creates chart from chart part. </summary>
        /// <param name="chart">        The chart. </param>
        /// <param name="parentShape">  The parent drawing shape. </param>
        /// <returns> A chart. </returns>
        public static ChartArea Create(Chart chart, DrawingShape parentShape)
        {
            var result = new ChartArea(parentShape);
            // Init must run before Layout, because Layout reads PlotArea and Init is what sets it.
            result.Init(chart);
            return result;
        }

        /// <summary> Lays out the plot area around axis labels, titles and the legend. </summary>
        /// <remarks> Content with axis labels and titles is 'squeezed' by calcualting how far
        /// they stretch outside rectangle to the top, bottom, left or right. </remarks>
        public void Layout()
        {
            //1. Calculate how much of the plot area is needed for axes labels and titles.
            double shiftGroupLeft = 0, shiftGroupTop = 0;
            // Left and top amounts go into shiftGroupLeft and shiftGroupTop, while right and
            // bottom amounts go into overlayShiftX and overlayShiftY. All four are passed to
            // Squeeze at the end.
            double overlayShiftX = 0, overlayShiftY = 0;

            // Each side starts from the largest parent group bounding box among its axes, taking
            // the maximum rather than the sum. For example, two bottom axes in groups 40 and 55
            // high give 55.
            foreach(var axis in PlotArea.Axes)
            {
                switch(axis.Position)
                {
                case AxisPositionValues.Bottom: overlayShiftY = Math.Max(overlayShiftY, axis.ParentGroup.BoundingBox.Height); break;
                case AxisPositionValues.Top: shiftGroupTop = Math.Max(shiftGroupTop, axis.ParentGroup.BoundingBox.Height); break;
                case AxisPositionValues.Left: shiftGroupLeft = Math.Max(shiftGroupLeft, axis.ParentGroup.BoundingBox.Width); break;
                case AxisPositionValues.Right: overlayShiftX = Math.Max(overlayShiftX, axis.ParentGroup.BoundingBox.Width); break;
                }
            }

            //2. calculate overhanded labels and title sizes
            double shiftLeft = 0, shiftTop = 0, shiftRight = 0, shiftBottom = 0;
            foreach(var axis in PlotArea.Axes)
            {
                // Deleted axes take no room and get no shifts or label orientation.
                if(axis.Deleted)
                    continue;

                // Each axis receives the label space already used by earlier axes on each side.
                // For two low-label vertical axes with lw 30 and 20, the first gets ShiftLeft 0,
                // the second gets 30, and shiftLeft ends at 50.
                axis.ShiftLeft = shiftLeft;
                axis.ShiftRight = shiftRight;
                axis.ShiftTop = shiftTop;
                axis.ShiftBottom = shiftBottom;

                TickLabelPositionValues labelPosition = axis.TickLabelPosition;
                // NextTo becomes Low or High only when the crossing point sits at an end of the
                // crossing axis. Otherwise it stays NextTo, and the switch below adds no space.
                if (labelPosition == TickLabelPositionValues.NextTo)
                {
                    // A crossing value of double.MaxValue sends the labels High.
                    if (axis.CrossesAt == double.MaxValue)
                        labelPosition = TickLabelPositionValues.High;
                    else if(axis.CrossesAt == null)
                    {
                        // With no crossing value, the crossing axis minimum and maximum are
                        // compared against 1 on a log axis and 0 otherwise. For example, a linear
                        // crossing axis with MinValue 0 makes the labels Low.
                        double logic = axis.CrossingAxis.LogBase > 0 ? 1 : 0;
                        if (ChartPanelAxis.IsEqual(axis.CrossingAxis.MinValue, logic))
                            labelPosition = TickLabelPositionValues.Low;
                        else if (ChartPanelAxis.IsEqual(axis.CrossingAxis.MaxValue, logic))
                            labelPosition = TickLabelPositionValues.High;
                    }
                    else
                    {
                        // Only a finite crossing value is matched against the crossing axis ends,
                        // so double.MinValue leaves the position at NextTo.
                        if (axis.CrossesAt > double.MinValue && axis.CrossesAt < double.MaxValue)
                        {
                            // On a log crossing axis, the crossing value is raised to at least the
                            // smaller of 1 and MinValue. For example, CrossesAt 0 with MinValue
                            // 0.1 gives 0.1, which matches MinValue.
                            double crossingPoint = Math.Max(axis.CrossesAt.Value, axis.CrossingAxis.LogBase > 0 ? Math.Min(1, axis.CrossingAxis.MinValue) : axis.CrossesAt.Value);

							// For vertical axes only, a swapped crossing axis exchanges the Low
							// and High results here.
							if(ChartPanelAxis.IsEqual(axis.CrossingAxis.MinValue, crossingPoint))
                                labelPosition = axis.IsVertical && axis.CrossingAxis.IsSwapped ? TickLabelPositionValues.High : TickLabelPositionValues.Low;
                            else if(ChartPanelAxis.IsEqual(axis.CrossingAxis.MaxValue, crossingPoint))
                                labelPosition = axis.IsVertical && axis.CrossingAxis.IsSwapped ? TickLabelPositionValues.Low : TickLabelPositionValues.High;
                        }
                    }
                }

                double lw = axis.LabelLeft + axis.LabelWidth;
                double lh = axis.LabelLeft + axis.LabelHeight;

                // Low puts labels on the left or top and High on the right or bottom, reversed
                // when the crossing axis is swapped. Space on the left or top also grows the group
                // shifts, and space on the right or bottom grows the overlay amounts. Any other
                // position adds nothing.
                switch(labelPosition)
                {
                case TickLabelPositionValues.Low:
                    if(axis.IsVertical)
                    {
                        if(axis.CrossingAxis.IsSwapped)
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Right;
                            shiftRight += lw;
                            overlayShiftX += lw;
                        }
                        else
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Left;
                            shiftLeft += lw;
                            shiftGroupLeft += lw;
                        }
                    }
                    else
                    {
                        if(axis.CrossingAxis.IsSwapped)
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Bottom;
                            shiftBottom += lh;
                            overlayShiftY += lh;
                        }
                        else
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Top;
                            shiftTop += lh;
                            shiftGroupTop += lh;
                        }
                    }
                    break;

                case TickLabelPositionValues.High:
                    if(axis.IsVertical)
                    {
                        if(axis.CrossingAxis.IsSwapped)
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Left;
                            shiftLeft += lw;
                            shiftGroupLeft += lw;
                        }
                        else
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Right;
                            shiftRight += lw;
                            overlayShiftX += lw;
                        }
                    }
                    else
                    {
                        if(axis.CrossingAxis.IsSwapped)
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Top;
                            shiftTop += lh;
                            shiftGroupTop += lh;
                        }
                        else
                        {
                            axis.TickLabelOrientation = AxisPositionValues.Bottom;
                            shiftBottom += lh;
                            overlayShiftY += lh;
                        }
                    }
                    break;
                }

                // Runs after this axis's TickLabelOrientation and Shift values are set, so it sees
                // them.
                axis.LayoutPositions();

                //Axis title
                if (axis.Title != null)
                {
                    // The title's Bounds.Height plus ElementMargin is added on every side, left
                    // and right included.
                    switch (axis.Position)
                    {
                    case AxisPositionValues.Bottom:
                        overlayShiftY += axis.Title.Bounds.Height + ChartTitle.ElementMargin;
                        break;

                    case AxisPositionValues.Top:
                        shiftGroupTop += axis.Title.Bounds.Height + ChartTitle.ElementMargin;
                        break;

                    case AxisPositionValues.Left:
                        shiftGroupLeft += axis.Title.Bounds.Height + ChartTitle.ElementMargin;
                        break;

                    case AxisPositionValues.Right:
                        overlayShiftX += axis.Title.Bounds.Height + ChartTitle.ElementMargin;
                        break;
                    }
                }
            }

            //Chart title
            if (_title != null)
            {
                // An overlapping chart title takes no room. Otherwise its height alone, with no
                // margin, is reserved at the top.
                if (!_title.IsOverlapped)
                    shiftGroupTop += _title.Bounds.Height;
            }

            // Chart legend
            if (Legend != null)  // If legend overlays the chart, then don't subtract legend height from plot area minimal height
            {
                if (!Legend.IsOverlapped)
                {
                    // Left and bottom reserve the legend's default size with no margin, while
                    // right and top also add ChartLegend.MARGIN. Any other position reserves room
                    // both at the top and on the right.
                    switch (Legend.Position)
                    {
                    case LegendPositionValues.Left: shiftGroupLeft += Legend.DefaultWidth; break;
                    case LegendPositionValues.Right: overlayShiftX += Legend.DefaultWidth + ChartLegend.MARGIN; break;
                    case LegendPositionValues.Top: shiftGroupTop += Legend.DefaultHeight + ChartLegend.MARGIN; break;
                    case LegendPositionValues.Bottom: overlayShiftY += Legend.DefaultHeight; break;
                    default:
                        shiftGroupTop += Legend.DefaultHeight + ChartLegend.MARGIN;
                        overlayShiftX += Legend.DefaultWidth + ChartLegend.MARGIN;
                        break;
                    }
                }
            }

            // The group shifts and overlay amounts are applied only here, after every axis, title
            // and the legend have been measured.
            PlotArea.Squeeze(shiftGroupLeft, shiftGroupTop, overlayShiftX, overlayShiftY);
        }

        /// <summary> Initializes this object. </summary>
        /// <param name="chart"> The chart. </param>
        private void Init(Chart chart)
        {
            // PlotArea is set even when no group is found, but in that case its Init is never
            // called.
            this.PlotArea = new ChartPanel(chart.PlotArea, this);

            // Only line, scatter and bar chart elements become groups. Every other child of the
            // plot area is skipped.
            foreach (var element in chart.PlotArea.Elements())
            {
                LineChart lineChart = element as LineChart;
                if(lineChart != null)
                {
                    _groups.Add(CLineGroup.Create(lineChart, this));
                    continue;
                }

                ScatterChart scatterChart = element as ScatterChart;
                if (scatterChart != null)
                {
                    _groups.Add(CScatterGroup.Create(scatterChart, this));
                    continue;
                }

                BarChart barChart = element as BarChart;
                if(barChart != null)
                {
                    _groups.Add(CBarGroup.Create(barChart, this));
                    continue;
                }
            }

            // Without groups, Init stops here: there is no title, no legend and no growth of the
            // parent bounding box.
            if (_groups.Count == 0)
                return;

            // The title's bounding box joins the parent before any group's draw area does. The
            // legend only loads its data at this point.
            InitTitle(chart);
            InitLegend(chart);

            this.PlotArea.Init();

            // Every group is initialized and its draw area united into the parent bounding box
            // before any group is calculated.
            foreach (ChartGroup group in _groups)
            {
                group.Init();
                this.Parent.BoundingBox.Unite(group.DrawArea);
            }

            // Legend.Init runs only after all groups are initialized, and its bounding box then
            // joins the parent.
            if (this.Legend != null)
            {
                Legend.Init();
                this.Parent.BoundingBox.Unite(this.Legend.BoundingBox);
            }

            // Calculate runs last, once the parent bounding box holds the title, all group draw
            // areas and the legend.
            foreach (ChartGroup group in _groups)
            {
                group.Calculate();
            }
        }

        /// <summary> Initialises the title. </summary>
        /// <param name="chart">    The chart. </param>
        private void InitTitle(Chart chart)
        {
            if (chart.Title == null)
                return;

            _title = new ChartTitle(chart.Title, this, null);
            _title.Init();
            // Unlike the legend, the title's bounds are added here, straight after its Init.
            this.Parent.BoundingBox.Unite(_title.BoundingBox);
        }

        /// <summary> Initialises the legend. </summary>
        /// <param name="chart">    The chart. </param>
        private void InitLegend(Chart chart)
        {
            if (chart.Legend == null)
                return;

            this.Legend = new ChartLegend(chart.Legend, this);
            // Only the legend's data is read here. Its full Init comes later in Init, after the
            // groups.
            this.Legend.InitData();
        }
        #endregion //Methods
    }
}
