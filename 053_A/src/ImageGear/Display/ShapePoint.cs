/*
 * Hit-tests a point mark by checking whether a location lies within a circle around the dot
 * XAMLPointVisual draws; a hit gives Fill, anything else gives Interior.
 */
using System;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display.Wpf;

namespace ImageGear.Display
{
   internal class ShapePoint
   {
      private ImGearDoublePoint imageLocation;
      private ImGearARTPoint mark;
      private Parameters parameters;
      private RenderShapeConverter converter;

      public ShapePoint(
         ImGearDoublePoint imageLocation
         , ImGearARTPoint mark 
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
         int width = converter.Int32(mark.Width);
         IImGearDoublePoint p = converter.Point(new ImGearDoublePoint(mark.X, mark.Y));

         double relCoeff = 2;
         // adjust starts as the radius of the drawn ellipse, whose diameter is 2*width-1, or 2
         // when that is 1 or less; e.g. width 4 gives 3.5, so the centre below is p.X+1.5 and,
         // after relCoeff is added, the hit radius is 5.5.
         double adjust = (2 * width - 1 <= 1) ? 1 : width - 0.5;

         double new_X = p.X - width / 2.0 + adjust;
         double new_Y = p.Y - width / 2.0 + adjust;
         adjust += relCoeff;

         if (    System.Math.Pow(imageLocation.X - new_X, 2) 
               + System.Math.Pow(imageLocation.Y - new_Y, 2) <= adjust * adjust)
         {
            return ImGearARTMarkHitTest.Fill;
         }

         return ImGearARTMarkHitTest.Interior;
      }
   }
}
