/*
 * Draws a line chart from a DrawingML line chart node. FromNode builds the chart and runs
 * CreateBase. BuildHelper reads the node's series, axis ids, grouping and marker flag into base
 * class state. BuildSeries then turns each series into one open path collection and an optional
 * marker list, and PositionLabels places each label beside its point. Both rely on GetPoint, which
 * combines the category and value axis handlers this chart uses into one plot position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;

namespace Drarivan.DrawLightInternal
{
  // Line chart.
  internal class LineChart : BaseChart
  {
    /// <summary>
    /// Gap kept between a point and its label in PositionLabels; Left, Right, Top and Bottom add
    /// it, Center does not.
    /// </summary>
    private const double MarkerSize = 8;

    private readonly DocumentFormat.OpenXml.Drawing.Charts.LineChart _pChartNode;
    private LineChart(DocumentFormat.OpenXml.Drawing.Charts.LineChart pChartNode, SeriesHandler pHandler)
      : base(pHandler)
    {
      _pChartNode = pChartNode;
    }
    public override SeriesType Type
    {
      get { return SeriesType.Values; }
    }
    public override DataLabelPositionValues DefaultLabelPosition
    {
      get { return DataLabelPositionValues.Right; }
    }

    /// <summary>
    /// The constructor is private, so this is the only way to get a chart, and every chart has gone
    /// through CreateBase before it is returned.
    /// </summary>
    public static BaseChart FromNode(DocumentFormat.OpenXml.Drawing.Charts.LineChart pChartNode, SeriesHandler pHandler)
    {
      LineChart chart = new LineChart(pChartNode, pHandler);

      chart.CreateBase();
      return chart;
    }

    public override void BuildSeries()
    {
      foreach (DataSeries ds in Values)
      {
        int count = ds.TotalPoints;

        // Build markers.
        List<PolyPoint> pmarkers = null;
        // Markers are collected only when the chart's marker flag is on and the series' own marker
        // style is not None. A null list skips both the collecting and CreateMarkers.
        if (ShowMarker)
        {
          MarkerStyleValues markStyle = MarkerHelper.GetMarkerStyle(ds);
          if (markStyle != MarkerStyleValues.None)
            pmarkers = new List<PolyPoint>(count);
        }

        // Build lines.
        PathSegmentsCollection collection = ds.CreateCollection(Parent.PlotArea.PlotAreaVisual.BindingElement);
        collection.IsClosed = false;
        collection.BeginAdding();

        // prev is set on every step, even to null, so a point after a missing one starts a new
        // figure. With points valid, missing, valid: index 0 starts a figure, index 1 is skipped
        // and index 2 starts another, leaving a gap in the line.
        PolyPoint prev = null;
        for (int j = 0; j < count; j++)
        {
          PolyPoint point = GetPoint(ds, j);
          if (point != null)
          {
            if (pmarkers != null)
              pmarkers.Add(point);

            if (prev == null)
              collection.StartFigure(point.X, point.Y, true);
            else
              collection.AddLineTo(point.X, point.Y, true);
          }

          prev = point;
        }
        // Adding is ended before the collection is scaled to the plot area's initial size, flushed
        // and added as a child of the plot area visual.
        collection.EndAdding();
        collection.ScaleTo(Parent.PlotArea.InitialRect.Width, Parent.PlotArea.InitialRect.Height);
        collection.Flush();
        Parent.PlotArea.PlotAreaVisual.AddChild(collection);

        if (pmarkers != null)
          CreateMarkers(ds, pmarkers);
      }
    }
    public override void PositionLabels()
    {
      foreach (DataSeries ds in Values)
      {
        // For one series (set).
        if (!ds.ShowLabel)
          continue;

        int count = ds.TotalPoints;
        // The loop stops at the first point GetPoint cannot place, so later labels in the series
        // are not shown; a point without a label only skips that label.
        for (int j = 0; j < count; j++)
        {
          // GetPoint returns a newly created PolyPoint, so shifting it below does not move any
          // other object.
          PolyPoint point = GetPoint(ds, j);
          if (point == null)
            break;

          // For one value.
          DataLabel label = ds.GetLabel(j);
          if (label == null)
            continue;

          // Each case turns the point into the label's location using the label's size. Example
          // with point (100, 50) and a 40 by 20 label: Left gives (52, 40), Right (108, 40), Top
          // (80, 22), Bottom (80, 58) and Center (80, 40); OutsideEnd and any other position leave
          // (100, 50).
          switch (ds.LabelPos)
          {
            case DataLabelPositionValues.Left: // LEFT
              point.X -= label.Settings.Width + MarkerSize;
              point.Y -= label.Settings.Height / 2;
              break;
            case DataLabelPositionValues.Right: // RIGHT
              point.X += MarkerSize;
              point.Y -= label.Settings.Height / 2;
              break;
            case DataLabelPositionValues.Top: // TOP
              point.X -= label.Settings.Width / 2;
              point.Y -= label.Settings.Height + MarkerSize;
              break;
            case DataLabelPositionValues.Bottom: // BOTTOM
              point.X -= label.Settings.Width / 2;
              point.Y += MarkerSize;
              break;
            case DataLabelPositionValues.Center: // CENTER
              point.X -= label.Settings.Width / 2;
              point.Y -= label.Settings.Height / 2;
              break;
            
            case DataLabelPositionValues.OutsideEnd: // Actually, it is invalid enum value in our case.
            default:
              break;
          }
          
          label.Visual.SetLocation(point.X, point.Y);
          label.Visual.Flush();

          Parent.PlotArea.PlotAreaVisual.AddChild(label.Visual);
        }
      }
    }

    /// <summary>
    /// Reads the direct children of the chart node in order. Series and axis ids go to the base
    /// class, a grouping without a value becomes Standard and a marker flag without a value becomes
    /// true. Other elements are ignored, and a repeated grouping or marker element overrides the
    /// earlier one.
    /// </summary>
    protected override void BuildHelper()
    {
      foreach (OpenXmlElement pElement in _pChartNode.Elements())
      {
        LineChartSeries pSeries = pElement as LineChartSeries;
        if (pSeries != null)
        {
          AddSeries(pSeries);
          continue;
        }

        AxisId pAxis = pElement as AxisId;
        if (pAxis != null)
        {
          AddAxisId(pAxis);
          continue;
        }

        Grouping pGroup = pElement as Grouping;
        if (pGroup != null)
        {
          SeriesGrouping = pGroup.Val ?? GroupingValues.Standard;
          continue;
        }

        DocumentFormat.OpenXml.Drawing.Charts.ShowMarker pShow = pElement as DocumentFormat.OpenXml.Drawing.Charts.ShowMarker;
        if (pShow != null)
        {
          ShowMarker = pShow.Val ?? true;
          continue;
        }
      }
    }
    /// <summary>
    /// Asks each handler whose axis this chart uses: a category handler places the index, and any
    /// other handler places the series' vertical value, skipping null values. The two positions are
    /// added component-wise into a new point, so a missing category position or value returns null;
    /// with several handlers of one kind, the last one that produces a position wins.
    /// </summary>
    private PolyPoint GetPoint(DataSeries ds, int index)
    {
      PolyPoint point = null;
      PolyPoint point2 = null;
      foreach (AxisHandler h in Parent.PlotArea.Handlers)
      {
        if (!ContainsAxis(h.Id)) continue;
        if (h.Type == HandlerType.Category)
        {
          point = h.GetPolyPoint(index, true);
        }
        else
        {
          double? valueY = ds.VerticalValues.GetValue(index);
          if (valueY == null) continue;
          point2 = h.GetPolyPoint(valueY, true);
        }
      }
      if (point != null && point2 != null)
        return new PolyPoint(point.X + point2.X, point.Y + point2.Y);
      return null;
    }
  }
}
