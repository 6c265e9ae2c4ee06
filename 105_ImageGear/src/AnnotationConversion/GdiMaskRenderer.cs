using System;
using System.Drawing;
using System.Drawing.Imaging;
using ImageGear.Core;

namespace AnnotationConversion
{
    /// <summary>
    /// Draws highlighter marks: the mark, painted opaque into a bitmap of its own, is multiplied
    /// with what lies under it on the target (the burn-in bitmap, or else the display background
    /// colour), so the content shows through as through a marker pen.
    /// </summary>
    internal class GdiMaskRenderer : IDisposable
    {
        private readonly DrawContext target;

        private readonly Rectangle area;

        private readonly IImGearRGBQuad background;

        public GdiMaskRenderer(DrawContext target, Rectangle area, IImGearRGBQuad background)
        {
            this.target = target;
            this.area = area;
            this.background = background;
        }

        /// <summary>
        /// Returns a new bitmap of the mark multiplied with the target below; pixels the mark
        /// leaves transparent stay transparent.
        /// </summary>
        public Bitmap ApplyMask(Bitmap mark)
        {
            Bitmap result = new Bitmap(mark.Width, mark.Height, PixelFormat.Format32bppArgb);
            Bitmap under = target == null ? null : target.AB;
            Color fallback = background == null ? Color.White : Color.FromArgb(background.Red, background.Green, background.Blue);
            for (int y = 0; y < mark.Height; y++)
            {
                for (int x = 0; x < mark.Width; x++)
                {
                    Color pen = mark.GetPixel(x, y);
                    if (pen.A == 0)
                    {
                        continue;
                    }
                    int ux = area.Left + x;
                    int uy = area.Top + y;
                    Color below = under != null && ux >= 0 && uy >= 0 && ux < under.Width && uy < under.Height ? under.GetPixel(ux, uy) : fallback;
                    result.SetPixel(x, y, Color.FromArgb(255, below.R * pen.R / 255, below.G * pen.G / 255, below.B * pen.B / 255));
                }
            }
            return result;
        }

        public void Dispose()
        {
        }
    }
}
