/*
 * Draws a styled selection rectangle on one Canvas that is layered into an annotator control's
 * Viewer. Paint attaches the canvas if it is absent and redraws the rectangle. ClearRectangle
 * empties and detaches the canvas, and a later Paint reattaches it.
 */
using System.Windows.Controls;
using ImageGear.Core;
using System.Windows;
using ImageGear.Windows.Controls;
using ImageGear.ART;
using sysMath = System.Math;
using System.Windows.Shapes;

namespace Drarivan.ImagineXpressSharePointKit.Web {
    internal class SelectionRectanglePainter {
        private Canvas canvas = new Canvas();
        private Style rectStyle;

        public SelectionRectanglePainter(Style rectStyle) {
            this.rectStyle = rectStyle;
        }

        public void Paint(global::A.LEF annotatorControl, ImGearPoint[] points) {
            if (annotatorControl == null || annotatorControl.Viewer == null) {
                return;
            }
            // Keeps the canvas from being added twice across repeated Paint calls.
            if (!annotatorControl.Viewer.Children.Contains(canvas))
                annotatorControl.Viewer.Children.Add(canvas);
            // With fewer than two points, the canvas is left empty.
            canvas.Children.Clear();
            DrawRectangle(points);
        }

        public void ClearRectangle(global::A.LEF annotatorControl) {
            if (annotatorControl == null || annotatorControl.Viewer == null) {
                return;
            }
            canvas.Children.Clear();
            annotatorControl.Viewer.Children.Remove(canvas);
        }

        private void DrawRectangle(ImGearPoint[] points) {
            if (points.Length > 1) {
                Rectangle rectangle = new Rectangle();
                // Not hit-testable, so clicks reach the viewer beneath.
                rectangle.IsHitTestVisible = false;
                Canvas.SetLeft(rectangle, sysMath.Min(points[0].X, points[1].X));
                Canvas.SetTop(rectangle, sysMath.Min(points[0].Y, points[1].Y));
                // The +1 counts both end pixels: (10,20) to (50,40) gives a 41 by 21 rectangle at
                // (10,20), and a click without movement still yields 1 by 1.
                rectangle.Width = sysMath.Abs(points[1].X - points[0].X) + 1;
                rectangle.Height = sysMath.Abs(points[1].Y - points[0].Y) + 1;
                rectangle.Style = rectStyle;
                canvas.Children.Add(rectangle);
            }
        }
    }
}
