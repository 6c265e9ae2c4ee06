/*
 * Handles a drag-to-select gesture on an annotation page. Finish draws the dragged rectangle.
 * Cancel passes to mAnnotator.P each mark of mPage that lies wholly inside the rectangle, then
 * removes the drawing. Both methods act only when InteractionLimiter.IsOutsideImage is false for
 * the first converted point, and they share one painter styled by J.GetSelectionStyle().
 */
using System.Windows;
using System.Windows.Controls;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows;
using ImageGear.Windows.Controls;
using TestControllers;
using sysMath = System.Math;

namespace Drarivan.ImagineXpressSharePointKit.Web {
    internal class SelectionLimiterStateController : AnnotatorMarkState {
        private SelectionRectanglePainter rectanglePainter;

        public SelectionLimiterStateController(global::A.KEF annotatorManager, ImGearARTPage artPage) : base(annotatorManager, artPage) {
            rectanglePainter = new SelectionRectanglePainter(annotatorManager.J.GetSelectionStyle());
        }

        /// <summary>
        /// Create rectangle
        /// </summary>
        /// <param name="points">Points coordinates</param>
        /// <param name="zoomState">Flag to distingush zooming</param>
        public override void Finish(ImGearPoint[] points, bool zoomState) {
            // The image test uses the converted points, but the rectangle is painted from the
            // points as received.
            ImGearPoint[] point = ConvertPoint(points);

            if (!InteractionLimiter.IsOutsideImage(point[0])) {
                rectanglePainter.Paint(mAnnotator.J, points);
            }
        }
        /// <summary>
        /// Find the marks
        /// </summary>
        /// <param name="points">Array of click points</param>
        /// <param name="zoomState"> Flag to distingush zooming</param>
        public override void Cancel(ImGearPoint[] points, bool zoomState) {

            // Needs at least one point; with only one point, no mark is tested.
            ImGearPoint[] point = ConvertPoint(points);
            try {
                if (!InteractionLimiter.IsOutsideImage(point[0])) {
                    foreach (ImGearARTMark mark in mPage) {
                        if (point.Length > 1) {
                            // Min and Max make drag direction irrelevant: (50,40) and (10,20) span
                            // 10..50 by 20..40, so a mark with Left,Top,Right,Bottom 15,25,45,35
                            // passes and one reaching Right 55 is skipped.
                            if (mark.Bounds.Left >= sysMath.Min(point[0].X, point[1].X) &&
                                mark.Bounds.Top >= sysMath.Min(point[0].Y, point[1].Y) &&
                                mark.Bounds.Right <= sysMath.Max(point[0].X, point[1].X) &&
                                mark.Bounds.Bottom <= sysMath.Max(point[0].Y, point[1].Y)) {
                                if (mAnnotator.J != null) {
                                    if (mAnnotator.J.MF != null && mPage != null) {
                                        mAnnotator.P(mPage, mark, false);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (ImGearARTAccessDeniedException) {
                // Access denial ends the loop, and marks already passed to P stay that way.
                System.Diagnostics.Debug.WriteLine("Checkout denied");
            }
            // Placed after the try, so the rectangle is removed whether or not any mark matched.
            rectanglePainter.ClearRectangle(mAnnotator.J);
        }
    }
}
