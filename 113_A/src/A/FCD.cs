namespace A
{
    using System.Windows;
    using System.Windows.Media;
    using Drarivan.ImageGearOfficeFormatsSdk;

    /// <summary>
    /// Draws a Word run's underline (D) and strikethrough (E) as paths the run keeps among its
    /// decorations; the tab TZC and TTC call them for their decorations. Written from these callers
    /// after the PowerPoint map's XVC (B and C), which does the same for a slide's text run, on this
    /// map's run FQC, its metrics YID and its path KBD. C, after XVC's A, reads a run's underline
    /// into its style for the run MKD.
    /// </summary>
    internal static class FCD
    {
        /// <summary>
        /// Builds an underline decoration from the Word underline settings and merges it into the
        /// style. Dashed styles get a dash pattern, and heavy styles use a 1.0 pen instead of 0.5;
        /// an explicit none adds nothing.
        /// </summary>
        public static void C(DGD style, DocumentFormat.OpenXml.Wordprocessing.Underline underline, Brush defaultBrush, WordCore context)
        {
            TextDecoration decoration = TextDecorations.Underline[0].Clone();
            Brush brush = JVC.A(underline.Color, underline.ThemeColor, underline.ThemeShade, underline.ThemeTint, defaultBrush as SolidColorBrush, context);
            double[] dashes = null;
            double thickness = 0.5;
            if (underline.Val != null && underline.Val.HasValue)
            {
                switch (underline.Val.Value)
                {
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.None:
                        return;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Thick:
                        thickness = 1.0;
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Dotted:
                        dashes = new double[] { 2, 4 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DottedHeavy:
                        thickness = 1.0;
                        dashes = new double[] { 1, 3 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Dash:
                        dashes = new double[] { 12, 8 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DashedHeavy:
                        thickness = 1.0;
                        dashes = new double[] { 6, 4 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DashLong:
                        dashes = new double[] { 24, 14 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DashLongHeavy:
                        thickness = 1.0;
                        dashes = new double[] { 20, 10 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DotDash:
                        dashes = new double[] { 2, 5, 12, 5 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DashDotHeavy:
                        thickness = 1.0;
                        dashes = new double[] { 1, 4, 6, 4 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DotDotDash:
                        dashes = new double[] { 2, 5, 2, 5, 12, 5 };
                        break;
                    case DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DashDotDotHeavy:
                        thickness = 1.0;
                        dashes = new double[] { 1, 4, 1, 4, 6, 4 };
                        break;
                }
            }

            decoration.Pen = new Pen(brush, thickness);
            if (dashes != null)
            {
                decoration.Pen.DashStyle = new DashStyle(dashes, 0);
            }

            style.AB<TextDecorationCollection>(BHD.F(FQC.T, new TextDecorationCollection(new TextDecoration[] { decoration })));
        }

        /// <summary>
        /// Draws an underline for a run. Decorations without a pen are ignored.
        /// </summary>
        public static void D(FQC run, TextDecoration decoration)
        {
            if (decoration.Pen == null)
                return;

            SolidColorBrush brush = decoration.Pen.Brush as SolidColorBrush;
            KBD path = KBD.GH(run.BindingElement, null, false);
            // Black is used when the pen brush is not a solid colour.
            path.RF = (brush != null) ? brush.Color : Color.FromRgb(0, 0, 0);
            if (decoration.Pen.DashStyle != null)
            {
                DoubleCollection dashes = decoration.Pen.DashStyle.Dashes;
                if (dashes != null && dashes.Count > 0)
                {
                    double[] dashArray = new double[dashes.Count];
                    dashes.CopyTo(dashArray, 0);
                    path.TF = dashArray;
                }
            }

            double y = run.BoundingBox.Y - run.Metrics.ActualBaseline + run.Metrics.Baseline + decoration.Pen.Thickness;
            double thickness;
            // When a neighbouring run has the same dash pattern, the run's own metrics are used, so
            // the underline stays level across runs; otherwise the typeface values scaled by the em
            // size are used.
            if (SameDashes(FindDecoration(run.Previous as FQC, TextDecorationLocation.Underline), decoration) || SameDashes(FindDecoration(run.Next as FQC, TextDecorationLocation.Underline), decoration))
            {
                y += run.Metrics.UnderlinePosition;
                thickness = run.Metrics.UnderlineThickness;
            }
            else
            {
                y += System.Math.Abs(run.Metrics.Properties.Typeface.UnderlinePosition * run.Metrics.Properties.FontRenderingEmSize);
                thickness = run.Metrics.Properties.Typeface.UnderlineThickness * run.Metrics.Properties.FontRenderingEmSize;
            }

            path.QF = thickness;
            path.TK();
            path.ME(run.BoundingBox.X, y, true);
            path.XK(run.BoundingBox.X + run.BoundingBox.Width, y, true);
            path.UK();
            path.IE();
            run.QG(path);
        }

        /// <summary>
        /// Draws a black strikethrough across a run, at the typeface's strikethrough position.
        /// </summary>
        public static void E(FQC run)
        {
            KBD path = KBD.GH(run.BindingElement, null, false);
            path.RF = Color.FromRgb(0, 0, 0);
            path.QF = run.Metrics.Properties.Typeface.StrikethroughThickness * run.Metrics.Properties.FontRenderingEmSize;
            // The strikethrough position is measured up from the baseline, so it is subtracted,
            // along with the line thickness.
            double y = run.BoundingBox.Y - run.Metrics.ActualBaseline + run.Metrics.Baseline - path.QF - run.Metrics.Properties.Typeface.StrikethroughPosition * run.Metrics.Properties.FontRenderingEmSize;
            path.TK();
            path.ME(run.BoundingBox.X, y, true);
            path.XK(run.BoundingBox.X + run.BoundingBox.Width, y, true);
            path.UK();
            path.IE();
            run.QG(path);
        }

        private static TextDecoration FindDecoration(FQC run, TextDecorationLocation location)
        {
            if (run == null || run.Style == null)
                return null;

            TextDecorationCollection decorations = null;
            if (run.Style.Y(FQC.T, ref decorations))
            {
                foreach (var decoration in decorations)
                {
                    if (decoration.Location == location)
                        return decoration;
                }
            }

            return null;
        }

        /// <summary>
        /// Two decorations match only when both have pens and have equal dash lists. Both having no
        /// dash style also counts as a match.
        /// </summary>
        private static bool SameDashes(TextDecoration first, TextDecoration second)
        {
            if (first == null || second == null)
                return false;
            if (first.Pen == null || second.Pen == null)
                return false;
            if (first.Pen.DashStyle == null && second.Pen.DashStyle == null)
                return true;
            if (first.Pen.DashStyle == null || second.Pen.DashStyle == null)
                return false;

            var firstDashes = first.Pen.DashStyle.Dashes;
            var secondDashes = second.Pen.DashStyle.Dashes;
            if (firstDashes == null && secondDashes == null)
                return true;
            if (firstDashes == null || secondDashes == null || firstDashes.Count != secondDashes.Count)
                return false;
            for (int index = 0; index < firstDashes.Count; ++index)
            {
                if (firstDashes[index] != secondDashes[index])
                    return false;
            }

            return true;
        }
    }
}
