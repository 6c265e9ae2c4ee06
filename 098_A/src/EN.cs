namespace A
{
    /// <summary>
    /// A filter mask laid over each pixel: G columns by H rows, the pixel at column I and row K
    /// of it.
    /// </summary>
    internal sealed class EN
    {
        public int G;
        public int H;
        public int I;
        public int K;
    }
}
