using System.IO;
using System.Windows.Media.Imaging;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// A WPF surface that renders into a bitmap; CB loads an encoded image, or a page, into the
    /// bitmap image given (WpfSurfaceBase's LoadBitmap).
    /// </summary>
    internal abstract class HPE : WpfSurfaceBase
    {
        protected HPE(ImGearRectangle bounds)
            : base(bounds)
        {
        }

        protected void CB(BitmapImage bitmap, MemoryStream data, ImGearTransparency transparency)
        {
            LoadBitmap(bitmap, data, transparency);
        }

        protected void CB(BitmapImage bitmap, ImGearPage page)
        {
            LoadBitmap(bitmap, page);
        }
    }
}
