using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// A request to draw a page: from area P of the page into area Q of the target, in orientation R,
    /// with background colour T, U, V (red, green, blue) when W is set, at Z bits per pixel. The
    /// target is either the pixel buffer X (from Y on), or (with X null) the surface O, whose
    /// bitmap S is drawn into.
    /// </summary>
    internal class ZX
    {
        public IP O;
        public ImGearRectangle P = new ImGearRectangle();
        public ImGearRectangle Q = new ImGearRectangle();
        public ImGearOrientationModes R;
        public IntPtr S;
        public byte T;
        public byte U;
        public byte V;
        public bool W;
        public byte[] X;
        public int Y;
        public int Z;

        public ZX()
        {
        }

        /// <summary>
        /// A draw of the area of the page onto the surface, in the orientation; the target area
        /// starts as the same area.
        /// </summary>
        public ZX(IP surface, ImGearRectangle area, ImGearOrientationModes orientation)
        {
            O = surface;
            P = new ImGearRectangle(area);
            Q = new ImGearRectangle(area);
            R = orientation;
        }
    }
}
