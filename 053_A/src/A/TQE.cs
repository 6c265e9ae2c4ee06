using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using ImageGear.Core;
using ImageGear.ART;
using System.Windows.Controls;
using System.Windows.Media;

namespace A
{
    internal class TQE : VOE<ImGearARTRuler, object>
    {
        public TQE(ImGearARTRuler mark, KPE context, QC converter) : base(mark, context, converter)
        { }

        /// <summary>
        /// Always returns three segments: [0] is the shaft from StartPoint to EndPoint, [1] the
        /// tick at the start and [2] the tick at the end. The points stay in the mark's
        /// coordinates, so callers convert them if needed.
        /// </summary>
        public static ImGearPoint[][] VB(ImGearARTRuler ruler, QC converter)
        {
            ImGearPoint[][] lines = new ImGearPoint[3][];
            ImGearPoint startPoint = ruler.StartPoint;
            ImGearPoint endPoint = ruler.EndPoint;
            // Tick lengths pass through converter.L. Each tick runs between its endpoint plus
            // offset and its endpoint plus reversedOffset, both built with half the tick length.
            double startLength = converter.L((double)ruler.StartLineLength);
            double endLength = converter.L((double)ruler.EndLineLength);
            lines[0] = new ImGearPoint[]
            {
                startPoint,
                endPoint
            };
            double[] start = new double[]
            {
                (double)startPoint.X,
                (double)startPoint.Y
            };
            double[] end = new double[]
            {
                (double)endPoint.X,
                (double)endPoint.Y
            };
            // normal is derived once from end and start and reused for both ticks; reversed is
            // normal passed to G with -1.0.
            double[] normal = DQE.YPE.A(DQE.YPE.F(end, start));
            double[] reversed = DQE.YPE.G(normal, -1.0);
            double[] offset = DQE.YPE.G(normal, startLength / 2.0);
            double[] reversedOffset = DQE.YPE.G(reversed, startLength / 2.0);
            lines[1] = new ImGearPoint[2];
            lines[1][0] = DQE.YPE.K(DQE.YPE.E(start, offset));
            lines[1][1] = DQE.YPE.K(DQE.YPE.E(start, reversedOffset));
            // The same two vectors are reused for the end tick, with EndLineLength in place of
            // StartLineLength.
            offset = DQE.YPE.G(normal, endLength / 2.0);
            reversedOffset = DQE.YPE.G(reversed, endLength / 2.0);
            lines[2] = new ImGearPoint[2];
            lines[2][0] = DQE.YPE.K(DQE.YPE.E(end, offset));
            lines[2][1] = DQE.YPE.K(DQE.YPE.E(end, reversedOffset));
            return lines;
        }

        /// <summary>
        /// Builds the label as a text mark with the ruler's color, opacity and font, then measures
        /// it with XOE.CB. The measured size goes through converter.L. For the four listed
        /// orientations, each a quarter turn of the image, width and height are swapped.
        /// </summary>
        public static ImGearARTText EB(ImGearARTRuler ruler, QC converter, ZC parameters)
        {
            string text = GetLabelText(ruler, parameters);

            ImGearARTText imGearARTText = new ImGearARTText(new ImGearRectangle(),
                text, ruler.Color, ImGearARTTextType.ImGearARTTextTypeNormal, ruler.Opacity,
                null, null, false, 0, ruler.FontName, ruler.FontSize, ruler.FontStyleART, null, null);

            Size size = XOE.CB(imGearARTText, converter);
            double width = converter.L(size.Width);
            double height = converter.L(size.Height);
            IImGearPoint location = GetLabelLocation(ruler, converter);
            ImGearOrientationModes orientation = converter.Q;
            if (orientation == ImGearOrientationModes.RightTop ||
                orientation == ImGearOrientationModes.ImGearOrientationMode90Left ||
                orientation == ImGearOrientationModes.ImGearOrientationModeTranspose ||
                orientation == ImGearOrientationModes.ImGearOrientationModeTransverse)
            {
                double swap = width;
                width = height;
                height = swap;
            }

            imGearARTText.X = location.X;
            imGearARTText.Y = location.Y;
            // Sizes are truncated and padded by one, so 40.7 becomes 41 and 40.0 also becomes 41.
            imGearARTText.Width = (int)width + 1;
            imGearARTText.Height = (int)height + 1;
            return imGearARTText;
        }

        /// <summary>
        /// Segments are always drawn, the label only when IsLabelVisible is true. The label's
        /// elements go into elements after the canvas, and null is returned.
        /// </summary>
        protected override object I(IList<UIElement> elements)
        {
            DrawLines(elements);
            if (Mark.IsLabelVisible)
            {
                DrawLabel(elements);
            }

            return null;
        }

        /// <summary>
        /// One Canvas holds the three segments, tagged "ImGearARTRuler" and given Opacity/255 as a
        /// whole, so each Line is built with alpha 255. Each segment goes through Converter.K
        /// before UB, so UB's rule that thickness 1 becomes 0.5 applies to ruler lines too.
        /// </summary>
        private void DrawLines(IList<UIElement> elements)
        {
            ImGearPoint[][] lines = TQE.VB(Mark, Converter);
            int thickness = Converter.K(Mark.Width);
            Canvas canvas = new Canvas();
            canvas.Tag = typeof(ImGearARTRuler).Name;
            canvas.Opacity = (double)((float)Mark.Opacity / 255f);
            for (int i = 0; i < lines.Length; i++)
            {
                Converter.K(lines[i]);
                Line line = RQE.UB(lines[i][0], lines[i][1], thickness, 255, Mark.Color);
                ImGearARTCapStyle capStyle = Mark.CapStyle;
                switch (capStyle)
                {
                    case ImGearARTCapStyle.ImGearARTCapStyleButt:
                        line.StrokeStartLineCap = System.Windows.Media.PenLineCap.Flat;
                        line.StrokeEndLineCap = System.Windows.Media.PenLineCap.Flat;
                        line.StrokeDashCap = System.Windows.Media.PenLineCap.Flat;
                        break;
                    case ImGearARTCapStyle.ImGearARTCapStyleRound:
                        line.StrokeStartLineCap = System.Windows.Media.PenLineCap.Round;
                        line.StrokeEndLineCap = System.Windows.Media.PenLineCap.Round;
                        line.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
                        break;
                }

                base.SetDashPattern(line.StrokeDashArray, Mark.Style);
                canvas.Children.Add(line);
            }

            elements.Add(canvas);
        }

