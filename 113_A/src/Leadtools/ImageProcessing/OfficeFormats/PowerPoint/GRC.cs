/*
 * Builds the layout of an Open XML chart inside a parent `LLD`. `G` creates the object and
 * initializes it: it makes the plot area and one `GTC` for each line, scatter or bar chart in the
 * plot area. When any were found, it also reads the title and legend and adds their elements to
 * the parent's `WE`. Later, `H` totals the space that axes, tick labels, axis titles, the title
 * and the legend take on each side, and passes those four margins to `PlotArea.IG`. `F` yields the
 * nodes of every `GTC` in the order they were added.
 */
using System;
using System.Collections.Generic;

using A = DocumentFormat.OpenXml.Drawing;
using AC = DocumentFormat.OpenXml.Drawing.Charts;
using O = DocumentFormat.OpenXml;
using P = DocumentFormat.OpenXml.Presentation;

namespace Leadtools.ImageProcessing.OfficeFormats.PowerPoint
{
   // 
   internal class GRC
   {
      /// <summary>
      /// Stays null when the chart has no title or the plot area holds no supported chart type.
      /// </summary>
      private KLD _title = null;
      /// <summary>
      /// One entry per supported chart element, in document order; capacity 2 is only an initial
      /// size.
      /// </summary>
      private readonly List<GTC> _chartData = new List<GTC>(2);
      private LLD _parent = null;
      private NAD _plotArea = null;
      private MED _legend = null;

      private GRC(LLD parent)
      {
         this.Parent = parent;
      }

      public LLD Parent
      {
         get { return this._parent; }
         private set { this._parent = value; }
      }

      public static GRC G(AC.Chart chart, LLD parent)
      {
         GRC tmp = new GRC(parent);
         tmp.Initialize(chart);
         return tmp;
      }

      public NAD PlotArea
      {
         get { return _plotArea; }
         private set { _plotArea = value; }
      }

      public MED Legend
      {
         get { return _legend; }
         private set { _legend = value; }
      }

      /// <summary>
      /// Lazily flattens the nodes of all chart data, first entry's nodes first.
      /// </summary>
      public IEnumerable<MLD> F
      {
         get
         {
            foreach (GTC chartData in _chartData)
            {
               foreach (MLD node in chartData.U)
               {
                  yield return node;
               }
            }
         }
      }

