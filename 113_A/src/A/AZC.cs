namespace A
{
    using System;
    using System.Collections.Generic;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing.Charts;

    /// <summary>
    /// The body of a sheet's chart inside its frame UXC: the plot area CED with its axes, the line,
    /// scatter and bar groups, the title and the legend. Written from its callers and its twins,
    /// the slide chart engine's GRC and another version's ChartArea.
    /// </summary>
    internal class AZC
    {
        private readonly List<ChartGroup> groups = new List<ChartGroup>(2);

        /// <summary>
        /// Stays null when the chart has no title.
        /// </summary>
        private YYC title;

        private AZC(UXC parent)
        {
            this.Parent = parent;
        }

        public UXC Parent { get; private set; }

        public CED PlotArea { get; private set; }

        public ChartLegend Legend { get; private set; }

        /// <summary>
        /// The series of every group, in the order the groups appear in the plot area.
        /// </summary>
        public IEnumerable<SVC> F
        {
            get
            {
                foreach (ChartGroup group in groups)
                {
                    foreach (SVC series in group.Series)
                    {
                        yield return series;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the chart's body and draws it into the frame.
        /// </summary>
        public static AZC G(Chart chart, UXC frame)
        {
            AZC result = new AZC(frame);
            result.Initialize(chart);
            return result;
        }

        /// <summary>
        /// Works out the margins that axes, tick labels, axis titles, the chart title and the
        /// legend take, and passes them to the plot area. Suffix 1 is left and top; suffix 2 is
        /// right and bottom.
        /// </summary>
        public void Layout()
        {
            double shiftLeft1 = 0, shiftTop1 = 0;
            double shiftRight2 = 0, shiftBottom2 = 0;

            // Each side starts from the widest (left/right) or tallest (top/bottom) axis box on it.
            foreach (VVC axis in PlotArea.EH)
            {
                switch (axis.Position)
                {
                    case AxisPositionValues.Left:
                        shiftLeft1 = Math.Max(shiftLeft1, axis.QE.BoundingBox.H);
                        break;
                    case AxisPositionValues.Right:
                        shiftRight2 = Math.Max(shiftRight2, axis.QE.BoundingBox.H);
                        break;
                    case AxisPositionValues.Top:
                        shiftTop1 = Math.Max(shiftTop1, axis.QE.BoundingBox.I);
                        break;
                    case AxisPositionValues.Bottom:
                        shiftBottom2 = Math.Max(shiftBottom2, axis.QE.BoundingBox.I);
                        break;
                }
            }

            // Offsets taken by the tick labels already placed: each axis is shifted by the labels
            // of the axes before it.
            double shiftLeft = 0;
            double shiftRight = 0;
            double shiftTop = 0;
            double shiftBottom = 0;

            foreach (VVC axis in PlotArea.EH)
            {
                // Deleted axes take no label space.
                if (axis.KE)
                {
                    continue;
                }

                axis.ShiftLeft = shiftLeft;
                axis.ShiftRight = shiftRight;
                axis.ShiftTop = shiftTop;
                axis.ShiftBottom = shiftBottom;

                TickLabelPositionValues position = axis.TickLabelPosition;
                // NextTo is resolved to the side where the crossing axis meets this axis at its
                // minimum or maximum.
                if (position == TickLabelPositionValues.NextTo)
                {
                    if (axis.CrossesAt == double.MaxValue)
                    {
                        position = TickLabelPositionValues.High;
                    }
                    else if (axis.CrossesAt == double.MinValue)
                    {
                        position = TickLabelPositionValues.Low;
                    }
                    else if (axis.CrossesAt == null)
                    {
                        // With no crossing point, the crossing is at 0, or at 1 on a log axis.
                        double value = axis.CrossingAxis.LogBase > 0 ? 1.0 : 0.0;

                        if (VVC.XF(axis.CrossingAxis.MinValue, value))
                            position = TickLabelPositionValues.Low;
                        else if (VVC.XF(axis.CrossingAxis.MaxValue, value))
                            position = TickLabelPositionValues.High;
                    }
                    else if (axis.CrossesAt > double.MinValue && axis.CrossesAt < double.MaxValue)
                    {
                        // On a log axis the crossing value is raised to at least min(1, MinValue).
                        double value = Math.Max(axis.CrossesAt.Value, axis.CrossingAxis.LogBase > 0 ? Math.Min(1.0, axis.CrossingAxis.MinValue) : axis.CrossesAt.Value);
                        if (VVC.XF(axis.CrossingAxis.MinValue, value))
                            position = axis.IsVertical && axis.CrossingAxis.IsSwapped ? TickLabelPositionValues.High : TickLabelPositionValues.Low;
                        else if (VVC.XF(axis.CrossingAxis.MaxValue, value))
                            position = axis.IsVertical && axis.CrossingAxis.IsSwapped ? TickLabelPositionValues.Low : TickLabelPositionValues.High;
                    }
                }

                // The label gap plus the label extent: the width for vertical axes, the height for
                // horizontal ones.
                double width = axis.LE + axis.LabelWidth;
                double height = axis.LE + axis.LabelHeight;

                switch (position)
                {
                    case TickLabelPositionValues.Low:
                        // A swapped crossing axis mirrors Low and High to the opposite side.
                        if (axis.IsVertical)
                        {
                            if (axis.CrossingAxis.IsSwapped)
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Right;
                                shiftRight += width;
                                shiftRight2 += width;
                            }
                            else
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Left;
                                shiftLeft += width;
                                shiftLeft1 += width;
                            }
                        }
                        else
                        {
                            if (axis.CrossingAxis.IsSwapped)
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Bottom;
                                shiftBottom += height;
                                shiftBottom2 += height;
                            }
                            else
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Top;
                                shiftTop += height;
                                shiftTop1 += height;
                            }
                        }
                        break;
                    case TickLabelPositionValues.High:
                        if (axis.IsVertical)
                        {
                            if (axis.CrossingAxis.IsSwapped)
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Left;
                                shiftLeft += width;
                                shiftLeft1 += width;
                            }
                            else
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Right;
                                shiftRight += width;
                                shiftRight2 += width;
                            }
                        }
                        else
                        {
                            if (axis.CrossingAxis.IsSwapped)
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Top;
                                shiftTop += height;
                                shiftTop1 += height;
                            }
                            else
                            {
                                axis.TickLabelOrientation = AxisPositionValues.Bottom;
                                shiftBottom += height;
                                shiftBottom2 += height;
                            }
                        }
                        break;
                }

                // After the shifts and orientation are set, since it depends on them.
                axis.FG();

                // An axis title adds its height and the gap on its axis's side.
                if (axis.Title != null)
                {
                    switch (axis.Position)
                    {
                        case AxisPositionValues.Top:
                            shiftTop1 += axis.Title.PE.I + YYC.EG;
                            break;
                        case AxisPositionValues.Right:
                            shiftRight2 += axis.Title.PE.I + YYC.EG;
                            break;
                        case AxisPositionValues.Bottom:
                            shiftBottom2 += axis.Title.PE.I + YYC.EG;
                            break;
                        case AxisPositionValues.Left:
                            shiftLeft1 += axis.Title.PE.I + YYC.EG;
                            break;
                    }
                }
            }

            // An overlapped title sits over the plot and takes no space.
            if (title != null && !title.IsOverlapped)
            {
                shiftTop1 += title.PE.I;
            }

            if (Legend != null && !Legend.IsOverlapped)
            {
                switch (Legend.Position)
                {
                    case LegendPositionValues.Right:
                        // Right and top legends add the margin; left and bottom ones do not.
                        shiftRight2 += Legend.DefaultWidth + ChartLegend.Margin;
                        break;
                    case LegendPositionValues.Left:
                        shiftLeft1 += Legend.DefaultWidth;
                        break;
                    case LegendPositionValues.Top:
                        shiftTop1 += Legend.DefaultHeight + ChartLegend.Margin;
                        break;
                    case LegendPositionValues.Bottom:
                        shiftBottom2 += Legend.DefaultHeight;
                        break;
                    default:
                        // Any other position reserves space both above and to the right.
                        shiftTop1 += Legend.DefaultHeight + ChartLegend.Margin;
                        shiftRight2 += Legend.DefaultWidth + ChartLegend.Margin;
                        break;
                }
            }

            PlotArea.Resize(shiftLeft1, shiftTop1, shiftRight2, shiftBottom2);
        }

        private void Initialize(Chart chart)
        {
            PlotArea = new CED(chart.PlotArea, this);

            // Only line, scatter and bar groups are read; any other chart type is skipped.
            foreach (OpenXmlElement element in chart.PlotArea.Elements())
            {
                LineChart line = element as LineChart;
                if (line != null)
                {
                    groups.Add(LJD.AB(line, this));
                    continue;
                }
                ScatterChart scatter = element as ScatterChart;
                if (scatter != null)
                {
                    groups.Add(WYC.AB(scatter, this));
                    continue;
                }
                BarChart bar = element as BarChart;
                if (bar != null)
                {
                    groups.Add(WVC.AB(bar, this));
                }
            }

            // With no supported group, nothing else is built, not even the title or legend.
            if (groups.Count == 0)
            {
                return;
            }

            // The title and legend must exist before the plot area is laid out, which takes their
            // sizes.
            if (chart.Title != null)
            {
                title = new YYC(chart.Title, this, null);
                title.Render();
                Parent.QE.QG(title.QE);
            }
            if (chart.Legend != null)
            {
                Legend = new ChartLegend(chart.Legend, this);
                Legend.Measure();
            }

            PlotArea.Render();

            foreach (ChartGroup group in groups)
            {
                group.Prepare();
                // Series are added before the legend, so the legend is drawn on top of them.
                Parent.QE.QG(group.Container);
            }

            if (Legend != null)
            {
                Legend.LayoutEntries();
                Parent.QE.QG(Legend.QE);
            }

            // Render runs only after all series and the legend have been added.
            foreach (ChartGroup group in groups)
            {
                group.Render();
            }
        }
    }
}
