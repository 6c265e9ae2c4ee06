/*
 * Hit-tests a poly ruler mark against one location, using the same geometry XAMLPolyRulerVisual
 * draws. The location is converted to an integer point and tested against each segment of the
 * lists from XAMLPolyRulerVisual.Points, which are the ruler path and its end ticks, with the
 * mark's width as the tolerance. If no segment matches, the label rectangle from
 * XAMLPolyRulerVisual.Text is tested. A hit gives Fill; otherwise Interior is returned.
 */
using System.Windows;
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Display.Wpf;

namespace ImageGear.Display
{
   internal class ShapePolyRuler
   {
      private ImGearDoublePoint imageLocation;
      private ImGearARTPolyRuler mark;
      private RenderShapeConverter converter;
      private Parameters parameters;

      public ShapePolyRuler(
         ImGearDoublePoint imageLocation
         , ImGearARTPolyRuler mark 
         , Parameters parameters
         , RenderShapeConverter converter)
      {
         this.imageLocation = imageLocation;
         this.mark = mark;
         this.converter = converter;
         this.parameters = parameters;
      }

      public ImGearARTMarkHitTest Eval()
      {
         Point polyPoint = Hit.YMath.ToPoint(converter.IntPoint((IImGearDoublePoint)this.imageLocation));

         ImGearPoint[][] points = XAMLPolyRulerVisual.Points(mark, converter);

         for (int i = 0; i < points.Length; i++)
         {
            // A list of n points yields n-1 segments, so a list with one point yields none.
            for (int j = 0; j < points[i].Length - 1; j++)
            {
               Point[] polyPoints = { 
                                       Hit.YMath.ToPoint((IImGearPoint)points[i][j]), 
                                       Hit.YMath.ToPoint((IImGearPoint)points[i][j + 1])
                                    };
               Hit.PointInClosedLine pointInLine = new Hit.PointInClosedLine(polyPoint, polyPoints, mark.Width);
               if (pointInLine.Eval() == true)
               {
                  return ImGearARTMarkHitTest.Fill;
               }
            }
         }

         // string
         ImGearARTText strText = XAMLPolyRulerVisual.Text(mark, converter, parameters);

         // These are the label rectangle's four corners, using the orientation-adjusted width and
         // height that Text returns. The rectangle is built either way but counts only when the
         // label is shown.
         Point[] textPoints = {   
                                 new Point(strText.X, strText.Y),
                                 new Point(strText.X + strText.Width, strText.Y),
                                 new Point(strText.X + strText.Width, strText.Y + strText.Height),
                                 new Point(strText.X, strText.Y + strText.Height)
                              };

         Hit.PointInClosedPolygon pointInClosedPolygon = new Hit.PointInClosedPolygon(polyPoint, textPoints);
         if (mark.IsLabelVisible && pointInClosedPolygon.Eval())
         {
            return ImGearARTMarkHitTest.Fill;
         }

         return ImGearARTMarkHitTest.Interior;
      }
   }
}
