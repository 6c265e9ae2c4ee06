/*
 * Turns an Open XML line chart into path geometry on the plot area. Create builds the instance,
 * calls Y and returns T. Q reads the chart's child elements: each series goes to Z, each axis id
 * to AB, and grouping and marker settings into properties. R then handles every series in U. For
 * each one it builds an open path from points obtained through GetPoint. When markers apply, it
 * also collects those points for BB.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DC = DocumentFormat.OpenXml.Drawing.Charts;

namespace Drarivan.ImagXpressSdk
{
    internal class RED : OXC
    {
        private readonly DC.LineChart lineChart;

        private RED(DC.LineChart lineChart, DC.Chart chart, QXC output) : base(chart, output)
        {
            this.lineChart = lineChart;
        }

        public static QBD Create(DC.LineChart lineChart, DC.Chart chart, QXC output)
        {
            RED red = new RED(lineChart, chart, output);
            red.Y();
            return red.T;
        }

        protected override OSC S(DC.Legend legend)
        {
            return new FCD(legend, this, true);
        }

        protected override void Q()
        {
            foreach (var element in lineChart.Elements())
            {
                var series = element as DC.LineChartSeries;
                if (series != null)
                {
                    Z(series);
                    continue;
                }
                var axisId = element as DC.AxisId;
                if (axisId != null)
                {
                    AB(axisId);
                    continue;
                }
                var grouping = element as DC.Grouping;
                if (grouping != null)
                {
                    // A grouping element without a value falls back to Standard.
                    SeriesGrouping = grouping.Val ?? DC.GroupingValues.Standard;
                    continue;
                }
                var marker = element as DC.ShowMarker;
                if (marker != null)
                {
                    // A showMarker element without a value counts as true.
                    ShowMarker = marker.Val ?? true;
                }
            }
        }

        protected override void R()
        {
            foreach (var item in U)
            {
                var pointsCount = item.HH;
                List<SPD> points = null;
                // The points list is created only when markers are shown and the series marker
                // style is not None. Otherwise it stays null and BB is skipped.
                if (ShowMarker)
                {
                    var markerStyle = MUC.HG(item);
                    if (markerStyle != DC.MarkerStyleValues.None)
                    {
                        points = new List<SPD>(pointsCount);
                    }
                }

                // Build path shape
                MWC path = item.IG(PlotArea.WD.BindingElement);
                path.IsClosed = false;
                path.WE();
                SPD lastPoint = null;
                for (int i = 0; i < pointsCount; ++i)
                {
                    var point = GetPoint(item, i);
                    // A missing point is not drawn, but it still resets lastPoint to null. The
                    // next valid point then goes through YC instead of ZE, so gaps split the line.
                    // For example, values 1, null, 3 send index 0 and index 2 to YC.
                    if (point != null)
                    {
                        points?.Add(point);
                        if (lastPoint == null)
                            path.YC(point.C, point.D, true);
                        else
                            path.ZE(point.C, point.D, true);
                    }
                    lastPoint = point;
                }
                path.XE();
                // Both calls use the plot area's initial rectangle values F and G.
                path.XC(PlotArea.InitialRect.F, PlotArea.InitialRect.G);
                path.VC();
                PlotArea.WD.DF(path);

                // Build markers
                if (points != null)
                    BB(item, points);
            }
        }

        private SPD GetPoint(VZC series, int index)
        {
            SPD result = null;
            SPD yValueCoordinate = null;
            // Each non-X axis overwrites yValueCoordinate. With several value axes, the last one
            // in X decides.
            foreach (GQC axis in X)
                switch (axis.Type)
                {
                    case AxisType.X:
                        result = axis.LE(index, true);
                        break;
                    default:
                        double? yValue = series.VerticalValues.G(index);
                        if (yValue != null)
                        {
                            yValueCoordinate = axis.LE(yValue.Value, true);
                        }
                        break;
                }
            // Returns null when there is no X axis or the series has no value at this index; R
            // treats that as a gap.
            if (result == null || yValueCoordinate == null)
                return null;
            // Adds both coordinate pairs component-wise, e.g. (40, 0) from the X axis plus (0,
            // 120) from the value axis gives (40, 120).
            return new SPD(result.C + yValueCoordinate.C, result.D + yValueCoordinate.D);
        }
    }
}
