/*
 * Controls rich-text marks drawn with the mouse. While the user drags, DrawPreview paints a gray
 * box with a black outline between the two points. On release, CreateMark clones the annotator's
 * rich-text template, places it in the same inclusive rectangle and turns it to the page's
 * orientation; in legacy appearance mode it also makes the mark fully opaque and removes its
 * border. UpdateBounds writes an edited rectangle back into the mark.
 */
using System;
using ImageGear.ART;
using System.Drawing;
using ImageGear.Core;
using ImageGear.ART.Forms;
using System.Collections.Generic;

namespace A
{
   internal class ImGearARTFormsRichTextController : ImageGear.ART.Forms.ImGearARTFormsRectangleController
   {
      // Constructors
      public ImGearARTFormsRichTextController() { }

      // ImGearARTFormsMarkController interface
      public override void DrawPreview(IEnumerable<ImGearPoint> points,
                                        ImGearARTFormsPreviewData previewData)
      {
          // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);
         // The preview uses the same Min and Abs+1 arithmetic as CreateMark, so the box shown
         // matches the mark's final bounds: for (3,3) and (0,8), both give left 0, top 3, width 4
         // and height 6.
         DrawBoundRectangle(previewData.Graphics, allPoints);
      } // DrawPreview

      public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points,
                                                ImGearARTFormsCreateMarkData createData)
      {
         // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);

         // create the bounding rectangle
         ImGearRectangle boundRect = new ImGearRectangle(Math.Min(allPoints[0].X, allPoints[1].X),
                                                         Math.Min(allPoints[0].Y, allPoints[1].Y),
                                                         Math.Abs(allPoints[1].X - allPoints[0].X) + 1,
                                                         Math.Abs(allPoints[1].Y - allPoints[0].Y) + 1);

         // copy an instance of the current richtext template
         ImGearARTRichText currentMark =
            (ImGearARTRichText)createData.Annotator.Templates.RichText.Clone();
         currentMark.X = boundRect.Left;
         currentMark.Width = boundRect.Width;
         currentMark.Y = boundRect.Top;
         currentMark.Height = boundRect.Height;
         // The orientation comes from the annotator page's orientation through the inherited
         // GetTransposeOrientation, as it does for image marks.
         currentMark.Orientation = GetTransposeOrientation(createData.Annotator.Page.Orientation.Value);

         // Legacy mode sets opacity to 255 and drops any border the template carried; outside that
         // mode both are kept from the template.
         if (ImGearART.IsLegacyAppearanceModeEnabled)
         {
            currentMark.Opacity = 255;

            // Remove border decoration
            if (currentMark.Border != null)
            {
               currentMark.Border = null;
            }
         }

         return currentMark;
      } // CreateMark

      public override void UpdateBounds(ImGearARTMark mark,
                                        IImGearRectangle newBounds)
      {
         ImGearARTRichText currentMark = (ImGearARTRichText)mark;
         currentMark.X = newBounds.Left;
         currentMark.Y = newBounds.Top;
         currentMark.Width = newBounds.Width;
         currentMark.Height = newBounds.Height;
      } // UpdateBounds

      // This function takes a graphics context and 2 image points and draws bound rectangle.
      // The points list will always have 2 elements.
      private static void DrawBoundRectangle(Graphics graphics, ImGearPoint[] points)
      {
         SolidBrush interiorBrush = new SolidBrush(Color.Gray);
         // note: add plus small one to follow mark's set RectF method
         graphics.FillRectangle(interiorBrush, Math.Min(points[0].X, points[1].X),
                                                Math.Min(points[0].Y, points[1].Y),
                                                Math.Abs(points[1].X - points[0].X) + 1,
                                                Math.Abs(points[1].Y - points[0].Y) + 1);

         // The outline is drawn after the fill, so the black edge stays visible on top of the gray
         // interior.
         Pen exteriorPen = new Pen(Color.Black);
         graphics.DrawRectangle(exteriorPen, Math.Min(points[0].X, points[1].X),
                                        Math.Min(points[0].Y, points[1].Y),
                                        Math.Abs(points[1].X - points[0].X) + 1,
                                        Math.Abs(points[1].Y - points[0].Y) + 1);

         // The brush and the pen are created for each call and disposed once both shapes have been
         // drawn.
         interiorBrush.Dispose();
         exteriorPen.Dispose();
      } // DrawBoundRectangle
   } // class ImGearARTFormsRichTextController
}
