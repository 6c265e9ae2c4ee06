/*
 * Draws a point mark as a filled circle centred on the spot that ShapePoint hit-tests.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.Core;

namespace ImageGear.Display.Wpf
{
   internal class XAMLPointVisual : VisualBase<ART.ImGearARTPoint, object>
   {

      public XAMLPointVisual(ART.ImGearARTPoint mark, Parameters parameters, RenderShapeConverter converter)
         : base(mark, parameters, converter)
      {
      }

      protected override object MakeUIElement(System.Collections.Generic.IList<UIElement> uiElements)
      {
         Ellipse point = new Ellipse();
         int width = Converter.Int32(Mark.Width);
         
         IImGearDoublePoint p = Converter.Point(new ImGearDoublePoint(Mark.X, Mark.Y));

         // move the ellipse to its location
         Canvas.SetLeft(point, (p.X - width / 2.0));
         Canvas.SetTop(point, (p.Y - width / 2.0));
         // The position uses the converted width before it becomes the diameter 2*width-1, which
         // is at least 2; e.g. width 4 puts the left edge at p.X-2 with diameter 7, so the circle
         // is centred at p.X+1.5.
         width = 2 * width - 1;

         if (width <= 1)
            width = 2;

         point.Width = width;
         point.Height = width;

         Color brush = ImGearColorTools.CreateBrush(Mark.Opacity, Mark.Color);

         point.Fill = new SolidColorBrush(brush);

         uiElements.Add(point);
         // The method returns null, and the circle reaches the caller only through uiElements.
         return null;
      }
   }
}
