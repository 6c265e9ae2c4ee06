using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GalraNo.Controls.WinForms.Drawing
{
    /// <summary>
    /// Paints the gradient background and border the gradient controls share.
    /// </summary>
    internal static class GradientPainter
    {
        public static void Paint(Graphics g, Rectangle bounds, Color begin, Color end, LinearGradientMode mode, SpectrumTypes spectrum, Color border, int borderWidth)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0) return;

            if (begin.A > 0 || end.A > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds, begin, end, mode))
                {
                    // Mirrored spectrums run begin-end-begin, the others begin to end.
                    if (spectrum == SpectrumTypes.Center || spectrum == SpectrumTypes.Centered || spectrum == SpectrumTypes.Middle
                        || spectrum == SpectrumTypes.MirrorWithCenterColor || spectrum == SpectrumTypes.Spectrum_Gradient_Vertical_Mirrored)
                        brush.SetBlendTriangularShape(0.5f);
                    else if (spectrum == SpectrumTypes.Negative)
                        brush.SetBlendTriangularShape(0f);
                    g.FillRectangle(brush, bounds);
                }
            }

            if (borderWidth > 0 && border.A > 0)
            {
                using (Pen pen = new Pen(border, borderWidth))
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }
    }
}
