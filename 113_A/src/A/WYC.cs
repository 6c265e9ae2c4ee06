using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using Documents = System.Windows.Documents;
using vml = DocumentFormat.OpenXml.Vml;

namespace A
{
    internal class WYC : ChartGroup
    {
        private const double LabelOffset = 8.0;

        private readonly DocumentFormat.OpenXml.Drawing.Charts.ScatterChart chart;

        private DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues style;

        private WYC(DocumentFormat.OpenXml.Drawing.Charts.ScatterChart chart, AZC owner) : base(owner)
        {
            this.chart = chart;
            Style = DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.LineMarker;
        }

        public DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues Style
        {
            get
            {
                return style;
            }
            private set
            {
                style = value;
            }
        }

        /// <summary>
        /// Line, Marker, Smooth and SmoothMarker map to ChartGroupKind.B, which makes Prepare build a connecting path. Every
        /// other style, including the default LineMarker, maps to ChartGroupKind.A and builds no path.
        /// </summary>
        public override ChartGroupKind ChartKind
        {
            get
            {
                switch (Style)
                {
                    case DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.Line:
                    case DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.Marker:
                    case DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.Smooth:
                    case DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.SmoothMarker:
                        return ChartGroupKind.B;
                    default:
                        return ChartGroupKind.A;
                }
            }
        }

        public override DocumentFormat.OpenXml.Drawing.Charts.DataLabelPositionValues LabelPosition
        {
            get
            {
                return DocumentFormat.OpenXml.Drawing.Charts.DataLabelPositionValues.Right;
            }
        }

        public static ChartGroup AB(DocumentFormat.OpenXml.Drawing.Charts.ScatterChart chart, AZC owner)
        {
            WYC scatter = new WYC(chart, owner);
            scatter.Initialize();
            return scatter;
        }

        public override void Prepare()
        {
            foreach (SVC series in Series)
            {
                int pointCount = series.JF;
                List<KJE> markers = null;

                if (ShowMarker)
                {
                    DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues markerStyle = YKD.TH(series);
                    // Picture markers get no marker list, so DB is never called for them.
                    if (markerStyle != DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Picture)
                    {
                        markers = new List<KJE>(pointCount);
                    }
                }

                YUC path = null;
                if (ChartKind == ChartGroupKind.B)
                {
                    path = series.MF(Parent.PlotArea.QE.BindingElement);
                    path.IsClosed = false;
                    path.IH();
                }

                KJE previous = null;
                for (int i = 0; i < pointCount; i++)
                {
                    KJE point = GetPoint(series, i);
                    if (point != null)
                    {
                        if (markers != null)
                        {
                            markers.Add(point);
                        }

                        if (path != null)
                        {
                            if (previous == null)
                            {
                                path.CE(point.C, point.D, true);
                            }
                            else
                            {
                                path.LH(point.C, point.D, true);
                            }
                        }
                    }

                    // previous is updated even when point is null. After a gap the next valid
                    // point therefore uses LH from the last slot rather than CE, and the line only
                    // starts a new figure when the very first slot is valid.
                    previous = point;
                }

                if (path != null)
                {
                    path.JH();
                    // The path points are plot-relative. Shifting by the plot area's initial
                    // origin must happen after JH and before ZD, or the line is rendered without
                    // the offset.
                    path.BE(Parent.PlotArea.InitialRect.F, Parent.PlotArea.InitialRect.G);
                    path.ZD();
                    Parent.PlotArea.QE.QG(path);
                }

                if (markers != null)
                {
                    PlotPoints(series, markers);
                }
            }
        }