        private void DrawLabel(IList<UIElement> elements)
        {
            // XOE receives the same Parameters and Converter, and its O adds the label's own
            // elements.
            ImGearARTText label = TQE.EB(Mark, Converter, Parameters);
            new XOE(label, Parameters, Converter).O(elements);
        }

        /// <summary>
        /// Returns the point 5 units right of and below the endpoint with the greater Y; when both
        /// Y values are equal, the end point's X is used. Example: start (10,50) and end (80,20)
        /// reach the outer else with start Y greater, so X becomes 10 and the result is (15,55).
        /// The mark's stored coordinates are used as they are.
        /// </summary>
        private static IImGearPoint GetLabelLocation(ImGearARTRuler ruler, QC converter)
        {
            ImGearPoint location = default(ImGearPoint);
            location.X = Math.Max(ruler.StartPoint.X, ruler.EndPoint.X);
            if (ruler.StartPoint.X > ruler.EndPoint.X)
            {
                if (ruler.StartPoint.Y > ruler.EndPoint.Y)
                {
                    location.Y = Math.Max(ruler.StartPoint.Y, ruler.EndPoint.Y);
                }
                else
                {
                    location.Y = Math.Max(ruler.StartPoint.Y, ruler.EndPoint.Y);
                    location.X = Math.Min(ruler.StartPoint.X, ruler.EndPoint.X);
                }
            }
            else
            {
                if (ruler.StartPoint.Y > ruler.EndPoint.Y)
                {
                    location.Y = Math.Max(ruler.StartPoint.Y, ruler.EndPoint.Y);
                    if (ruler.StartPoint.X < ruler.EndPoint.X)
                    {
                        location.X = Math.Min(ruler.StartPoint.X, ruler.EndPoint.X);
                    }
                }
                else
                {
                    location.Y = Math.Max(ruler.StartPoint.Y, ruler.EndPoint.Y);
                }
            }
            location.Y += 5;
            location.X += 5;
            return location;
        }

        /// <summary>
        /// Measures the ruler length. With all four aspect values zero, the raw X and Y deltas are
        /// used. Otherwise each delta is scaled by its numerator over denominator in double
        /// arithmetic, so a zero denominator gives infinity or NaN, not an exception. Example:
        /// deltas 30 and 40 with no aspect give a length of 50.
        /// </summary>
        private static string GetLabelText(ImGearARTRuler ruler, ZC parameters)
        {
            double x;
            double y;
            if ((ruler.AspectNumeratorX == 0 && ruler.AspectDenominatorX == 0 &&
                 ruler.AspectNumeratorY == 0) && ruler.AspectDenominatorY == 0)
            {
                x = (double)Math.Abs(ruler.StartPoint.X - ruler.EndPoint.X);
                y = (double)Math.Abs(ruler.StartPoint.Y - ruler.EndPoint.Y);
            }
            else
            {
                x = (double)Math.Abs(ruler.StartPoint.X - ruler.EndPoint.X) * (double)ruler.AspectNumeratorX / (double)ruler.AspectDenominatorX;
                y = (double)Math.Abs(ruler.StartPoint.Y - ruler.EndPoint.Y) * (double)ruler.AspectNumeratorY / (double)ruler.AspectDenominatorY;
                if (parameters != null && parameters.AspectKind == ImGearARTAspectKind.ImGearARTAspectKindPhysical &&
                    parameters.ImageResolution != null)
                {
                    // For physical units the deltas are divided by the resolution, then by 39.37
                    // (inches per metre), as the ART part's ruler measures: 300 pixels at 300 per
                    // inch gives 1 inch, about 0.0254 m, which the aspect ratio turns into the unit.
                    ImGearResolution imGearResolution = ImGearARTRuler.GetResolutionOrDefault(parameters.ImageResolution);
                    x *= (double)imGearResolution.XDenominator / (double)imGearResolution.XNumerator;
                    y *= (double)imGearResolution.YDenominator / (double)imGearResolution.YNumerator;
                    x /= 39.37;
                    y /= 39.37;
                }
            }

            double length = Math.Sqrt(x * x + y * y);
            string precisionFormat = "0.";
            // Precision is clamped to 0..10, and that many zeros follow "0.". Precision 2 gives
            // "0.00", so 50 prints as "50.00" and ToString rounds to two places.
            int digits = Math.Min(ruler.Precision, 10);
            if (digits < 0)
            {
                digits = 0;
            }

            while (digits-- > 0)
            {
                precisionFormat += "0";
            }

            string text = length.ToString(precisionFormat);
            string label = ruler.Label;
            // %A is removed from the label and %1 is replaced by the text the ART part's ruler puts
            // there (its string table entry 1185). The result follows the number after a single
            // space.
            label = label.Replace("%A", "");
            label = label.Replace("%1", AnnotationConversion.StringTable.GetString(1185));
            text = string.Format("{0} {1}", text, label);
            return text;
        }
    }
}
