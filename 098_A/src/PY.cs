using System;
using System.Drawing;

namespace A
{
    /// <summary>The device a page is drawn on: N takes its native handle, O hands it back once drawing is done.</summary>
    internal sealed class PY
    {
        private Graphics graphics;

        public PY(Graphics graphics)
        {
            this.graphics = graphics;
        }

        public IntPtr N()
        {
            return graphics.GetHdc();
        }

        public void O(IntPtr hdc)
        {
            graphics.ReleaseHdc(hdc);
        }
    }
}
