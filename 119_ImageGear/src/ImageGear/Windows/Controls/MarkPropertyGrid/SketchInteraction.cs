/*
 * Draws a live preview of an annotation mark while it is being created, on a private Canvas laid
 * over the view. The constructor picks one drawing routine from the mark type. Each Apply clears
 * the canvas and redraws the whole shape from the full point list, so callers pass every point
 * gathered so far. Remove clears and detaches the canvas and drops the routine, after which Apply
 * still attaches the canvas but draws nothing. Every shape uses one colour, with its alpha taken
 * from the constructor argument, and none take hit tests, so the preview does not intercept mouse
 * input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Controls;
using ImageGear.Core;
using ImageGear.ART;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    internal class SketchInteraction
    {
        private delegate void DrawingMethod(ImGearPoint[] points);

        private Color color;

        private Canvas canvas = new Canvas();
        private DrawingMethod drawingMethod;
        /// <summary>
        /// Diameter, in view units, of the dot drawn for Pixel marks; nothing in the class changes
        /// it from 1.
        /// </summary>
        private float circleSize = 1;
        private Boolean closeShape;
        /// <summary>
        /// Largest gap between the last and first point at which an open shape is closed when
        /// closeShape is set; the constructor overwrites this default.
        /// </summary>
        private int maxDistance = 50;

        public SketchInteraction(ImGearARTMarkType type, Color color, byte alpha, Boolean isClosed, int maxDist)
        {
            closeShape = isClosed;
            maxDistance = maxDist;
            // The alpha argument replaces the colour's own alpha, so an opaque red with alpha 128
            // draws half transparent.
            this.color = Color.FromArgb(alpha, color.R, color.G, color.B);
            switch (type)
            {
                case ImGearARTMarkType.Line:
                case ImGearARTMarkType.Arrow:
                    drawingMethod = drawLine;
                    break;

                case ImGearARTMarkType.Freehand:
                case ImGearARTMarkType.OpenPolygon:
                case ImGearARTMarkType.FreehandLine:
                case ImGearARTMarkType.Polyline:
                    drawingMethod = drawOpenPolygon;
                    break;

                case ImGearARTMarkType.Pixel:
                    drawingMethod = drawPixel;
                    break;

                case ImGearARTMarkType.ParticleBrush:
                    drawingMethod = drawFreehand;
                    break;

                case ImGearARTMarkType.Ellipse:
                    drawingMethod = drawEllipse;
                    break;

                case ImGearARTMarkType.ClosedPolygon:
                    drawingMethod = drawClosedPolygon;
                    break;

                // Any other mark type is previewed as a filled rectangle.
                default:
                    drawingMethod = drawBlock;
                    break;
            }
        }

        public void Apply(ViewInteraction interaction, ImGearPoint[] interactionPoints)
        {
            if (interaction == null || interaction.view == null)
            {
                return;
            }

            // The canvas is added once and reused; the check stops repeated Apply calls from
            // adding it again.
            if (!interaction.view.Children.Contains(canvas))
            {
                interaction.view.Children.Add(canvas);
            }
            canvas.Children.Clear();
            if (drawingMethod != null)
            {
                drawingMethod(interactionPoints);
            }
        }

        public void Remove(ViewInteraction interaction)
        {
            if (interaction == null || interaction.view == null)
            {
                return;
            }

            canvas.Children.Clear();
            interaction.view.Children.Remove(canvas);

            // Clearing the routine makes later Apply calls draw nothing.
            drawingMethod = null;
        }

        private void drawBlock(ImGearPoint[] points)
        {
            if (points.Length > 1)
            {
                Rectangle r = new Rectangle();
                r.IsHitTestVisible = false;
                // Taking the minimum of the two corners gives a positive size for a drag in any
                // direction.
                Canvas.SetLeft(r, Math.Min(points[0].X, points[1].X));
                Canvas.SetTop(r, Math.Min(points[0].Y, points[1].Y));
                // The +1 makes both end pixels inclusive: corners (10,20) and (13,20) give width 4
                // and height 1.
                r.Width = Math.Abs(points[1].X - points[0].X) + 1;
                r.Height = Math.Abs(points[1].Y - points[0].Y) + 1;
                r.Fill = new SolidColorBrush(color);
                canvas.Children.Add(r);
            }
        }

        private void drawEllipse(ImGearPoint[] points)
        {
            if (points.Length > 1)
            {
                Ellipse e = new Ellipse();
                e.IsHitTestVisible = false;
                Canvas.SetLeft(e, Math.Min(points[0].X, points[1].X));
                Canvas.SetTop(e, Math.Min(points[0].Y, points[1].Y));
                e.Width = Math.Abs(points[1].X - points[0].X) + 1;
                e.Height = Math.Abs(points[1].Y - points[0].Y) + 1;
                e.Fill = new SolidColorBrush(color);
                int i = canvas.Children.Add(e);
            }
        }

        private void drawLine(ImGearPoint[] points)
        {
            // Only exactly two points draw a line; any other count draws nothing here, which is
            // how the short cases of the callers with fewer than two points stay empty.
            if (points.Length == 2)
            {
                Line l = new Line();
                l.IsHitTestVisible = false;
                l.X1 = points[0].X;
                l.Y1 = points[0].Y;
                l.X2 = points[1].X;
                l.Y2 = points[1].Y;
                l.Stroke = new SolidColorBrush(color);
                int i = canvas.Children.Add(l);
            }
        }

        private void drawClosedPolygon(ImGearPoint[] points)
        {
            // Two points cannot form an area, so they are previewed as a line; a single point
            // draws nothing.
            if (points.Length == 2)
            {
                drawLine(points);
            }
            else if (points.Length > 2)
            {
                // A Polygon joins the last point back to the first itself, so no closing point is
                // added.
                Polygon p = new Polygon();
                p.IsHitTestVisible = false;
                for (int n = 0; n < points.Length; n++)
                {
                    p.Points.Add(new Point((Int32)points[n].X, (Int32)points[n].Y));
                }

                p.Fill = new SolidColorBrush(color);
                int i = canvas.Children.Add(p);
            }
        }

        private void drawOpenPolygon(ImGearPoint[] points)
        {
            if (points.Length == 2)
            {
                drawLine(points);
            }
            else if (points.Length > 2)
            {
                // With a maxDistance of 50, a first point (0,0) and a last point (30,40) are 50
                // apart, so the shape is closed by repeating the first point; with a last point of
                // (30,41) it stays open. Closing is considered only from four points on.
                bool doClose = false;
                double distX, distY, dist;

                // if the set constraint applies, close the point shape
                if (closeShape && points.Length > 3)
                {

                    // calculate the vector between the points
                    distX = points[points.Length - 1].X - points[0].X;
                    distY = points[points.Length - 1].Y - points[0].Y;

                    // create a vector length
                    dist = Math.Sqrt(distX * distX + distY * distY);

                    // check the dist value against the constraint value
                    if (dist <= maxDistance)
                    {
                        doClose = true;
                    }

                }

                Polyline p = new Polyline();
                p.IsHitTestVisible = false;
                for (int n = 0; n < points.Length; n++)
                {
                    p.Points.Add(new Point((Int32)points[n].X, (Int32)points[n].Y));
                }

                // close a shape if necessary
                if (doClose)
                {
                    p.Points.Add(new Point((Int32)points[0].X, (Int32)points[0].Y));
                }

                p.Stroke = new SolidColorBrush(color);
                int i = canvas.Children.Add(p);
            }
        }

        private void drawPixel(ImGearPoint[] points)
        {
            if (points.Length > 0)
            {
                // Only the last point is drawn, so each Apply shows one dot at the current
                // position.
                ImGearPoint last = points[points.GetLength(0) - 1];
                Ellipse e = new Ellipse();
                e.IsHitTestVisible = false;
                float radius = circleSize / 2;
                // Offsetting by the radius centres the dot on the point, so X 10 gives a left edge
                // of 9.5.
                Canvas.SetLeft(e, last.X - radius);
                Canvas.SetTop(e, last.Y - radius);
                e.Width = circleSize;
                e.Height = circleSize;
                e.Fill = new SolidColorBrush(color);
                canvas.Children.Add(e);
            }
        }

        private void drawFreehand(ImGearPoint[] points)
        {
            // Two or fewer points fall back to drawLine, which draws only when there are exactly
            // two.
            if (points.Length <= 2)
            {
                drawLine(points);
            }
            else
            {
                // Three or more points are turned into one Path by FreeHandCreator in the preview
                // colour.
                Path p = FreeHandCreator.freeHandCreator(points, 0.6, this.color);
                p.IsHitTestVisible = false;
               int i = canvas.Children.Add(p);
            }
        }
    }
}
