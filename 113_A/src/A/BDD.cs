namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing.Charts;

    /// <summary>
    /// Represents a line chart of a slide. Written from its caller GRC as the slide map's twin of
    /// LJD, the sheet chart's line group: the same group on GTC, MLD, SHD and ERC.
    /// </summary>
    internal class BDD : GTC
    {
        /// <summary>
        /// Offset from a value to its data label when the data label position
        /// is outside.
        /// </summary>
        private const double LabelOffset = 8.0;

        /// <summary>
        /// Backing store for the element that defines this line chart.
        /// </summary>
        private readonly LineChart lineChart;

        /// <summary>
        /// Initializes a new instance of the <see cref="BDD"/> class.
        /// </summary>
        /// <param name="chart">
        /// A <see cref="DocumentFormat.OpenXml.Drawing.Charts.LineChart"/>
        /// that specifies the data to display.
        /// </param>
        /// <param name="parent">
        /// A <see cref="GRC"/> that represents the part in the presentation 
        /// that contains this line chart.
        /// </param>
        private BDD(LineChart chart, GRC parent)
            : base(parent)
        {
            // The chart must not be null. This is checked only in debug builds, and S later
            // enumerates lineChart's children without a further check.
            Debug.Assert(null != chart);

            lineChart = chart;
        }

        /// <summary>
        /// Gets the chart type of this chart.
        /// </summary>
        public override ChartGroupKind O
        {
            get
            {
                return ChartGroupKind.B;
            }
        }

        /// <summary>
        /// Gets the default position of the data labels for this chart.
        /// </summary>
        public override DataLabelPositionValues P
        {
            get
            {
                return DataLabelPositionValues.Right;
            }
        }

        /// <summary>
        /// Factory method to create an instance of the
        /// <see cref="BDD"/> class.
        /// </summary>
        /// <param name="chart">
        /// A <see cref="DocumentFormat.OpenXml.Drawing.Charts.LineChart"/>
        /// that specifies the data to display.
        /// </param>
        /// <param name="parent">
        /// A <see cref="GRC"/> that represents the part in the presentation 
        /// that contains this line chart.
        /// </param>
        /// <returns>
        /// Instance of a <see cref="GTC"/> derived class
        /// that represents the specified chart type.
        /// </returns>
        public static GTC AB(LineChart chart, GRC parent)
        {
            // The constructor only stores its arguments. AB() is called here, after lineChart has
            // been set, so whatever AB reaches can rely on the field.
            BDD result = new BDD(chart, parent);
            result.AB();
            return result;
        }

        /// <summary>
        /// Creates shapes in the current chart group.
        /// </summary>
        public override void Q()
        {
            foreach (MLD series in U)
            {
                int pointCount = series.YI;

                // markerPositions stays null when markers are off or the series uses picture
                // markers. A null list is what stops DB from being called further down.
                List<KJE> markerPositions = null;
                if (ShowMarker)
                {
                    MarkerStyleValues markerStyle = TGD.TH(series);

                    if (MarkerStyleValues.Picture != markerStyle)
                    {
                        markerPositions = new List<KJE>(pointCount);
                    }
                }

                WED path = series.YG(Parent.PlotArea.WE.BindingElement);
                // A line series is drawn as an open polyline, so the last point is never joined
                // back to the first.
                path.IsClosed = false;
                path.UE();

                KJE start = null;
                // Each present point either starts a new figure (CE) or extends the current one
                // (LH). A point with no position adds no vertex and breaks the line there.
                // Example: points 0, 1 and 3 present, 2 missing, gives the segment 0–1 and then a
                // new figure starting at 3.
                for (int pointIndex = 0; pointIndex < pointCount; ++pointIndex)
                {
                    KJE dataPosition = GetDataPosition(series, pointIndex);
                    if (null != dataPosition)
                    {
                        if (null != markerPositions)
                        {
                            markerPositions.Add(dataPosition);
                        }

                        if (null == start)
                        {
                            path.XC(dataPosition.C, dataPosition.D, true);
                        }
                        else
                        {
                            path.XE(dataPosition.C, dataPosition.D, true);
                        }
                    }

                    // This is assigned even when dataPosition is null, so a gap resets start and
                    // the next present point opens a new figure instead of bridging the gap.
                    start = dataPosition;
                }

                path.VE();
                // Point positions are relative to the plot area, so the finished path is shifted
                // by the plot area's initial origin.
                path.WC(Parent.PlotArea.InitialRect.F, Parent.PlotArea.InitialRect.G);
                path.UC();

                // The line path is added to the plot area before DB places the markers for the
                // same series.
                Parent.PlotArea.WE.SE(path);

                if (null != markerPositions)
                {
                    DB(series, markerPositions);
                }
            }
        }

        /// <summary>
        /// Positions any data labels created by <see cref="Q"/> in the
        /// current chart group.
        /// </summary>
        public override void R()
        {
            foreach (MLD series in U)
            {
                // Series whose data labels are turned off get no label positioning.
                if (!series.ZI)
                {
                    continue;
                }

                int pointCount = series.YI;
                for (int pointIndex = 0; pointIndex < pointCount; ++pointIndex)
                {
                    KJE dataPosition = GetDataPosition(series, pointIndex);

                    if (null == dataPosition)
                    {
                        continue;
                    }

                    ERC shape = series.AJ(pointIndex);
                    if (null == shape)
                    {
                        continue;
                    }

                    switch (series.LabelPos)
                    {
                        case DataLabelPositionValues.Left:
                            dataPosition.C -= shape.VE.H + LabelOffset;
                            dataPosition.D -= shape.VE.I / 2.0;
                            break;

                        case DataLabelPositionValues.Right:
                            dataPosition.C += LabelOffset;
                            dataPosition.D -= shape.VE.I / 2.0;
                            break;

                        case DataLabelPositionValues.Top:
                            dataPosition.C -= shape.VE.H / 2.0;
                            dataPosition.D -= shape.VE.I + LabelOffset;
                            break;

                        case DataLabelPositionValues.Bottom:
                            dataPosition.C -= shape.VE.H / 2.0;
                            dataPosition.D += LabelOffset;
                            break;

                        case DataLabelPositionValues.Center:
                            dataPosition.C -= shape.VE.H / 2.0;
                            dataPosition.D -= shape.VE.I / 2.0;
                            break;
                    }

                    shape.WE.WC(dataPosition.C, dataPosition.D);
                    shape.WE.UC();

                    Parent.PlotArea.WE.SE(shape.WE);
                }
            }
        }

        /// <summary>
        /// Parses the data set for this chart.
        /// </summary>
        protected override void S()
        {
            // Series, axis ids, grouping and showMarker are read in document order. Any other
            // child element is ignored.
            foreach (OpenXmlElement childElement in lineChart.Elements())
            {
                LineChartSeries seriesElement = childElement as LineChartSeries;

                if (null != seriesElement)
                {
                    BB(seriesElement);
                    continue;
                }

                AxisId idElement = childElement as AxisId;

                if (null != idElement)
                {
                    CB(idElement);
                    continue;
                }

                Grouping groupElement = childElement as Grouping;
                if (null != groupElement)
                {
                    // A grouping element with no value falls back to standard grouping.
                    SeriesGrouping = groupElement.Val ?? GroupingValues.Standard;
                    continue;
                }

                ShowMarker showMarkerElement = childElement as ShowMarker;

                if (null != showMarkerElement)
                {
                    // A showMarker element with no value means markers are shown.
                    ShowMarker = showMarkerElement.Val ?? true;
                    continue;
                }
            }
        }

        /// <summary>
        /// Gets the position of the specified data point of the specified series.
        /// </summary>
        /// <param name="series">
        /// The <see cref="MLD"/> that contains the data point of interest.
        /// </param>
        /// <param name="dataIndex">The zero-based index of the data point of interest.</param>
        /// <returns>
        /// A <see cref="KJE"/> that specifies the position
        /// of the specified data point within the current chart, or  a null reference if 
        /// the data point does not exist in the data set.
        /// </returns>
        private KJE GetDataPosition(MLD series, int dataIndex)
        {
            KJE basePosition = null;
            KJE dataOffset = null;

            // Only axes that belong to this chart group count. The category axis maps the point
            // index to a base position, and the value axis maps the series value to an offset. If
            // several axes of one kind match, the last one wins.
            foreach (SHD axis in Parent.PlotArea.HG)
            {
                if (Y(axis.Id))
                {
                    switch (axis.Type)
                    {
                        case TVC.A:
                            basePosition = axis.XH(dataIndex, true);
                            break;

                        default:
                            double? value = series.VerticalValues.G(dataIndex);
                            // A missing value leaves dataOffset null, so the method returns null
                            // and the point is treated as a gap.
                            if (value.HasValue)
                            {
                                dataOffset = axis.XH(value.Value, true);
                            }

                            break;
                    }
                }
            }

            if ((null == basePosition) || (null == dataOffset))
            {
                return null;
            }

            // The position is the sum of the two axis results. Example: base (30, 0) plus offset
            // (0, 120) gives (30, 120).
            return new KJE(basePosition.C + dataOffset.C, basePosition.D + dataOffset.D);
        }
    }
}
