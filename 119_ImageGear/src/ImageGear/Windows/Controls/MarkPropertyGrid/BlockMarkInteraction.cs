/*
 * Moves annotation marks by the offset between the first two points of a finished drag. A mark
 * passed to the constructor is moved alone. With none, every selected mark the user may view and
 * move is shifted by one shared offset. That offset is first clamped against the box around the
 * selected viewable marks. Finish does all the work, and Cancel leaves every mark where it was.
 */
using System;
using System.Linq;
using ImageGear.Core;
using ImageGear.ART;
using TestControllers;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    internal class BlockMarkInteraction : AnnotatorMarkState
    {
        /// <summary>
        /// Target of a single-mark move; when null, Finish acts on the page's selection instead.
        /// </summary>
        ImGearARTMark block;

        public BlockMarkInteraction(global::A.KEF view, ImGearARTPage markList, ImGearARTMark blockMark)
            : base(view, markList)
        {
            block = blockMark;
        }

        public override void Finish(ImGearPoint[] points, Boolean useShift)
        {
            ImGearPoint[] limitedPoints = ConvertPoint(points);
            int dx = 0;
            int dy = 0;
            // Fewer than two converted points leave dx and dy at 0, so nothing is moved and the
            // closing call on mAnnotator is skipped.
            if (limitedPoints.Length > 1) {
                dx = limitedPoints[1].X - limitedPoints[0].X;
                dy = limitedPoints[1].Y - limitedPoints[0].Y;

                // Clamping applies only to the selection move; a single block mark is moved by the
                // raw offset.
                if (block == null)
                {
                    IImGearRectangle r = LimitInteractionArea();
                    InteractionLimiter.Clamp(r, ref dx, ref dy);
                }
            }
            // A zero offset, including one reduced to zero by clamping, skips both the move and
            // the closing call.
            if (dx != 0 || dy != 0)
            {
                if (block != null)
                {
                    // Both View and Move rights are required; without them the block stays put,
                    // though the closing call still runs.
                    if (AnnotationIsAccessAllowed(ImGearARTAccessRights.View | ImGearARTAccessRights.Move, block))
                    {
                        block.Move(dx, dy);
                    }
                }
                else
                {
                    // Move all the selected marks using the same offset
                    foreach (ImGearARTMark m in mPage)
                    {
                        if (AnnotationIsAccessAllowed(ImGearARTAccessRights.View | ImGearARTAccessRights.Move, m))
                        {
                            if (mPage.MarkIsSelected(m))
                            {
                                m.Move(dx, dy);
                            }
                        }
                    }
                }
                mAnnotator.J.JF(true);
            }
        }

        /// <summary>
        /// Computes the bounding rectangle of the selected, visible marks
        /// </summary>
        /// <returns></returns>
        private IImGearRectangle LimitInteractionArea()
        {
            // Stays null, and is returned as null, when no mark is both viewable and selected.
            ImGearRectangle rect = null;
            foreach (ImGearARTMark m in mPage)
            {
                if (AnnotationIsAccessAllowed(ImGearARTAccessRights.View, m))
                {
                    if (mPage.MarkIsSelected(m))
                    {
                        if (rect != null)
                        {
                            // Each further mark adds its top-left and bottom-right corners to the
                            // box started from the first mark's bounds.
                            rect.Join((IImGearPoint)new ImGearPoint(m.Bounds.Left, m.Bounds.Top));
                            rect.Join((IImGearPoint)new ImGearPoint(m.Bounds.Right, m.Bounds.Bottom));
                        }
                        else
                        {
                            rect = new ImGearRectangle(m.Bounds);
                        }
                    }
                }

            }
            return rect;
        }

        /// <summary>
        /// Empty because marks are only moved in Finish, so cancelling leaves them unchanged.
        /// </summary>
        public override void Cancel(ImGearPoint[] points, Boolean useShift)
        {
        }

    }
}
