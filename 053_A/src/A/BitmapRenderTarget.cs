/*
 * Collects WPF drawing on a 96-DPI Pbgra32 RenderTargetBitmap and turns the result into a 24-bit
 * RGB ImageGear raster page. Content comes in three forms: a UIElement with an optional extra
 * transform, a bottom-up DIB byte buffer, or a top-down 32-bit BGRA buffer. The two buffer forms
 * are wrapped in an Image moved down by offsetY. All three are rendered onto the same target, so
 * later calls draw over earlier ones. ToRasterPage reads the target row by row once drawing is
 * done.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageGear.Core;

namespace A
{
    internal class BitmapRenderTarget
    {
        /// <summary>
        /// Created by the first DIB Render call from that DIB's width, height and bit depth, then
        /// reused, so later DIBs are written into a bitmap of the first one's size and format.
        /// </summary>
        private WriteableBitmap dibBitmap;

        private RenderTargetBitmap renderTarget;

        public BitmapSource Bitmap
        {
            get
            {
                return renderTarget;
            }
        }

        public BitmapRenderTarget(int width, int height)
        {
            this.renderTarget = new RenderTargetBitmap(width, height, 96.0, 96.0, PixelFormats.Pbgra32);
        }

        /// <summary>
        /// A RenderTargetBitmap source becomes the target itself, so drawing through this object
        /// changes that same source; any other source is drawn once through an Image onto a new
        /// target of its pixel size.
        /// </summary>
        public BitmapRenderTarget(BitmapSource source)
        {
            if (source is RenderTargetBitmap)
            {
                renderTarget = source as RenderTargetBitmap;
                return;
            }
            renderTarget = new RenderTargetBitmap(source.PixelWidth, source.PixelHeight, 96.0, 96.0, PixelFormats.Pbgra32);
            Image image = new Image();
            image.Source = source;
            // The new Image has no valid arrangement, so Render arranges it to the full target
            // size.
            Render(image, null);
        }

        /// <summary>
        /// Builds an 8-8-8 RGB page of the target's size and fills it one row at a time: each row
        /// is copied out as four bytes per pixel in B, G, R, A order and written as three bytes in
        /// R, G, B order, dropping the fourth byte.
        /// </summary>
        public ImGearRasterPage ToRasterPage()
        {
            int pixelWidth = renderTarget.PixelWidth;
            int pixelHeight = renderTarget.PixelHeight;
            ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
            ImGearRasterPage rasterPage = new ImGearRasterPage(pixelWidth, pixelHeight, colorSpace, new int[3] { 8, 8, 8 }, true);
            byte[] rowPixels = new byte[pixelWidth * 4];
            Int32Rect sourceRect = new Int32Rect(0, 0, pixelWidth, 1);
            for (int i = 0; i < pixelHeight; i++)
            {
                ImGearArrayRef raster = ((ImGearPage)rasterPage).DIB.GetRaster(i);
                byte[] content = (byte[])raster.Content;
                int offset = raster.Offset;
                renderTarget.CopyPixels(sourceRect, rowPixels, pixelWidth * 4, 0);
                for (int j = 0; j < pixelWidth; j++)
                {
                    // Byte order is reversed: source byte 0 (blue) lands at destination +2 and
                    // source byte 2 (red) at +0.
                    content[offset + j * 3 + 2] = rowPixels[j * 4];
                    content[offset + j * 3 + 1] = rowPixels[j * 4 + 1];
                    content[offset + j * 3] = rowPixels[j * 4 + 2];
                }
                sourceRect.Y++;
            }
            return rasterPage;
        }

        public void Release()
        {
        }

        public void Render(byte[] dib, int offsetY, ImGearTransparency transparency)
        {
            if (this.renderTarget == null)
            {
                return;
            }
            // Header fields are read as little-endian integers: a 16-bit bit count at bytes 28 and
            // 29, and 32-bit width and height at bytes 18 to 21 and 22 to 25.
            int bitCount = dib[28] + (dib[29] << 8);
            int width = dib[18] + (dib[19] << 8) + (dib[20] << 16) + (dib[21] << 24);
            int height = dib[22] + (dib[23] << 8) + (dib[24] << 16) + (dib[25] << 24);
            // Row size in bytes, rounded up to a multiple of four: width 10 at 24 bits gives 240 +
            // 31 = 271, masked to 256 bits, shifted to 32 bytes.
            int stride = (width * bitCount + 31) & -32;
            stride >>= 3;
            // At 8 bits the 256 four-byte palette entries start at byte 54, so pixel data begins
            // at 54 + 1024 = 1078; any other depth is taken to start at 54.
            int dataOffset = (bitCount == 24) ? 54 : 1078;
            if (this.dibBitmap == null)
            {
                BitmapPalette palette;
                PixelFormat format;
                if (bitCount == 8)
                {
                    System.Collections.Generic.List<Color> colors = new System.Collections.Generic.List<Color>();
                    for (int i = 0; i < 256; i++)
                    {
                        colors.Add(Color.FromRgb(dib[54 + i * 4 + 2], dib[54 + i * 4 + 1], dib[54 + i * 4]));
                    }
                    palette = new BitmapPalette(colors);
                    format = PixelFormats.Indexed8;
                }
                else
                {
                    palette = null;
                    format = PixelFormats.Bgr24;
                }
                this.dibBitmap = new WriteableBitmap(width, height, 96.0, 96.0, format, palette);
            }
            // Buffer rows are stored bottom-up: the first row goes to Y = height - 1 and each
            // later row one line higher, while dataOffset moves forward one stride.
            Int32Rect sourceRect = new Int32Rect(0, height - 1, width, 1);
            for (int j = 0; j < height; j++)
            {
                this.dibBitmap.WritePixels(sourceRect, dib, stride, dataOffset);
                sourceRect.Y--;
                dataOffset += stride;
            }
            Image image = new Image();
            image.RenderTransform = new TranslateTransform(0.0, offsetY);
            image.Source = this.dibBitmap;
            image.Arrange(new Rect(0.0, 0.0, width, height));
            this.renderTarget.Render(image);
        }

        /// <summary>
        /// Renders an element with its own RenderTransform followed by the optional extra
        /// transform, then puts the original transform back so the element is left as it was.
        /// </summary>
        public void Render(UIElement element, Transform transform)
        {
            if (this.renderTarget == null)
            {
                return;
            }
            Transform renderTransform = element.RenderTransform;
            if (transform != null)
            {
                TransformGroup transformGroup = new TransformGroup();
                // TransformGroup children apply in order, so the element's own transform acts
                // first and the extra one second.
                transformGroup.Children.Add(renderTransform);
                transformGroup.Children.Add(transform);
                element.RenderTransform = transformGroup;
            }
            // Only elements without a valid arrangement are laid out here: a Canvas at its own
            // Width and Height, anything else at the full target size.
            if (!element.IsArrangeValid)
            {
                if (element is Canvas)
                {
                    Canvas canvas = element as Canvas;
                    element.Arrange(new Rect(0.0, 0.0, canvas.Width, canvas.Height));
                }
                else
                {
                    element.Arrange(new Rect(0.0, 0.0, this.renderTarget.PixelWidth, this.renderTarget.PixelHeight));
                }
            }
            this.renderTarget.Render(element);
            element.RenderTransform = renderTransform;
        }

        /// <summary>
        /// Draws a top-down Bgra32 buffer moved down by offsetY; pixels must hold at least width *
        /// height * 4 bytes.
        /// </summary>
        public void Render(byte[] pixels, int width, int height, ImGearColorSpace colorSpace, int offsetY)
        {
            int bitsPerPixel = 32;
            // At 32 bits the rounding adds nothing, so the stride is width * 4, for example 40
            // bytes for width 10.
            int stride = (width * bitsPerPixel + 31) & -32;
            stride >>= 3;
            WriteableBitmap writeableBitmap = new WriteableBitmap(width, height, 96.0, 96.0, PixelFormats.Bgra32, null);
            Int32Rect sourceRect = new Int32Rect(0, 0, width, height);
            writeableBitmap.WritePixels(sourceRect, pixels, stride, 0);
            Image image = new Image();
            image.RenderTransform = new TranslateTransform(0.0, offsetY);
            image.Source = writeableBitmap;
            image.Arrange(new Rect(0.0, 0.0, width, height));
            this.renderTarget.Render(image);
        }
    }
}
