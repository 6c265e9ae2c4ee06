using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Windows.Forms.Thumbnails;
using Xunit;

// The WinForms tests share the one UI thread Mono's WinForms drives.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageGear.Windows.Forms.Tests
{
    public class ThumbnailCtlTests
    {
        private static Color PixelAt(Control control, int x, int y)
        {
            using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
                return bitmap.GetPixel(x, y);
            }
        }

        [Fact]
        public void FileAppendListsThePagesOfTheFile()
        {
            FormatBoxesTests.RegisterFormats();
            string path = Path.GetTempFileName();
            try
            {
                using (FileStream stream = File.Create(path))
                {
                    ImGearFileFormats.SavePage(PageViewTests.MakePage(255, 255), stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);
                }
                ImGearThumbnailCtl thumbnails = new ImGearThumbnailCtl { Dock = DockStyle.Fill };
                using (Form form = new Form { ClientSize = new Size(400, 200) })
                {
                    form.Controls.Add(thumbnails);
                    form.Show();
                    thumbnails.FileAppend(new ImGearLoadingSelection(new ImGearLocalFile(path), ImGearFormats.BMP));
                    Application.DoEvents();

                    Assert.Equal(1, thumbnails.Count);
                    ImGearThumbnailItem item = thumbnails.Item(0);
                    Assert.Equal(path, item.Title);
                    Assert.Equal(40, item.Page.DIB.Width);
                    Assert.Equal(89, item.Image.Width);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DocumentPagesAreListedAsThumbnails()
        {
            ImGearDocument document = new ImGearDocument();
            document.Pages.Add(PageViewTests.MakePage(255, 255));
            document.Pages.Add(PageViewTests.MakePage(128, 64));
            ImGearThumbnailCtl thumbnails = new ImGearThumbnailCtl { Dock = DockStyle.Fill };
            using (Form form = new Form { ClientSize = new Size(400, 200) })
            {
                form.Controls.Add(thumbnails);
                form.Show();
                thumbnails.DocumentAppend(document, "doc");
                Application.DoEvents();

                Assert.Equal(2, thumbnails.Count);
                ImGearThumbnailItem first = thumbnails.Item(0);
                ImGearThumbnailItem second = thumbnails.Item(1);
                Assert.Equal("doc: page 1", second.Title);
                Assert.True(second.Left > first.Left);
                // The 40 x 20 pages are fitted into the 89 x 49 image area of an item.
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), PixelAt(first, 26, 28).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), PixelAt(first, 70, 28).ToArgb());
                Assert.Equal(Color.FromArgb(128, 0, 0).ToArgb(), PixelAt(second, 26, 28).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 64).ToArgb(), PixelAt(second, 70, 28).ToArgb());
            }
        }
    }
}
