/*
 * Builds the WPF drawing of a poly ruler mark, along with the geometry its hit test uses. Points
 * turns the selection points into the ruler path plus a tick at each end. Text builds the label
 * mark with measured, orientation-adjusted bounds. ShapePolyRuler calls both, so drawing and hit
 * testing agree. MakeUIElement adds a canvas holding the path and ticks, then adds the label when
 * IsLabelVisible is set. Format sums the segment lengths, optionally scaled by aspect ratio and
 * image resolution, and appends the mark's label.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display.Wpf;

namespace ImageGear.Display.Wpf
{
   internal class XAMLPolyRulerVisual : VisualBase<ART.ImGearARTPolyRuler, object>
   {
      public XAMLPolyRulerVisual(ART.ImGearARTPolyRuler mark, Parameters parameters, RenderShapeConverter converter)
         : base(mark, parameters, converter)
      {
      }

      #region Members

      public static ImGearPoint[][] Points( ImGearARTPolyRuler mark, RenderShapeConverter converter)
      {
         IList<ImGearPoint> selection = mark.SelectionPoints;
         // A tick needs a segment to lie across, so ticks are built only with two or more points;
         // with fewer, the result holds a single list.
         bool isLinesPresent = selection.Count > 1 ? true : false;

         ImGearPoint[][] points = new ImGearPoint[isLinesPresent == true ? 3 : 1][];
         
         // The converter turns the tick lengths into drawing distances, while the path points are
         // copied unchanged.
         double lineStart = converter.Distance((double)mark.StartLineLength);
         double lineEnd = converter.Distance((double)mark.EndLineLength);

         points[0] = new ImGearPoint[selection.Count];

         for (int i = 0; i < selection.Count; i++)
         {
            points[0][i] = selection[i];
         }

         if (isLinesPresent)
         {
            // points[1] crosses the first segment at the first point, and points[2] crosses the
            // last segment at the last point, with its direction taken from the last point towards
            // the one before it.
            points[1] = Lines(selection[0], selection[1], lineStart);
            points[2] = Lines(selection[selection.Count - 1], selection[selection.Count - 2], lineEnd);
         }

         return points;
      }

      public static ImGearARTText Text(ImGearARTPolyRuler mark, RenderShapeConverter conv, Parameters parameters)
      {
         string marktext = Format(mark, parameters);

         // The text mark starts with default bounds, which are filled in below once the text has
         // been measured.
         ImGearARTText textMark = new ImGearARTText(default(ImGearRectangle), 
            marktext, 
            mark.Color, 
            ImGearARTTextType.WindowsFormat,
            mark.Opacity,
            null,
            null,
            false,
            0,
            mark.FontName,
            mark.FontSize,
            mark.FontStyleART,
            null,
            null);

         Size size = A.XOE.CB(textMark, conv.QC);

         double width = conv.Distance(size.Width);
         double height = conv.Distance(size.Height);

         ImGearPoint p = Text(mark);

         var orientation = conv.Orientation;

         // For these four orientations, the width and height are swapped.
         if ( orientation == ImGearOrientationModes.LEFT_BOTTOM
             || orientation == ImGearOrientationModes.LEFT_TOP
             || orientation == ImGearOrientationModes.RIGHT_BOTTOM
             || orientation == ImGearOrientationModes.RIGHT_TOP)
         {
            double t1 = width;
            width = height;
            height = t1;
         }
         
         textMark.X = p.X;
         textMark.Y = p.Y;
         // Sizes are truncated and then padded by one; e.g. 40.7 becomes 41, and 40.0 also becomes
         // 41.
         textMark.Width = (int)width + 1;
         textMark.Height = (int)height + 1;

         return textMark;
      }

      #endregion Members

      #region Visual members

      protected override object MakeUIElement(System.Collections.Generic.IList<UIElement> uiElements)
      {
         Ruler(uiElements);

         if (Mark.IsLabelVisible)
         {
            Text(uiElements);
         }

         return null;
      }

      private void Ruler(System.Collections.Generic.IList<UIElement> uiElements)
      {
         var formedPoints = Points(Mark, Converter);

         int width = Converter.Int32(Mark.Width);

         // One canvas holds the path and both ticks. Its opacity applies to them as a group while
         // each stroke uses alpha 255, so overlapping strokes do not darken each other.
         Canvas cv = new Canvas();
         cv.Tag = typeof(ART.ImGearARTPolyRuler).Name;
         cv.Opacity = (Mark.Opacity / 255.0f);

         for (int i = 0; i < formedPoints.Length; i++)
         {
            Converter.Points(formedPoints[i]);

            // List 0 is the ruler path, drawn as one polyline; lists 1 and 2 are the two-point end
            // ticks.
            if (i == 0)
            {
               Polyline polyline = new Polyline();
               foreach (ImGearPoint P in formedPoints[i])
               {
                  polyline.Points.Add(new Point(P.X, P.Y));
               }
               polyline.StrokeThickness = Converter.Int32(Mark.Width);
               polyline.Stroke = new SolidColorBrush(ImGearColorTools.CreateBrush(255, Mark.Color));
               SetDashPattern(polyline.StrokeDashArray, Mark.Style);
                
               // Cap and join styles other than the ones handled keep the WPF defaults, and the
               // ticks below follow the same rules.
               switch (Mark.CapStyle)
               {
                  case ART.ImGearARTCapStyle.Butt:
                     polyline.StrokeStartLineCap = PenLineCap.Flat;
                     polyline.StrokeEndLineCap = PenLineCap.Flat;
                     polyline.StrokeDashCap = PenLineCap.Flat;
                     break;
                  case ART.ImGearARTCapStyle.Round:
                     polyline.StrokeStartLineCap = PenLineCap.Round;
                     polyline.StrokeEndLineCap = PenLineCap.Round;
                     polyline.StrokeDashCap = PenLineCap.Round;
                     break;
               }

               switch (Mark.JoinStyle)
               {
                  case ART.ImGearARTJoinStyle.Miter:
                     polyline.StrokeLineJoin = PenLineJoin.Miter;
                     break;
                  case ART.ImGearARTJoinStyle.Round:
                     polyline.StrokeLineJoin = PenLineJoin.Round;
                     break;
               }

               cv.Children.Add(polyline);
            }
            else
            {
               // Each tick comes from A.RQE.UB, given the tick's two points, the converted width,
               // alpha 255 and the mark colour. It then receives the same dash, cap and join
               // settings as the path.
               Line l1 = A.RQE.UB(formedPoints[i][0], formedPoints[i][1], width, 255, Mark.Color);

               SetDashPattern(l1.StrokeDashArray, Mark.Style);

               switch (Mark.CapStyle)
               {
                  case ART.ImGearARTCapStyle.Butt:
                     l1.StrokeStartLineCap = PenLineCap.Flat;
                     l1.StrokeEndLineCap = PenLineCap.Flat;
                     l1.StrokeDashCap = PenLineCap.Flat;
                     break;
                  case ART.ImGearARTCapStyle.Round:
                     l1.StrokeStartLineCap = PenLineCap.Round;
                     l1.StrokeEndLineCap = PenLineCap.Round;
                     l1.StrokeDashCap = PenLineCap.Round;
                     break;
               }

               switch (Mark.JoinStyle)
               {
                  case ART.ImGearARTJoinStyle.Miter:
                     l1.StrokeLineJoin = PenLineJoin.Miter;
                     break;
                  case ART.ImGearARTJoinStyle.Round:
                     l1.StrokeLineJoin = PenLineJoin.Round;
                     break;
               }
               
               cv.Children.Add(l1);
            }
         }

         uiElements.Add(cv);
      }

      private void Text(System.Collections.Generic.IList<UIElement> uiElements)
      {
         // The label is built by the same Text overload that ShapePolyRuler uses for its hit
         // rectangle, then handed to A.XOE together with the parameters and Converter.QC.
         ImGearARTText points = Text(Mark, Converter, this.Parameters);
         new A.XOE(points, Parameters, Converter.QC).O(uiElements);
      }
      #endregion Visual members

      #region Private members

      /// <summary>
      /// Returns a segment through start that is perpendicular to start-to-end. Its two ends are
      /// start offset in each direction by the perpendicular of end minus start, scaled by half of
      /// lineHeight.
      /// </summary>
      private static ImGearPoint[] Lines(ImGearPoint start, ImGearPoint end, double lineHeight)
      {
         double[] v1 = { start.X, start.Y };
         double[] v2 = { end.X, end.Y };
         
         double[] v3 = Hit.YMath.Perpendicular(Hit.YMath.Subtract(v2, v1));

         double[] v3Neg = Hit.YMath.Multiply(v3, -1.0);

         double[] v3Lh = Hit.YMath.Multiply(v3, lineHeight / 2.0);
         double[] v3Neglh = Hit.YMath.Multiply(v3Neg, lineHeight / 2.0);

         ImGearPoint[] points = {
            Hit.YMath.ToImGearPoint(Hit.YMath.Add(v1, v3Lh)),
            Hit.YMath.ToImGearPoint(Hit.YMath.Add(v1, v3Neglh))
         };
         
         return points;
      }

      /// <summary>
      /// Anchors the label at whichever of the first and last selection points has the larger Y,
      /// with ties going to the last point, then adds 5 to both X and Y. Intermediate points are
      /// ignored.
      /// </summary>
      private static ImGearPoint Text(ImGearARTPolyRuler mark)
      {
         ImGearPoint res;
         res = new ImGearPoint();

         IList<ImGearPoint> points = mark.SelectionPoints;
         ImGearPoint start = points[0];
         ImGearPoint end = points[points.Count - 1];

         // For example, start (10,50) with end (80,20) lands where X becomes the smaller X, giving
         // (10,50), the start point. Start (80,20) with end (10,50) also gives (10,50), this time
         // the end point.
         res.X = System.Math.Max(start.X, end.X);
         if (start.X > end.X)
         {
            if (start.Y > end.Y)
               res.Y = System.Math.Max(start.Y, end.Y);
            else
            {
               res.Y = System.Math.Max(start.Y, end.Y);
               res.X = System.Math.Min(start.X, end.X);
            }
            
         }
         else
         {
            if (start.Y > end.Y)
            {
               res.Y = System.Math.Max(start.Y, end.Y);

               if (start.X < end.X)
                  res.X = System.Math.Min(start.X, end.X);
            }
            else
            {
               res.Y = System.Math.Max(start.Y, end.Y);
            }
         }

         // move out of the line a little bit
         res.Y = res.Y + 5;
         res.X = res.X + 5;

         return res;
      }

      /// <summary>
      /// Measures the ruler as the sum of its segment lengths and formats it together with the
      /// label; a single selection point gives a length of 0.
      /// </summary>
      private static string Format(ImGearARTPolyRuler mark, Parameters parameters)
      {
         string retStr;

         double length = 0;
         IList<ImGearPoint> selection = mark.SelectionPoints;

         for (int i = 0; i < selection.Count - 1; i++)
         {
            double tX = 0, tY = 0;

            // When all four aspect values are zero, the raw distances are used; otherwise each
            // axis distance is scaled by its numerator over its denominator.
            if (mark.AspectNumeratorX == 0 && mark.AspectDenominatorX == 0 && mark.AspectNumeratorY == 0 && mark.AspectDenominatorY == 0)
            {
               tX = System.Math.Abs(selection[i].X - selection[i + 1].X);
               tY = System.Math.Abs(selection[i].Y - selection[i + 1].Y);
            }
            else
            {
               tX = System.Math.Abs(selection[i].X - selection[i + 1].X) * (double)mark.AspectNumeratorX / mark.AspectDenominatorX;
               tY = System.Math.Abs(selection[i].Y - selection[i + 1].Y) * (double)mark.AspectNumeratorY / mark.AspectDenominatorY;

               if (parameters != null)
               {
                  // With AspectKind Mark and a known image resolution, each axis is also
                  // multiplied by the normalised resolution's denominator over its numerator and
                  // then divided by 39.37.
                  if (parameters.AspectKind == ImGearARTAspectKind.Mark)
                  {
                     if (parameters.ImageResolution != null)
                     {
                        ImGearResolution res = ImGearARTPolyRuler.NormalizeResolution(parameters.ImageResolution);
                        tX *= res.XDenominator / (double)res.XNumerator;
                        tY *= res.YDenominator / (double)res.YNumerator;
                        
                        tX /= 39.37;
                        tY /= 39.37;
                     }
                  }
               }
            }

            // For example, with no aspect ratio, a segment from (0,0) to (3,4) adds 5.
            double segmentLength = System.Math.Sqrt((tX * tX) + (tY * tY));
            length += segmentLength;
         }

         string precisionFormat = "";

         precisionFormat += "0.";
         // Decimals are clamped to the range 0 through 10. Precision 2 gives "0.00", so a length
         // of 123.456 prints as 123.46 with the current culture's decimal separator; 0 or less
         // rounds to a whole number.
         int decimals = System.Math.Min(mark.Precision, 10);

         if (decimals < 0)
            decimals = 0;

         while (decimals-- > 0)
            precisionFormat += "0";
         
         retStr = length.ToString(precisionFormat, System.Globalization.CultureInfo.CurrentCulture);

         // In the label, %u is removed and %s becomes ": "; e.g. the label "cm%u" with length
         // 123.46 yields "123.46 cm".
         string labeltext = mark.Label;
         labeltext = labeltext.Replace("%u", string.Empty);
         labeltext = labeltext.Replace("%s", ": ");
         retStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", retStr, labeltext);

         return retStr;
      }
      #endregion Private members
   }

}
