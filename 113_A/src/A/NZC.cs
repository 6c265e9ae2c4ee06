namespace A
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// The underline and strikethrough of the Excel map's text runs: A adds a cell font's
    /// underline to a style; B and C draw a formatted run's underline and strikethrough as lines
    /// beside the run (the twin of the PowerPoint map's XVC).
    /// </summary>
    internal static class NZC
    {
        /// <summary>
        /// One underline in the font's brush; every underline kind draws the same thin line, and
        /// an explicit None adds none.
        /// </summary>
        public static void A(LPC style, DocumentFormat.OpenXml.Spreadsheet.Underline underline, Brush brush, ExcelCore context)
        {
            TextDecorationCollection decorations = new TextDecorationCollection(TextDecorations.Underline);
            TextDecoration decoration = decorations[0].Clone();
            if (underline.Val != null && underline.Val.Value == DocumentFormat.OpenXml.Spreadsheet.UnderlineValues.None)
            {
                return;
            }

            decoration.Pen = new Pen(brush ?? Brushes.Black, 0.5);
            decorations.Remove(decorations[0]);
            decorations.Add(decoration);
            style.X<TextDecorationCollection>(XFD.G(RPC.S, decorations));
        }

        /// <summary>
        /// Draws the underline under the run: at the run's own underline position when a run
        /// beside it has the same underline, so that the line stays level, else at the typeface's.
        /// </summary>
        public static void B(RPC run, TextDecoration decoration)
        {
            if (decoration.Pen == null || run.Metrics == null)
            {
                return;
            }

            SolidColorBrush brush = decoration.Pen.Brush as SolidColorBrush;
            YUC path = YUC.AG(run.BindingElement, null, false);
            // Black when the pen's brush is not a solid colour.
            path.AF = (brush != null) ? brush.Color : Color.FromRgb(0, 0, 0);
            if (decoration.Pen.DashStyle != null && decoration.Pen.DashStyle.Dashes != null && decoration.Pen.DashStyle.Dashes.Count > 0)
            {
                double[] dashes = new double[decoration.Pen.DashStyle.Dashes.Count];
                decoration.Pen.DashStyle.Dashes.CopyTo(dashes, 0);
                path.BF = dashes;
            }

            double y = run.BoundingBox.G - run.Metrics.ActualBaseline + run.Metrics.Baseline + decoration.Pen.Thickness;
            double thickness;
            if (SameDashes(FindDecoration(run.Previous as RPC, TextDecorationLocation.Underline), decoration) || SameDashes(FindDecoration(run.Next as RPC, TextDecorationLocation.Underline), decoration))
            {
                y += run.Metrics.UnderlinePosition;
                thickness = run.Metrics.UnderlineThickness;
            }
            else
            {
                y += Math.Abs(run.Metrics.Properties.Typeface.UnderlinePosition * run.Metrics.Properties.FontRenderingEmSize);
                thickness = run.Metrics.Properties.Typeface.UnderlineThickness * run.Metrics.Properties.FontRenderingEmSize;
            }

            path.ZE = thickness;
            DrawLine(path, run, y);
        }

        /// <summary>
        /// Draws a black strikethrough; the typeface's position counts up from the baseline.
        /// </summary>
        public static void C(RPC run)
        {
            if (run.Metrics == null)
            {
                return;
            }

            YUC path = YUC.AG(run.BindingElement, null, false);
            path.AF = Color.FromRgb(0, 0, 0);
            path.ZE = run.Metrics.Properties.Typeface.StrikethroughThickness * run.Metrics.Properties.FontRenderingEmSize;
            double y = run.BoundingBox.G - run.Metrics.ActualBaseline + run.Metrics.Baseline - path.ZE - run.Metrics.Properties.Typeface.StrikethroughPosition * run.Metrics.Properties.FontRenderingEmSize;
            DrawLine(path, run, y);
        }

        private static void DrawLine(YUC path, RPC run, double y)
        {
            path.IH();
            path.CE(run.BoundingBox.F, y, true);
            path.LH(run.BoundingBox.F + run.BoundingBox.H, y, true);
            path.JH();
            run.VF(path);
        }

        private static TextDecoration FindDecoration(RPC run, TextDecorationLocation location)
        {
            if (run == null || run.Style == null)
            {
                return null;
            }

            TextDecorationCollection decorations = null;
            if (run.Style.V<TextDecorationCollection>(RPC.S, ref decorations))
            {
                foreach (TextDecoration decoration in decorations)
                {
                    if (decoration.Location == location)
                    {
                        return decoration;
                    }
                }
            }

            return null;
        }

        private static bool SameDashes(TextDecoration first, TextDecoration second)
        {
            if (first == null || second == null || first.Pen == null || second.Pen == null)
            {
                return false;
            }

            if (first.Pen.DashStyle == null || second.Pen.DashStyle == null)
            {
                return first.Pen.DashStyle == second.Pen.DashStyle;
            }

            DoubleCollection firstDashes = first.Pen.DashStyle.Dashes;
            DoubleCollection secondDashes = second.Pen.DashStyle.Dashes;
            if (firstDashes == null || secondDashes == null)
            {
                return firstDashes == secondDashes;
            }

            if (firstDashes.Count != secondDashes.Count)
            {
                return false;
            }

            for (int index = 0; index < firstDashes.Count; index++)
            {
                if (firstDashes[index] != secondDashes[index])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
