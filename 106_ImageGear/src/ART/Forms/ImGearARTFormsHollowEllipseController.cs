/*
 * Builds, previews and resizes hollow-ellipse annotation marks from the points a user drags.
 * CreateMark sizes the annotator's HollowEllipse template to the box spanned by the first two
 * normalized points. DrawPreview draws that same box with the default preview color during the
 * drag, and UpdateBounds copies a later rectangle onto the mark.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.Forms;

namespace ART.Forms
{
    internal class ImGearARTFormsHollowEllipseController : ImageGear.ART.Forms.ImGearARTFormsRectangleController
    {
      public override ImGearARTMark CreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
      {
        ImGearPoint[] ellipsePoints = ImGearARTFormsMarkController.NormalizePoints(points);

        // Needs at least two points, and the box includes both ends: (40,5) and (10,20) give X 10,
        // Y 5, Width 31, Height 16.
        ImGearRectangle bounds = new ImGearRectangle(Math.Min(ellipsePoints[0].X, ellipsePoints[1].X), Math.Min(ellipsePoints[0].Y, ellipsePoints[1].Y),
          Math.Abs(ellipsePoints[1].X - ellipsePoints[0].X) + 1, Math.Abs(ellipsePoints[1].Y - ellipsePoints[0].Y) + 1);

        ImGearARTMark mark = (ImGearARTMark)createData.Annotator.Templates.HollowEllipse.Clone();

        ImGearARTHollowEllipse ellipseMark = ((ImGearARTHollowEllipse)mark);
        ellipseMark.X = bounds.Left;
        ellipseMark.Width = bounds.Width;
        ellipseMark.Y = bounds.Top;
        ellipseMark.Height = bounds.Height;

        // Legacy appearance mode replaces the template's border color with (255, 0, 0).
        if (ImGearART.IsLegacyAppearanceModeEnabled)
        {
          ellipseMark.BorderColor = new ImGearRGBQuad(255, 0, 0);
        }
        return mark;
      }


      public override void DrawPreview(IEnumerable<ImGearPoint> points, ImGearARTFormsPreviewData previewData)
      {
        DrawEllipseFeedback(previewData.Graphics, ImGearARTFormsMarkController.NormalizePoints(points));
      }

      /// <summary>
      /// No +1 is added here; the Width and Height of newBounds are used as given.
      /// </summary>
      public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle newBounds)
      {
        ImGearARTHollowEllipse ellipse = ((ImGearARTHollowEllipse)mark);

        ellipse.X = newBounds.Left;
        ellipse.Y = newBounds.Top;
        ellipse.Width = newBounds.Width;
        ellipse.Height = newBounds.Height;
      }

      internal static void DrawEllipseFeedback(Graphics dc, ImGearPoint[] points)
      {
        Pen pen = new Pen(ImGearARTFormsMarkController.DefaultPreviewColor);

        // This is the same Min and Abs+1 box as in CreateMark, so the preview outline matches the
        // mark that gets created.
        dc.DrawEllipse(pen, Math.Min(points[0].X, points[1].X), Math.Min(points[0].Y, points[1].Y), Math.Abs(points[1].X - points[0].X) + 1, Math.Abs(points[1].Y - points[0].Y) + 1);

        pen.Dispose();
      }
    }
}
