/*
 * Builds and resizes typed-text annotation marks. CreateMark sizes the annotator's TypedText
 * template to the box between the first two normalized points, including both ends, the same way
 * as the hollow-ellipse controller. UpdateBounds copies a rectangle onto the mark with no +1.
 */
using System;
using System.Collections.Generic;

using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.Forms;

namespace ART.Forms
{
    internal class ImGearARTFormsTypedTextController : ImageGear.ART.Forms.ImGearARTFormsRectangleController
    {
      public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
      {
        ImGearPoint[] aPoints = ImGearARTFormsMarkController.NormalizePoints(points);
        // For example, (3,3) and (3,8) give X 3, Y 3, Width 1, Height 6.
        ImGearRectangle bounds = new ImGearRectangle(Math.Min(aPoints[0].X, aPoints[1].X), Math.Min(aPoints[0].Y, aPoints[1].Y),
          Math.Abs(aPoints[1].X - aPoints[0].X) + 1, Math.Abs(aPoints[1].Y - aPoints[0].Y) + 1);

        ImGearARTTypedText mark = (ImGearARTTypedText)createData.Annotator.Templates.TypedText.Clone();

        ImGearARTTypedText typedText = (ImGearARTTypedText)mark;
        typedText.X = bounds.Left;
        typedText.Width = bounds.Width;
        typedText.Y = bounds.Top;
        typedText.Height = bounds.Height;


        // In legacy appearance mode the text color is forced to (255, 0, 0), whatever the template
        // holds.
        if (ImGearART.IsLegacyAppearanceModeEnabled)
        {
          typedText.TextColor = new ImGearRGBQuad(255, 0, 0);
        }
        return typedText;
      }


      public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle newBounds)
      {
        ImGearARTTypedText typedTextMark = ((ImGearARTTypedText)mark);

        typedTextMark.X = newBounds.Left;
        typedTextMark.Y = newBounds.Top;
        typedTextMark.Width = newBounds.Width;
        typedTextMark.Height = newBounds.Height;
      }
    }
}
