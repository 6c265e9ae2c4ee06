using ImageGear.Core;

namespace A
{
    /// <summary>
    /// A region of RunLists: the capacity A, count B and live count C of its runs G, its bounds D,
    /// and two values E and F that start at 0.
    /// </summary>
    internal struct KUE
    {
        public int A;

        public int B;

        public int C;

        public ImGearRectangle D;

        public int E;

        public int F;

        public JUE[] G;
    }
}
