using System.Drawing;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Forms;
using Xunit;

namespace ImageGear.Windows.Forms.Tests
{
    public class PageViewTests
    {
        /// <summary>A 40 x 20 page, red in its left half and blue in its right half.</summary>
        internal static ImGearRasterPage MakePage(int red, int blue)
        {
            ImGearRasterPage page = new ImGearRasterPage(40, 20, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < 20; y++)
            {
                for (int x = 0; x < 40; x++)
                {
                    ImGearPixel pixel = new ImGearPixel(3, 8);
                    pixel[0] = x < 20 ? red : 0;
                    pixel[2] = x < 20 ? 0 : blue;
                    page.DIB.UpdatePixelFrom(x, y, pixel);
                }
            }
            return page;
        }

        private static Form ShowView(ImGearPageView view)
        {
            Form form = new Form { ClientSize = new Size(220, 120) };
            view.Dock = DockStyle.Fill;
            form.Controls.Add(view);
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static void Zoom(ImGearPageView view, double zoom)
        {
            view.Display.UpdateZoomFrom(new ImGearZoomInfo(zoom, zoom, true, true));
            view.Update();
            Application.DoEvents();
        }

        private static Color PixelAt(Control view, int x, int y)
        {
            using (Bitmap bitmap = new Bitmap(view.Width, view.Height))
            {
                view.DrawToBitmap(bitmap, new Rectangle(0, 0, view.Width, view.Height));
                return bitmap.GetPixel(x, y);
            }
        }

        [Fact]
        public void PageIsDrawnAtEachZoom()
        {
            ImGearPageView view = new ImGearPageView();
            using (Form form = ShowView(view))
            {
                view.Page = MakePage(255, 255);
                view.Display.Layout.Alignment.Horizontal = ImGearAlignmentHModes.LEFT;
                view.Display.Layout.Alignment.Vertical = ImGearAlignmentVModes.TOP;

                Zoom(view, 2.0);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), PixelAt(view, 30, 10).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), PixelAt(view, 50, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), PixelAt(view, 100, 10).ToArgb());

                Zoom(view, 4.0);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), PixelAt(view, 70, 10).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), PixelAt(view, 100, 10).ToArgb());
            }
        }

        [Fact]
        public void TurnedPageIsDrawnAndMappedTurned()
        {
            ImGearPageView view = new ImGearPageView();
            using (Form form = ShowView(view))
            {
                view.Page = MakePage(255, 255);
                view.Display.Layout.Alignment.Horizontal = ImGearAlignmentHModes.LEFT;
                view.Display.Layout.Alignment.Vertical = ImGearAlignmentVModes.TOP;
                view.Display.Orientation.Value = ImGearOrientationModes.RIGHT_TOP;
                Zoom(view, 2.0);

                // Turned a quarter clockwise, the left (red) half is on top.
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), PixelAt(view, 20, 20).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), PixelAt(view, 20, 60).ToArgb());
                Assert.Equal(Color.White.ToArgb(), PixelAt(view, 60, 20).ToArgb());
                ImGearPoint[] points = { new ImGearPoint(30, 5) };
                view.Display.ConvertCoordinates(view, null, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);
                Assert.Equal(28, points[0].X);
                Assert.Equal(60, points[0].Y);
                view.Display.ConvertCoordinates(view, null, ImGearCoordConvModes.DEVICE_TO_IMAGE, points);
                Assert.Equal(30, points[0].X);
                Assert.Equal(5, points[0].Y);
            }
        }

        [Fact]
        public void LargePageShowsScrollBarAndScrolls()
        {
            ImGearPageView view = new ImGearPageView();
            using (Form form = ShowView(view))
            {
                view.Page = MakePage(255, 255);
                Zoom(view, 8.0);

                IImGearScrollableView scrollable = view;
                Assert.True(scrollable.IsScrollBarVisible(ImGearScrollBarType.Horizontal));
                ImGearScrollInfo info = view.Display.GetScrollInfo(view);
                Assert.Equal(319, info.Horizontal.Max);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), PixelAt(view, 100, 10).ToArgb());

                view.Display.HandleScroll(view, ImGearScrollBarType.Horizontal, 100);
                Application.DoEvents();
                Assert.Equal(100, view.Display.GetScrollInfo(view).Horizontal.Pos);
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), PixelAt(view, 100, 10).ToArgb());
            }
        }
    }
}
