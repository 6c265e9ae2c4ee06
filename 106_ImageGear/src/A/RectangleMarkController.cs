/*
 * Creates and resizes rectangle marks. CreateMark turns two corner points into an inclusive
 * rectangle on a Clone of the rectangle template. UpdateBounds applies new bounds one property at
 * a time and writes only values that differ. When the mark's access controller forbids moving, it
 * clamps negative sizes to zero. Access-denied errors raised while doing this are absorbed.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;

    internal class RectangleMarkController : ImGearARTFormsRectangleController {
        public RectangleMarkController() {
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // Corners may come in either order, and both edges are included. For example, (3,9)
            // and (8,2) give left 3, top 2, width 6 and height 8.
            ImGearRectangle rectangle = new ImGearRectangle(Math.Min(array[0].X, array[1].X), Math.Min(array[0].Y, array[1].Y), Math.Abs(array[1].X - array[0].X) + 1, Math.Abs(array[1].Y - array[0].Y) + 1);
            ImGearARTRectangle imGearARTRectangle = (ImGearARTRectangle)createData.Annotator.Templates.Rectangle.Clone();
            imGearARTRectangle.X = rectangle.Left;
            imGearARTRectangle.Width = rectangle.Width;
            imGearARTRectangle.Y = rectangle.Top;
            imGearARTRectangle.Height = rectangle.Height;
            return imGearARTRectangle;
        }

        public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle newBounds) {
            ImGearARTRectangle imGearARTRectangle = (ImGearARTRectangle)mark;
            try {
                // The restriction applies only when an access controller exists and it denies the
                // Move right for this mark.
                bool accessRestricted = (mark.AccessController != null) && !mark.AccessController.IsAccessAllowed(ImGearARTAccessRights.Move, mark);
                // Each property is assigned only when it changes, so unchanged values are never
                // written.
                if (imGearARTRectangle.X != newBounds.Left) {
                    imGearARTRectangle.X = newBounds.Left;
                }
                if (imGearARTRectangle.Y != newBounds.Top) {
                    imGearARTRectangle.Y = newBounds.Top;
                }
                if (imGearARTRectangle.Width != newBounds.Width) {
                    // When moving is restricted, a negative width such as -5 becomes 0. Without
                    // the restriction, negative values are stored unchanged.
                    if (accessRestricted && newBounds.Width < 0) {
                        imGearARTRectangle.Width = 0;
                    } else {
                        imGearARTRectangle.Width = newBounds.Width;
                    }
                }
                if (imGearARTRectangle.Height != newBounds.Height) {
                    if (accessRestricted && newBounds.Height < 0) {
                        imGearARTRectangle.Height = 0;
                    } else {
                        imGearARTRectangle.Height = newBounds.Height;
                    }
                }
            } catch (ImGearARTAccessDeniedException) {
            }
        }
    }
}
