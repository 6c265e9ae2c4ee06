using ImageGear.Core;

namespace A
{
    /// <summary>Stamps a rendered watermark page onto a page.</summary>
    internal static class DEB
    {
        /// <summary>
        /// Colour pages: every watermark pixel that is not the transparent colour replaces the
        /// page's pixel at point plus its position.
        /// </summary>
        public static void A(ImGearRasterPage page, ImGearRasterPage watermark, ImGearRGBQuad transparent, ImGearPoint point)
        {
            Stamp(page, watermark, transparent, null, point);
        }

        /// <summary>Grey pages: the stamped pixels take the bright colour's level.</summary>
        public static void B(ImGearRasterPage page, ImGearRasterPage watermark, ImGearRGBQuad transparent, ImGearRGBQuad bright, ImGearPoint point)
        {
            Stamp(page, watermark, transparent, bright, point);
        }

        private static void Stamp(ImGearRasterPage page, ImGearRasterPage watermark, ImGearRGBQuad transparent, ImGearRGBQuad? bright, ImGearPoint point)
        {
            ImGearDIB target = page.DIB;
            ImGearDIB source = watermark.DIB;
            int channels = target.ChannelCount;
            for (int y = 0; y < source.Height; y++)
            {
                int ty = y + point.Y;
                if (ty < 0 || ty >= target.Height)
                {
                    continue;
                }
                for (int x = 0; x < source.Width; x++)
                {
                    int tx = x + point.X;
                    if (tx < 0 || tx >= target.Width)
                    {
                        continue;
                    }
                    ImGearPixel mark = source.GetPixelCopy(x, y);
                    if (mark[0] == transparent.Red && mark[1] == transparent.Green && mark[2] == transparent.Blue)
                    {
                        continue;
                    }
                    ImGearPixel pixel = target.GetPixelCopy(tx, ty);
                    for (int c = 0; c < channels && c < 3; c++)
                    {
                        pixel[c] = bright.HasValue ? bright.Value.Red : mark[c];
                    }
                    target.UpdatePixelFrom(tx, ty, pixel);
                }
            }
        }
    }
}
