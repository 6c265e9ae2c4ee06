using System.Drawing;
using System.IO;
using ImageGear.Core;
using ImageGear.Display;
using Xunit;

namespace ImageGear.Core.Tests
{
    public class PresentationDisplayTests
    {
        private sealed class Device : ImGearRenderDevice
        {
            public override ImGearRectangle BitmapRectangle
            {
                get { return new ImGearRectangle(8, 4); }
            }

            public override void FillRectangle(ImGearRGBQuad color, ImGearRectangle rect)
            {
            }
        }

        /// <summary>
        /// The raster draw of the WPF page display, on a device with no view: the sizes worked
        /// out, the page's part handed to the renderer and turned into a BMP at the fitted size.
        /// </summary>
        [Fact]
        public void RasterDrawFitsPageToDeviceThroughContrast()
        {
            ImGearRasterPage page = new ImGearRasterPage(4, 2, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true);
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 4; x++)
                {
                    ImGearPixel pixel = new ImGearPixel(3, 8);
                    pixel[x < 2 ? 0 : 2] = 100;
                    page.DIB.UpdatePixelFrom(x, y, pixel);
                }
            ImGearPageDisplay display = new ImGearPageDisplay(page);
            display.Contrast = 2.0;
            Device device = new Device();
            DRAWAREAINFO info = new DRAWAREAINFO();
            info.Init();
            Assert.True(display.ComputeSizes(page, null, null, device, ref info, false, 0));
            ImGearRectangle pageRect = null, finalRect = null, selectRect = null, offsetRect = null, scaledRect = null;
            display.ComputeImageRectSizes(page, null, device, ref info, ref pageRect, ref finalRect, ref selectRect, ref offsetRect, ref scaledRect);
            Assert.Equal(8, scaledRect.Width);
            Assert.Equal(4, scaledRect.Height);

            display.Renderer.DrawToImGearPageDisplay(page.DIB, info.srcImageRect, pageRect, scaledRect);
            DisplayBitmap shown = ImGearDisplay.DrawToImGearPageDisplay(display.Renderer, null, display.ContrastInfo, info.background.Color, display.ColorAntiAlias, null);
            using (Bitmap bitmap = new Bitmap(new MemoryStream(shown.Image)))
            {
                Assert.Equal(new Size(8, 4), bitmap.Size);
                // 100 of 255 stretched about the middle grey by 2: 200 - 127.5 = 73.
                Assert.Equal(Color.FromArgb(72, 0, 0).ToArgb(), bitmap.GetPixel(1, 2).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 72).ToArgb(), bitmap.GetPixel(6, 1).ToArgb());
            }
        }
    }
}
