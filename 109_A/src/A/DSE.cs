using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// A 32-bit bitmap that visuals are rendered onto: C is its current image, E makes it ready to
    /// draw on over what it holds, F renders a visual onto it and D hands it out as a raster
    /// page.
    /// </summary>
    internal sealed class DSE
    {
        private BitmapSource source;
        private RenderTargetBitmap target;

        public DSE(BitmapSource source)
        {
            this.source = source;
        }

        public DSE(int width, int height)
        {
            target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            source = target;
        }

        public BitmapSource C
        {
            get { return source; }
        }

        /// <summary>The bitmap as an RGB page of 8-bit channels.</summary>
        public ImGearRasterPage D()
        {
            int width = source.PixelWidth;
            int height = source.PixelHeight;
            FormatConvertedBitmap bgr = new FormatConvertedBitmap(source, PixelFormats.Rgb24, null, 0);
            byte[] pixels = new byte[width * height * 3];
            bgr.CopyPixels(pixels, width * 3, 0);
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true);
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                System.Array.Copy(pixels, y * width * 3, row.Content, row.Offset, width * 3);
            }
            return page;
        }

        /// <summary>Copies the image into a render target so that visuals can be drawn over it.</summary>
        public void E()
        {
            if (target != null)
            {
                return;
            }
            target = new RenderTargetBitmap(source.PixelWidth, source.PixelHeight, source.DpiX, source.DpiY, PixelFormats.Pbgra32);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawImage(source, new Rect(0, 0, source.Width, source.Height));
            }
            target.Render(visual);
            source = target;
        }

        /// <summary>Renders visual onto the bitmap, through transform when one is given.</summary>
        public void F(Visual visual, Transform transform)
        {
            E();
            if (transform != null)
            {
                ContainerVisual container = new ContainerVisual();
                container.Transform = transform;
                container.Children.Add(visual);
                visual = container;
            }
            target.Render(visual);
        }
    }
}
