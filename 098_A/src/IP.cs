using System;
using System.Drawing;

namespace A
{
    /// <summary>
    /// A surface pages and annotation marks are drawn on: its units (K), a GDI image drawn at a
    /// point (L), its native handle taken and handed back (N, O), its resolution in dots per metre
    /// (P, Q) and a filled rectangle (J). The WPF surfaces hand over their canvas instead (IPE).
    /// </summary>
    internal interface IP
    {
        GraphicsUnit K { get; set; }

        void L(Image image, int x, int y);

        IntPtr N();

        void O(IntPtr handle);

        float P { get; }

        float Q { get; }

        void J(Color color, int left, int top, int right, int bottom);
    }
}
