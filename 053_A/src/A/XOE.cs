/*
 * Builds the WPF elements that draw a text annotation mark into a list of canvas children. I()
 * drives the work. When the mark auto-sizes, I() first measures the text with CB and rewrites the
 * mark's bounds. It then appends, in this order, a background rectangle or triangle callout, its
 * border, a StackPanel holding the TextBlock, an optional recoloured pin image and optional border
 * shading. BB sets the text's font, alignment offset, rotation, mirroring and clip from the pair
 * of orientations in Converter.P and Mark.Orientation. Mark bounds pass through Converter.K before
 * shapes are built, and the returned WOE passes the placed text back through Converter.L.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using ImGearARTFontStyle = ImageGear.ART.ImGearARTFontStyles;
namespace A
{
    /// <summary>
    /// Draws one ImGearARTText mark. Mark, Parameters and Converter are inherited rather than
    /// declared here, and every helper reads the mark's current state, so bounds changed through
    /// SetBounds in I() are seen by every step after it.
    /// </summary>
    class XOE : VOE<ImGearARTText, object>
    {
        /// <summary>
        /// Hands all three values to the base constructor and keeps no state of its own.
        /// </summary>
        public XOE(ImGearARTText mark, KPE parameters, QC converter) : base(mark, parameters, converter)
        {
        }
        /// <summary>
        /// Returns null without adding anything when Parameters.K is null. Otherwise it appends
        /// every element for the mark to canvasChildren and returns a WOE for where the text ended
        /// up; the text StackPanel follows the background and border and comes before the pin and
        /// shading.
        /// </summary>
        protected override object I(IList<UIElement> canvasChildren)
        {
            System.Windows.Controls.Canvas canvas = Parameters.K;
            if (canvas == null)
            {
                return null;
            }
            // rectangle1 is the mark's bounds after Converter.K; the background, pin and shading
            // are all laid out against it, and the auto-size step below may replace it.
            IImGearRectangle rectangle1 = (IImGearRectangle)Converter.K((IImGearRectangle)((ImGearARTMark)Mark).Bounds);
            ImGearOrientation imGearOrientation = ImGearOrientation.L(Converter.P, Mark.Orientation);
            // Measured text is truncated and given 2 extra units on each axis. For a measured size
            // of 80.6 by 15.2, n5 is 82 and n4 is 17; when AB says the combined orientation keeps
            // the axes, the box is 82 wide and 17 high, otherwise the two swap to 17 by 82 so
            // quarter-turned text still fits.
            if (Mark.AutoSize)
            {
                Size size = CB(Mark, Converter);
                int n5 = (int)size.Width + 2;
                int n4 = (int)size.Height + 2;
                if (AB(imGearOrientation.Value))
                {
                    rectangle1 = (IImGearRectangle)new ImGearRectangle(rectangle1.Left, rectangle1.Top, n5, n4);
                }
                else
                {
                    rectangle1 = (IImGearRectangle)new ImGearRectangle(rectangle1.Left, rectangle1.Top, n4, n5);
                }
                // The new box is taken back through Converter.L so padding can be added in the
                // same units as Mark.Bounds; with padding present, the padded result goes through
                // Converter.K again so rectangle1 includes it.
                ImGearRectangle imGearRectangle = new ImGearRectangle(Converter.L(rectangle1));
                ImGearARTThickness padding = Mark.Padding;
                // With padding equal to ImGearARTThickness(0), rectangle1 stays as measured;
                // otherwise width grows by Left + Right and height by Top + Bottom, so 82 wide
                // with 5 on each side becomes 92.
                if (padding != new ImGearARTThickness(0))
                {
                    ImGearRectangle bounds = ((ImGearARTMark)Mark).Bounds;
                    imGearRectangle = new ImGearRectangle(bounds.Left, ((ImGearARTMark)Mark).Bounds.Top, imGearRectangle.Width + padding.Left + padding.Right, imGearRectangle.Height + padding.Top + padding.Bottom);
                    rectangle1 = (IImGearRectangle)Converter.K((IImGearRectangle)imGearRectangle);
                }
                // Only width and height change, so auto-sizing keeps the top-left corner fixed.
                // This must happen before BB, which reads the bounds again to place the text, and
                // before WOE, which clamps to them.
                Mark.SetBounds(((ImGearARTMark)Mark).Bounds.Left, ((ImGearARTMark)Mark).Bounds.Top, imGearRectangle.Width, imGearRectangle.Height);
            }
            // A null shape is reported as InvalidARTMarkDefinition through
            // ImGearException.ThrowError; AddBorder needs a non-null shape.
            System.Windows.Shapes.Shape shape = AddBackgroundShape(canvasChildren, rectangle1);
            if (shape == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.InvalidARTMarkDefinition, KRE.B(1));
            }
            // For a triangle callout polygon this adds separate polylines; for the rectangle it
            // strokes the shape itself.
            AddBorder(canvasChildren, shape);
            // BB positions the StackPanel, not the TextBlock, on the canvas. WOE later reads
            // Canvas.GetLeft and GetTop of the TextBlock's Parent, so the TextBlock has to remain
            // the StackPanel's direct child.
            System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();
            StackPanel stackPanel = new StackPanel();
            stackPanel.Children.Add((UIElement)textBlock);
            canvasChildren.Add((UIElement)stackPanel);
            textBlock.Text = Mark.ActualText;
            // Text colour uses TextColor with TextOpacity, while the fill and border use Opacity.
            textBlock.Foreground = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.TextOpacity, Mark.TextColor));
            // GetTextOffset makes the same choice when it measures the text; if one side changes
            // and not the other, the measured size will not match what the TextBlock draws.
            if (Mark.TextTrimming == ImGearARTTextTrimming.Character)
            {
                textBlock.TextWrapping = TextWrapping.NoWrap;
                textBlock.TextTrimming = TextTrimming.WordEllipsis;
            }
            else
            {
                textBlock.TextWrapping = TextWrapping.Wrap;
                textBlock.TextTrimming = TextTrimming.None;
            }
            // BB moves the StackPanel with Canvas.SetLeft and SetTop, while the TextBlock receives
            // the font, transform and clip.
            BB(stackPanel, textBlock, Mark, Converter);
            if (Mark.Pin != null)
            {
                // The pin is placed against rectangle1 after the text, and AddPin still skips
                // marks narrower or shorter than 7.
                AddPin(canvasChildren, rectangle1);
            }
            // AddBorderShading reads Mark.Border without checking it, so this test is what
            // guarantees a border exists when it runs; a zero border width also skips the shading.
            if (Mark.BorderShading && Mark.Border != null && Mark.Border.Width != 0)
            {
                AddBorderShading(canvasChildren, rectangle1);
            }
            // The bounds passed here are the ones SetBounds may have just changed, so a WOE from
            // an auto-sized mark is clamped to the new size.
            return new XOE.WOE(textBlock, Converter, ((ImGearARTMark)Mark).Bounds);
        }
        /// <summary>
        /// Returns the shape that carries the fill: a polygon for a triangle callout, otherwise a
        /// rectangle from BRE.UB. A line callout appends its line first and then still gets a
        /// rectangle, because flag stays true in every case but the triangle.
        /// </summary>
        private System.Windows.Shapes.Shape AddBackgroundShape(IList<UIElement> canvasChildren, IImGearRectangle rectangle)
        {
            System.Windows.Shapes.Shape shape = null;
            bool flag = true;
            if (Mark.Callout != null)
            {
                // Callout X and Y are offsets from the mark's top-left corner, so they are added
                // to Bounds.Left and Top before Converter.K. An offset of (30, 50) on a mark at
                // (100, 200) gives (130, 250) before conversion.
                IImGearPoint imGearPoint = (IImGearPoint)new ImGearPoint()
                {
                    X = Mark.Callout.X + ((ImGearARTMark)Mark).Bounds.Left,
                    Y = Mark.Callout.Y + ((ImGearARTMark)Mark).Bounds.Top
                };
                imGearPoint = Converter.K(imGearPoint);
                Point point = new Point((double)imGearPoint.X, (double)imGearPoint.Y);
                // Only entries 0, 1 and 2 of the array from DQE.B are read: entry 0 starts a line
                // callout, and entries 1 and 2 go to DQE.C for the triangle.
                Point[] pointArray = DQE.B(point, rectangle);
                if (Mark.Callout.Type == ImGearARTCalloutType.Triangle)
                {
                    Point[] points = DQE.C(pointArray[1], pointArray[2], rectangle);
                    System.Windows.Shapes.Polygon polygon = ImageGear.Display.Wpf.XAMLPolygonVisual.CreatePolygon(Mark.Opacity, Mark.FillColor, new int?(), new System.Windows.Media.Color?(), points);
                    // The tip is appended after the points from DQE.C; AddBorder relies on the
                    // final polygon point being the tip.
                    polygon.Points.Add(point);
                    canvasChildren.Add((UIElement)polygon);
                    shape = (System.Windows.Shapes.Shape)polygon;
                    // Clearing flag keeps the rectangle from being added, so the polygon alone
                    // carries the fill and is the shape passed to AddBorder.
                    flag = false;
                }
                else if (Mark.Callout.Type == ImGearARTCalloutType.Line)
                {
                    System.Windows.Shapes.Line line = new System.Windows.Shapes.Line();
                    line.X1 = pointArray[0].X;
                    line.Y1 = pointArray[0].Y;
                    line.X2 = point.X;
                    line.Y2 = point.Y;
                    // Stroke settings come from Callout.Line when it exists and from Border
                    // otherwise; with neither, the line is appended with no stroke set.
                    if (Mark.Callout.Line != null)
                    {
                        // A callout line without its own colour borrows the border colour when
                        // there is a border.
                        if (Mark.Callout.Line.Color == null && Mark.Border != null)
                            line.Stroke = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Border.Color));
                        else
                            line.Stroke = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Callout.Line.Color));
                        line.StrokeThickness = GetStrokeThickness(Mark.Callout.Line.Width);
                        SetDashPattern(line.StrokeDashArray, Mark.Callout.Line.Style);
                    }
                    else if (Mark.Border != null)
                    {
                        line.Stroke = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Border.Color));
                        line.StrokeThickness = GetStrokeThickness(Mark.Border.Width);
                        SetDashPattern(line.StrokeDashArray, Mark.Border.Style);
                    }
                    canvasChildren.Add((UIElement)line);
                }
            }
            // Reached with flag still true when there is no callout, a line callout, or any other
            // callout type.
            if (flag)
            {
                System.Windows.Shapes.Rectangle background = BRE.UB(rectangle, Mark.Opacity, Mark.FillColor);
                canvasChildren.Add((UIElement)background);
                shape = (System.Windows.Shapes.Shape)background;
            }
            return shape;
        }
        /// <summary>
        /// With no Border, the shape's stroke is not touched.
        /// </summary>
        private void ApplyBorder(System.Windows.Shapes.Shape shape)
        {
            if (Mark.Border != null)
            {
                shape.Stroke = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Border.Color));
                shape.StrokeThickness = GetStrokeThickness(Mark.Border.Width);
                SetDashPattern(shape.StrokeDashArray, Mark.Border.Style);
            }
        }
        /// <summary>
        /// Draws an open path through the given points in the border's colour, width and dash
        /// style; nothing is added when there is no border.
        /// </summary>
        private void AddBorderPolyline(IList<UIElement> canvasChildren, Point[] points)
        {
            if (Mark.Border != null)
            {
                System.Windows.Shapes.Polyline polyline = new System.Windows.Shapes.Polyline();
                polyline.StrokeThickness = GetStrokeThickness(Mark.Border.Width);
                polyline.Stroke = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Border.Color));
                SetDashPattern(polyline.StrokeDashArray, Mark.Border.Style);
                foreach (Point point in points)
                    polyline.Points.Add(point);
                canvasChildren.Add((UIElement)polyline);
            }
        }
        /// <summary>
        /// Reads Mark.Callout.Line, so it is only reached for triangle callouts, where Mark.Callout
        /// is set. Callout line settings win over the border's; with neither, the polyline is still
        /// appended with no stroke. Stretch None keeps the points at their own coordinates instead
        /// of scaling them to the element's size.
        /// </summary>
        private void AddCalloutPolyline(IList<UIElement> canvasChildren, Point[] points)
        {
            System.Windows.Shapes.Polyline polyline = new System.Windows.Shapes.Polyline();
            if (Mark.Callout.Line != null)
            {
                polyline.StrokeThickness = GetStrokeThickness(Mark.Callout.Line.Width);
                polyline.Stroke = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Callout.Line.Color));
                polyline.Stretch = System.Windows.Media.Stretch.None;
                SetDashPattern(polyline.StrokeDashArray, Mark.Callout.Line.Style);
            }
            else if (Mark.Border != null)
            {
                polyline.StrokeThickness = GetStrokeThickness(Mark.Border.Width);
                polyline.Stroke = (System.Windows.Media.Brush)new SolidColorBrush(DQE.A(Mark.Opacity, Mark.Border.Color));
                polyline.Stretch = System.Windows.Media.Stretch.None;
                SetDashPattern(polyline.StrokeDashArray, Mark.Border.Style);
            }
            foreach (Point point in points)
                polyline.Points.Add(point);
            canvasChildren.Add((UIElement)polyline);
        }
        /// <summary>
        /// For a polygon whose last point is the callout tip, the points before the tip get the
        /// border style, and the two legs to the tip get the callout style. With points P0..P4 and
        /// tip T, the border polyline runs P0 to P4 and the callout polyline runs P0, T, P4.
        /// </summary>
        private void AddBorder(IList<UIElement> canvasChildren, System.Windows.Shapes.Shape shape)
        {
            if (shape is System.Windows.Shapes.Polygon)
            {
                System.Windows.Shapes.Polygon polygon = (System.Windows.Shapes.Polygon)shape;
                Point[] borderPoints = new Point[polygon.Points.Count - 1];
                for (int index = 0; index < polygon.Points.Count - 1; ++index)
                    borderPoints[index] = polygon.Points[index];
                AddBorderPolyline(canvasChildren, borderPoints);
                this.AddCalloutPolyline(canvasChildren, new Point[3]
                {
          polygon.Points[0],
          polygon.Points[polygon.Points.Count - 1],
          polygon.Points[polygon.Points.Count - 2]
                });
            }
            else
                ApplyBorder(shape);
        }
        /// <summary>
        /// Walks |steps| corners around the list, forward for positive counts and backward for
        /// negative ones, wrapping at both ends and recursing one step at a time. With corners [TL,
        /// TR, BR, BL] and start TR, steps -2 goes TR, TL, BL; steps 3 goes TR, BR, BL, TL.
        /// </summary>
        private Point? StepCorner(IList<Point> corners, Point start, int steps)
        {
            if (steps == 0)
                return new Point?(start);
            Point point1;
            if (steps > 0)
            {
                int num = corners.IndexOf(start);
                // The start must exactly equal one of the corners. Otherwise no location is
                // returned.
                if (num < 0)
                {
                    return new Point?();
                }
                // Wraps from the last corner back to index 0.
                point1 = corners[num + 1 < corners.Count ? num + 1 : 0];
                steps--;
            }
            else
            {
                int num = corners.IndexOf(start);
                if (num < 0)
                {
                    return new Point?();
                }
                // Wraps from index 0 to the last corner.
                point1 = corners[num - 1 >= 0 ? num - 1 : corners.Count - 1];
                steps++;
            }
            return StepCorner(corners, point1, steps);
        }
        /// <summary>
        /// Converter.P picks the start corner: num1 = 1 moves it to the right edge, num2 = 1 moves
        /// it to the bottom edge, and flag reverses the walking direction. The pin alignment then
        /// counts corners from that start: 0 for TopLeft, 1 for BottomLeft, 2 for BottomRight, 3
        /// for TopRight. For TOP_LEFT or any unlisted mode, BottomRight walks forward two corners
        /// from (Left, Top) to (Right, Bottom); under TOP_RIGHT, BottomLeft steps back one from
        /// (Right, Top) to (Left, Top).
        /// </summary>
        private Point? GetPinLocation(IImGearRectangle rectangle)
        {
            ImGearOrientationModes imGearOrientationModes = Converter.P;
            ImGearARTPinAlignment alignment = Mark.Pin.Alignment;
            int num1 = 0;
            int num2 = 0;
            bool flag = false;
            switch (imGearOrientationModes)
            {
                case ImGearOrientationModes.TOP_RIGHT:
                    num1 = 1;
                    flag = true;
                    break;
                case ImGearOrientationModes.BOTTOM_LEFT:
                    num2 = 1;
                    flag = true;
                    break;
                case ImGearOrientationModes.BOTTOM_RIGHT:
                    num2 = 1;
                    num1 = 1;
                    break;
                case ImGearOrientationModes.LEFT_BOTTOM:
                    num2 = 1;
                    break;
                case ImGearOrientationModes.LEFT_TOP:
                    flag = true;
                    break;
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    num2 = 1;
                    num1 = 1;
                    flag = true;
                    break;
                case ImGearOrientationModes.RIGHT_TOP:
                    num1 = 1;
                    break;
            }
            // Corners are listed clockwise on screen starting at top-left, and StepCorner's
            // forward and backward directions depend on this order.
            List<Point> pointList = new List<Point>();
            pointList.Add(new Point((double)rectangle.Left, (double)rectangle.Top));
            pointList.Add(new Point((double)rectangle.Right, (double)rectangle.Top));
            pointList.Add(new Point((double)rectangle.Right, (double)rectangle.Bottom));
            pointList.Add(new Point((double)rectangle.Left, (double)rectangle.Bottom));
            List<Point> corners = pointList;
            // The start corner is the one that appears as top-left in the current view
            // orientation. num1 and num2 choose Right or Bottom: Right is Left + Width - 1, so the
            // start is one of the listed corners.
            Point start = new Point((double)rectangle.Left + (double)num1 * (double)(rectangle.Width - 1), (double)rectangle.Top + (double)num2 * (double)(rectangle.Height - 1));
            switch (alignment)
            {
                case ImGearARTPinAlignment.TopLeft:
                    return new Point?(start);
                case ImGearARTPinAlignment.BottomLeft:
                    return this.StepCorner(corners, start, flag ? -1 : 1);
                case ImGearARTPinAlignment.BottomRight:
                    return this.StepCorner(corners, start, flag ? -2 : 2);
                case ImGearARTPinAlignment.TopRight:
                    return this.StepCorner(corners, start, flag ? -3 : 3);
                // An unknown alignment yields no location, so AddPin falls back to the rectangle's
                // top-left.
                default:
                    return new Point?();
            }
        }
        /// <summary>
        /// Appends a pin icon at the corner chosen by GetPinLocation. Marks under 7 units wide or
        /// high, or a null resource stream, add nothing.
        /// </summary>
        private void AddPin(IList<UIElement> canvasChildren, IImGearRectangle rectangle)
        {
            if (Mark.Width < 7 || Mark.Height < 7)
                return;
            System.IO.Stream stream = EPE.J(KRE.B(96));
            if (stream == null)
                return;
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // OnLoad makes EndInit read the whole image into memory, which is what allows the
            // stream to be disposed right after.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();
            stream.Dispose();
            // Converting to Bgra32 fixes the byte layout as blue, green, red, alpha per pixel,
            // which the offsets 0, 1, 2 and 3 in the loop rely on; the stride is the width times 4
            // bytes.
            FormatConvertedBitmap formatConvertedBitmap = new FormatConvertedBitmap((BitmapSource)bitmapImage, PixelFormats.Bgra32, (BitmapPalette)null, 0.0);
            int num1 = formatConvertedBitmap.Format.BitsPerPixel / 8;
            int stride = formatConvertedBitmap.PixelWidth * num1;
            byte[] numArray = new byte[formatConvertedBitmap.PixelWidth * formatConvertedBitmap.PixelHeight * num1];
            formatConvertedBitmap.CopyPixels((Array)numArray, stride, 0);
            int pixelWidth = bitmapImage.PixelWidth;
            int pixelHeight = bitmapImage.PixelHeight;
            System.Windows.Media.Color red = System.Windows.Media.Colors.Red;
            // Pure red pixels become fully transparent, and pure white pixels take the pin colour
            // with their alpha kept; every other pixel stays as loaded. In a 16-pixel-wide image,
            // the pixel at row 2, column 3 starts at byte (2 * 16 + 3) * 4 = 140, so blue is 140,
            // green 141, red 142 and alpha 143.
            for (int index1 = 0; index1 < pixelHeight; ++index1)
            {
                for (int index2 = 0; index2 < pixelWidth; ++index2)
                {
                    if ((int)numArray[(index1 * pixelWidth + index2) * num1 + 2] == (int)red.R && (int)numArray[(index1 * pixelWidth + index2) * num1 + 1] == (int)red.G && (int)numArray[(index1 * pixelWidth + index2) * num1] == (int)red.B)
                        numArray[(index1 * pixelWidth + index2) * num1 + 3] = (byte)0;
                    else if ((int)numArray[(index1 * pixelWidth + index2) * num1 + 2] == (int)byte.MaxValue && (int)numArray[(index1 * pixelWidth + index2) * num1 + 1] == (int)byte.MaxValue && (int)numArray[(index1 * pixelWidth + index2) * num1] == (int)byte.MaxValue)
                    {
                        numArray[(index1 * pixelWidth + index2) * num1 + 2] = Mark.Pin.Color.Red;
                        numArray[(index1 * pixelWidth + index2) * num1 + 1] = Mark.Pin.Color.Green;
                        numArray[(index1 * pixelWidth + index2) * num1] = Mark.Pin.Color.Blue;
                    }
                }
            }
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            // The edited bytes are rebuilt into a Bgra32 bitmap that keeps the loaded image's DPI.
            image.Source = (System.Windows.Media.ImageSource)BitmapSource.Create(pixelWidth, pixelHeight, bitmapImage.DpiX, bitmapImage.DpiY, PixelFormats.Bgra32, (BitmapPalette)null, numArray, num1 * pixelWidth);
            // The Tag is the string "ImGearARTPin", taken from the type's name.
            image.Tag = (object)typeof(ImGearARTPin).Name;
            Point? nullable = this.GetPinLocation(rectangle);
            Point point = nullable.HasValue ? nullable.GetValueOrDefault() : new Point((double)rectangle.Left, (double)rectangle.Top);
            // When the pin corner lies on the right or bottom edge, the image is pulled back 13
            // units so it stays inside the box. With Right = 100 and a corner X of 100, 100 + 1 >=
            // 100, so the pin is drawn at X = 87.
            if (point.X + 1.0 >= (double)rectangle.Right)
                point.X -= 13.0;
            if (point.Y + 1.0 >= (double)rectangle.Bottom)
                point.Y -= 13.0;
            System.Windows.Controls.Canvas.SetLeft((UIElement)image, point.X);
            System.Windows.Controls.Canvas.SetTop((UIElement)image, point.Y);
            canvasChildren.Add((UIElement)image);
        }
        /// <summary>
        /// Draws a solid L-shaped band in the border colour just outside the bottom and right
        /// edges, one stroke thickness deep and starting two thicknesses in from the left and top.
        /// With Left 10, Top 20, Right 110, Bottom 70 and thickness 2, the points are (14,72),
        /// (112,72), (112,24), (110,24), (110,70), (14,70).
        /// </summary>
        private void AddBorderShading(IList<UIElement> canvasChildren, IImGearRectangle rectangle)
        {
            double num = this.GetStrokeThickness(this.Mark.Border.Width);
            Point[] shadingPoints = new Point[6]
            {
        new Point((double) rectangle.Left + 2.0 * num, (double) rectangle.Bottom + num),
        new Point((double) rectangle.Right + num, (double) rectangle.Bottom + num),
        new Point((double) rectangle.Right + num, (double) rectangle.Top + 2.0 * num),
        new Point((double) rectangle.Right, (double) rectangle.Top + 2.0 * num),
        new Point((double) rectangle.Right, (double) rectangle.Bottom),
        new Point((double) rectangle.Left + 2.0 * num, (double) rectangle.Bottom)
            };
            System.Windows.Shapes.Polygon polygon = ImageGear.Display.Wpf.XAMLPolygonVisual.CreatePolygon(this.Mark.Opacity, this.Mark.Border.Color, new int?(), new System.Windows.Media.Color?(), shadingPoints);
            canvasChildren.Add((UIElement)polygon);
        }
        /// <summary>
        /// FontDisablePPM chooses between converter.M applied to FontSize with QC.A, and FontSize
        /// scaled by the ratio QC.A / QC.B. Each style flag is tested on its own, so Bold |
        /// Underline gives both a bold weight and an underline. CB and BB both call this, so the
        /// auto-size measurement and the drawn text use the same font.
        /// </summary>
        private static void ApplyFont(System.Windows.Controls.TextBlock textBlock, ImGearARTText mark, QC converter)
        {
            System.Windows.Controls.TextBlock textBlock1 = textBlock;
            float fontSize;
            if (!mark.FontDisablePPM)
                fontSize = converter.M(mark.FontSize, QC.A);
            else
                fontSize = mark.FontSize * (QC.A / QC.B);
            textBlock1.FontSize = (double)fontSize;

            textBlock.FontFamily = new System.Windows.Media.FontFamily(mark.FontName);
            if ((mark.FontStyleART & ImGearARTFontStyle.Bold) == ImGearARTFontStyle.Bold)
                textBlock.FontWeight = FontWeights.Bold;
            if ((mark.FontStyleART & ImGearARTFontStyle.Italic) == ImGearARTFontStyle.Italic)
                textBlock.FontStyle = FontStyles.Italic;
            if ((mark.FontStyleART & ImGearARTFontStyle.StrikeOut) == ImGearARTFontStyle.StrikeOut)
                textBlock.TextDecorations.Add(TextDecorations.Strikethrough);
            if ((mark.FontStyleART & ImGearARTFontStyle.Underline) != ImGearARTFontStyle.Underline)
                return;
            textBlock.TextDecorations.Add(TextDecorations.Underline);
        }
        /// <summary>
        /// Measures the text wrapped to the area width with the same trimming I() chose, clamps the
        /// size to the area, sizes the TextBlock, and returns where the block sits inside the area.
        /// Height is set only when the text is shorter than the area.
        /// </summary>
        private static ImGearPoint GetTextOffset(ImGearARTText mark, System.Windows.Controls.TextBlock textBlock, IImGearRectangle area)
        {
            DRE<int, int> drE = new DRE<int, int>(0, 0);
            FormattedText formattedText = new FormattedText(textBlock.Text, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch), textBlock.FontSize, textBlock.Foreground);
            formattedText.MaxTextWidth = (double)area.Width;
            FormattedText text = formattedText;
            TextTrimming textTrimming1;
            if (mark.TextTrimming != ImGearARTTextTrimming.Character)
                textTrimming1 = TextTrimming.None;
            else
                textTrimming1 = TextTrimming.WordEllipsis;
            text.Trimming = textTrimming1;
            // Sizes are truncated plus 1, or the area's size when the text overflows. For a 200 by
            // 50 area and text of 120.4 by 18.7, num1 is 121 and num2 is 19; centred both ways,
            // the offset is ((200 - 121) / 2, (50 - 19) / 2) = (39, 15) with integer division.
            int num1 = formattedText.Width > (double)area.Width ? area.Width : (int)formattedText.Width + 1;
            int num2 = formattedText.Height > (double)area.Height ? area.Height : (int)formattedText.Height + 1;
            textBlock.Width = (double)num1;
            if (num2 < area.Height)
                textBlock.Height = (double)num2;
            // Left and top alignment match no case and leave the offset at 0 on that axis.
            switch (mark.AlignmentH)
            {
                case ImGearAlignmentHModes.alignH_RIGHT:
                    textBlock.TextAlignment = TextAlignment.Right;
                    drE = new DRE<int, int>(area.Width - num1, drE.Y);
                    break;
                case ImGearAlignmentHModes.alignH_CENTER:
                    textBlock.TextAlignment = TextAlignment.Center;
                    drE = new DRE<int, int>((area.Width - num1) / 2, drE.Y);
                    break;
            }
            switch (mark.AlignmentV)
            {
                case ImGearAlignmentVModes.alignV_CENTER:
                    drE = new DRE<int, int>(drE.X, (area.Height - num2) / 2);
                    break;
                case ImGearAlignmentVModes.alignV_BOTTOM:
                    drE = new DRE<int, int>(drE.X, area.Height - num2);
                    break;
            }
            // These cases move the origin back by a whole width and/or height for the mark's own
            // orientation. From the centred (39, 15) above, BOTTOM_RIGHT gives (-161, -35), and
            // RIGHT_BOTTOM reaches the same (39 - 200, 15 - 50) in two steps; TOP_LEFT and
            // LEFT_TOP stay unchanged.
            switch (mark.Orientation)
            {
                case ImGearOrientationModes.LEFT_BOTTOM:
                    drE = new DRE<int, int>(-area.Width + drE.X, drE.Y);
                    break;
                case ImGearOrientationModes.BOTTOM_LEFT:
                    drE = new DRE<int, int>(drE.X, -area.Height + drE.Y);
                    break;
                case ImGearOrientationModes.BOTTOM_RIGHT:
                    drE = new DRE<int, int>(-area.Width + drE.X, -area.Height + drE.Y);
                    break;
                case ImGearOrientationModes.RIGHT_TOP:
                    drE = new DRE<int, int>(drE.X, -area.Height + drE.Y);
                    break;
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    drE = new DRE<int, int>(-(area.Width - drE.X), drE.Y);
                    drE = new DRE<int, int>(drE.X, drE.Y - area.Height);
                    break;
                case ImGearOrientationModes.TOP_RIGHT:
                    drE = new DRE<int, int>(-area.Width + drE.X, drE.Y);
                    break;
            }
            return new ImGearPoint(drE.X, drE.Y);
        }
        /// <summary>
        /// The group applies its children in order, so mirrored cases flip X first and then rotate,
        /// and WPF turns positive angles clockwise about the element's origin. Under LEFT_TOP, the
        /// text point (10, 0) becomes (-10, 0) after the mirror and (0, 10) after the 270-degree
        /// turn. TOP_LEFT and any other value set no transform.
        /// </summary>
        private static void ApplyTextTransform(System.Windows.Controls.TextBlock textBlock, ImGearOrientationModes orientation)
        {
            TransformGroup transformGroup = new TransformGroup();
            RotateTransform rotateTransform = new RotateTransform();
            ScaleTransform scaleTransform = new ScaleTransform();
            scaleTransform.ScaleX = -1.0;
            scaleTransform.ScaleY = 1.0;
            switch (orientation)
            {
                case ImGearOrientationModes.TOP_RIGHT:
                    transformGroup.Children.Add((Transform)scaleTransform);
                    textBlock.RenderTransform = (Transform)transformGroup;
                    break;
                case ImGearOrientationModes.BOTTOM_RIGHT:
                    rotateTransform.Angle = 180.0;
                    transformGroup.Children.Add((Transform)rotateTransform);
                    textBlock.RenderTransform = (Transform)transformGroup;
                    break;
                case ImGearOrientationModes.BOTTOM_LEFT:
                    rotateTransform.Angle = 180.0;
                    transformGroup.Children.Add((Transform)scaleTransform);
                    transformGroup.Children.Add((Transform)rotateTransform);
                    textBlock.RenderTransform = (Transform)transformGroup;
                    break;
                case ImGearOrientationModes.LEFT_TOP:
                    rotateTransform.Angle = 270.0;
                    transformGroup.Children.Add((Transform)scaleTransform);
                    transformGroup.Children.Add((Transform)rotateTransform);
                    textBlock.RenderTransform = (Transform)transformGroup;
                    break;
                case ImGearOrientationModes.LEFT_BOTTOM:
                    rotateTransform.Angle = 270.0;
                    transformGroup.Children.Add((Transform)rotateTransform);
                    textBlock.RenderTransform = (Transform)transformGroup;
                    break;
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    rotateTransform.Angle = 90.0;
                    transformGroup.Children.Add((Transform)scaleTransform);
                    transformGroup.Children.Add((Transform)rotateTransform);
                    textBlock.RenderTransform = (Transform)transformGroup;
                    break;
                case ImGearOrientationModes.RIGHT_TOP:
                    rotateTransform.Angle = 90.0;
                    transformGroup.Children.Add((Transform)rotateTransform);
                    textBlock.RenderTransform = (Transform)transformGroup;
                    break;
            }
        }
        /// <summary>
        /// True for the two TOP_ and two BOTTOM_ modes, whose text runs along the horizontal axis;
        /// false for the LEFT_ and RIGHT_ modes and any other value. Callers compare two results to
        /// decide whether width and height trade places.
        /// </summary>
        public static bool AB(ImGearOrientationModes orientation)
        {
            if (orientation != ImGearOrientationModes.TOP_LEFT && orientation != ImGearOrientationModes.TOP_RIGHT && orientation != ImGearOrientationModes.BOTTOM_RIGHT)
                return orientation == ImGearOrientationModes.BOTTOM_LEFT;
            return true;
        }
        /// <summary>
        /// The combined orientation comes from ImGearOrientation.L on Converter.P and
        /// Mark.Orientation. flag1 is true when both orientations are horizontal or both vertical
        /// by AB, as with LEFT_TOP and RIGHT_TOP, and then the text area keeps its width and
        /// height; otherwise they swap. flag2 marks the four combined orientations that
        /// ApplyTextTransform mirrors, and is used to mirror the offset's X to match.
        /// </summary>
        public static void BB(System.Windows.FrameworkElement element, System.Windows.Controls.TextBlock textBlock, ImGearARTText mark, QC converter)
        {
            ImGearOrientation imGearOrientation = ImGearOrientation.L(converter.P, mark.Orientation);
            bool flag1 = AB(converter.P) && AB(mark.Orientation) || !AB(converter.P) && !AB(mark.Orientation);
            bool flag2 = imGearOrientation.Value == ImGearOrientationModes.TOP_RIGHT || imGearOrientation.Value == ImGearOrientationModes.BOTTOM_LEFT || imGearOrientation.Value == ImGearOrientationModes.LEFT_TOP || imGearOrientation.Value == ImGearOrientationModes.RIGHT_BOTTOM;
            ImGearARTThickness padding = mark.Padding;
            IImGearRectangle rectangle = (IImGearRectangle)((ImGearARTMark)mark).Bounds;
            // Padding shrinks the bounds inward on each side before conversion. When the result
            // fails IsWellFormed, the TextBlock is collapsed and the method returns early, so no
            // font, transform, clip or position is applied.
            if (padding != new ImGearARTThickness(0))
            {
                rectangle.Left += padding.Left;
                rectangle.Top += padding.Top;
                rectangle.Right -= padding.Right;
                rectangle.Bottom -= padding.Bottom;
                if (!rectangle.IsWellFormed())
                {
                    textBlock.Visibility = Visibility.Collapsed;
                    return;
                }
            }
            // rectRotated is the text area in the TextBlock's own unrotated frame, anchored at (0,
            // 0); GetTextOffset and the clip both use it.
            rectangle = converter.K(rectangle);
            IImGearRectangle rectRotated;
            if (flag1)
                rectRotated = (IImGearRectangle)new ImGearRectangle(0, 0, rectangle.Width, rectangle.Height);
            else
                rectRotated = (IImGearRectangle)new ImGearRectangle(0, 0, rectangle.Height, rectangle.Width);
            ApplyFont(textBlock, mark, converter);
            // The offset must be computed after ApplyFont, because the measurement reads the
            // TextBlock's family, style, weight and size.
            ImGearPoint imGearPoint = GetTextOffset(mark, textBlock, rectRotated);
            if (flag2)
                imGearPoint = new ImGearPoint(-imGearPoint.X, imGearPoint.Y);
            // The offset turns by the same number of quarter turns as the text: 3 for LEFT_ (270
            // degrees), 2 for BOTTOM_, 1 for RIGHT_. Each turn maps (x, y) to (-y, x), so (39, 15)
            // becomes (-15, 39) after one turn and (-39, -15) after two.
            int quarterTurns = 0;
            switch (imGearOrientation.Value)
            {
                case ImGearOrientationModes.LEFT_TOP:
                case ImGearOrientationModes.LEFT_BOTTOM:
                    quarterTurns = 3;
                    break;
                case ImGearOrientationModes.BOTTOM_RIGHT:
                case ImGearOrientationModes.BOTTOM_LEFT:
                    quarterTurns = 2;
                    break;
                case ImGearOrientationModes.RIGHT_TOP:
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    quarterTurns = 1;
                    break;
            }
            for (int turn = 0; turn < quarterTurns; ++turn)
                imGearPoint = new ImGearPoint(-imGearPoint.Y, imGearPoint.X);
            // Each of the eight listed Converter.P modes picks one corner of the converted
            // rectangle as the anchor, and the turned offset is added to it to give the
            // StackPanel's canvas position.
            IImGearPoint imGearPoint1 = (IImGearPoint)null;
            switch (converter.P)
            {
                case ImGearOrientationModes.TOP_LEFT:
                case ImGearOrientationModes.LEFT_TOP:
                    imGearPoint1 = (IImGearPoint)new ImGearPoint(rectangle.Left, rectangle.Top);
                    break;
                case ImGearOrientationModes.TOP_RIGHT:
                case ImGearOrientationModes.RIGHT_TOP:
                    imGearPoint1 = (IImGearPoint)new ImGearPoint(rectangle.Left + rectangle.Width, rectangle.Top);
                    break;
                case ImGearOrientationModes.BOTTOM_RIGHT:
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    imGearPoint1 = (IImGearPoint)new ImGearPoint(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height);
                    break;
                case ImGearOrientationModes.BOTTOM_LEFT:
                case ImGearOrientationModes.LEFT_BOTTOM:
                    imGearPoint1 = (IImGearPoint)new ImGearPoint(rectangle.Left, rectangle.Top + rectangle.Height);
                    break;
            }
            IImGearPoint imGearPoint2 = (IImGearPoint)new ImGearPoint(imGearPoint.X + imGearPoint1.X, imGearPoint.Y + imGearPoint1.Y);
            ApplyTextTransform(textBlock, imGearOrientation.Value);
            // The clip is in the TextBlock's local frame, which the render transform then turns
            // with the content, so the text is cut to the padded area's unrotated size before it
            // is rotated.
            textBlock.Clip = (Geometry)new RectangleGeometry()
            {
                Rect = new System.Windows.Rect(0.0, 0.0, (double)rectRotated.Width, (double)rectRotated.Height)
            };
            // Only the StackPanel is moved; the TextBlock's transform and clip travel with it.
            System.Windows.Controls.Canvas.SetLeft((UIElement)element, (double)imGearPoint2.X);
            System.Windows.Controls.Canvas.SetTop((UIElement)element, (double)imGearPoint2.Y);
        }
        /// <summary>
        /// Measures the text without wrapping, since no MaxTextWidth is set, using the same font
        /// ApplyFont gives the drawn block; trailing spaces count toward the width. The temporary
        /// TextBlock only carries the font settings and is never added to a canvas.
        /// </summary>
        public static Size CB(ImGearARTText mark, QC converter)
        {
            Size size = new Size();
            System.Windows.Controls.TextBlock measureBlock = new System.Windows.Controls.TextBlock();
            measureBlock.Text = mark.ActualText;
            ApplyFont(measureBlock, mark, converter);
            FormattedText formattedText = new FormattedText(measureBlock.Text, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new Typeface(measureBlock.FontFamily, measureBlock.FontStyle, measureBlock.FontWeight, measureBlock.FontStretch), measureBlock.FontSize, measureBlock.Foreground);
            size.Width = formattedText.WidthIncludingTrailingWhitespace;
            size.Height = formattedText.Height;
            return size;
        }
        /// <summary>
        /// The width goes through Converter.K; a result of exactly 1 is drawn as 0.5 and anything
        /// else as is, so 3 gives 3.0 and 0 gives 0.0.
        /// </summary>
        private double GetStrokeThickness(int width)
        {
            int num = Converter.K(width);
            if (num == 1)
                return 0.5;
            return (double)num;
        }
        /// <summary>
        /// Records the placed text box in the units of the mark's bounds, which it is clamped
        /// against.
        /// </summary>
        public class WOE
        {
            /// <summary>
            /// Set once in the constructor and never changed.
            /// </summary>
            private ImGearRectangle bounds;
            /// <summary>
            /// Position comes from the parent StackPanel's Canvas.Left and Top cast to int, and
            /// size from the TextBlock's ActualWidth and ActualHeight plus 1, each passed through
            /// converter.L. Width and height are then limited to the mark's, so an L result of 130
            /// against a 120-wide mark stores 120.
            /// </summary>
            public WOE(System.Windows.Controls.TextBlock textBlock, QC converter, ImGearRectangle markBounds)
            {
                IImGearPoint rect = (IImGearPoint)new ImGearPoint((int)System.Windows.Controls.Canvas.GetLeft((UIElement)textBlock.Parent), (int)System.Windows.Controls.Canvas.GetTop((UIElement)textBlock.Parent));
                IImGearPoint location = converter.L(rect);
                int num1 = converter.L((int)textBlock.ActualWidth + 1);
                int num2 = converter.L((int)textBlock.ActualHeight + 1);
                int width = Math.Min(num1, markBounds.Width);
                int height = Math.Min(num2, markBounds.Height);
                this.bounds = new ImGearRectangle(location.X, location.Y, width, height);
            }
            /// <summary>
            /// Returns the rectangle fixed at construction; later layout changes to the TextBlock
            /// are not reflected.
            /// </summary>
            public ImGearRectangle B
            {
                get
                {
                    return this.bounds;
                }
            }
        }
    }
}
