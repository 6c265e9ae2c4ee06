using System.Drawing;

namespace A
{
    /// <summary>
    /// A device a page is drawn on: its resolution in dots per metre (P across, Q down) and the
    /// drawing of a bitmap at a point (L).
    /// </summary>
    public abstract class GN
    {
        public abstract double P { get; }

        public abstract double Q { get; }

        public abstract void L(Bitmap bitmap, int x, int y);
    }
}
