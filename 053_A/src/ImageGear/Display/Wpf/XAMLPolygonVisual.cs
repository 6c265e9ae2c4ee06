/*
 * Draws a polygon mark as a WPF Polygon through its converted selection points, filled with the
 * mark's fill colour. When the mark has a border, the polygon is also stroked with the border's
 * converted width, colour and dash pattern.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.Core;

namespace ImageGear.Display.Wpf
{
   internal class XAMLPolygonVisual : VisualBase<ART.ImGearARTPolygon, object>
   {
      public XAMLPolygonVisual(ART.ImGearARTPolygon mark, Parameters parameters, RenderShapeConverter converter)
         : base(mark, parameters, converter)
      {
      }

      /// <summary>
      /// Builds a filled polygon. The stroke thickness and stroke brush are set only when given, so
      /// a null width or colour keeps the WPF default.
      /// </summary>
      static public Polygon CreatePolygon(int alpha, IImGearRGBQuad backGround, int? borderwidth, Color? borderBrush, Point[] points)
      {
         Polygon p = new Polygon();
         
         for (int i = 0; i < points.Length; ++i)
         {
            p.Points.Add(points[i]); 
         }

         Color brush = ImGearColorTools.CreateBrush(alpha, backGround);

         p.Fill = new SolidColorBrush(brush);

         if (borderwidth.HasValue)
            p.StrokeThickness = (double)borderwidth.Value;

         if (borderBrush.HasValue)
            p.Stroke = new SolidColorBrush(borderBrush.Value);
         
         return p;
      }

      protected override object MakeUIElement(System.Collections.Generic.IList<UIElement> uiElements)
      {

         IImGearRectangle bounds = Converter.Rectangle(Mark.Bounds);

         int? borderwidth = null;
         Color? bordercolor = null;

         Point[] pnts = new Point[Mark.SelectionPoints.Count];

         for (int j = 0; j < Mark.SelectionPoints.Count; ++j)
         {
            IImGearPoint point = Mark.SelectionPoints[j];
            IImGearPoint sP = Converter.Point(point);
            // Point is a struct, so assigning through the array element updates that element in
            // place.
            pnts[j].X = sP.X;
            pnts[j].Y = sP.Y;
         }

         // Highlighters use full alpha for both fill and border; other marks use their opacity.
         int alpha = Mark.IsHighlighter ? 255 : Mark.Opacity;

         if (Mark.Border != null)
         {
            borderwidth = Converter.Int32(Mark.Border.Width);
            bordercolor = ImGearColorTools.CreateBrush(alpha, Mark.Border.Color);

         }

         Polygon p1 = CreatePolygon(alpha, Mark.FillColor, borderwidth, bordercolor, pnts);

         if (Mark.Border != null)
         {
            SetDashPattern(p1.StrokeDashArray, Mark.Border.Style);
         }

         // Only Winding maps to Nonzero; every other rule keeps the Polygon default, EvenOdd.
         if (Mark.FillRule == ART.ImGearARTFillRule.Winding)
         {
            p1.FillRule = System.Windows.Media.FillRule.Nonzero;
         }

         uiElements.Add(p1);

         return null;
      }
   }
}
