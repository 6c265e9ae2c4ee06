using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using Underline = DocumentFormat.OpenXml.Wordprocessing.Underline;
using UnderlineValues = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues;

namespace A
{
    internal static class XVC
    {
        #region Public static methods
        /// <summary>
        /// Builds an underline decoration from the Word underline settings and stores it on the run
        /// properties. Dashed styles get a dash pattern, and heavy styles use a 1.0 pen instead of
        /// 0.5.
        /// </summary>
        public static void A(YXC properties, Underline underline, Brush defaultBrush, PowerPointCore context)
        {
            var decorations = new TextDecorationCollection(TextDecorations.Underline);
            if (decorations.Count == 0)
                return;
            Brush brush = YHD.A(underline.Color, underline.ThemeColor, underline.ThemeShade, underline.ThemeTint, defaultBrush as SolidColorBrush, context);
            TextDecoration decoration = decorations[0].Clone();
            if (underline.Val != null)
            {
                switch (underline.Val.Value)
                {
                case UnderlineValues.None:
                    // An explicit None leaves the properties untouched, so no underline is added.
                    return;
                case UnderlineValues.Thick:
                    decoration.Pen = new Pen(brush, 1.0);
                    break;
                case UnderlineValues.Dotted:
                    decoration.Pen = new Pen(brush, 0.5);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 2, 4 }, 0);
                    break;
                case UnderlineValues.DottedHeavy:
                    decoration.Pen = new Pen(brush, 1.0);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 1, 3 }, 0);
                    break;
                case UnderlineValues.Dash:
                    decoration.Pen = new Pen(brush, 0.5);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 12, 8 }, 0);
                    break;
                case UnderlineValues.DashedHeavy:
                    decoration.Pen = new Pen(brush, 1.0);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 6, 4 }, 0);
                    break;
                case UnderlineValues.DashLong:
                    decoration.Pen = new Pen(brush, 0.5);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 24, 14 }, 0);
                    break;
                case UnderlineValues.DashLongHeavy:
                    decoration.Pen = new Pen(brush, 1.0);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 20, 10 }, 0);
                    break;
                case UnderlineValues.DotDash:
                    decoration.Pen = new Pen(brush, 0.5);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 2, 5, 12, 5 }, 0);
                    break;
                case UnderlineValues.DashDotHeavy:
                    decoration.Pen = new Pen(brush, 1.0);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 1, 4, 6, 4 }, 0);
                    break;
                case UnderlineValues.DotDotDash:
                    decoration.Pen = new Pen(brush, 0.5);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 2, 5, 2, 5, 12, 5 }, 0);
                    break;
                case UnderlineValues.DashDotDotHeavy:
                    decoration.Pen = new Pen(brush, 1.0);
                    decoration.Pen.DashStyle = new DashStyle(new double[] { 1, 4, 1, 4, 6, 4 }, 0);
                    break;
                default:
                    decoration.Pen = new Pen(brush, 0.5);
                    break;
                }
            }
            else
                decoration.Pen = new Pen(brush, 0.5);
            // The cloned template is swapped in for the original, so the collection holds exactly
            // one underline.
            decorations.Remove(decorations[0]);
            decorations.Add(decoration);
            properties.BB<TextDecorationCollection>(FormattingSetter.Create(DWC.U, decorations));
        }

        /// <summary>
        /// Draws an underline for a run. Decorations without a pen are ignored.
        /// </summary>
        public static void B(DWC run, TextDecoration decoration)
        {
            if (decoration.Pen == null)
                return;
            SolidColorBrush brush = decoration.Pen.Brush as SolidColorBrush;
            WED path = WED.GE(run.BindingElement, null, false);
            // Black is used when the pen brush is not a solid colour.
            path.HD = (brush != null) ? brush.Color : System.Windows.Media.Color.FromRgb(0, 0, 0);
            if (decoration.Pen.DashStyle != null)
            {
                DoubleCollection dashes = decoration.Pen.DashStyle.Dashes;
                if (dashes != null)
                {
                    if (dashes.Count > 0)
                    {
                        double[] dashArray = new double[dashes.Count];
                        dashes.CopyTo(dashArray, 0);
                        path.ID = dashArray;
                    }
                }
            }
            double y = run.BoundingBox.G - run.Metrics.ActualBaseline + run.Metrics.Baseline + decoration.Pen.Thickness;
            double thickness;
            // When a neighbouring run has the same dash pattern, the run's own metrics are used.
            // This keeps a continuous underline level across runs. Otherwise the typeface values
            // scaled by the em size are used.
            if (SameDashes(FindDecoration(run.Previous as DWC, TextDecorationLocation.Underline), decoration) || SameDashes(FindDecoration(run.Next as DWC, TextDecorationLocation.Underline), decoration))
            {
                y += run.Metrics.UnderlinePosition;
                thickness = run.Metrics.UnderlineThickness;
            }
            else
            {
                y += System.Math.Abs(run.Metrics.Properties.Typeface.UnderlinePosition * run.Metrics.Properties.FontRenderingEmSize);
                thickness = run.Metrics.Properties.Typeface.UnderlineThickness * run.Metrics.Properties.FontRenderingEmSize;
            }
            path.GD = thickness;
            path.UE();
            path.XC(run.BoundingBox.F, y, true);
            path.XE(run.BoundingBox.F + run.BoundingBox.H, y, true);
            path.VE();
            path.UC();
            run.IE(path);
        }

        public static void C(DWC run)
        {
            WED path = WED.GE(run.BindingElement, null, false);
            path.HD = System.Windows.Media.Color.FromRgb(0, 0, 0);
            path.GD = run.Metrics.Properties.Typeface.StrikethroughThickness * run.Metrics.Properties.FontRenderingEmSize;
            // The strikethrough position is measured up from the baseline, so it is subtracted,
            // along with the line thickness.
            double y = run.BoundingBox.G - run.Metrics.ActualBaseline + run.Metrics.Baseline - path.GD - run.Metrics.Properties.Typeface.StrikethroughPosition * run.Metrics.Properties.FontRenderingEmSize;
            path.UE();
            path.XC(run.BoundingBox.F, y, true);
            path.XE(run.BoundingBox.F + run.BoundingBox.H, y, true);
            path.VE();
            path.UC();
            run.IE(path);
        }
        #endregion

        #region Private static methods
        private static TextDecoration FindDecoration(DWC run, TextDecorationLocation location)
        {
            if (run == null || run.Style == null)
                return null;
            TextDecorationCollection decorations = null;
            if (run.Style.Z(DWC.U, ref decorations))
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
            if (first.Pen.DashStyle == null)
            {
                if (second.Pen.DashStyle == null)
                    return true;
            }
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
        #endregion
    }
}
