/*
 * Hit-tests a polygon mark. A location converted to an integer point counts as Fill when it falls
 * inside the polygon formed by the selection points or, when the mark has a border, within a band
 * of the border's width; otherwise the result is Interior.
 */
using System;
using System.Windows;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display.Wpf;

namespace ImageGear.Display
{
   internal class ShapePolygon
   {
      private ImGearDoublePoint imageLocation;
      private ImGearARTPolygon mark;
      private Parameters parameters;
      private RenderShapeConverter converter;

      public ShapePolygon(
         ImGearDoublePoint imageLocation
         , ImGearARTPolygon mark
         , Parameters parameters
         , RenderShapeConverter converter)
      {
         this.imageLocation = imageLocation;
         this.mark = mark;
         this.parameters = parameters;
         this.converter = converter;
      }

      public ImGearARTMarkHitTest Eval()
      {
         // Only the location goes through converter.IntPoint; the selection points go straight to
         // Converter.Points.
         Point polyPoint = Converter.Point(converter.IntPoint((IImGearDoublePoint)this.imageLocation));
         Point[] polyPoints = Converter.Points(mark.SelectionPoints);

         Hit.PointInClosedPolygon pointInClosedPolygon = new Hit.PointInClosedPolygon(polyPoint, polyPoints);
         if (pointInClosedPolygon.Eval())
         {
            return ImGearARTMarkHitTest.Fill;
         }
         else if (mark.Border != null)
         {
            // The border test runs only after the inside test misses, so a null border limits hits
            // to the interior.
            int borderWidth = mark.Border.Width;
            Hit.PointInClosedPolygonBorder pointInClosedPolygonWithBorder = new Hit.PointInClosedPolygonBorder(polyPoint, polyPoints, borderWidth);
            if (pointInClosedPolygonWithBorder.Eval())
            {
               return ImGearARTMarkHitTest.Fill;
            }
         }

         return ImGearARTMarkHitTest.Interior;
      }
   }
}
