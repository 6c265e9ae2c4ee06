using System;
using System.Drawing;

namespace A
{
    /// <summary>
    /// A request to draw a page: from area P of the page into area Q of the target, with mode R and
    /// background colour T, U, V (red, green, blue) when W is set. The target is either the pixel
    /// buffer X of row width Y, or (with X null) the device O, whose bitmap S is drawn into.
    /// </summary>
    internal sealed class LY
    {
        public PY O;
        public Rectangle P;
        public Rectangle Q;
        public int R;
        public IntPtr S;
        public byte T;
        public byte U;
        public byte V;
        public bool W;
        public byte[] X;
        public int Y;
    }
}
