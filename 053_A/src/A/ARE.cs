/*
 * Makes every pixel whose red, green and blue match a chosen color fully transparent in the bitmap
 * shown by a WPF Image, producing a frozen Pbgra32 bitmap. RemoveBackground picks a converter from
 * the source pixel format: Indexed8 pixels are looked up in the palette, Pbgra32 pixels are edited
 * in a copy, and Bgr24, Rgb24 and Bgr32 pixels are widened to four bytes. Each converter reads one
 * row at a time, starting from the bottom row, blanks matching pixels and writes the row to the
 * same position in a WriteableBitmap. The Image's Source is replaced only when a converter ran;
 * otherwise nothing changes.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;

namespace A
{
    internal class ARE
    {
        private Image image;
        /// <summary>
        /// Only the R, G and B of this color are compared; its alpha is never read.
        /// </summary>
        private Color imageBackGroundRemove;

        public ARE(Image image, Color imageBackGroundRemove)
        {
            this.image = image;
            this.imageBackGroundRemove = imageBackGroundRemove;
        }

        /// <summary>
        /// Returns false, leaving the image as it was, when Source is not a BitmapSource or its
        /// format is none of the five handled.
        /// </summary>
        public bool RemoveBackground()
        {
            BitmapSource src = image.Source as BitmapSource;

            if (null != src)
            {
                BitmapSource inverted = null;
                if (src.Format == PixelFormats.Indexed8)
                {
                    inverted = Index(src);
                }
                else if (src.Format == PixelFormats.Pbgra32)
                {
                    inverted = RemoveFromPbgra32(src);
                }
                else if ((src.Format == PixelFormats.Bgr24) || (src.Format == PixelFormats.Rgb24) || (src.Format == PixelFormats.Bgr32))
                {
                    inverted = Rgb24To32(src);
                }
                // inverted stays null for any other format, so false is returned below.
                if (null != inverted)
                {
                    image.BeginInit();
                    image.Source = inverted;
                    image.EndInit();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remove the background for the image
        /// </summary>
        private BitmapSource Index(BitmapSource srcImage)
        {

            int height = srcImage.PixelHeight;
            int width = srcImage.PixelWidth;
            // Rows are padded to whole 32-bit units: width 10 gives (80 + 31) & ~31 = 96 bits, so
            // 12 bytes per row.
            int stride = (((width * 8) + 31) & ~31) >> 3;
            byte[] pixels = new byte[stride];
            // The output row has no padding, four bytes per pixel, and is reused for every row.
            byte[] destPixels = new byte[width * 4];
            BitmapPalette palette = srcImage.Palette;
            // The rectangle starts at the last row and moves up one row per pass, so rows are
            // handled bottom to top; the same rectangle places the written row, keeping it at its
            // own position.
            Int32Rect copyRect = new Int32Rect(0, height - 1, width, 1);
            WriteableBitmap writable = new WriteableBitmap(width, height, srcImage.DpiX, srcImage.DpiY, PixelFormats.Pbgra32, null);
            for (int y = 0; y < height; y++)
            {
                srcImage.CopyPixels(copyRect, pixels, stride, 0);
                for (int x = 0; x < width; x++)
                {
                    // Each source byte is a palette index; only the first width bytes of the
                    // padded row are read, and non-matching colors keep their palette alpha.
                    Color pColor = palette.Colors[(int)pixels[x]];
                    // remove color
                    if ((pColor.R == imageBackGroundRemove.R) &&
                        (pColor.G == imageBackGroundRemove.G) &&
                        (pColor.B == imageBackGroundRemove.B))
                    {
                        // A match becomes transparent black, with alpha zeroed too.
                        pColor.R = pColor.G = pColor.B = pColor.A = 0;
                    }
                    int index = x * 4;
                    // Bytes are written in Pbgra32 order: blue, green, red, alpha.
                    destPixels[index] = pColor.B;
                    destPixels[index + 1] = pColor.G;
                    destPixels[index + 2] = pColor.R;
                    destPixels[index + 3] = pColor.A;
                }
                writable.WritePixels(copyRect, destPixels, 4 * width, 0);
                copyRect.Y -= 1;
            }
            // freeze
            writable.Freeze();
            return writable;
        }

        private BitmapSource RemoveFromPbgra32(BitmapSource srcImage)
        {

            int height = srcImage.PixelHeight;
            int width = srcImage.PixelWidth;
            // Four-byte pixels already fill 32-bit units, so no padding is needed.
            int stride = width * 4;
            byte[] pixels = new byte[stride];
            Int32Rect copyRect = new Int32Rect(0, height - 1, width, 1);
            // Editing happens on a copy of the source, and each row is read back from and written
            // to that copy.
            WriteableBitmap writable = new WriteableBitmap(srcImage);
            for (int y = 0; y < height; y++)
            {
                writable.CopyPixels(copyRect, pixels, stride, 0);
                for (int x = 0; x < width; x++)
                {
                    byte blue = pixels[(x * 4)];
                    byte green = pixels[(x * 4) + 1];
                    byte red = pixels[(x * 4) + 2];
                    // check if match
                    if (blue == imageBackGroundRemove.B && green == imageBackGroundRemove.G && red == imageBackGroundRemove.R)
                    {
                        pixels[(x * 4)] = pixels[(x * 4) + 1] = pixels[(x * 4) + 2] = pixels[(x * 4) + 3] = 0;
                    }
                    else
                    {
                        pixels[(x * 4)] = blue;
                        pixels[(x * 4) + 1] = green;
                        pixels[(x * 4) + 2] = red;
                        // Every non-matching pixel is made opaque, whatever alpha it had.
                        pixels[(x * 4) + 3] = 255;
                    }
                }
                writable.WritePixels(copyRect, pixels, stride, 0);
                copyRect.Y -= 1;
            }
            // freeze
            writable.Freeze();
            return writable;
        }

        private BitmapSource Rgb24To32(BitmapSource srcImage)
        {
            int height = srcImage.PixelHeight;
            int width = srcImage.PixelWidth;
            int bpp = srcImage.Format.BitsPerPixel;
            // Bytes per pixel: 3 for Bgr24 and Rgb24, 4 for Bgr32, whose fourth byte is never
            // read.
            int info = bpp / 8; //bits/byte
            // Width 5 at 24 bits gives (120 + 31) & ~31 = 128 bits, so a 16-byte row of which 15
            // hold pixels.
            int stride = (((width * bpp) + 31) & ~31) >> 3;
            byte[] pixels = new byte[stride];
            byte[] destPixels = new byte[width * 4];
            Int32Rect copyRect = new Int32Rect(0, height - 1, width, 1);
            WriteableBitmap writable = new WriteableBitmap(width, height, srcImage.DpiX, srcImage.DpiY, PixelFormats.Pbgra32, null);
            for (int y = 0; y < height; y++)
            {
                srcImage.CopyPixels(copyRect, pixels, stride, 0);
                for (int x = 0; x < width; x++)
                {
                    // The source offset steps by the source pixel size, the destination always by
                    // four bytes.
                    int pixelColorIndex = x * info;
                    int destIndex = x * 4;
                    bool isRgb = srcImage.Format == PixelFormats.Rgb24;
                    byte blue = pixels[pixelColorIndex + (isRgb ? 2 : 0)];
                    byte green = pixels[pixelColorIndex + 1];
                    // Rgb24 stores red first, so its first and third bytes are read the other way
                    // round.
                    byte red = pixels[pixelColorIndex + (isRgb ? 0 : 2)];
                    // check if match then erase
                    if (blue == imageBackGroundRemove.B && green == imageBackGroundRemove.G && red == imageBackGroundRemove.R)
                    {
                        destPixels[destIndex] = 0;
                        destPixels[destIndex + 1] = 0;
                        destPixels[destIndex + 2] = 0;
                        destPixels[destIndex + 3] = 0;
                    }
                    else
                    {
                        destPixels[destIndex] = blue;
                        destPixels[destIndex + 1] = green;
                        destPixels[destIndex + 2] = red;
                        // Non-matching pixels get full alpha, since none of these source formats
                        // carries one.
                        destPixels[destIndex + 3] = 255;
                    }
                }
                writable.WritePixels(copyRect, destPixels, 4 * width, 0);
                copyRect.Y -= 1;
            }
            // freeze
            writable.Freeze();
            return writable;
        }
    }
}