      public void H()
      {
         double shiftLeft1 = 0, shiftTop1 = 0;
         double shiftRight2 = 0, shiftBottom2 = 0;

         foreach (SHD axis in PlotArea.HG)
         {
            switch (axis.Position)
            {
               case AC.AxisPositionValues.Left:
                  shiftLeft1 = Math.Max(shiftLeft1, axis.WE.BoundingBox.H);
                  break;
               case AC.AxisPositionValues.Right:
                  shiftRight2 = Math.Max(shiftRight2, axis.WE.BoundingBox.H);
                  break;
               case AC.AxisPositionValues.Top:
                  shiftTop1 = Math.Max(shiftTop1, axis.WE.BoundingBox.I);
                  break;
               case AC.AxisPositionValues.Bottom:
                  shiftBottom2 = Math.Max(shiftBottom2, axis.WE.BoundingBox.I);
                  break;
            } // switch (axis.Position)
         } // foreach (SHD axis in PlotArea.HG)

         {
            // Running offsets hold only the tick-label space already used by earlier axes in
            // `PlotArea.HG`. They are handed to each axis before its own labels are added, so
            // labels of later axes stack outward on the same side.
            double shiftLeft = 0;
            double shiftRight = 0;
            double shiftTop = 0;
            double shiftBottom = 0;

            foreach (SHD axis in PlotArea.HG)
            {
               // Axes with `QE` set get no shifts, no label placement, no `BI` call and no title
               // space.
               if (axis.QE)
               {
                  continue;
               }

               axis.ShiftLeft = shiftLeft;
               axis.ShiftRight = shiftRight;
               axis.ShiftTop = shiftTop;
               axis.ShiftBottom = shiftBottom;

               AC.TickLabelPositionValues position = axis.TickLabelPosition;
               // NextTo is resolved to Low or High from where this axis crosses the other one.
               // CrossesAt at `Double.MaxValue` means High, and at `Double.MinValue` means Low.
               if (position == AC.TickLabelPositionValues.NextTo)
               {
                  if (axis.CrossesAt == Double.MaxValue)
                  {
                     position = AC.TickLabelPositionValues.High;
                  }
                  else if (axis.CrossesAt == Double.MinValue)
                  {
                     position = AC.TickLabelPositionValues.Low;
                  }
                  else
                  {
                     if (axis.CrossesAt == null)
                     {
                        // With no `CrossesAt`, the crossing value is 1 on a log-based crossing
                        // axis and 0 otherwise. It is tested with `SHD.UH` against the crossing
                        // axis minimum (giving Low), then its maximum (giving High).
                        double value = axis.CrossingAxis.LogBase > 0 ? 1.0 : 0.0;

                        if (SHD.UH(axis.CrossingAxis.MinValue, value))
                           position = AC.TickLabelPositionValues.Low;
                        else if (SHD.UH(axis.CrossingAxis.MaxValue, value))
                           position = AC.TickLabelPositionValues.High;
                     }
                     else if (axis.CrossesAt > Double.MinValue && axis.CrossesAt < Double.MaxValue)
                     {
                        // On a log crossing axis the value is raised to at least min(1, MinValue);
                        // for example CrossesAt 0 with MinValue 10 gives max(0, 1) = 1. For a
                        // vertical axis whose crossing axis is swapped, Low and High are
                        // exchanged. If no test matches, position stays NextTo.
                        double value = Math.Max(axis.CrossesAt.Value, axis.CrossingAxis.LogBase > 0 ? Math.Min(1.0, axis.CrossingAxis.MinValue) : axis.CrossesAt.Value);
                        if (SHD.UH(axis.CrossingAxis.MinValue, value))
                           position = axis.IsVertical && axis.CrossingAxis.IsSwapped ? AC.TickLabelPositionValues.High : AC.TickLabelPositionValues.Low;
                        else if (SHD.UH(axis.CrossingAxis.MaxValue, value))
                           position = axis.IsVertical && axis.CrossingAxis.IsSwapped ? AC.TickLabelPositionValues.Low : AC.TickLabelPositionValues.High;
                     }
                  }
               } // if (position == AC.TickLabelPositionValues.NextTo)

               // Label space is `RE` plus the label size: width is used for vertical axes and
               // height for horizontal ones.
               double width = axis.RE + axis.LabelWidth;
               double height = axis.RE + axis.LabelHeight;

               // Low puts labels left of vertical axes and above horizontal ones, and High the
               // opposite side; a swapped crossing axis mirrors both. Each case adds the space to
               // the running offset and to the side's total. A position still NextTo, or any other
               // value, adds nothing and leaves `TickLabelOrientation` untouched.
               switch (position)
               {
                  case AC.TickLabelPositionValues.Low:
                     if (axis.IsVertical)
                     {
                        if (axis.CrossingAxis.IsSwapped)
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Right;
                           shiftRight += width;
                           shiftRight2 += width;
                        }
                        else
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Left;
                           shiftLeft += width;
                           shiftLeft1 += width;
                        }
                     }
                     else
                     {
                        if (axis.CrossingAxis.IsSwapped)
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Bottom;
                           shiftBottom += height;
                           shiftBottom2 += height;
                        }
                        else
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Top;
                           shiftTop += height;
                           shiftTop1 += height;
                        }
                     }
                     break;
                  case AC.TickLabelPositionValues.High:
                     if (axis.IsVertical)
                     {
                        if (axis.CrossingAxis.IsSwapped)
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Left;
                           shiftLeft += width;
                           shiftLeft1 += width;
                        }
                        else
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Right;
                           shiftRight += width;
                           shiftRight2 += width;
                        }
                     }
                     else
                     {
                        if (axis.CrossingAxis.IsSwapped)
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Top;
                           shiftTop += height;
                           shiftTop1 += height;
                        }
                        else
                        {
                           axis.TickLabelOrientation = AC.AxisPositionValues.Bottom;
                           shiftBottom += height;
                           shiftBottom2 += height;
                        }
                     }
                     break;
               } // switch (position)

               // Runs after the shifts and orientation for this axis are set.
               axis.BI();

               // An axis title adds its `VE.I` plus `KLD.EG` on the axis's own side, beyond its
               // labels.
               if (axis.Title != null)
               {
                  switch (axis.Position)
                  {
                     case AC.AxisPositionValues.Top:
                        shiftTop1 += axis.Title.VE.I + KLD.EG;
                        break;
                     case AC.AxisPositionValues.Right:
                        shiftRight2 += axis.Title.VE.I + KLD.EG;
                        break;
                     case AC.AxisPositionValues.Bottom:
                        shiftBottom2 += axis.Title.VE.I + KLD.EG;
                        break;
                     case AC.AxisPositionValues.Left:
                        shiftLeft1 += axis.Title.VE.I + KLD.EG;
                        break;
                  } // switch (axis.Position)
               } // if (axis.Title != null)
            } // foreach (SHD axis in PlotArea.HG)
         }

         if (_title != null)
         {
            // A title marked as overlapped takes no space; otherwise its `VE.I` is added to the
            // top margin.
            if (!_title.IsOverlapped)
            {
               shiftTop1 += _title.VE.I;
            }
         }

         if (Legend != null)
         {
            if (!Legend.IsOverlapped)
            {
               // Right and Top legends also add `MED.EG`, while Left and Bottom add only the
               // legend size. Any other position reserves both top and right, each with `MED.EG`.
               switch (Legend.Position)
               {
                  case AC.LegendPositionValues.Right:
                     shiftRight2 += Legend.DefaultWidth + MED.EG;
                     break;
                  case AC.LegendPositionValues.Left:
                     shiftLeft1 += Legend.DefaultWidth;
                     break;
                  case AC.LegendPositionValues.Top:
                     shiftTop1 += Legend.DefaultHeight + MED.EG;
                     break;
                  case AC.LegendPositionValues.Bottom:
                     shiftBottom2 += Legend.DefaultHeight;
                     break;
                  default:
                     shiftTop1 += Legend.DefaultHeight + MED.EG;
                     shiftRight2 += Legend.DefaultWidth + MED.EG;
                     break;
               } // switch (Legend.Position)
            }
         }

         PlotArea.IG(shiftLeft1, shiftTop1, shiftRight2, shiftBottom2);
      }

      private void Initialize(AC.Chart chart)
      {
         // The plot area is created before the chart types are read, so it exists even when none
         // are supported.
         PlotArea = new NAD(chart.PlotArea, this);

         foreach (O.OpenXmlElement elem in chart.PlotArea.Elements())
         {
            AC.LineChart chartLine = elem as AC.LineChart;
            if (chartLine != null)
            {
               _chartData.Add(BDD.AB(chartLine, this));
            }
            else
            {
               AC.ScatterChart chartScatter = elem as AC.ScatterChart;
               if (chartScatter != null)
               {
                  _chartData.Add(ADD.AB(chartScatter, this));
               }
               else
               {
                  AC.BarChart chartBar = elem as AC.BarChart;
                  if (chartBar != null)
                  {
                     _chartData.Add(HTC.AB(chartBar, this));
                  }
               } // if (chartScatter != null) else
            } // if (chartLine != null) else
         } // foreach (OpenXmlElement elem in chart.PlotArea)

         // With no line, scatter or bar chart, the title and legend are skipped and nothing is
         // added to the parent.
         if (_chartData.Count == 0)
         {
            return;
         }

         HandleRoot(chart);
         HandleLegend(chart);

         // `PlotArea.TE` runs after the title and legend exist and before any chart data is
         // processed.
         PlotArea.TE();

         foreach (GTC chartData in _chartData)
         {
            // Each entry's `Q` runs before its `T` element is added to the parent, and all of them
            // are added before the legend.
            chartData.Q();
            Parent.WE.SE(chartData.T);
         }

         if (Legend != null)
         {
            Legend.SG();
            Parent.WE.SE(Legend.WE);
         }

         // `R` runs on every entry only after all chart data and the legend have been added.
         foreach (GTC series in _chartData)
         {
            series.R();
         }
      }

      private void HandleRoot(AC.Chart chart)
      {
         if (chart.Title == null)
         {
            return;
         }

         // The title is created with no third argument, processed with `TE`, and its element added
         // to the parent immediately.
         _title = new KLD(chart.Title, this, null);
         _title.TE();
         Parent.WE.SE(_title.WE);
      }
      private void HandleLegend(AC.Chart chart)
      {
         if (chart.Legend == null)
         {
            return;
         }

         // `PE` is called at creation; `SG` and adding the element to the parent happen later in
         // `Initialize`, after the chart data.
         Legend = new MED(chart.Legend, this);
         Legend.PE();
      }
   }
}
