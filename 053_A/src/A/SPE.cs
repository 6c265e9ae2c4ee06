using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace A
{
    /// <summary>
    /// A 96 DPI bitmap WPF elements are rendered into (F), read back as C: BitmapRenderTarget
    /// under the names the vector renderer and the bitmap-image device call.
    /// </summary>
    internal class SPE : BitmapRenderTarget
    {
        public SPE(int width, int height)
            : base(width, height)
        {
        }

        public BitmapSource C
        {
            get { return Bitmap; }
        }

        public void F(UIElement element, Transform transform)
        {
            Render(element, transform);
        }
    }
}
