/*
 * Builds and resizes encryption marks from a dragged rectangle. CreateMark turns two corner points
 * into an inclusive rectangle and applies it to a copy of the annotator's encryption template.
 * UpdateBounds writes new bounds directly onto an existing mark.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;

    internal class EncryptionController : ImGearARTFormsRectangleController {
        public EncryptionController() {
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // The corners may come in any order, and width and height count both edge pixels. For
            // example, (10,20) and (4,25) give left 4, top 20, width 7 and height 6.
            ImGearRectangle rectangle = new ImGearRectangle(Math.Min(array[0].X, array[1].X), Math.Min(array[0].Y, array[1].Y), Math.Abs(array[1].X - array[0].X) + 1, Math.Abs(array[1].Y - array[0].Y) + 1);
            // Starts from the annotator's encryption template through Clone, then overwrites only
            // the position and size.
            ImGearARTEncryption imGearARTEncryption = (ImGearARTEncryption)createData.Annotator.Templates.Encryption.Clone();
            imGearARTEncryption.X = rectangle.Left;
            imGearARTEncryption.Width = rectangle.Width;
            imGearARTEncryption.Y = rectangle.Top;
            imGearARTEncryption.Height = rectangle.Height;
            return imGearARTEncryption;
        }

        public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle newBounds) {
            // The bounds are copied as given, with no reordering or clamping.
            ImGearARTEncryption imGearARTEncryption = (ImGearARTEncryption)mark;
            imGearARTEncryption.X = newBounds.Left;
            imGearARTEncryption.Y = newBounds.Top;
            imGearARTEncryption.Width = newBounds.Width;
            imGearARTEncryption.Height = newBounds.Height;
        }
    }
}
