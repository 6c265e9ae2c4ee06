/*
 * Draws Excel-style underlines and strikethroughs for text runs as stroked SVG paths. The first
 * Underline overload turns a spreadsheet underline setting into a WPF TextDecoration with a
 * 0.5-wide pen and stores it in the run element's style. The second overload takes such a
 * decoration and strokes one horizontal line across the run's bounding box. GetTextDecoration and
 * IsUnderlineTextDecoration let it check whether a neighbouring run has an underline with the same
 * dash pattern. If one does, it switches to run-level metrics so that adjacent underlines line up.
 */
using System;
using System.Windows;
using System.Windows.Media;


namespace ImageGear.Formats.Office
{
    internal static class ExcelNormalRenderTransform
    {
        public static void Underline(TextRunElement textElement, DocumentFormat.OpenXml.Spreadsheet.Underline underline, Brush color, IRenderAction action)
        {
            // Get existing
            TextDecorationCollection existingTextDecorations = new TextDecorationCollection(System.Windows.TextDecorations.Underline);
            if (existingTextDecorations.Count == 0)
            {
                return;
            }

            // Underline
            Brush newColor = color;
            TextDecoration underlineRender = existingTextDecorations[0].Clone();
            // A missing Val still gets the 0.5 pen. An explicit None returns before the style is
            // written, so this call sets no underline.
            if (underline.Val != null)
            {
                switch (underline.Val.Value)
                {
                    case DocumentFormat.OpenXml.Spreadsheet.UnderlineValues.None:
                    {
                        return;
                    }

                    case DocumentFormat.OpenXml.Spreadsheet.UnderlineValues.Double:
                    case DocumentFormat.OpenXml.Spreadsheet.UnderlineValues.DoubleAccounting:
                    {
                        underlineRender.Pen = new Pen(newColor, 0.5);
                        break;
                    }

                    default:
                    {
                        underlineRender.Pen = new Pen(newColor, 0.5);
                        break;
                    }
                }
            }
            else
            {
                underlineRender.Pen = new Pen(newColor, 0.5);
            }

            // The clone replaces the template instead of sitting beside it, so the collection
            // still holds a single underline.
            TextDecoration toRemove = existingTextDecorations[0];
            existingTextDecorations.Remove(toRemove);

            TextDecoration toAdd = underlineRender;
            existingTextDecorations.Add(toAdd);

            // The collection is stored under TextRunNode.TextDecorationsProperty, which is the key
            // GetTextDecoration reads from a node's style.
            textElement.SetValue<TextDecorationCollection>(StyleValue.Create(TextRunNode.TextDecorationsProperty, existingTextDecorations));
        }

        public static void Underline(TextRunNode renderingNode, TextDecoration underline)
        {
            if (underline.Pen == null)
            {
                return;
            }

            SolidColorBrush brush = underline.Pen.Brush as SolidColorBrush;
            SvgRenderTransform action = SvgRenderTransform.Create(renderingNode.BindingElement, null, false);
            // Only a solid brush gives a usable color, so any other brush falls back to black.
            action.Stroke = (brush != null) ? brush.Color : Color.FromRgb(0, 0, 0);
            if ((underline.Pen.DashStyle != null) && (underline.Pen.DashStyle.Dashes != null) && (underline.Pen.DashStyle.Dashes.Count > 0))
            {
                double[] newDashes = new double[underline.Pen.DashStyle.Dashes.Count];
                underline.Pen.DashStyle.Dashes.CopyTo(newDashes, 0);
                action.StrokeDashArray = newDashes;
            }

            // This finds the baseline by taking the box top minus the run's actual baseline plus
            // its layout baseline, then moves down by the pen thickness before the underline
            // offset is added.
            double verticalPosition = renderingNode.BoundingBox.Y
                - renderingNode.Metrics.ActualBaseline
                + renderingNode.Metrics.Baseline
                + underline.Pen.Thickness;
            double strokeThickness;
            // If the previous or next run has an underline with the same dash pattern, the run's
            // own metrics are used so the joined segments meet at one height and weight. Otherwise
            // the typeface values, which are in em units, are scaled by the font size.
            if (ExcelNormalRenderTransform.IsUnderlineTextDecoration(ExcelNormalRenderTransform.GetTextDecoration(renderingNode.Previous as TextRunNode, TextDecorationLocation.Underline), underline)
                || ExcelNormalRenderTransform.IsUnderlineTextDecoration(ExcelNormalRenderTransform.GetTextDecoration(renderingNode.Next as TextRunNode, TextDecorationLocation.Underline), underline))
            {
                verticalPosition += renderingNode.Metrics.UnderlinePosition;
                strokeThickness = renderingNode.Metrics.UnderlineThickness;
            }
            else
            {
                // The offset is taken as absolute so the line always moves down. For example,
                // position -0.1 at em size 20 adds 2, and thickness 0.05 gives a stroke of 1.
                verticalPosition += Math.Abs(renderingNode.Metrics.Properties.Typeface.UnderlinePosition * renderingNode.Metrics.Properties.FontRenderingEmSize);
                strokeThickness = renderingNode.Metrics.Properties.Typeface.UnderlineThickness * renderingNode.Metrics.Properties.FontRenderingEmSize;
            }

            //
            // -    Everything has been configured, let's try to render it...
            action.StrokeThickness = strokeThickness;
            action.BeginPath();
            action.MoveTo(renderingNode.BoundingBox.X, verticalPosition, true);
            action.LineTo(renderingNode.BoundingBox.X + renderingNode.BoundingBox.Width, verticalPosition, true);
            action.StrokePath();
        }

