/*
 * Creates and resizes text stamp marks. CreateMark turns two corner points into an inclusive
 * rectangle on a Clone of the annotator's stamp template. It sets the stamp text to the current
 * local date and time, and in legacy appearance mode it makes the text red. UpdateBounds copies
 * new bounds straight onto the mark.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;

    internal class TextStampController : ImageGear.ART.Forms.ImGearARTFormsRectangleController {
        public TextStampController() {
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // Corners may come in any order, and both edges are included. For example, (5,5) and
            // (1,2) give left 1, top 2, width 5 and height 4.
            ImGearRectangle rectangle = new ImGearRectangle(Math.Min(array[0].X, array[1].X), Math.Min(array[0].Y, array[1].Y), Math.Abs(array[1].X - array[0].X) + 1, Math.Abs(array[1].Y - array[0].Y) + 1);
            ImGearARTTextStamp imGearARTTextStamp = (ImGearARTTextStamp)createData.Annotator.Templates.Stamp.Clone();
            imGearARTTextStamp.X = rectangle.Left;
            imGearARTTextStamp.Width = rectangle.Width;
            imGearARTTextStamp.Y = rectangle.Top;
            imGearARTTextStamp.Height = rectangle.Height;
            // Replaces any template text with the current local date and time, formatted by the
            // current culture's default DateTime format.
            imGearARTTextStamp.Text = DateTime.Now.ToString();
            if (ImGearART.IsLegacyAppearanceModeEnabled) {
                // Only the text color changes in legacy mode; the rest of the template's
                // appearance is kept.
                imGearARTTextStamp.TextColor = new ImGearRGBQuad(255, 0, 0);
            }
            return imGearARTTextStamp;
        }

        public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle newBounds) {
            // The bounds are copied as given, with no reordering or clamping.
            ImGearARTTextStamp imGearARTTextStamp = (ImGearARTTextStamp)mark;
            imGearARTTextStamp.X = newBounds.Left;
            imGearARTTextStamp.Y = newBounds.Top;
            imGearARTTextStamp.Width = newBounds.Width;
            imGearARTTextStamp.Height = newBounds.Height;
        }
    }
}
