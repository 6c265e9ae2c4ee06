using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Base of the filters that work on a rectangle of an image: the rectangle, limited to the
    /// image (the whole image without one), as left A, top B, width C, height D, right E and
    /// bottom F, the last two inside it.
    /// </summary>
    internal class NL
    {
        protected int A;

        protected int B;

        protected int C;

        protected int D;

        protected int E;

        protected int F;

        public NL(ImGearDIB image, IImGearRectangle rectangle)
        {
            ImGearRectangle area = NCB.C(image, rectangle);
            A = area.Left;
            B = area.Top;
            C = area.Width;
            D = area.Height;
            E = area.Right;
            F = area.Bottom;
        }
    }
}