        public static void Strikethrough(TextRunNode renderingNode)
        {
            // The strikethrough is always black whatever the run's color, and its thickness is the
            // typeface value times the em size.
            SvgRenderTransform action = SvgRenderTransform.Create(renderingNode.BindingElement, null, false);
            action.Stroke = Colors.Black;
            action.StrokeThickness = renderingNode.Metrics.Properties.Typeface.StrikethroughThickness * renderingNode.Metrics.Properties.FontRenderingEmSize;

            // From the baseline the line is raised by its own thickness and by the scaled
            // position. For example, baseline y 50, thickness 1 and position 0.3 at em size 20
            // give 50 - 1 - 6 = 43.
            double verticalPosition = renderingNode.BoundingBox.Y - renderingNode.Metrics.ActualBaseline + renderingNode.Metrics.Baseline - action.StrokeThickness
                - renderingNode.Metrics.Properties.Typeface.StrikethroughPosition * renderingNode.Metrics.Properties.FontRenderingEmSize;
            action.BeginPath();
            action.MoveTo(renderingNode.BoundingBox.X, verticalPosition, true);
            action.LineTo(renderingNode.BoundingBox.X + renderingNode.BoundingBox.Width, verticalPosition, true);
            action.StrokePath();
        }

        /// <summary>
        /// This returns the first decoration at the location, or null when the node is null (as
        /// with a missing neighbour), has no style, or has no decorations value.
        /// </summary>
        private static TextDecoration GetTextDecoration(TextRunNode renderingNode, TextDecorationLocation location)
        {
            TextDecorationCollection textDecorations = null;
            if ((renderingNode != null) &&
                (renderingNode.Style != null) &&
                (renderingNode.Style.TryGetValue<TextDecorationCollection>(TextRunNode.TextDecorationsProperty, ref textDecorations) == true))
            {
                foreach (TextDecoration textDecoration in textDecorations)
                {
                    if (textDecoration.Location == location)
                    {
                        return textDecoration;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Two decorations match when both have pens with equal dash patterns, and color and
        /// thickness are ignored. Two null dash styles or two null dash lists count as a match. A
        /// null decoration or pen, a one-sided null, or a different dash count or value does not.
        /// </summary>
        private static bool IsUnderlineTextDecoration(TextDecoration textDecoration1, TextDecoration textDecoration2)
        {
            if ((textDecoration1 == null) || (textDecoration2 == null))
            {
                return false;
            }

            if ((textDecoration1.Pen == null) || (textDecoration2.Pen == null))
            {
                return false;
            }

            //
            // -    Dash?
            if (textDecoration1.Pen.DashStyle == null)
            {
                if (textDecoration2.Pen.DashStyle == null)
                {
                    return true;
                }
            }

            if ((textDecoration1.Pen.DashStyle == null) || (textDecoration2.Pen.DashStyle == null))
            {
                return false;
            }

            DoubleCollection dashes1 = textDecoration1.Pen.DashStyle.Dashes;
            DoubleCollection dashes2 = textDecoration2.Pen.DashStyle.Dashes;
            if ((dashes1 == null) && (dashes2 == null))
            {
                return true;
            }

            if ((dashes1 == null) || (dashes2 == null) || (dashes1.Count != dashes2.Count))
            {
                return false;
            }

            for (int index = 0; index < dashes1.Count; ++index)
            {
                if (dashes1[index] != dashes2[index])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
