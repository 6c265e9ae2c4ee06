/*
 * Draws a scatter chart from a DrawingML scatter chart node, following the same flow as the line
 * chart. FromNode builds it and runs CreateBase, BuildHelper reads series, axis ids and scatter
 * style, BuildSeries draws each series and PositionLabels places its labels. The scatter style
 * decides whether lines are drawn, through Type, and whether markers are drawn, through ShowMarker
 * set at the end of BuildHelper. GetPoint can feed each axis handler from the series' own
 * horizontal or vertical values instead of from the point index.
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
  // Scatter chart.
  internal class ScatterChart : BaseChart
  {
    /// <summary>
    /// Gap kept between a point and its label in PositionLabels.
    /// </summary>
    private const double MarkerSize = 8;

    private readonly DocumentFormat.OpenXml.Drawing.Charts.ScatterChart _pChartNode;
    /// <summary>
    /// Starts as Marker, and the constructor sets Marker again, so a node without a scatter style
    /// is treated as markers only.
    /// </summary>
    private ScatterStyleValues scatterStyle = ScatterStyleValues.Marker;

    private ScatterChart(DocumentFormat.OpenXml.Drawing.Charts.ScatterChart pChartNode, SeriesHandler pHandler)
      : base(pHandler)
    {
      _pChartNode = pChartNode;
      Style = ScatterStyleValues.Marker;
    }

    public ScatterStyleValues Style
    {
      get { return scatterStyle; }
      private set { scatterStyle = value; }
    }
    /// <summary>
    /// Every listed line or smooth style, and None, maps to Values. Marker and any unlisted value
    /// map to SeriesType.None, which BuildSeries reads as no line.
    /// </summary>
    public override SeriesType Type
    {
      get
      {
        switch (Style)
        {
          case ScatterStyleValues.Line:
          case ScatterStyleValues.LineMarker:
          case ScatterStyleValues.None:
          case ScatterStyleValues.Smooth:
          case ScatterStyleValues.SmoothMarker:
            return SeriesType.Values;
          default:
            return SeriesType.None;
        }
      }
    }
    public override DataLabelPositionValues DefaultLabelPosition
    {
      get { return DataLabelPositionValues.Right; }
    }

    public static BaseChart FromNode(DocumentFormat.OpenXml.Drawing.Charts.ScatterChart pChartNode, SeriesHandler pHandler)
    {
      ScatterChart chart = new ScatterChart(pChartNode, pHandler);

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
        if (ShowMarker)
        {
          MarkerStyleValues markStyle = MarkerHelper.GetMarkerStyle(ds);
          if (markStyle != MarkerStyleValues.None)
            pmarkers = new List<PolyPoint>(count);
        }

        // Build lines.
        PathSegmentsCollection collection = null;
        // Type depends only on Style, so either every series gets a line collection or none does;
        // with the Marker style only markers are built.
        if (Type == SeriesType.Values)
        {
          collection = ds.CreateCollection(Parent.PlotArea.PlotAreaVisual.BindingElement);
          collection.IsClosed = false;
          collection.BeginAdding();
        }

        // prev is updated even for a missing point, so the next placed point starts a new figure
        // and leaves a gap in the line; markers are still collected for every placed point.
        PolyPoint prev = null;
        for (int j = 0; j < count; j++)
        {
          PolyPoint point = GetPoint(ds, j);

          // Marker.
          if (point != null)
          {
            if (pmarkers != null)
              pmarkers.Add(point);

            // Line.
            if (collection != null)
            {
              if (prev == null)
                collection.StartFigure(point.X, point.Y, true);
              else
                collection.AddLineTo(point.X, point.Y, true);
            }
          }
          prev = point;
        }

        if (collection != null)
        {
          collection.EndAdding();
          collection.ScaleTo(Parent.PlotArea.InitialRect.Width, Parent.PlotArea.InitialRect.Height);
          collection.Flush();
          Parent.PlotArea.PlotAreaVisual.AddChild(collection);
        }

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

        for (int j = 0; j < count; j++)
        {
          PolyPoint point = GetPoint(ds, j);
          // A point GetPoint cannot place ends label placement for the rest of this series; a
          // missing label only skips that index.
          if (point == null)
            break;

          // For one value.
          DataLabel label = ds.GetLabel(j);
          if (label == null)
            continue;

          // Uses the same offsets as the line chart. With point (100, 50) and a 40 by 20 label,
          // Right gives (108, 40) and Top (80, 22); OutsideEnd and unknown positions leave the
          // point unchanged.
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
    /// Series and axis ids go to the base class. A scatter style without a value falls back to
    /// Marker, and a later style element overrides an earlier one.
    /// </summary>
    protected override void BuildHelper()
    {
      foreach (OpenXmlElement pElement in _pChartNode.Elements())
      {
        ScatterChartSeries pSeries = pElement as ScatterChartSeries;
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

        ScatterStyle pStyle = pElement as ScatterStyle;
        if (pStyle != null)
          Style = pStyle.Val ?? ScatterStyleValues.Marker;
      }

      // Derived after the loop from the final style, so only Marker, LineMarker and SmoothMarker
      // show markers; no separate marker element is read for this chart.
      ShowMarker = (Style == ScatterStyleValues.Marker ||
        Style == ScatterStyleValues.LineMarker ||
        Style == ScatterStyleValues.SmoothMarker);
    }
    /// <summary>
    /// Each handler on this chart's axes sets one coordinate: horizontal handlers set point and
    /// vertical ones set point2.
    /// </summary>
    private PolyPoint GetPoint(DataSeries ds, int index)
    {
      PolyPoint point = null;
      PolyPoint point2 = null;
      foreach (AxisHandler h in Parent.PlotArea.Handlers)
      {
        if (!ContainsAxis(h.Id)) continue;

        // isY is true when the series has its own values in the handler's direction. A category
        // handler without such values places the point by index; otherwise the matching value list
        // is read, so a horizontal category axis still plots x values when the series supplies
        // them.
        bool isY = h.IsVertical && ds.VerticalValues.Values != null
          || !h.IsVertical && ds.HorizontalValues.Values != null;

        if (h.Type == HandlerType.Category && !isY)
        {
          PolyPoint pp = h.GetPolyPoint(index, true);
          if (h.IsVertical)
            point2 = pp;
          else
            point = pp;
        }
        else
        {
          if (h.IsVertical)
          {
            double? valueY = ds.VerticalValues.GetValue(index);
            // A null value leaves any position found by an earlier handler in place.
            if (valueY != null)
              point2 = h.GetPolyPoint(valueY, true);
          }
          else
          {
            double? valueX = ds.HorizontalValues.GetValue(index);
            if (valueX != null)
              point = h.GetPolyPoint(valueX, true);
          }
        }
      }
      // Both coordinates must be found; their components are summed into a new point, and
      // otherwise null is returned.
      if (point != null && point2 != null)
        return new PolyPoint(point.X + point2.X, point.Y + point2.Y);
      return null;
    }
  }
}