        public override void Render()
        {
            foreach (SVC series in Series)
            {
                if (!series.KF)
                {
                    continue;
                }

                int pointCount = series.JF;
                for (int i = 0; i < pointCount; i++)
                {
                    KJE point = GetPoint(series, i);
                    // Label placement stops at the first point that cannot be positioned. Later
                    // labels in that series are not drawn, even if their points are valid, unlike
                    // Q, which skips a gap and keeps drawing.
                    if (point == null)
                    {
                        break;
                    }

                    XYC label = series.NF(i);
                    if (label != null)
                    {
                        switch (series.LabelPos)
                        {
                            case DocumentFormat.OpenXml.Drawing.Charts.DataLabelPositionValues.Left:
                                // Each offset moves the label's top-left corner so the label sits
                                // LabelOffset (8) away from the point on the chosen side. Labels
                                // to the left or right are centred vertically, and labels above or
                                // below are centred horizontally. For example, Left with a label
                                // 30 wide and 10 high moves the corner by (-38, -5).
                                point.C -= label.PE.H + 8.0;
                                point.D -= label.PE.I / 2.0;
                                break;
                            case DocumentFormat.OpenXml.Drawing.Charts.DataLabelPositionValues.Right:
                                point.C += 8.0;
                                point.D -= label.PE.I / 2.0;
                                break;
                            case DocumentFormat.OpenXml.Drawing.Charts.DataLabelPositionValues.Top:
                                point.C -= label.PE.H / 2.0;
                                point.D -= label.PE.I + 8.0;
                                break;
                            case DocumentFormat.OpenXml.Drawing.Charts.DataLabelPositionValues.Bottom:
                                point.C -= label.PE.H / 2.0;
                                point.D += 8.0;
                                break;
                            case DocumentFormat.OpenXml.Drawing.Charts.DataLabelPositionValues.Center:
                                point.C -= label.PE.H / 2.0;
                                point.D -= label.PE.I / 2.0;
                                break;
                        }

                        // The label is moved in place to its final corner before it is rendered
                        // and added to the plot area. Rendering before the move would draw it at
                        // its unshifted position.
                        label.QE.BE(point.C, point.D);
                        label.QE.ZD();
                        Parent.PlotArea.QE.QG(label.QE);
                    }
                }
            }
        }

        protected override void ReadSeries()
        {
            foreach (OpenXmlElement element in chart.Elements())
            {
                DocumentFormat.OpenXml.Drawing.Charts.ScatterChartSeries scatterChartSeries = element as DocumentFormat.OpenXml.Drawing.Charts.ScatterChartSeries;
                if (scatterChartSeries != null)
                {
                    AddSeries(scatterChartSeries);
                    continue;
                }

                DocumentFormat.OpenXml.Drawing.Charts.AxisId axisId = element as DocumentFormat.OpenXml.Drawing.Charts.AxisId;
                if (axisId != null)
                {
                    AddAxis(axisId);
                    continue;
                }

                DocumentFormat.OpenXml.Drawing.Charts.ScatterStyle scatterStyle = element as DocumentFormat.OpenXml.Drawing.Charts.ScatterStyle;
                if (scatterStyle != null)
                {
                    // A ScatterStyle with no value falls back to LineMarker, the same default the
                    // constructor sets.
                    Style = scatterStyle.Val ?? DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.LineMarker;
                }
            }

            // The line-only style still turns markers on here, and the smooth style does not. None,
            // Marker and Smooth leave ShowMarker false, which does not mirror the O mapping.
            ShowMarker = ((Style == DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.LineMarker) || (Style == DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.Line) || (Style == DocumentFormat.OpenXml.Drawing.Charts.ScatterStyleValues.SmoothMarker));
        }

        /// <summary>
        /// Builds a plot position by asking each axis the series uses for an offset along its own
        /// direction and adding the two results. If either the horizontal or the vertical offset is
        /// missing, the point is null, so a gap in either value list hides that point.
        /// </summary>
        private KJE GetPoint(SVC series, int index)
        {
            KJE horizontal = null;
            KJE vertical = null;

            foreach (VVC axis in Parent.PlotArea.EH)
            {
                if (!UsesAxis(axis.Id))
                {
                    continue;
                }

                // A category axis only falls back to the point index when the series has no values
                // for that direction. With values present, a category axis is read through the
                // value lists like any other axis.
                bool hasValues = (axis.IsVertical && series.VerticalValues.Values != null) || (!axis.IsVertical && series.HorizontalValues.Values != null);
                if (axis.Type == TVC.A && !hasValues)
                {
                    KJE position = axis.BG((double)index, true);
                    if (axis.IsVertical)
                    {
                        vertical = position;
                    }
                    else
                    {
                        horizontal = position;
                    }
                }
                else if (axis.IsVertical)
                {
                    double? value = series.VerticalValues.G(index);
                    if (value.HasValue)
                    {
                        vertical = axis.BG(value.Value, true);
                    }
                }
                else
                {
                    double? value = series.HorizontalValues.G(index);
                    if (value.HasValue)
                    {
                        horizontal = axis.BG(value.Value, true);
                    }
                }
            }

            if (horizontal != null && vertical != null)
            {
                // Each axis gives a position that is meaningful only in its own direction, so the
                // components are summed. For example, a horizontal result of (40, 0) and a
                // vertical result of (0, 25) give (40, 25).
                return new KJE(horizontal.C + vertical.C, horizontal.D + vertical.D);
            }

            return null;
        }
    }
}
